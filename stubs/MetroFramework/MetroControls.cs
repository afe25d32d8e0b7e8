// Stand-in for the MetroFramework UI library (see MetroPaint.cs).
using System.Drawing;
using System.Windows.Forms;

namespace MetroFramework.Controls
{
    public class MetroButton : Button, IMetroThemed
    {
        private MetroThemeStyle theme;

        public MetroButton()
        {
            FlatStyle = FlatStyle.Flat;
            Theme = MetroThemeStyle.Light;
        }

        public MetroThemeStyle Theme
        {
            get { return theme; }
            set { theme = value; MetroPaint.paint(this, value, MetroPaint.controlColor(value)); }
        }
    }

    public class MetroTextBox : TextBox, IMetroThemed
    {
        private MetroThemeStyle theme;

        public MetroTextBox()
        {
            BorderStyle = BorderStyle.FixedSingle;
            Theme = MetroThemeStyle.Light;
        }

        public MetroThemeStyle Theme
        {
            get { return theme; }
            set { theme = value; MetroPaint.paint(this, value, MetroPaint.backColor(value)); }
        }
    }

    public class MetroLabel : Label, IMetroThemed
    {
        private MetroThemeStyle theme;

        public MetroThemeStyle Theme
        {
            get { return theme; }
            set { theme = value; MetroPaint.paint(this, value, Color.Transparent); }
        }
    }

    public class MetroCheckBox : CheckBox, IMetroThemed
    {
        private MetroThemeStyle theme;

        public MetroThemeStyle Theme
        {
            get { return theme; }
            set { theme = value; MetroPaint.paint(this, value, Color.Transparent); }
        }
    }

    public class MetroRadioButton : RadioButton, IMetroThemed
    {
        private MetroThemeStyle theme;

        public MetroThemeStyle Theme
        {
            get { return theme; }
            set { theme = value; MetroPaint.paint(this, value, Color.Transparent); }
        }
    }

    public class MetroProgressBar : ProgressBar, IMetroThemed
    {
        private MetroThemeStyle theme;

        public MetroThemeStyle Theme
        {
            get { return theme; }
            set { theme = value; MetroPaint.paint(this, value, MetroPaint.controlColor(value)); }
        }
    }

    /// <summary>
    /// Its tab pages take the form's theme (MetroPaint.applyTheme); Style is kept for the caller.
    /// </summary>
    public class MetroTabControl : TabControl
    {
        public MetroColorStyle Style { get; set; }
    }
}
