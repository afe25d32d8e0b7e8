/*
 * Refuses to start while an FSX or Prepar3D process is running, showing a modal warning and
 * returning; otherwise it builds the updater form and runs it.
 */
using System;
using System.Windows.Forms;

namespace _eldeNo___Updater_v2
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Process names are matched without the ".exe" extension.
            Boolean x86_running = System.Diagnostics.Process.GetProcessesByName("fsx").Length > 0;
            Boolean x64_running = System.Diagnostics.Process.GetProcessesByName("prepar3d").Length > 0;
            if(x86_running)
            {
                DRATAZOMessageBox msg = new DRATAZOMessageBox("FSX is running! Please close the flight simulator first.");
                msg.ShowDialog();
                Application.Exit();
                // Returns before visual styles are set up; the warning ran in its own modal loop,
                // so no main loop is needed.
                return;
            }

            if(x64_running)
            {
                DRATAZOMessageBox msg = new DRATAZOMessageBox("Prepar3D is running! Please close the flight simulator first.");
                msg.ShowDialog();
                Application.Exit();
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Main main = new Main();
            // Skips running a form that was already disposed during construction.
            if (!main.IsDisposed)
            {
                Application.Run(main);
            }
        }
    }
}
