/*
 * A top-docked bar, 30 pixels high, with a message label on the left and an X label on the right,
 * both white on a transparent background; it starts hidden. DRATAZOErrorPanel builds on it by
 * setting the colour, filling the label and wiring both labels' clicks. This base only shows a
 * hand cursor while the mouse is over either label.
 */
using System.Drawing;
using System.Windows.Forms;
 
namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZOMessagePanel : Panel
    {
        public Label label;
        public Label close;

        public DRATAZOMessagePanel()
        {
            Dock = DockStyle.Top;
            Height = 30;
            Padding = new Padding(5, 5, 5, 5);

            label = new Label();
            label.BackColor = Color.Transparent;
            label.Font = new Font("Segoe UI", 14, FontStyle.Regular, GraphicsUnit.Pixel);
            label.ForeColor = Color.White;
            label.AutoSize = true;
            // Both labels share these enter and leave handlers, which set the panel's cursor; the
            // labels inherit it from their parent, so the hand shows over them.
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

            Controls.Add(label);
            Controls.Add(close);          

            // The bar stays hidden until a subclass shows a message.
            Visible = false;
        }

        private void close_MouseEnter(object sender, System.EventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void close_MouseLeave(object sender, System.EventArgs e)
        {
            Cursor = Cursors.Default;
        }
    }
}
