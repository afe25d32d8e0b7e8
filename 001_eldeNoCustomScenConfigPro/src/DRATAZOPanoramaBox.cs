/*
 * A transparent picture box docked to the top that centres its image. When given a non-null image
 * it takes that image's exact size; a null image leaves the current image and size unchanged.
 */
using System.Windows.Forms;
using System.Drawing;

namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZOPanoramaBox : PictureBox
    {
        public DRATAZOPanoramaBox()
        {
            SizeMode = PictureBoxSizeMode.CenterImage;
            Dock = DockStyle.Top;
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
