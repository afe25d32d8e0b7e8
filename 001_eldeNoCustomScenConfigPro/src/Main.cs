/*
 * The main window. At construction it records the program version, tests connectivity and loads
 * the first scenery XML found in scripts as a tab page. It then reads optional link and theme
 * settings, and builds the heading, the icon menu and a timer. Every ten seconds the timer
 * disables the controls while a simulator process is running. If the connection test succeeded, an
 * update check is sent, and its answer is shown in the scenery's update panel. On closing, the
 * current season is saved through Configuration.
 */
using MetroFramework.Components;
using MetroFramework.Controls;
using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using _eldeNo_CustomScenConfigPro.Properties;

namespace _eldeNo_CustomScenConfigPro
{
    public partial class Main : MetroForm
    {
        /// <summary>
        /// Only the first path is loaded, so sceneries holds at most one tab page.
        /// </summary>
        List<string> xmlPaths;
        List<Scenery> sceneries;

        DRATAZOErrorPanel errorPanel;
        MetroTabControl tabControl;
        DRATAZOMenu menu;

        public static MetroStyleManager styleManager;

        public Label heading;

        Timer timer = new Timer();

        string website;
        string facebook;

        JSONRequest request;

        public Main()
        {
            Configuration.ConfiguratorVersion = Convert.ToInt16(this.ProductVersion.Replace(".", String.Empty));

            Configuration.testInternetConnection();
            request = new JSONRequest();
            request.ConfiguratorUpdateHandler += Request_ConfiguratorUpdateHandler;

            InitializeComponent();

            xmlPaths = Directory.GetFiles("scripts/", "*.xml").ToList();

            styleManager = new MetroStyleManager();
            styleManager.Owner = this;
            styleManager.Style = MetroFramework.MetroColorStyle.Blue;
            this.StyleManager = styleManager;

            tabControl = new MetroTabControl();
            tabControl.Dock = DockStyle.Fill;
            tabControl.ItemSize = new Size(0, 15);
            tabControl.Style = MetroFramework.MetroColorStyle.Silver;
            this.Controls.Add(tabControl);

            errorPanel = new DRATAZOErrorPanel();
            this.Controls.Add(errorPanel);

            sceneries = new List<Scenery>();

            try
            {
                // A failure here, such as a missing title element, is reported in the error panel
                // and can leave sceneries empty. The rest of the constructor still runs.
                XDocument XmlSceneryDoc = XDocument.Load(xmlPaths.First());
                Scenery scenery = new Scenery(XmlSceneryDoc, xmlPaths.First());

                tabControl.TabPages.Add(scenery);
                sceneries.Add(scenery);

                XElement FB_Tag = XmlSceneryDoc.Descendants("facebook").FirstOrDefault();
                facebook = (FB_Tag != null && FB_Tag.Attribute("href") != null ? FB_Tag.Attribute("href").Value : null);

                XElement WB_Tag = XmlSceneryDoc.Descendants("website").FirstOrDefault();
                website = (WB_Tag != null && WB_Tag.Attribute("href") != null ? WB_Tag.Attribute("href").Value : null);

                XElement THEME_Tag = XmlSceneryDoc.Descendants("theme").FirstOrDefault();
                string themeStyle = THEME_Tag != null && THEME_Tag.Attribute("style") != null ? THEME_Tag.Attribute("style").Value : null;

                // Only the exact value Light changes the theme; any other value or a missing value
                // keeps Dark. This happens before the heading and menu are built because they read
                // the theme once.
                if (themeStyle == "Light")
                {
                    Configuration.THEME = MetroFramework.MetroThemeStyle.Light;
                }
            }
            catch (Exception ex)
            {
                errorPanel.setMessage("The scenery configuration could not be loaded.", ex.Message, ex);
            }

            

            heading = new Label();
            heading.AutoSize = true;
            heading.BackColor = Color.Transparent;
            heading.ForeColor = Configuration.THEME == MetroFramework.MetroThemeStyle.Light ? Color.Black : Color.White;
            heading.Font = new Font("Segoe UI", 25f, FontStyle.Regular, GraphicsUnit.Pixel);
            heading.Location = new Point(10, 35);
            try
            {
                heading.Text = sceneries.First().Name;
            }
            catch (Exception)
            {
                heading.Text = "";
            }

            this.Controls.Add(heading);

            // Must come after the heading and the link lookups, because the menu takes the heading
            // text and both links.
            addMenu();


            if (Configuration.THEME == MetroFramework.MetroThemeStyle.Light)
            {
                // The light theme gets a one-pixel border, so the padding gains one pixel on each
                // side and keeps the 75-pixel top area.
                this.BorderStyle = MetroFramework.Drawing.MetroBorderStyle.FixedSingle;
                this.Padding = new Padding(1, 75, 1, 1);
            }

            styleManager.Theme = Configuration.THEME;

            // 10000 milliseconds, so the simulator check runs every ten seconds on the UI thread.
            timer.Interval = 10000;
            timer.Tick += timer_Tick;
            timer.Start();


            if(Configuration.InternetConnection)
            {
                request.appUpdate();
            }
        }

        void Request_ConfiguratorUpdateHandler(object sender, JSONRequest.ConfiguratorUpdateEvent e)
        {
            try
            {
                Scenery scenery = sceneries.First();
                // Shown on the first scenery tab. If no scenery loaded, First throws and the empty
                // catch drops the offer.
                scenery.updatePanel.setMessageConfiguratorUpdate("Update for this program available! Click here to apply the update.", scenery.errorPanel, e.Resp.Url, e.Resp.Version);
            }
            catch {}
        }

        void timer_Tick(object sender, EventArgs e)
        {
            Process[] running_fsx = Process.GetProcessesByName("fsx");
            Process[] running_p3d = Process.GetProcessesByName("prepar3d");
            if (running_fsx.Length != 0)
            {
                errorPanel.setMessage("FSX is running! Controls have been temporarily disabled until you close the simulator.");
                tabControl.Enabled = false;
                menu.Enabled = false;
                return;
            } 
            else if(running_p3d.Length != 0)
            {
                
                errorPanel.setMessage("Prepar3D is running! Controls have been temporarily disabled until you close the simulator.");
                tabControl.Enabled = false;
                menu.Enabled = false;
                return;
            } 
            else if (errorPanel.Visible)
            {
                errorPanel.Visible = false;
            } 
            if(!tabControl.Enabled) 
            {
                menu.Enabled = true;
                tabControl.Enabled = true;
            }
        }

        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            Configuration.saveSceneryConfigs(sceneries);
        }

        private void addMenu()
        {
            menu = new DRATAZOMenu(errorPanel, heading.Text, this.facebook, this.website);
            // Right-aligned with a 12-pixel gap: at a width of 920, the menu starts at x = 648.
            menu.Location = new Point(this.Width -  Configuration.TABPAGE_RIGHT_WIDTH - 12, 35);
            this.Controls.Add(menu);
        }
    }
}
