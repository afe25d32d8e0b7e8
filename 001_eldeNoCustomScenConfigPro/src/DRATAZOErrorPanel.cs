/*
 * A red message bar with two ways to report. The plain form only shows text; the detailed form
 * also queues the error text and the exception and makes the label clickable. Clicking the label
 * opens a modal error report of every queued error text, then hides the bar and empties both
 * queues; the close mark does the same without the report.
 */
using MetroFramework;
using MetroFramework.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZOErrorPanel : DRATAZOMessagePanel
    {
        private List<string> messages;
        private List<Exception> exceptions;

        public DRATAZOErrorPanel()
        {
            BackColor = Color.Firebrick;
            messages = new List<string>();
            exceptions = new List<Exception>();
            close.Click += close_Click;
            label.Click += label_Click;
        }

        public void setMessage(string message, string errorMessage, Exception exception)
        {
            // Detailed errors build up until the bar is dismissed, while the label shows only the
            // latest message.
            label.Text = message + " Click for details.";
            label.Enabled = true;
            exceptions.Add(exception);
            messages.Add(errorMessage);
            Visible = true;
        }

        public void setMessage(string message)
        {
            label.Text = message;
            // A disabled label gets no mouse clicks, so a plain message never opens the report.
            label.Enabled = false;
            Visible = true;
        }

        private void label_Click(object sender, EventArgs e)
        {
            // The report gets the live lists, which are cleared only after its dialog closes.
            using (DRATAZOMailerErrorReport errorReportUI = new DRATAZOMailerErrorReport(messages, exceptions))
            {
                errorReportUI.ShowDialog();
            }
            dispose();
        }

        private void dispose()
        {
            Visible = false;
            exceptions.Clear();
            messages.Clear();
        }

        private void close_Click(object sender, EventArgs e)
        {
            dispose();
        }
    }
}
