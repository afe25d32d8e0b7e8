/*
 * A fixed-size multiline text box that serves as the shared display for hover descriptions. It is
 * disabled so the user cannot edit or focus it, and setDescription replaces its whole text.
 */
using MetroFramework;
using MetroFramework.Controls;
 
namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZODescription : MetroTextBox
    {
        public DRATAZODescription()
        {
            Width = Configuration.TABPAGE_RIGHT_WIDTH;
            Height = Configuration.DESCRIPTION_BOX_HEIGHT;
            Multiline = true;
            Enabled = false;        
        }
     
        public void setDescription(string description)
        {
            Text = description;
        }
    }
}
