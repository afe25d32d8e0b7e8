/*
 * A radio button built from one XML Option element, like the check box variant: it reads the
 * label, id, description, thumbnail, default and file list the same way, and starts checked if any
 * of its files is at its on path. Selecting it activates its files, conditional ones only when the
 * named check box in the tab page is checked. It then deactivates the files of every other button
 * in its shared group. Hovering fills the shared description and picture boxes, and
 * resetToDefaults forces the default onto both the check and the files.
 */
using MetroFramework.Controls;
using System.Xml.Linq;
using System.Collections.Generic;
using System;
using System.IO;
using System.Drawing;
 
namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZORadioButton : MetroRadioButton
    {
        private List<DRATAZOFile> files;
        private List<DRATAZORadioButton> buttonGroup;
        private string description;
        private string thumbnailPath;
        private bool defaultValue;

        private DRATAZODescription descriptionBox;
        private DRATAZOErrorPanel errorPanel;
        private DRATAZOPictureBox pictureBox;
        private DRATAZOTabPage tabPage;
        

        public DRATAZORadioButton(XElement option, DRATAZODescription descriptionBox, DRATAZOErrorPanel errorPanel,
            DRATAZOPictureBox pictureBox, DRATAZOTabPage tabPage)
        {
            // The text attribute and, below, the default attribute are read without a null check,
            // so every Option must carry both.
            Text = option.Attribute("text").Value;
            this.tabPage = tabPage;
            AutoSize = true;

            description = (option.Attribute("description") != null ? option.Attribute("description").Value : "");
            // The Name falls back to the text, and check boxes find conditional radio buttons by
            // this Name.
            Name = (option.Attribute("id") != null ? option.Attribute("id").Value : Text);
            this.descriptionBox = descriptionBox;
            this.errorPanel = errorPanel;
            this.pictureBox = pictureBox;
            thumbnailPath = (option.Attribute("thumbnail") != null ? option.Attribute("thumbnail").Value : "");

            // Only the exact value "on" makes the default true.
            if (option.Attribute("default").Value.Equals("on"))
            {
                defaultValue = true;
            }

            files = new List<DRATAZOFile>();
            foreach (XElement file in option.Descendants("file"))
            {
                files.Add(new DRATAZOFile(file));
            }
                  
            Click += DRATAZORadioButton_Click;
            MouseEnter += DRATAZORadioButton_MouseEnter;

            // checkState runs before the group is set, which is enough because it looks only at
            // this button's own files.
            checkState();

            // Starts as an empty group; DRATAZOGroupBox replaces it with the shared list after all
            // buttons exist.
            buttonGroup = new List<DRATAZORadioButton>();
        }

        private void DRATAZORadioButton_MouseEnter(object sender, EventArgs e)
        {
            descriptionBox.setDescription(description);

            if (File.Exists(thumbnailPath))
            {
                using (Bitmap bitmap = new Bitmap(thumbnailPath))
                {
                    // The copy lets the file-backed Bitmap be disposed so the thumbnail file is
                    // not held open; a missing or empty path hides the picture box.
                    Image image = new Bitmap(bitmap);
                    pictureBox.Visible = true;
                    pictureBox.setImage(image);
                }
            }
            else
            {
                pictureBox.Visible = false;
            }
        }

        /// <summary>
        /// The list is shared, not copied, so every button in a group holds the same object.
        /// </summary>
        public void setButtonGroup(List<DRATAZORadioButton> buttonGroup)
        {
            this.buttonGroup = buttonGroup;
        }

        private void checkState()
        {
            Checked = false;

            foreach(DRATAZOFile file in files)
            {
                if(file.Exists())
                {
                    Checked = true;
                }
            }
        }

        /// <summary>
        /// Click is raised after the button has checked itself, so clicking an already selected
        /// button activates its files and deactivates its siblings' files again.
        /// </summary>
        private void DRATAZORadioButton_Click(object sender, EventArgs e)
        {
            if (Checked)
            {
                foreach (DRATAZOFile file in files)
                {
                    if(!file.isConditional())
                    {
                        file.activateFile();
                    }
                    else
                    {
                        string cid = file.conditionalId();                
                        // The condition is the first control with that name under the tab page,
                        // cast to a check box; if it is unchecked, the file is left as it is.
                        if (((DRATAZOCheckBox)tabPage.Controls.Find(cid, true)[0]).Checked)
                        {
                            file.activateFile();
                        }
                    }
                }

                // Siblings' files are moved to their off paths after this button's files are
                // activated; their Checked state is left to the radio buttons sharing one
                // container.
                deactivateOtherButtons();
            }
            else
            {
                foreach (DRATAZOFile file in files)
                {
                    file.deactivateFile();
                }
            }
        }
 
        /// <summary>
        /// A reference comparison skips this button; a button never given a group has an empty list
        /// and deactivates nothing.
        /// </summary>
        public void deactivateOtherButtons()
        {
            foreach (DRATAZORadioButton button in this.buttonGroup)
            {
                if (button != this)
                {
                    button.deactivateFiles();
                }
            }

        }

        public void deactivateFiles()
        {
            foreach (DRATAZOFile file in files)
            {
                file.deactivateFile();
            }
        }

        /// <summary>
        /// Each button applies its own default on its own, so if the XML marks no option on, a
        /// reset deactivates every button's files; setting Checked here does not raise Click.
        /// </summary>
        public void resetToDefaults()
        {
            Checked = defaultValue;

            foreach (DRATAZOFile file in files)
            {
                if(defaultValue)
                {
                    file.activateFile();
                }
                else
                {
                    file.deactivateFile();
                }
            }
        }

        public string getDescription()
        {
            return description;
        }

        public bool getDefaultValue()
        {
            return defaultValue;
        }
    }
}
