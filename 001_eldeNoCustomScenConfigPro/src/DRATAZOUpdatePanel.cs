using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace _eldeNo_CustomScenConfigPro
{
    /// <summary>
    /// Banner offering a new version; a click extracts the updater to the modules folder, starts it
    /// and quits, so that the updater can replace this program.
    /// </summary>
    class DRATAZOUpdatePanel : DRATAZOMessagePanel
    {
        private DRATAZOErrorPanel errorPanel;
        private string url;
        private int version;

        public DRATAZOUpdatePanel()
        {
            BackColor = Color.SeaGreen;
            Click += DRATAZOUpdatePanel_Click;
            label.Click += DRATAZOUpdatePanel_Click;
            close.Click += close_Click;
        }

        public void setMessageConfiguratorUpdate(string message, DRATAZOErrorPanel errorPanel, string url, int version)
        {
            label.Text = message;
            this.errorPanel = errorPanel;
            this.url = url;
            this.version = version;
            Visible = true;
        }

        private void DRATAZOUpdatePanel_Click(object sender, EventArgs e)
        {
            try
            {
                DRATAZOResourceExtractor.extractExecutables();

                ProcessStartInfo info = new ProcessStartInfo();
                // Mono looks a relative file name up from the current folder, not from the working
                // directory, so the updater is started by its full path.
                info.FileName = Path.GetFullPath(Configuration.MODULES_PATH + Configuration.UPDATER_PATH);
                info.WorkingDirectory = Configuration.MODULES_PATH;
                // The updater reads the package url, its version, the developer and the file it
                // replaces one folder up.
                info.Arguments = url + " " + version + " Other \"" + Helper.AssemblyName + "\"";
                Process.Start(info);
                Application.Exit();
            }
            catch (Exception ex)
            {
                errorPanel.setMessage("The updater could not be started.", ex.Message, ex);
            }
        }

        private void close_Click(object sender, EventArgs e)
        {
            Visible = false;
        }
    }
}
