// Stands in for the DotNetBar enums and style objects that Argon's designer code sets.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eDotNetBarStyle { Metro, StyleManagerControlled }
    public enum eStyle { Windows7Blue, Metro, Office2016 }
    public enum eColorSchemePart { None, BarBackground, BarDockedBorder, ItemText, PanelBackground, PanelBackground2, PanelBorder, PanelText }
    public enum eCornerType { Inherit, Square }
    public enum eButtonColor { OrangeWithBackground }
    public enum eButtonStyle { Default, ImageAndText }
    public enum eBorderType { None, SingleLine }
    public enum eStyleBorderType { None, Solid }
    public enum eOrientation { Horizontal, Vertical }
    public enum eTabStripAlignment { Top, Bottom }
    public enum eLayoutType { Toolbar, DockContainer }
    public enum eDockSide { None, Top }
    public enum eGrabHandleStyle { None, Office2003 }
    public enum eImagePosition { Left, Right }
    public enum eItemAlignment { Near, Far }
    public enum eTabItemColor { Default, Apple, Orange, Red }
    public enum eTooltipColor { Default, Lavender }
    public enum eShortcut { F1, F5, CtrlA, CtrlC, CtrlV, CtrlX, CtrlY, CtrlZ, Del, Ins }

    internal static class ShortcutMap
    {
        public static Keys ToKeys(eShortcut s)
        {
            switch (s)
            {
                case eShortcut.F1: return Keys.F1;
                case eShortcut.F5: return Keys.F5;
                case eShortcut.CtrlA: return Keys.Control | Keys.A;
                case eShortcut.CtrlC: return Keys.Control | Keys.C;
                case eShortcut.CtrlV: return Keys.Control | Keys.V;
                case eShortcut.CtrlX: return Keys.Control | Keys.X;
                case eShortcut.CtrlY: return Keys.Control | Keys.Y;
                case eShortcut.CtrlZ: return Keys.Control | Keys.Z;
                case eShortcut.Del: return Keys.Delete;
                default: return Keys.Insert;
            }
        }
    }

    /// <summary>A colour that is either set or taken from a colour scheme part.</summary>
    public class ColorEx
    {
        public Color Color { get; set; } = Color.Empty;
        public eColorSchemePart ColorSchemePart { get; set; }
        public static implicit operator ColorEx(Color c) => new ColorEx { Color = c };
    }

    /// <summary>Look of a panel, label or tree element; only the colours feed the drawing.</summary>
    public class ElementStyle
    {
        public string Class { get; set; } = "";
        public string Name { get; set; }
        public ColorEx BackColor1 { get; set; } = new ColorEx();
        public ColorEx BackColor2 { get; set; } = new ColorEx();
        public ColorEx BorderColor { get; set; } = new ColorEx();
        public ColorEx ForeColor { get; set; } = new ColorEx();
        public Color BackColor { get => BackColor1.Color; set => BackColor1.Color = value; }
        public StringAlignment Alignment { get; set; }
        public int GradientAngle { get; set; }
        public eBorderType Border { get; set; }
        public eCornerType CornerType { get; set; }
        public eStyleBorderType BorderBottom { get; set; }
        public eStyleBorderType BorderLeft { get; set; }
        public eStyleBorderType BorderRight { get; set; }
        public eStyleBorderType BorderTop { get; set; }
        public int BorderBottomWidth { get; set; }
        public int BorderLeftWidth { get; set; }
        public int BorderRightWidth { get; set; }
        public int BorderTopWidth { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public Font Font { get; set; }
    }

    /// <summary>Strips the small HTML-like markup (&lt;b&gt;, &lt;i&gt;, &lt;font&gt;, &lt;br/&gt;) that texts carry.</summary>
    internal static class Markup
    {
        public static string Plain(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            text = System.Text.RegularExpressions.Regex.Replace(text, @"<br\s*/?>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return System.Text.RegularExpressions.Regex.Replace(text, "<[^>]+>", "");
        }
    }
}

namespace DevComponents.DotNetBar.Metro.ColorTables
{
    public class MetroColorGeneratorParameters
    {
        public MetroColorGeneratorParameters(System.Drawing.Color canvasColor, System.Drawing.Color baseColor) { }
    }
}

