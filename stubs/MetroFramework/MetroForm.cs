// Stand-in for the MetroFramework UI library (see MetroPaint.cs).
using System.Drawing;
using System.Windows.Forms;
using MetroFramework.Components;
using MetroFramework.Drawing;

namespace MetroFramework.Forms
{
    /// <summary>
    /// A form painted in its theme, with its Text drawn as the title in the top padding and an
    /// optional one-pixel border in its style colour.
    /// </summary>
    public class MetroForm : Form
    {
        private MetroThemeStyle theme;
        private MetroColorStyle style;
        private MetroBorderStyle borderStyle;
        private MetroStyleManager styleManager;
        private bool resizable;

        public MetroForm()
        {
            Padding = new Padding(20, 60, 20, 20);
            Resizable = true;
            Theme = MetroThemeStyle.Light;
        }

        public MetroThemeStyle Theme
        {
            get { return theme; }
            set
            {
                theme = value;
                MetroPaint.paint(this, value, MetroPaint.backColor(value));
                MetroPaint.applyTheme(this, value);
                Invalidate();
            }
        }

        public MetroColorStyle Style
        {
            get { return style; }
            set
            {
                style = value;
                Invalidate();
            }
        }

        public MetroStyleManager StyleManager
        {
            get { return styleManager; }
            set
            {
                styleManager = value;
                Theme = value.Theme;
                Style = value.Style;
            }
        }

        public bool Resizable
        {
            get { return resizable; }
            set
            {
                resizable = value;
                FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
            }
        }

        public MetroBorderStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                Invalidate();
            }
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        /// <summary>
        /// Mono sizes an AutoSize form without its filling child and then leaves that child
        /// unplaced; the form grows by the child's height here and is laid out as a fixed one.
        /// </summary>
        protected override void OnShown(System.EventArgs e)
        {
            if (AutoSize)
            {
                Size size = ClientSize;
                foreach (Control control in Controls)
                {
                    if (control.Visible && control.Dock == DockStyle.Fill)
                    {
                        size.Height += control.GetPreferredSize(Size.Empty).Height;
                    }
                }
                AutoSize = false;
                ClientSize = size;
            }
            base.OnShown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Font font = new Font("Segoe UI", 24f, FontStyle.Regular, GraphicsUnit.Pixel))
            using (Brush brush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(Text, font, brush, 20, 20);
            }
            if (borderStyle == MetroBorderStyle.FixedSingle)
            {
                using (Pen pen = new Pen(MetroPaint.styleColor(style)))
                {
                    e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
                }
            }
        }
    }
}
