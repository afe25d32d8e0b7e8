/*
 * Copies every source file of the given seasons into each season's destination folder on a
 * background worker, overwriting files already there, while this progress bar shows the share of
 * files copied so far. run starts a copy only when none is running, stores the seasons and error
 * panel for the worker, resets the bar and disables the buttons passed to setRadioButtons.
 * Progress and completion come back through BackgroundWorker events, which set the bar, re-enable
 * the buttons and report any failure on the error panel.
 */
using MetroFramework.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace _eldeNo_CustomScenConfigPro
{
    /// <summary>
    /// Copies the files of the chosen season into their destinations in the background, showing
    /// the progress and holding the season buttons while it copies.
    /// </summary>
    class DRATAZOSeasonsWorker : MetroProgressBar
    {
        private BackgroundWorker worker;
        private List<DRATAZOSeason> radioButtons;
        private List<Season> seasons;
        private DRATAZOErrorPanel errorPanel;

        public DRATAZOSeasonsWorker()
        {
            Width = 190;
            Height = 10;
            // Starts empty, so enableRadioButtons does nothing until setRadioButtons supplies the
            // buttons.
            radioButtons = new List<DRATAZOSeason>();
            worker = new BackgroundWorker();
            // Without this, every ReportProgress call in worker_DoWork throws
            // InvalidOperationException.
            worker.WorkerReportsProgress = true;
            worker.DoWork += worker_DoWork;
            worker.ProgressChanged += worker_ProgressChanged;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
        }

        public void setRadioButtons(List<DRATAZOSeason> radioButtons)
        {
            this.radioButtons = radioButtons;
        }

        /// <summary>
        /// A season chosen while another is still copying is not copied.
        /// </summary>
        public void run(List<Season> seasons, DRATAZOErrorPanel errorPanel)
        {
            if (worker.IsBusy)
            {
                return;
            }

            this.seasons = seasons;
            this.errorPanel = errorPanel;
            Value = 0;
            enableRadioButtons(false);
            worker.RunWorkerAsync();
        }

        private void enableRadioButtons(bool enabled)
        {
            foreach (DRATAZOSeason radioButton in radioButtons)
            {
                radioButton.Enabled = enabled;
            }
        }

        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The total across all seasons is counted first, so the percentage covers the whole
            // run rather than one season. When the total is zero, the inner loop never runs and
            // the division below is never reached.
            int count = 0;
            foreach (Season season in seasons)
            {
                count += season.getSourceFiles().Count;
            }

            int copied = 0;
            foreach (Season season in seasons)
            {
                foreach (string file in season.getSourceFiles())
                {
                    // The first failure, such as a missing source file, ends the run and leaves
                    // the remaining files uncopied. The exception reaches
                    // worker_RunWorkerCompleted as e.Error.
                    File.Copy(file, Path.Combine(season.getDestination(), Path.GetFileName(file)), true);
                    copied++;
                    // Integer percentage of the whole run: with 3 files the bar reads 33, 66 and
                    // then 100.
                    worker.ReportProgress(copied * 100 / count);
                }
            }
        }

        void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Value = e.ProgressPercentage;
        }

        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs whether or not the copy failed, so the season buttons never stay locked.
            enableRadioButtons(true);
            if (e.Error != null)
            {
                errorPanel.setMessage("The season could not be switched.", e.Error.Message, e.Error);
            }
        }
    }
}
