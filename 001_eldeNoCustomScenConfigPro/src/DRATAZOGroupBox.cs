/*
 * A titled panel that turns one XML option group into either check boxes or radio buttons, chosen
 * by its type attribute. The controls are stacked in the inherited flow panel below the title. For
 * radio buttons every button gets the same shared list once all exist, so a clicked button can
 * deactivate its siblings' files. resetToDefaults forwards to whichever kind of control the group
 * holds.
 */
using MetroFramework.Controls;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Collections.Generic;
 
namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZOGroupBox : DRATAZOPanel
    {
        private List<DRATAZOCheckBox> checkboxes;
        private List<DRATAZORadioButton> radiobuttons;
        private DRATAZOTabPage tabPage;

        public DRATAZOGroupBox(XElement optionGroup, DRATAZODescription descriptionBox, DRATAZOErrorPanel errorPanel,
            DRATAZOPictureBox pictureBox, DRATAZOTabPage tabPage)
        {
            label.Text = optionGroup.Attribute("text").Value;
            this.tabPage = tabPage;

            checkboxes = new List<DRATAZOCheckBox>();
            radiobuttons = new List<DRATAZORadioButton>();

            // Any type other than exactly "checkboxes" or "radiobuttons" leaves both lists empty,
            // and the group shows only its title.
            if (optionGroup.Attribute("type").Value.Equals("checkboxes"))
            {
                // Option elements at any depth below the group are included.
                foreach (XElement option in optionGroup.Descendants("Option"))
                {
                    checkboxes.Add(new DRATAZOCheckBox(option, descriptionBox, errorPanel, pictureBox, tabPage));
                }
            }
            else if (optionGroup.Attribute("type").Value.Equals("radiobuttons"))
            {
                foreach (XElement option in optionGroup.Descendants("Option"))
                {
                    radiobuttons.Add(new DRATAZORadioButton(option, descriptionBox, errorPanel, pictureBox, tabPage));
                }

                // The group is set only after every button exists, so each one sees the full set
                // of siblings.
                foreach (DRATAZORadioButton button in radiobuttons)
                {
                    button.setButtonGroup(radiobuttons);
                }
                       
            }

            addControls();
        }

        public List<DRATAZOCheckBox> getCheckboxes()
        {
            return checkboxes;
        }

        public List<DRATAZORadioButton> getRadiobuttons()
        {
            return radiobuttons;
        }

        public void resetToDefaults()
        {
            // The constructor fills at most one of the two lists, so only one branch can find
            // controls.
            if (checkboxes.Count > 0)
            {
                foreach (DRATAZOCheckBox checkbox in checkboxes)
                {
                    checkbox.resetToDefaults();
                }
            }
            else if (radiobuttons.Count > 0)
            {
                foreach (DRATAZORadioButton radiobutton in radiobuttons)
                {
                    radiobutton.resetToDefaults();
                }
            }
        }

        private void addControls()
        {
            if (checkboxes.Count > 0)
            {
                foreach (DRATAZOCheckBox checkbox in checkboxes)
                {
                    panel.Controls.Add(checkbox);
                }
            }
            else if (radiobuttons.Count > 0)
            {
                foreach (DRATAZORadioButton radiobutton in radiobuttons)
                {
                    panel.Controls.Add(radiobutton);
                }
            }
        }
    }
}
