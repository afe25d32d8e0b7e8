/*
 * The thumbnail area shared by all options, a bordered box that starts at the right-column width
 * and 146 pixels high. Each non-null image resizes the box to its own size, so a smaller image
 * shrinks it and it never returns to the starting size. A null image is ignored.
 */
using System.Windows.Forms;
using System.Drawing;

namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZOPictureBox : PictureBox
    {
        public DRATAZOPictureBox()
        {
            SizeMode = PictureBoxSizeMode.CenterImage;
            Width = Configuration.TABPAGE_RIGHT_WIDTH;
            Height = 146;
            BorderStyle = BorderStyle.FixedSingle;
            BackColor = Color.Transparent;
        }

        public void setImage(Image image)
        {
            if(image != null)
            {
                Image = image;  
                Width = image.Width;
                Height = image.Height;
            }          
        }
    }
}
