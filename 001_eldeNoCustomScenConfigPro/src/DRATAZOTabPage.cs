using System.Windows.Forms;

namespace _eldeNo_CustomScenConfigPro
{
    /// <summary>
    /// Tab page with the option boxes on the left, a column of picture, description and buttons on
    /// the right, and the error and update banners across the top.
    /// </summary>
    class DRATAZOTabPage : TabPage
    {
        public FlowLayoutPanel panelLeft;
        public FlowLayoutPanel panelRight;
        public DRATAZOErrorPanel errorPanel;
        public DRATAZOUpdatePanel updatePanel;

        public DRATAZOTabPage()
        {
            panelLeft = new FlowLayoutPanel();
            panelLeft.Dock = DockStyle.Fill;
            panelLeft.AutoScroll = true;

            panelRight = new FlowLayoutPanel();
            panelRight.FlowDirection = FlowDirection.TopDown;
            panelRight.WrapContents = false;
            panelRight.Dock = DockStyle.Right;
            panelRight.Width = Configuration.TABPAGE_RIGHT_WIDTH;

            errorPanel = new DRATAZOErrorPanel();
            updatePanel = new DRATAZOUpdatePanel();

            // Docking runs from the last control added to the first, so the filling panel comes
            // first and the banners last.
            Controls.Add(panelLeft);
            Controls.Add(panelRight);
            Controls.Add(errorPanel);
            Controls.Add(updatePanel);
        }
    }
}
