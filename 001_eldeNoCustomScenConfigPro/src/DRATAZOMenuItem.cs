/*
 * A picture box used as a menu icon: it switches to a hover bitmap and a hand cursor while the
 * mouse is over it, and shows a tooltip with its description.
 */
using MetroFramework.Components;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZOMenuItem : PictureBox
    {
        Image imageHover;
        Image image;
        MetroToolTip tooltip;

        public DRATAZOMenuItem(Image image, Image imageHover, string description)
        {
            this.image = image;
            this.imageHover = imageHover;
            this.Image = image;
            // The control takes the size of the normal image, and the hover image is centred in
            // that same area, so a larger hover image would be clipped.
            this.Size = image.Size;
            this.SizeMode = PictureBoxSizeMode.CenterImage;
            this.BackColor = Color.Transparent;
            // The right margin of 20 spaces the icons apart inside the left-to-right flow of
            // DRATAZOMenu.
            this.Margin = new Padding(0, 0, 20, 0);

            tooltip = new MetroToolTip();
            tooltip.SetToolTip(this, description);

            this.MouseEnter += DRATAZOMenuItem_MouseEnter;
            this.MouseLeave += DRATAZOMenuItem_MouseLeave;
        }

        void DRATAZOMenuItem_MouseLeave(object sender, EventArgs e)
        {
            this.Image = image;
            this.Cursor = Cursors.Default;
        }

        void DRATAZOMenuItem_MouseEnter(object sender, EventArgs e)
        {
            this.Image = imageHover;
            this.Cursor = Cursors.Hand;
        }
    }
}
