/*
 * Starts the application only when no other instance is running, the working directory has a
 * scripts folder with at least one XML file, and neither simulator process is running. Otherwise
 * it shows an error box or exits quietly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace _eldeNo_CustomScenConfigPro
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Process[] running_fsx = Process.GetProcessesByName("fsx");
            Process[] running_p3d = Process.GetProcessesByName("prepar3d");

            string thisprocessname = Process.GetCurrentProcess().ProcessName;
            // The current process counts itself, so more than one match means another instance is
            // already open. That case exits without a message.
            if (Process.GetProcessesByName(thisprocessname).Length > 1)
            {
                return;
            }
            else if(!Directory.Exists("scripts/") || Directory.GetFiles("scripts/", "*.xml").Count() < 1)
            {
                DRATAZOMessageBox box = new DRATAZOMessageBox("Necessary files could not be found. Program has to be launched within the Scenery main folder!" + Environment.NewLine + "Startup aborted...", "Error");
                box.ShowDialog();
                Application.Exit();
                return;
            } 
            else if (running_fsx.Length != 0)
            {
                DRATAZOMessageBox box = new DRATAZOMessageBox("FSX is running! Please close the flight simulator first.", "Error");
                box.ShowDialog();
                Application.Exit();
                return;
            } 
            else if(running_p3d.Length != 0)
            {
                DRATAZOMessageBox box = new DRATAZOMessageBox("Prepar3D is running! Please close the flight simulator first.", "Error");
                box.ShowDialog();
                Application.Exit();
                return;
            } 
            else 
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Main main = new Main();
                // Run is skipped if the form was disposed during construction.
                if (!main.IsDisposed)
                {
                    Application.Run(main);
                }
                
            }
        }
    }
}
