// Stand-in for the MetroFramework UI library, which no package registry here serves. Written from
// this project's callers: only the types and members they use, on plain Windows Forms controls.
using System.Drawing;
using System.Windows.Forms;

namespace MetroFramework
{
    public enum MetroThemeStyle
    {
        Light,
        Dark
    }

    public enum MetroColorStyle
    {
        Blue,
        Silver
    }

    internal interface IMetroThemed
    {
        MetroThemeStyle Theme { get; set; }
    }

    /// <summary>
    /// The colours of the two themes, and their spreading from a form to the controls in it.
    /// </summary>
    internal static class MetroPaint
    {
        public static Color backColor(MetroThemeStyle theme)
        {
            return theme == MetroThemeStyle.Dark ? Color.FromArgb(17, 17, 17) : Color.White;
        }

        public static Color foreColor(MetroThemeStyle theme)
        {
            return theme == MetroThemeStyle.Dark ? Color.FromArgb(221, 221, 221) : Color.Black;
        }

        public static Color controlColor(MetroThemeStyle theme)
        {
            return theme == MetroThemeStyle.Dark ? Color.FromArgb(51, 51, 51) : Color.FromArgb(230, 230, 230);
        }

        public static Color styleColor(MetroColorStyle style)
        {
            return style == MetroColorStyle.Blue ? Color.FromArgb(0, 174, 219) : Color.FromArgb(85, 85, 85);
        }

        public static void paint(Control control, MetroThemeStyle theme, Color backColor)
        {
            control.BackColor = backColor;
            control.ForeColor = foreColor(theme);
        }

        /// <summary>
        /// Themed controls take the theme; tab pages take its colours, and the rest inherit
        /// the form's colours.
        /// </summary>
        public static void applyTheme(Control parent, MetroThemeStyle theme)
        {
            foreach (Control control in parent.Controls)
            {
                IMetroThemed themed = control as IMetroThemed;
                if (themed != null)
                {
                    themed.Theme = theme;
                }
                else if (control is TabPage)
                {
                    paint(control, theme, backColor(theme));
                }
                applyTheme(control, theme);
            }
        }
    }
}

namespace MetroFramework.Drawing
{
    public enum MetroBorderStyle
    {
        None,
        FixedSingle
    }
}
