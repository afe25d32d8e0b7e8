/*
 * Builds a fixed-size dark error window with a read-only multiline text box above a Close button.
 * Program shows it through ShowDialog for its simulator-running warnings.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using MetroFramework.Controls;
using MetroFramework.Forms;

namespace _eldeNo___Updater_v2
{
    class DRATAZOMessageBox:MetroForm
    {
        public DRATAZOMessageBox(String message)
        {
            this.Text = "Error";
            this.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.ClientSize = new System.Drawing.Size(300, 250);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DRATAZOMessageBox";
            Resizable = false;
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            MetroTextBox text = new MetroTextBox();
            text.Height = 100;
            // Copies the form's theme so the child controls match the dark form.
            text.Theme = this.Theme;
            text.Text = message;
            text.Multiline = true;
            text.ReadOnly = true;
            text.Dock = DockStyle.Top;
            MetroButton button = new MetroButton();
            button.Text = "Close";
            button.Theme = this.Theme;
            button.Dock = DockStyle.Bottom;
            // Closing the form ends ShowDialog in the caller.
            button.Click += close_Click;
            this.Controls.Add(button);
            // The text box is docked to the top with a fixed 100-pixel height and the button to
            // the bottom, so extra window height stays as a gap between them.
            this.Controls.Add(text);
        }

        private void close_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
