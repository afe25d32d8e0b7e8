/*
 * A small fixed-size Metro form that takes its theme and style manager from the application's
 * shared style manager. A subclass fills the whole window with a read-only text box that lists
 * error messages one per line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using MetroFramework.Forms;
using System.Windows.Forms;
using MetroFramework.Controls;
using MetroFramework;
 
namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZOMailer : MetroForm
    {
        public DRATAZOMailer()
        {
            // The shared style manager must be set before any of these forms is built, since both
            // values are read from it here.
            Theme = Main.styleManager.Theme;
            StyleManager = Main.styleManager;
            ClientSize = new System.Drawing.Size(300, 300);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DRATAZOMailer";
            Resizable = false;
            SizeGripStyle = SizeGripStyle.Hide;            
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DRATAZOMailer));
            this.SuspendLayout();
            // 
            // DRATAZOMailer
            // 
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DRATAZOMailer";
            this.ResumeLayout(false);

        }
    }   

    class DRATAZOMailerErrorReport : DRATAZOMailer
    {
        List<string> messages;
        List<Exception> exceptions;

        public DRATAZOMailerErrorReport(List<string> messages, List<Exception> exceptions)
        {        
            this.messages = messages;
            this.exceptions = exceptions;
            Text = "Error Report";
            MetroTextBox textBox = new MetroTextBox();
            textBox.Multiline = true;
            // Theme was already copied from the shared style manager by the base constructor, so
            // the text box matches the form.
            textBox.Theme = Theme;
            textBox.Dock = DockStyle.Fill;
            textBox.ReadOnly = true;
            Controls.Add(textBox);
            
            // The messages are written once, at construction; later changes to the list do not
            // show.
            foreach(string message in messages)
            {
                textBox.AppendText(message + Environment.NewLine);
            }

        }
    }
}
