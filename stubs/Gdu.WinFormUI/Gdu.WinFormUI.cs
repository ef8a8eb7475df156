// Stand-in for the Gdu.WinFormUI control library: a plain progress bar on the standard ProgressBar,
// with the theme properties that FrmUpdate sets. Themed drawing is not rebuilt.
using System.Drawing;
using System.Windows.Forms;

namespace Gdu.WinFormUI
{
    public class ThemeProgressBarGreen
    {
        public bool DrawInnerBorder { get; set; }
        public bool DrawCoveredColorGlass { get; set; }
        public bool DrawLeadingEdge { get; set; }
        public bool DrawBackColorGlass { get; set; }
        public Color CoveredColor { get; set; }
        public Color BorderColor { get; set; }
        public Color BackColor { get; set; }
        public int BorderRadius { get; set; }
    }

    public class GMProgressBar : ProgressBar
    {
        public bool ShowPercentageText { get; set; }
        public ThemeProgressBarGreen XTheme { get; set; }

        /// <summary>
        /// The bar shows this value, from 0 to 100.
        /// </summary>
        public int Percentage
        {
            get { return Value; }
            set { Value = value; }
        }
    }
}
