/*
 * Drives a single update run in the form. The constructor reads the command-line arguments, checks
 * connectivity and starts an asynchronous download into the temporary folder. When the download
 * finishes, a background worker extracts the archive's first entry over the program file; when the
 * worker finishes, a one-second timer counts down and relaunches that program, passing "Updated"
 * and the profile name only when no error was recorded. Each failure sets the error flag and shows
 * the red banner; download and install failures still count down, while invalid arguments leave
 * the form idle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows.Forms;
using MetroFramework.Controls;
using MetroFramework.Forms;

namespace _eldeNo___Updater_v2
{
    public partial class Main : MetroForm
    {
        /// <summary>
        /// Public and static, so the style manager outlives nothing but is reachable outside this
        /// form; it is owned by this form.
        /// </summary>
        public static MetroFramework.Components.MetroStyleManager styleManager;
        private WebClient client;
        private BackgroundWorker worker;
        private MetroProgressBar progressBar;
        private MetroLabel title;
        private Label progressLabel;
        private FlowLayoutPanel panel;
        private Stopwatch watch;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread and may touch controls directly.
        /// </summary>
        private Timer timer = new Timer();
        private DRATAZOErrorPanel errorPanel;

        private string sourceFile;
        private string destFile;
        /// <summary>
        /// Counts countdown ticks; it is reset to 0 when the launch step runs.
        /// </summary>
        private int timerTicks;
        private int version;
        /// <summary>
        /// Set on any failure; decides whether the relaunched program gets the "Updated" arguments.
        /// </summary>
        private bool error;

        public Main()
        {
            InitializeComponent();
            // Creates the temporary folder first so the download target exists.
            checkAndCreateFolders();
            styleManager = new MetroFramework.Components.MetroStyleManager();
            styleManager.Owner = this;
            StyleManager = styleManager;
            styleManager.Theme = MetroFramework.MetroThemeStyle.Dark;
            client = new WebClient();
            worker = new BackgroundWorker();
            watch = new Stopwatch();
            client.DownloadProgressChanged += client_DownloadProgressChanged;
            client.DownloadFileCompleted += client_DownloadFileCompleted;
            worker.DoWork += worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.WorkerReportsProgress = false;
            worker.WorkerSupportsCancellation = false;
            addControls();

            String [] args = Environment.GetCommandLineArgs();

            // GetCommandLineArgs includes the program's own path as element 0, so that path goes
            // through the same checks.
            foreach (string arg in args)
            {
                if(arg.Length > 8)
                {
                    if(arg.Substring(0, 8) == "https://")
                    {
                        sourceFile = arg;
                        continue;
                    }
                }

                if(arg == "Brabetia")
                {
                    Configuration.Developer = Configuration.Brabetia;
                }else if(arg == "eldeNo"){
                    Configuration.Developer = Configuration.DRATAZO;
                }else if(arg == "Other"){
                    Configuration.Developer = Configuration.Other;
                }else if(arg.Contains(".exe")){
                    Configuration.CONFIGURATOR_FILENAME = arg;
                }else{
                    // A failed parse sets version to 0, so any unrecognized non-number after the
                    // version number clears it; with "5 extra", for example, version ends at 0 and
                    // the run is refused.
                    int.TryParse(arg, out version);
                }
            }

            // The run needs all four: an https URL, a positive version, a known profile name and
            // an .exe file name.
            if(sourceFile != null && version > 0 && Configuration.Developer != null && Configuration.CONFIGURATOR_FILENAME != "")
            {
                // The archive keeps the last segment of the URL as its file name; a URL ending in
                // "/pack.zip" gives "../scripts/temp/pack.zip".
                destFile = Path.Combine(Configuration.TEMP_FOLDER, Path.GetFileName(sourceFile));
                this.Text = Configuration.Developer.Name+" - Updater";
                Configuration.testInternetConnection();
                if(!Configuration.InternetConnection)
                {
                    errorPanel.setMessage("Unable to connect to the internet!");
                    progressLabel.Text = "";
                    title.Text = "";
                    error = true;
                    countdown();
                    return;
                }
                run();
            }
            else
            {
                // No countdown here, so nothing is relaunched and the form stays open showing only
                // the banner.
                errorPanel.setMessage("This application can only be launched by the software.");
                progressLabel.Text = "";
                title.Text = "";
                error = true;
            }   
        }

        private void countdown()
        {
            // One tick per second; with the tick counting below, the launch happens on the fourth
            // tick.
            timer.Interval = 1000;
            timer.Tick += timer_Tick;
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Trace: ticks one to three show "in 3", "in 2" and "in 1"; the fourth tick finds
            // timerTicks at 3 and launches.
            if(timerTicks == 3)
            {
                timer.Stop();
                timerTicks = 0;
                try
                {
                    ProcessStartInfo info = new ProcessStartInfo();
                    // Resolved against the parent folder, where the unzipper writes the new file.
                    info.FileName = Path.GetFullPath(Path.Combine(Configuration.CONFIGURATOR_PATH, Configuration.CONFIGURATOR_FILENAME));
                    if(!error)
                    {
                        info.Arguments = "Updated "+Configuration.Developer.Name;
                    }
                    info.WorkingDirectory = Configuration.CONFIGURATOR_PATH;
                    Process.Start(info);
                    // Exits only after Process.Start succeeds; if starting throws, the form just
                    // closes.
                    Application.Exit();
                }
                catch
                {
                    this.Close();
                }
            }else{
                timerTicks++;
                progressLabel.Text = "Launching the "+Configuration.Developer.AppName+" in "+(4-timerTicks);
            }
        }

        private void run()
        {
            title.Text = "Downloading version " + version+" of the "+Configuration.Developer.AppName;
            watch.Start();
            client.DownloadFileAsync(new Uri(sourceFile), destFile);
        }

        void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            double bytesIn = e.BytesReceived;
            double totalBytes = e.TotalBytesToReceive;
            // TotalBytesToReceive is -1 when the server sends no length, which shows here as 0%; 5
            // MB of 20 MB gives 25.
            double percentage = totalBytes > 0 ? bytesIn / totalBytes * 100 : 0;

            this.Invoke((MethodInvoker)delegate {
                try
                {
                    progressBar.Value = (int)percentage;
                    // Sizes are bytes divided by 1024 twice and rounded; speed is the average kB/s
                    // since the stopwatch started, and the 0.001 s floor avoids dividing by zero
                    // on the first event. The empty catch drops failed UI updates.
                    progressLabel.Text = "Progress: " + Convert.ToInt32(percentage) + "% | Downloaded: " + Convert.ToInt64(bytesIn / 1024.0 / 1024.0) + "MB of " + Convert.ToInt32(totalBytes/1024.0/1024.0) + "MB" + " | Speed: " + Convert.ToInt64((bytesIn / 1024.0) / Math.Max(0.001, watch.Elapsed.TotalSeconds)) + " kb/s";
                }catch { }
              });
        }

        void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            watch.Reset();
            progressBar.Value = 0;
            // Every download failure is reported as a server connection problem.
            if(e.Error != null)
            {
                errorPanel.setMessage("Unable to connect to the server.");
                progressLabel.Text = "An error occured.";
                error = true;
                countdown();
                return;
            }

            progressLabel.Text = "Installation...";
            // Starting a busy worker would throw, so a second completion does not start it again.
            if (!worker.IsBusy)
                worker.RunWorkerAsync();
        }

        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Extracts into CONFIGURATOR_PATH, the folder timer_Tick launches from.
            DRATAZOUpdaterUnzipper unzipper = new DRATAZOUpdaterUnzipper(Configuration.CONFIGURATOR_PATH);
            List<Exception> exceptions = new List<Exception>();

            using (ZipArchive archive = ZipFile.OpenRead(destFile))
            {
                // An empty archive returns without a Result, which the completion handler counts
                // as success.
                if(archive.Entries.Count == 0)
                {
                    return;
                }
                // Only the first entry is extracted; any others are ignored.
                ZipArchiveEntry file = archive.Entries[0];
                Exception exception = unzipper.extract(file);
                if(exception != null)
                {
                    exceptions.Add(exception);
                }
            }
            
            if(exceptions.Count > 0)
            {
                // A non-null Result marks failure; an exception from ZipFile.OpenRead reaches the
                // completion handler as e.Error instead.
                e.Result = exceptions;
            }
        }

        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if(e.Error != null || e.Result != null)
            {
                errorPanel.setMessage("An error occured during the installation.");
                progressLabel.Text = "An error occured.";
                error = true;
            }
            else
            {
                progressLabel.Text = "Installation completed!";
            }
            // The countdown runs on both paths, so the program is relaunched either way.
            countdown();
        }

        private void checkAndCreateFolders()
        {
            if (!Directory.Exists(Configuration.TEMP_FOLDER)) 
            {
                Directory.CreateDirectory(Configuration.TEMP_FOLDER);
            }
        }

        private void addControls()
        {
            errorPanel = new DRATAZOErrorPanel();
            errorPanel.Dock = DockStyle.Top;
            panel = new FlowLayoutPanel();
            panel.BackColor = Color.Transparent;
            panel.FlowDirection = FlowDirection.TopDown;
            panel.Dock = DockStyle.Fill;
            panel.WrapContents = true;
            Panel progressBarPanel = new Panel();
            progressBarPanel.BackColor = Color.Transparent;
            progressBarPanel.Height = 25;

            progressBar = new MetroProgressBar();
            progressBar.Theme = this.Theme;
            progressBar.Width = 555;

            title = new MetroLabel();
            title.AutoSize = true;
            title.Theme = this.Theme;

            progressLabel = new Label();
            progressLabel.BackColor = Color.Transparent;
            progressLabel.ForeColor = Color.DarkGray;
            progressLabel.AutoSize = true;
            progressLabel.Font = new Font("Segoe UI", 11, FontStyle.Regular, GraphicsUnit.Pixel);

            //Controls added beginning from top
            panel.Controls.Add(title);
            // An empty 25-pixel panel that adds a gap between the title and the progress text.
            panel.Controls.Add(progressBarPanel);
            panel.Controls.Add(progressLabel);
            panel.Controls.Add(progressBar);
            Controls.Add(panel);
            // Added after the fill panel, so docking gives the banner the top edge and the fill
            // panel the rest.
            Controls.Add(errorPanel);
            
        }
    }
}
