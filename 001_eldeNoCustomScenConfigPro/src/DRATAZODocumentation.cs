/*
 * A button that opens the documentation at a given path with the system's default handler. On
 * hover it writes its fixed explanation into the shared description box, and if the open fails it
 * shows a plain message on the error panel.
 */
using System;
using System.Diagnostics;
using MetroFramework.Controls;

namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZODocumentation : MetroButton
    {
        private string description;
        private string path;
        private DRATAZODescription descriptionBox;
        private DRATAZOErrorPanel errorPanel;

        public DRATAZODocumentation(string path, DRATAZODescription descriptionBox, DRATAZOErrorPanel errorPanel)
        {
            Width = Configuration.TABPAGE_RIGHT_WIDTH;
            Text = "Open the Documentation";
            description = "Click to open the documentation which probably holds the answers to your questions!";
            this.path = path;
            this.descriptionBox = descriptionBox;
            this.errorPanel = errorPanel;

            MouseEnter += DRATAZODocumentation_MouseEnter;
            Click += DRATAZODocumentation_Click;
        }

        private void DRATAZODocumentation_Click(object sender, EventArgs e)
        {
            try
            {
                // Process.Start with a file path asks the shell to open it with its associated
                // program; any exception, such as a missing file or no associated program, is
                // caught and shown as a plain message.
                Process.Start(path);
            }
            catch
            {
                errorPanel.setMessage("Could not start the default PDF program!");
            }        
        }

        private void DRATAZODocumentation_MouseEnter(object sender, EventArgs e)
        {
            descriptionBox.setDescription(description);
        }
    }
}
