/*
 * A fixed-size Metro dialog with a read-only message box, a Close button and a hidden flow panel.
 * Callers reshape it by calling one of the set...Layout methods after construction. The large and
 * medium layouts only resize and add a vertical scroll bar. The dialog layout swaps Close for a
 * Cancel and OK pair, and the about layout hides the text and shows the flow panel for callers to
 * fill. Theme and border come from Configuration.THEME, not the shared style manager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MetroFramework.Forms;
using MetroFramework.Controls;
using MetroFramework;

namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZOMessageBox : MetroForm
    {
        public MetroTextBox textBox;
        public FlowLayoutPanel panel;
        public MetroButton ok;
        public MetroButton close;

        public DRATAZOMessageBox(string message, string title)
        {
            ClientSize = new Size(300, 250);
            Text = title;
            Theme = Configuration.THEME;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DRATAZOMessageBox";
            Resizable = false;
            SizeGripStyle = SizeGripStyle.Hide;
           
            // The single-line border is drawn only for the light theme.
            if(Configuration.THEME == MetroThemeStyle.Light)
            {
                BorderStyle = MetroFramework.Drawing.MetroBorderStyle.FixedSingle;
            }

            panel = new FlowLayoutPanel();
            panel.FlowDirection = FlowDirection.TopDown;
            panel.BackColor = Color.Transparent;
            // The flow panel starts hidden and is shown only by setAboutLayout; it is a public
            // field so callers can add their own controls.
            panel.Visible = false;
            panel.Dock = DockStyle.Fill;

            textBox = new MetroTextBox();
            textBox.Theme = Theme;
            textBox.Text = message;
            textBox.Multiline = true;
            textBox.ReadOnly = true;
            textBox.Height = 100;
            textBox.Dock = DockStyle.Top;
               
            close = new MetroButton();
            close.Text = "Close";
            close.Theme = Theme;
            close.Dock = DockStyle.Bottom;
            // Close only closes the form, so a caller of ShowDialog gets Cancel as the result.
            close.Click += close_Click;

            // OK is created here but placed on the form only by setDialogLayout.
            ok = new MetroButton();
            ok.Text = "OK";
            ok.Theme = Theme;
            ok.Dock = DockStyle.Bottom;
            ok.Click += ok_Click;

            Controls.Add(close);
            Controls.Add(textBox);
            Controls.Add(panel);
        }

        private void ok_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it and makes ShowDialog return OK.
            DialogResult = DialogResult.OK;
        }

        public void appendText(List<string> texts)
        {
            foreach (string text in texts)
            {
                // Each text is written on its own line after whatever the box already holds,
                // starting with the constructor's message.
                textBox.AppendText(text + Environment.NewLine);
            }
        }

        public void setLargeLayout()
        {
            ClientSize = new Size(700, 600);
            textBox.Height = 450;
            textBox.ScrollBars = ScrollBars.Vertical;
        }

        public void setDialogLayout()
        {
            ClientSize = new Size(400, 400);
            textBox.Height = 270;         
            // Select(0, 0) clears any selection and puts the caret at the start.
            textBox.Select(0, 0);
       
            // This local table is separate from the panel field, which stays hidden; OK goes in
            // the left column and Cancel in the right, each half the width.
            TableLayoutPanel panel = new TableLayoutPanel();
            panel.BackColor = Color.Transparent;
            panel.ColumnCount = 2;
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            panel.Width = 400;
            panel.Height = 30;
            panel.Dock = DockStyle.Bottom;
            ok.Width = 100;
            ok.Dock = DockStyle.Right;
            close.Width = 100;
            close.Dock = DockStyle.Left;
            close.Text = "Cancel";

            // Close is taken off the form before being put into the table, and although renamed
            // Cancel it still just closes the form.
            Controls.Remove(close);
            panel.Controls.Add(ok, 0, 0);
            panel.Controls.Add(close, 1, 0);

            Controls.Add(panel);

            textBox.ScrollBars = ScrollBars.None;
        }

        public void setMediumLayout()
        {
            ClientSize = new Size(450, 450);
            textBox.Height = 330;
            textBox.ScrollBars = ScrollBars.Vertical;
        }

        public void setAboutLayout()
        {
            // The width is fixed at 450 and the height starts at 0; AutoSize then lets the form
            // size itself to its contents once the flow panel is visible.
            this.ClientSize = new Size(450, 0);
            AutoSize = true;
            
            panel.Visible = true;
            
            textBox.Visible = false;
        }

        private void close_Click(object sender, EventArgs e)
        {
            Close();
        }
  
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DRATAZOMessageBox));
            this.SuspendLayout();
            // 
            // DRATAZOMessageBox
            // 
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ResumeLayout(false);
        }

    }
}
