/*
 * A check box built from one XML Option element. It reads the label, id, description, thumbnail,
 * default and a list of file elements, and its checked state shows whether any of those files is
 * at its on path. Clicking it moves the files between their on and off paths; a conditional file
 * is activated only when the radio button named by its conditional id is checked inside the tab
 * page. Hovering shows the description and thumbnail in the shared boxes, and resetToDefaults
 * forces both the check and the files back to the XML default.
 */
using MetroFramework.Controls;
using MetroFramework.Components;
using System.Xml.Linq;
using System.Collections.Generic;
using System;
using System.IO;
using System.Drawing;
 
namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZOCheckBox : MetroCheckBox
    {
        private List<DRATAZOFile> files;
        private string description;
        private string thumbnailPath;
        private bool defaultValue;

        private DRATAZODescription descriptionBox;
        private DRATAZOErrorPanel errorPanel;
        private DRATAZOPictureBox pictureBox;
        private DRATAZOTabPage tabPage;

        public DRATAZOCheckBox(XElement option, DRATAZODescription descriptionBox, DRATAZOErrorPanel errorPanel,
            DRATAZOPictureBox pictureBox, DRATAZOTabPage tabPage)
        {
            // The text attribute and, below, the default attribute are read without a null check,
            // so every Option must carry both.
            Text = option.Attribute("text").Value;
            AutoSize = true;
            this.descriptionBox = descriptionBox;
            this.tabPage = tabPage;
            this.pictureBox = pictureBox;
            // Name falls back to the text when no id is given, and conditional files elsewhere
            // find this control by its Name through Controls.Find.
            Name = (option.Attribute("id") != null ? option.Attribute("id").Value : Text);
            this.errorPanel = errorPanel;

            description = (option.Attribute("description") != null ? option.Attribute("description").Value : "");
            thumbnailPath = (option.Attribute("thumbnail") != null ? option.Attribute("thumbnail").Value : "");


            // Only the exact value "on" makes the default true; any other value leaves it false.
            if (option.Attribute("default").Value.Equals("on"))
            {
                defaultValue = true;
            }

            files = new List<DRATAZOFile>();
            // Descendants collects file elements at any depth below the Option, not only direct
            // children.
            foreach (XElement file in option.Descendants("file"))
            {
                files.Add(new DRATAZOFile(file));
            }

            Click += DRATAZOCheckBox_Click;
            MouseEnter += DRATAZOCheckBox_MouseEnter;
        
            // The first check comes from the disk and not from the default, so a new box shows the
            // file layout as it is now.
            checkState();
        }

        private void DRATAZOCheckBox_MouseEnter(object sender, EventArgs e)
        {
            descriptionBox.setDescription(description);

            if(File.Exists(thumbnailPath))
            {
                // The file-backed Bitmap is copied into a second Bitmap and then disposed, so the
                // thumbnail file is not held open; the copy is what the picture box keeps. An
                // empty or missing path hides the picture box instead.
                using (Bitmap bitmap = new Bitmap(thumbnailPath))
                {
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
        /// Checked ends true when at least one file exists at its on path; with no file elements it
        /// stays false.
        /// </summary>
        private void checkState()
        {
            Checked = false;

            foreach (DRATAZOFile file in files)
            {
                if (file.Exists())
                {
                    Checked = true;
                }
            }
        }

        /// <summary>
        /// Click is raised after the check box has toggled itself, so Checked here already holds
        /// the new state.
        /// </summary>
        private void DRATAZOCheckBox_Click(object sender, EventArgs e)
        {
            if (Checked)
            {
                foreach (DRATAZOFile file in files)
                {
                    if (!file.isConditional())
                    {
                        file.activateFile();
                    }
                    else
                    {
                        // A conditional file is activated only if the first control with that name
                        // found under the tab page is a checked radio button; if it is unchecked
                        // the file is left where it is, not deactivated.
                        string cid = file.conditionalId();
                        if (((DRATAZORadioButton)tabPage.Controls.Find(cid, true)[0]).Checked)
                        {
                            file.activateFile();
                        }
                    }
                }
            }
            else
            {
                // Unchecking deactivates every file, conditional or not.
                foreach (DRATAZOFile file in files)
                {
                    file.deactivateFile();
                }
            }
        }

        /// <summary>
        /// Setting Checked in code does not raise Click, so the files are moved here directly;
        /// conditional ids are ignored and all files follow the default.
        /// </summary>
        public void resetToDefaults()
        {
            Checked = defaultValue;
            
            foreach (DRATAZOFile file in files)
            {
                if (defaultValue)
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
