/*
 * A bordered panel, at least 200 pixels wide, that stacks a title label and any added controls top
 * to bottom in a non-wrapping flow panel. Subclasses add their controls to panel after the label.
 * Text colour follows Configuration.THEME: black for light, white otherwise.
 */
using MetroFramework.Controls;
using System.Windows.Forms;
using MetroFramework;
using System.Drawing;
 
namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZOPanel : Panel
    {
        public FlowLayoutPanel panel;
        public MetroLabel label;

        public DRATAZOPanel()
        {
            label = new MetroLabel();
            label.AutoSize = true;
            ForeColor = (Configuration.THEME == MetroThemeStyle.Light ? Color.Black : Color.White);
         
            BorderStyle = BorderStyle.FixedSingle;
            AutoSize = true;
            // GrowOnly lets the panel enlarge to fit its contents but never shrink back.
            AutoSizeMode = AutoSizeMode.GrowOnly;
            MinimumSize = new Size(200, 0);

            panel = new FlowLayoutPanel();
            panel.BackColor = Color.Transparent;
            panel.FlowDirection = FlowDirection.TopDown;
            panel.Dock = DockStyle.Fill;
            panel.AutoSize = true;
            panel.WrapContents = false;

            panel.Controls.Add(label);
            Controls.Add(panel);
        }
    }
}
