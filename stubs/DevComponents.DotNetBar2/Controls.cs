// Stands in for DotNetBar's plain controls (PanelEx, LabelX, ButtonX, NavigationPane, StyleManager, SuperTooltip),
// built on the standard WinForms controls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class PanelEx : Panel
    {
        public ElementStyle Style { get; } = new ElementStyle();
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public Color CanvasColor { get; set; }
        public Color DisabledBackColor { get; set; }
        public override string Text { get => base.Text; set { base.Text = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!Style.BackColor1.Color.IsEmpty)
                using (var b = new SolidBrush(Style.BackColor1.Color)) e.Graphics.FillRectangle(b, ClientRectangle);
            if (Style.Border != eBorderType.None)
                using (var p = new Pen(Style.BorderColor.Color.IsEmpty ? SystemColors.ControlDark : Style.BorderColor.Color))
                    e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
            if (!string.IsNullOrEmpty(Text))
                using (var f = new StringFormat { Alignment = Style.Alignment, LineAlignment = StringAlignment.Center })
                using (var b = new SolidBrush(Style.ForeColor.Color.IsEmpty ? ForeColor : Style.ForeColor.Color))
                    e.Graphics.DrawString(Markup.Plain(Text), Font, b, ClientRectangle, f);
        }
    }

    public class PanelDockContainer : PanelEx { }

    public class LabelX : Label
    {
        public LabelX() { BackgroundStyle = new ElementStyle(); }
        public ElementStyle BackgroundStyle { get; }
        public StringAlignment TextAlignment
        {
            get => TextAlign == ContentAlignment.MiddleCenter ? StringAlignment.Center : TextAlign == ContentAlignment.MiddleRight ? StringAlignment.Far : StringAlignment.Near;
            set => TextAlign = value == StringAlignment.Center ? ContentAlignment.MiddleCenter : value == StringAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
        }
        public override string Text { get => base.Text; set => base.Text = Markup.Plain(value); }
        public override bool AutoSize { get => base.AutoSize; set => base.AutoSize = value; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var s = BackgroundStyle;
            if (s.BorderTop == eStyleBorderType.None && s.BorderLeft == eStyleBorderType.None) return;
            using (var p = new Pen(s.BorderColor.Color.IsEmpty ? SystemColors.ControlDark : s.BorderColor.Color))
                e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
        }
    }

    public class ButtonX : Button
    {
        public ButtonX() { }
        public eButtonColor ColorTable { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public eButtonStyle ButtonStyle { get; set; }
        public eImagePosition ImagePosition { get; set; }
        public string Tooltip { get; set; }
        public override string Text { get => base.Text; set => base.Text = Markup.Plain(value); }
    }

    public class StyleManager : Component
    {
        public StyleManager() { }
        public StyleManager(IContainer container) { container?.Add(this); }
        public eStyle ManagerStyle { get; set; }
        public Metro.ColorTables.MetroColorGeneratorParameters MetroColorParameters { get; set; }
    }

    public class SuperTooltipInfo
    {
        public SuperTooltipInfo(string headerText, string footerText, string bodyText, Image bodyImage, Image footerImage, eTooltipColor color)
        {
            HeaderText = headerText; BodyText = bodyText;
        }
        internal string HeaderText { get; }
        internal string BodyText { get; }
    }

    /// <summary>Rich tooltips, shown as plain ToolTips (header in the title, markup stripped).</summary>
    public class SuperTooltip : Component
    {
        readonly ToolTip tip = new ToolTip { AutoPopDelay = 30000, InitialDelay = 500 };
        readonly Dictionary<object, SuperTooltipInfo> infos = new Dictionary<object, SuperTooltipInfo>();

        public SuperTooltip() { }
        public SuperTooltip(IContainer container) { container?.Add(this); }
        public string LicenseKey { get; set; }

        public void SetSuperTooltip(object control, SuperTooltipInfo info)
        {
            infos[control] = info;
            if (control is Control c)
                tip.SetToolTip(c, info == null ? null : Markup.Plain(info.BodyText));
        }


        public void ShowTooltip(object control)
        {
            if (!(control is Control c) || !infos.TryGetValue(control, out var info) || info == null) return;
            tip.ToolTipTitle = Markup.Plain(info.HeaderText);
            tip.Show(Markup.Plain(info.BodyText), c, c.Width / 2, c.Height, 30000);
        }
    }

    /// <summary>A side pane: a button per panel at the bottom; the panel of the checked button is shown.</summary>
    public class NavigationPane : Panel
    {
        readonly ToolStrip buttons = new ToolStrip { Dock = DockStyle.Bottom, GripStyle = ToolStripGripStyle.Hidden, LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow, RenderMode = ToolStripRenderMode.System };
        readonly Label title = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };

        public NavigationPane()
        {
            Items = new SubItemsCollection(this);
            Controls.Add(buttons);
            Controls.Add(title);
        }

        public SubItemsCollection Items { get; }
        public eDotNetBarStyle Style { get; set; }
        ButtonItem CheckedButton => Items.OfType<ButtonItem>().FirstOrDefault(b => b.Checked);

        readonly HashSet<ButtonItem> hooked = new HashSet<ButtonItem>();

        public void RecalcLayout()
        {
            Bar.ClearStrip(buttons);
            foreach (BaseItem item in Items)
            {
                if (!(item is ButtonItem bi)) continue;
                if (hooked.Add(bi)) bi.CheckedChanged += (s, e) => { if (bi.Checked) Select(bi); };
                if (!bi.Visible) continue;
                var b = new ToolStripButton(Markup.Plain(bi.Text), bi.Image) { Checked = bi.Checked, DisplayStyle = ToolStripItemDisplayStyle.ImageAndText, ImageAlign = ContentAlignment.MiddleLeft, TextAlign = ContentAlignment.MiddleLeft };
                b.Click += (s, e) => Select(bi);
                buttons.Items.Add(b);
            }
            if (CheckedButton == null) { var first = Items.OfType<ButtonItem>().FirstOrDefault(); if (first != null) { Select(first); return; } }
            var sel = CheckedButton;
            title.Text = sel == null ? "" : Markup.Plain(sel.Text);
            foreach (var p in Controls.OfType<NavigationPanePanel>())
            {
                p.Dock = DockStyle.Fill;
                p.Visible = p.ParentItem == sel;
                if (p.Visible) p.BringToFront();
            }
        }

        bool selecting;

        /// <summary>Checks one button (unchecking the others) and shows its panel.</summary>
        void Select(ButtonItem bi)
        {
            if (selecting) return;
            selecting = true;
            try
            {
                foreach (var b in Items.OfType<ButtonItem>()) if (b != bi) b.Checked = false;
                bi.Checked = true;
            }
            finally { selecting = false; }
            RecalcLayout();
        }

        protected override void OnCreateControl() { base.OnCreateControl(); RecalcLayout(); }
    }

    public class NavigationPanePanel : PanelDockContainer
    {
        public ButtonItem ParentItem { get; set; }
    }
}

namespace DevComponents.DotNetBar.Validator
{
    public enum eHighlightColor { None, Red, Green }

    /// <summary>Draws a coloured frame round the controls given a highlight colour.</summary>
    public class Highlighter : Component
    {
        readonly Dictionary<Control, eHighlightColor> colors = new Dictionary<Control, eHighlightColor>();
        public Highlighter() { }
        public Highlighter(IContainer container) { container?.Add(this); }
        public Control ContainerControl { get; set; }
        public string LicenseKey { get; set; }

        public void SetHighlightColor(Control control, eHighlightColor color)
        {
            if (control == null) return;
            if (!colors.ContainsKey(control)) control.Paint += Draw;
            colors[control] = color;
            control.Invalidate();
        }

        eHighlightColor GetHighlightColor(Control control) => colors.TryGetValue(control, out var c) ? c : eHighlightColor.None;

        void Draw(object sender, PaintEventArgs e)
        {
            var ctl = (Control)sender;
            Color c;
            switch (GetHighlightColor(ctl))
            {
                case eHighlightColor.Red: c = Color.Red; break;
                case eHighlightColor.Green: c = Color.Green; break;
                default: return;
            }
            using (var p = new Pen(c, 3)) e.Graphics.DrawRectangle(p, 1, 1, ctl.Width - 3, ctl.Height - 3);
        }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class TextBoxX : TextBox
    {
        public ElementStyle Border { get; } = new ElementStyle();
    }

    public class DataGridViewX : DataGridView { }

    public class ReflectionLabel : Label
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public override string Text { get => base.Text; set => base.Text = Markup.Plain(value); }
    }

    /// <summary>A message strip: picture, text, and optional Options/Close buttons.</summary>
    public class WarningBox : Panel
    {
        readonly PictureBox picture = new PictureBox { Dock = DockStyle.Left, Width = 24, SizeMode = PictureBoxSizeMode.CenterImage };
        readonly Label label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
        readonly Button options = new Button { Dock = DockStyle.Right, Text = "Options", AutoSize = true };
        readonly Button close = new Button { Dock = DockStyle.Right, Text = "X", Width = 24 };

        public WarningBox()
        {
            Height = 33;
            Controls.Add(label);
            Controls.Add(options);
            Controls.Add(close);
            Controls.Add(picture);
            options.Click += (s, e) => OptionsClick?.Invoke(this, EventArgs.Empty);
            close.Click += (s, e) => { Visible = false; CloseClick?.Invoke(this, EventArgs.Empty); };
        }

        public override string Text { get => base.Text; set { base.Text = value; label.Text = Markup.Plain(value); } }
        public Image Image { get => picture.Image; set { picture.Image = value; picture.Visible = value != null; } }
        public bool CloseButtonVisible { get => close.Visible; set => close.Visible = value; }
        public bool OptionsButtonVisible { get => options.Visible; set => options.Visible = value; }
        public string OptionsText { get => options.Text; set => options.Text = value; }
        public event EventHandler OptionsClick;
        public event EventHandler CloseClick;
    }

    /// <summary>A progress bar that draws its Text over the fill.</summary>
    public class ProgressBarX : Control
    {
        int min, max = 100, value;
        public ProgressBarX() { SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true); }
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public bool TextVisible { get; set; }
        public int Minimum { get => min; set { min = value; Redraw(); } }
        public int Maximum { get => max; set { max = value; Redraw(); } }
        public int Value { get => value; set { this.value = Math.Max(min, Math.Min(max, value)); Redraw(); } }
        string text = "";
        public override string Text { get => text; set { text = value ?? ""; Redraw(); } }

        /// <summary>Progress is reported from worker threads: the repaint is posted to the control's thread.</summary>
        void Redraw()
        {
            if (IsHandleCreated && InvokeRequired) BeginInvoke((Action)Invalidate);
            else Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(SystemColors.Window);
            int w = max > min ? (int)((long)(Width - 2) * (value - min) / (max - min)) : 0;
            g.FillRectangle(Brushes.LightGreen, 1, 1, w, Height - 2);
            g.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
            if (TextVisible && !string.IsNullOrEmpty(Text))
                using (var f = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(Text, Font, Brushes.Black, ClientRectangle, f);
        }
    }

    /// <summary>A spinning busy indicator, drawn while IsRunning.</summary>
    public class CircularProgress : Control
    {
        readonly Timer timer = new Timer { Interval = 100 };
        int step;
        public CircularProgress()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            timer.Tick += (s, e) => { step = (step + 1) % 12; Invalidate(); };
        }
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public bool IsRunning { get => timer.Enabled; set { timer.Enabled = value; Invalidate(); } }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!IsRunning) return;
            int d = Math.Min(Width, Height) - 4;
            if (d <= 0) return;
            using (var p = new Pen(Color.SteelBlue, 3))
                e.Graphics.DrawArc(p, (Width - d) / 2, (Height - d) / 2, d, d, step * 30, 90);
        }
        protected override void Dispose(bool disposing) { if (disposing) timer.Dispose(); base.Dispose(disposing); }
    }
}
