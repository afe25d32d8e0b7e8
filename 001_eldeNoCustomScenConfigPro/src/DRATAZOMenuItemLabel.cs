/*
 * A fixed-size row showing an icon followed by a text label; it is used to list lines inside the
 * About box.
 */
using System.Drawing;
using System.Windows.Forms;

namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZOMenuItemLabel : Panel
    {
        Label label;
        PictureBox box;

        FlowLayoutPanel panel;

        public DRATAZOMenuItemLabel(Image image, string text)
        {
            // Fixed at 380 by 30 pixels. DRATAZOMenu.info_Click uses this height when it enlarges
            // the About box.
            this.Size = new Size(380, 30);
            
            panel = new FlowLayoutPanel();
            panel.FlowDirection = FlowDirection.LeftToRight;
            panel.Dock = DockStyle.Fill;

            box = new PictureBox();
            box.SizeMode = PictureBoxSizeMode.CenterImage;
            box.Image = image;
            // The picture box is sized from the image, so the image argument must not be null.
            box.Width = box.Image.Width;
            box.Height = box.Image.Height;
            box.BorderStyle = BorderStyle.None;
            box.BackColor = Color.Transparent;

            label = new Label();
            label.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            // Black text on the light theme and white on any other, the same rule as the heading
            // in Main.
            label.ForeColor = Configuration.THEME == MetroFramework.MetroThemeStyle.Light ? Color.Black : Color.White;
            label.AutoSize = true;
            label.Text = text;

            panel.Controls.Add(box);
            panel.Controls.Add(label);
            this.Controls.Add(panel);
        }
    }
}
