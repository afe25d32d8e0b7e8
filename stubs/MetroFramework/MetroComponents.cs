// Stand-in for the MetroFramework UI library (see MetroPaint.cs).
using System.ComponentModel;
using System.Windows.Forms;
using MetroFramework.Forms;

namespace MetroFramework.Components
{
    /// <summary>
    /// Holds the theme and colour style and hands them to its owner form.
    /// </summary>
    public class MetroStyleManager : Component
    {
        private MetroThemeStyle theme = MetroThemeStyle.Light;
        private MetroColorStyle style = MetroColorStyle.Blue;

        public MetroForm Owner { get; set; }

        public MetroThemeStyle Theme
        {
            get { return theme; }
            set
            {
                theme = value;
                if (Owner != null)
                {
                    Owner.Theme = value;
                }
            }
        }

        public MetroColorStyle Style
        {
            get { return style; }
            set
            {
                style = value;
                if (Owner != null)
                {
                    Owner.Style = value;
                }
            }
        }
    }

    public class MetroToolTip : ToolTip
    {
    }
}
