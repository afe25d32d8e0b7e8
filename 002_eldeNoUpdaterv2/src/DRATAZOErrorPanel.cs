/*
 * Turns the message panel into a red error banner that setMessage fills and shows, and that the
 * inherited close label hides again. The message and exception lists are only ever cleared here,
 * when the banner is closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace _eldeNo___Updater_v2
{
    //A simple notification template, nothing special
    class DRATAZOErrorPanel:DRATAZOMessagePanel
    {
        private List<String> messages;
        private List<Exception> exceptions;

        public DRATAZOErrorPanel()
        {
            this.BackColor = Color.Firebrick;
            messages = new List<string>();
            exceptions = new List<Exception>();
            close.Click += close_Click;
        }

        public void setMessage(string message)
        {
            label.Text = message;
            label.Enabled = false;
            this.Visible = true;
        }

        /// <summary>
        /// Not related to Control.Dispose: it only hides the banner and empties the lists, so
        /// setMessage can show the banner again.
        /// </summary>
        private void dispose()
        {
            this.Visible = false;
            exceptions.Clear();
            messages.Clear();
        }

        private void close_Click(object sender, EventArgs e)
        {
            dispose();
        }
    }
}
