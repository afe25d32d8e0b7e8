/*
 * Builds a 30-pixel banner docked to the top of its parent, with white text on the left and an "X"
 * label on the right, hidden until a subclass shows it. Both labels switch the panel's cursor to a
 * hand while hovered. No click handler is attached here; subclasses such as the error panel hook
 * close.Click to hide the banner.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _eldeNo___Updater_v2
{
    //A simple notification template, nothing special
    class DRATAZOMessagePanel:Panel
    {
        /// <summary>
        /// Public so subclasses can set the text and attach their own handlers.
        /// </summary>
        public Label label;
        public Label close;

        public DRATAZOMessagePanel()
        {
            this.Dock = DockStyle.Top;
            this.Height = 30;
            this.Padding = new Padding(5, 5, 5, 5);
            label = new Label();
            label.BackColor = Color.Transparent;
            label.Font = new Font("Segoe UI", 14, FontStyle.Regular, GraphicsUnit.Pixel);
            label.ForeColor = Color.White;
            label.AutoSize = true;
            label.MouseEnter += close_MouseEnter;
            label.MouseLeave += close_MouseLeave;
            label.Dock = DockStyle.Left;
            close = new Label();
            close.BackColor = Color.Transparent;
            close.ForeColor = Color.White;
            close.AutoSize = true;
            close.Text = "X";
            close.Font = new Font("Segoe UI", 14, FontStyle.Bold, GraphicsUnit.Pixel);
            close.Dock = DockStyle.Right;
            close.MouseLeave += close_MouseLeave;
            close.MouseEnter += close_MouseEnter;
            this.Controls.Add(label);
            this.Controls.Add(close);
            // Starts hidden, and a hidden docked control takes no layout space until a message is
            // set.
            this.Visible = false;
        }

        private void close_MouseEnter(object sender, EventArgs e)
        {
            // Sets the panel's cursor; the labels don't set their own, so they show it too.
            this.Cursor = Cursors.Hand;
        }

        private void close_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }
    }
}
