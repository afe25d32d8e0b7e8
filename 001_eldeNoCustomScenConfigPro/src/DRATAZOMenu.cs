/*
 * Builds the row of clickable icons beside the heading: an About item always, and social and
 * website items only when their links are non-empty. Icon bitmaps are chosen from
 * Configuration.THEME at construction, so the theme must be settled before the menu is created.
 * Link items open their URL through the shell and report failures in the shared error panel. The
 * About item builds a message box that lists the product version, the licensed scenery name and
 * credits.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
namespace _eldeNo_CustomScenConfigPro
{
    /// <summary>
    /// The icon row at the top right of the form. It starts as wide as the tab page's right
    /// column.
    /// </summary>
    class DRATAZOMenu : FlowLayoutPanel
    {
        /// <summary>
        /// Shared with Main; link failures are reported here instead of throwing.
        /// </summary>
        DRATAZOErrorPanel errorPanel;
        /// <summary>
        /// Scenery title passed in from Main's heading text; shown in the licence line of the About
        /// box.
        /// </summary>
        string scenery;
        string facebook;
        string website;

        public DRATAZOMenu(DRATAZOErrorPanel errorPanel, string scenery, string facebook, string website)
        {
            this.Width = Configuration.TABPAGE_RIGHT_WIDTH;
            this.Height = 36;

            this.errorPanel = errorPanel;

            this.scenery = scenery;

            this.facebook = facebook;
            this.website = website;

            this.BackColor = Color.Transparent;

            this.FlowDirection = FlowDirection.LeftToRight;
            this.WrapContents = true;

            // Each icon has a normal and a hover bitmap. The dark theme uses the plain resources,
            // and any other theme uses the _light variants.
            Bitmap info = Configuration.THEME == MetroFramework.MetroThemeStyle.Dark ? _eldeNo_CustomScenConfigPro.Properties.Resources.info : _eldeNo_CustomScenConfigPro.Properties.Resources.info_light;
            Bitmap infoHover = Configuration.THEME == MetroFramework.MetroThemeStyle.Dark ? _eldeNo_CustomScenConfigPro.Properties.Resources.info_hover : _eldeNo_CustomScenConfigPro.Properties.Resources.info_light_hover;

            Bitmap fb = Configuration.THEME == MetroFramework.MetroThemeStyle.Dark ? _eldeNo_CustomScenConfigPro.Properties.Resources.social : _eldeNo_CustomScenConfigPro.Properties.Resources.social_light;
            Bitmap fbHover = Configuration.THEME == MetroFramework.MetroThemeStyle.Dark ? _eldeNo_CustomScenConfigPro.Properties.Resources.social_hover : _eldeNo_CustomScenConfigPro.Properties.Resources.social_light_hover;
            
            Bitmap wb = Configuration.THEME == MetroFramework.MetroThemeStyle.Dark ? _eldeNo_CustomScenConfigPro.Properties.Resources.website : _eldeNo_CustomScenConfigPro.Properties.Resources.website_light;
            Bitmap wbHover = Configuration.THEME == MetroFramework.MetroThemeStyle.Dark ? _eldeNo_CustomScenConfigPro.Properties.Resources.website_hover : _eldeNo_CustomScenConfigPro.Properties.Resources.website_light_hover;

            DRATAZOMenuItem infoItem = new DRATAZOMenuItem(info, infoHover, "About");
            this.Controls.Add(infoItem);
            infoItem.Click += info_Click;

            DRATAZOMenuItem fbItem = new DRATAZOMenuItem(fb, fbHover, "Facebook");
            // An item is added to the panel only when its link exists, so a missing item leaves no
            // gap in the left-to-right flow.
            if (facebook != null && facebook != String.Empty)
            {
                this.Controls.Add(fbItem);
            }
            fbItem.Click += fb_Click;

            DRATAZOMenuItem wbItem = new DRATAZOMenuItem(wb, wbHover, "Website");
            if (website != null && website != String.Empty)
            {
                this.Controls.Add(wbItem);
            }
            wbItem.Click += wb_Click;
        }

        void wb_Click(object sender, EventArgs e)
        {
            try
            {
                // Process.Start with a URL hands it to the shell's default handler. A failure,
                // such as no associated browser, shows a message instead.
                Process.Start(website);
            }
            catch
            {
                errorPanel.setMessage("Could not start your default browser.");
            }
        }

        void fb_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start(facebook);
            }
            catch
            {
                errorPanel.setMessage("Could not start your default browser.");
            }
        }

        void info_Click(object sender, EventArgs e)
        {
            DRATAZOMessageBox box = new DRATAZOMessageBox("", "About");
            box.setAboutLayout();
            // Two extra rows of height are added after the rows are appended. With 30-pixel rows
            // and the default 3-pixel margin on each side, that is 2 times (30 + 6) = 72 pixels.
            int extraRows = 2;
            DRATAZOMenuItemLabel versionRow = new DRATAZOMenuItemLabel(_eldeNo_CustomScenConfigPro.Properties.Resources.arrow, "eldeNo - Scenery Configurator Pro v" + this.ProductVersion);
            box.panel.Controls.Add(versionRow);
            DRATAZOMenuItemLabel licenceRow = new DRATAZOMenuItemLabel(_eldeNo_CustomScenConfigPro.Properties.Resources.arrow, "Licensed to " + this.scenery);
            box.panel.Controls.Add(licenceRow);
            DRATAZOMenuItemLabel iconsRow = new DRATAZOMenuItemLabel(_eldeNo_CustomScenConfigPro.Properties.Resources.arrow, "Icons from flaticon.com");
            box.panel.Controls.Add(iconsRow);
            DRATAZOMenuItemLabel copyrightRow = new DRATAZOMenuItemLabel(_eldeNo_CustomScenConfigPro.Properties.Resources.arrow, "© 2017 eldeNo Scenery Design");
            box.panel.Controls.Add(copyrightRow);
            box.Height += extraRows * (versionRow.Height + versionRow.Margin.Vertical);
            box.ShowDialog();
            // The dialog is modal, so it is disposed only after the user closes it.
            box.Dispose();
        }
    }
}
