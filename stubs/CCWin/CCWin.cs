// Stand-in for the CCWin skin library: a plain stand-in on the standard Windows Forms controls,
// holding only the types and properties that ConfirmUpdate sets. Skin drawing is not rebuilt.
using System.Drawing;
using System.Windows.Forms;

namespace CCWin
{
    public enum TitleType
    {
        EffectTitle
    }

    public class CCSkinMain : Form
    {
        public Image BackPalace { get; set; }
        public Rectangle BackRectangle { get; set; }
        public bool BackShade { get; set; }
        public bool BackToColor { get; set; }
        public Rectangle BorderRectangle { get; set; }
        public bool CanResize { get; set; }
        public Font CaptionFont { get; set; }
        public int CaptionHeight { get; set; }
        public TitleType EffectCaption { get; set; }
        public int EffectWidth { get; set; }
        public BorderStyle MdiBorderStyle { get; set; }
        public bool ShowBorder { get; set; }
        public bool ShowDrawIcon { get; set; }
        public Color TitleColor { get; set; }
        public Point TitleOffset { get; set; }
    }
}

namespace CCWin.SkinClass
{
    public enum ControlState
    {
        Normal
    }

    public enum RoundStyle
    {
        All
    }
}

namespace CCWin.SkinControl
{
    using CCWin.SkinClass;

    public class SkinButton : Button
    {
        public Rectangle BackRectangle { get; set; }
        public Color BaseColor { get; set; }
        public Color BorderColor { get; set; }
        public ControlState ControlState { get; set; }
        public Image DownBack { get; set; }
        public Color DownBaseColor { get; set; }
        public Color GlowColor { get; set; }
        public Color InnerBorderColor { get; set; }
        public bool IsDrawGlass { get; set; }
        public Image MouseBack { get; set; }
        public Color MouseBaseColor { get; set; }
        public Image NormlBack { get; set; }
        public int Radius { get; set; }
        public RoundStyle RoundStyle { get; set; }
    }

    public class SkinPictureBox : PictureBox
    {
    }

    public class SkinProgressBar : ProgressBar
    {
        public SkinProgressBar()
        {
            // The designer gives the bar a transparent BackColor, which a plain ProgressBar refuses.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public Image Back { get; set; }
        public Image BarBack { get; set; }
        public RoundStyle BarRadiusStyle { get; set; }
        public Color Border { get; set; }
        public bool Glass { get; set; }
        public Color InnerBorder { get; set; }
        public RoundStyle RadiusStyle { get; set; }
        public Color TrackBack { get; set; }
    }
}
