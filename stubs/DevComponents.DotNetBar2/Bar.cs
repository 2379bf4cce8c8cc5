// Stands in for DotNetBar's Bar, DockSite, document dock containers and DotNetBarManager: menus and toolbars become
// MenuStrip/ToolStrip, dock bars become a tab strip over the selected tab's panel, and a fill dock site lays its
// bars out by the container tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class Bar : Control, ISupportInitialize
    {
        bool wantVisible = true, initialising;
        ToolStrip strip;
        DockContainerItem selected;

        public Bar() : this("") { }
        public Bar(string text)
        {
            Text = text;
            Items = new SubItemsCollection(this);
            ItemsContainer = new ItemContainer(this);
            Dock = DockStyle.None;
        }

        public SubItemsCollection Items { get; }
        public ItemContainer ItemsContainer { get; }
        public eLayoutType LayoutType { get; set; }
        public bool MenuBar { get; set; }
        public bool AlwaysDisplayDockTab { get; set; }
        public bool CanCustomize { get; set; }
        public bool CanDockBottom { get; set; }
        public bool CanDockDocument { get; set; }
        public bool CanDockLeft { get; set; }
        public bool CanDockRight { get; set; }
        public bool CanDockTop { get; set; }
        public bool CanDockTab { get; set; }
        public bool CanUndock { get; set; }
        public bool CanMove { get; set; }
        public bool CanReorderTabs { get; set; }
        public bool Stretch { get; set; }
        public bool WrapItemsDock { get; set; }
        public bool AntiAlias { get; set; }
        public eTabStripAlignment DockTabAlignment { get; set; }
        public eDockSide DockSide { get; set; }
        public int DockLine { get; set; }
        public eGrabHandleStyle GrabHandleStyle { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public Rectangle GrabHandleRect => Rectangle.Empty;
        /// <summary>The tab strip of a dock bar (null for menus and toolbars).</summary>
        public Control DockTabControl => LayoutType == eLayoutType.DockContainer ? strip : null;
        internal DotNetBarManager Manager => (Parent as DockSite)?.Owner;
        internal bool WantVisible => wantVisible;

        public int SelectedDockTab
        {
            get => selected == null ? -1 : Items.IndexOf(selected);
            set { if (value >= 0 && value < Items.Count) SelectedDockContainerItem = Items[value] as DockContainerItem; }
        }

        public DockContainerItem SelectedDockContainerItem
        {
            get => selected;
            set
            {
                if (value == null || selected == value) return;
                selected = value;
                RecalcLayout();
                Manager?.OnActivated(value);
            }
        }

        protected override void SetVisibleCore(bool value)
        {
            wantVisible = value;
            base.SetVisibleCore(value);
            Parent?.PerformLayout();
        }

        public void BeginInit() { initialising = true; }
        public void EndInit() { initialising = false; RecalcLayout(); }

        internal void ItemsChanged()
        {
            if (selected != null && !Items.Contains(selected)) selected = null;
            RecalcLayout();
        }

        internal static ToolStripItem[] MakeUi(BaseItem item, bool inMenu)
        {
            var ui = item.CreateUi(inMenu);
            if (ui == null) return new ToolStripItem[0];
            if (!item.BeginGroup) return new[] { ui };
            ToolStripItem sep = new ToolStripSeparator();
            return new[] { sep, ui };
        }

        /// <summary>Rebuilds the strip from the items and shows the selected tab's panel.</summary>
        public void RecalcLayout()
        {
            if (initialising) return;
            SuspendLayout();
            if (LayoutType == eLayoutType.DockContainer) LayoutDockTabs();
            else LayoutToolbar();
            ResumeLayout(true);
            Parent?.PerformLayout();
        }

        void LayoutToolbar()
        {
            if (strip == null)
            {
                strip = MenuBar ? new MenuStrip() : new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
                strip.Dock = DockStyle.Fill;
                Controls.Add(strip);
            }
            ClearStrip(strip);
            // From the first far-aligned item on, items sit at the right end, in their order.
            var near = new List<ToolStripItem>();
            var far = new List<ToolStripItem>();
            foreach (BaseItem item in Items)
            {
                var ui = MakeUi(item, false);
                if (far.Count > 0 || item.ItemAlignment == eItemAlignment.Far) far.AddRange(ui); else near.AddRange(ui);
            }
            foreach (var ui in far) ui.Alignment = ToolStripItemAlignment.Right;
            far.Reverse();
            strip.Items.AddRange(near.ToArray());
            strip.Items.AddRange(far.ToArray());
            if (Dock == DockStyle.Top || Dock == DockStyle.Bottom || Dock == DockStyle.None) Height = strip.PreferredSize.Height;
        }

        void LayoutDockTabs()
        {
            if (strip == null)
            {
                strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockTabAlignment == eTabStripAlignment.Bottom ? DockStyle.Bottom : DockStyle.Top, RenderMode = ToolStripRenderMode.System };
                Controls.Add(strip);
            }
            var tabs = Items.OfType<DockContainerItem>().Where(i => i.Visible).ToList();
            if (selected == null || !tabs.Contains(selected)) selected = tabs.FirstOrDefault();
            ClearStrip(strip);
            foreach (var tab in tabs)
            {
                var t = tab;
                var b = new ToolStripButton(Markup.Plain(tab.Text), tab.Image) { Checked = tab == selected, CheckOnClick = false, DisplayStyle = ToolStripItemDisplayStyle.ImageAndText };
                var c = TabColor(tab.PredefinedTabColor);
                if (!c.IsEmpty) b.BackColor = c;
                b.Click += (s, e) => SelectedDockContainerItem = t;
                strip.Items.Add(b);
            }
            strip.Visible = AlwaysDisplayDockTab || tabs.Count > 1;
            foreach (BaseItem item in Items)
            {
                var ctl = (item as DockContainerItem)?.Control;
                if (ctl == null) continue;
                if (ctl.Parent != this) Controls.Add(ctl);
                ctl.Dock = DockStyle.Fill;
                ctl.Visible = item == selected;
            }
            selected?.Control?.BringToFront();
        }

        /// <summary>Removes and disposes the strip's items (hosted text boxes must not be left to the finaliser).</summary>
        internal static void ClearStrip(ToolStrip s)
        {
            var old = s.Items.Cast<ToolStripItem>().ToList();
            s.Items.Clear();
            foreach (var i in old) i.Dispose();
        }

        static Color TabColor(eTabItemColor c)
        {
            switch (c)
            {
                case eTabItemColor.Apple: return Color.YellowGreen;
                case eTabItemColor.Orange: return Color.Orange;
                case eTabItemColor.Red: return Color.Tomato;
                default: return Color.Empty;
            }
        }

        /// <summary>Finds an item by screen position.</summary>
        public class ItemContainer
        {
            readonly Bar bar;
            internal ItemContainer(Bar bar) { this.bar = bar; }
            public BaseItem ItemAtLocation(int x, int y)
            {
                if (bar.strip == null) return null;
                var pt = bar.strip.PointToClient(new Point(x, y));
                var ui = bar.strip.GetItemAt(pt);
                if (ui == null) return null;
                if (bar.LayoutType == eLayoutType.DockContainer)
                {
                    int i = bar.strip.Items.IndexOf(ui);
                    var tabs = bar.Items.OfType<DockContainerItem>().Where(t => t.Visible).ToList();
                    return i >= 0 && i < tabs.Count ? tabs[i] : null;
                }
                foreach (BaseItem item in bar.Items) if (item.Ui == ui) return item;
                return null;
            }
        }
    }

    public abstract class DocumentBaseContainer
    {
        public virtual int LayoutWidth { get; set; }
        public virtual int LayoutHeight { get; set; }
        internal abstract bool IsVisible { get; }
    }

    public class DocumentBarContainer : DocumentBaseContainer
    {
        public DocumentBarContainer() { }
        public DocumentBarContainer(Bar bar, int width, int height) { Bar = bar; LayoutWidth = width; LayoutHeight = height; }
        public Bar Bar { get; set; }
        internal override bool IsVisible => Bar != null && Bar.WantVisible;
    }

    public class DocumentDockContainer : DocumentBaseContainer
    {
        public DocumentDockContainer() { }
        public DocumentDockContainer(DocumentBaseContainer[] documents, eOrientation orientation)
        {
            Documents.AddRange(documents);
            Orientation = orientation;
        }
        public List<DocumentBaseContainer> Documents { get; } = new List<DocumentBaseContainer>();
        public eOrientation Orientation { get; set; }
        internal override bool IsVisible => Documents.Any(d => d.IsVisible);

        /// <summary>Unless set, a container is as large as its children laid side by side.</summary>
        public override int LayoutWidth
        {
            get => base.LayoutWidth > 0 || Documents.Count == 0 ? base.LayoutWidth
                : Orientation == eOrientation.Horizontal ? Documents.Sum(d => d.LayoutWidth) : Documents.Max(d => d.LayoutWidth);
            set => base.LayoutWidth = value;
        }

        public override int LayoutHeight
        {
            get => base.LayoutHeight > 0 || Documents.Count == 0 ? base.LayoutHeight
                : Orientation == eOrientation.Vertical ? Documents.Sum(d => d.LayoutHeight) : Documents.Max(d => d.LayoutHeight);
            set => base.LayoutHeight = value;
        }

        internal DocumentBarContainer Find(Bar bar)
        {
            foreach (var d in Documents)
            {
                if (d is DocumentBarContainer b && b.Bar == bar) return b;
                var f = (d as DocumentDockContainer)?.Find(bar);
                if (f != null) return f;
            }
            return null;
        }

        /// <summary>Shares the rectangle among the visible children, in proportion to their sizes.</summary>
        internal void Arrange(Rectangle rc)
        {
            var shown = Documents.Where(d => d.IsVisible).ToList();
            if (shown.Count == 0) return;
            bool vertical = Orientation == eOrientation.Vertical;
            const int gap = 3;
            int total = shown.Sum(d => Math.Max(1, vertical ? d.LayoutHeight : d.LayoutWidth));
            int room = (vertical ? rc.Height : rc.Width) - gap * (shown.Count - 1);
            int pos = vertical ? rc.Top : rc.Left;
            for (int i = 0; i < shown.Count; i++)
            {
                var d = shown[i];
                int len = i == shown.Count - 1 ? (vertical ? rc.Bottom : rc.Right) - pos
                    : room * Math.Max(1, vertical ? d.LayoutHeight : d.LayoutWidth) / total;
                var r = vertical ? new Rectangle(rc.Left, pos, rc.Width, len) : new Rectangle(pos, rc.Top, len, rc.Height);
                if (d is DocumentBarContainer b) b.Bar.Bounds = r;
                else ((DocumentDockContainer)d).Arrange(r);
                pos += len + gap;
            }
        }
    }

    /// <summary>Sizes of the bars in a dock site's document tree.</summary>
    public class DocumentDockUIManager
    {
        readonly DockSite site;
        internal DocumentDockUIManager(DockSite site) { this.site = site; }
        public void SetBarHeight(Bar bar, int height)
        {
            var c = site.DocumentDockContainer?.Find(bar);
            if (c != null) { c.LayoutHeight = height; site.PerformLayout(); }
        }
        public void SetBarWidth(Bar bar, int width)
        {
            var c = site.DocumentDockContainer?.Find(bar);
            if (c != null) { c.LayoutWidth = width; site.PerformLayout(); }
        }
    }

    public class DockSite : Control
    {
        DocumentDockContainer document;
        public DockSite() { TabStop = false; }
        internal DotNetBarManager Owner;

        public DocumentDockContainer DocumentDockContainer { get => document; set { document = value; PerformLayout(); } }
        public DocumentDockUIManager GetDocumentUIManager() => new DocumentDockUIManager(this);
        public IEnumerable<Bar> Bars => Controls.OfType<Bar>();

        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (document != null && document.Documents.Count > 0)
            {
                // A side site is as deep as its visible bars ask (none: it closes up).
                bool shown = document.IsVisible;
                if (Dock == DockStyle.Top || Dock == DockStyle.Bottom)
                {
                    int h = shown ? document.LayoutHeight : 0;
                    if (Height != h) { Height = h; return; }
                }
                else if (Dock == DockStyle.Left || Dock == DockStyle.Right)
                {
                    int w = shown ? document.LayoutWidth : 0;
                    if (Width != w) { Width = w; return; }
                }
                if (shown) document.Arrange(new Rectangle(Point.Empty, ClientSize));
            }
            else
            {
                base.OnLayout(levent);
                if (Dock == DockStyle.Top || Dock == DockStyle.Bottom)
                {
                    int h = Controls.OfType<Bar>().Where(b => b.WantVisible).Sum(b => b.Height);
                    if (Height != h) Height = h;
                }
                else if (Dock == DockStyle.Left || Dock == DockStyle.Right)
                {
                    if (!Controls.OfType<Control>().Any(c => c.Visible) && Width != 0) Width = 0;
                }
            }
        }
    }

    public class ActiveDockContainerChangedEventArgs : EventArgs
    {
        public ActiveDockContainerChangedEventArgs(DockContainerItem item) { Item = item; }
        public DockContainerItem Item { get; }
    }

    public delegate void ActiveDockContainerChangedEventHandler(object sender, ActiveDockContainerChangedEventArgs e);

    /// <summary>The bars of a manager, found in its dock sites.</summary>
    public class BarCollection : IEnumerable<Bar>
    {
        readonly DotNetBarManager manager;
        internal BarCollection(DotNetBarManager manager) { this.manager = manager; }
        List<Bar> All() => manager.Sites().SelectMany(s => s.Controls.OfType<Bar>()).Distinct().ToList();
        public Bar this[string name] => All().FirstOrDefault(b => b.Name == name);
        public Bar this[int index] => All()[index];
        public int Count => All().Count;
        public bool Contains(Bar bar) => All().Contains(bar);
        public IEnumerator<Bar> GetEnumerator() => All().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DotNetBarManager : Component
    {
        DockSite left, right, top, bottom, fill, tleft, tright, ttop, tbottom;

        public DotNetBarManager() { Bars = new BarCollection(this); }
        public DotNetBarManager(IContainer container) : this() { container?.Add(this); }

        public BarCollection Bars { get; }
        public ShortcutsCollection AutoDispatchShortcuts { get; } = new ShortcutsCollection();
        public DockSite LeftDockSite { get => left; set => left = Own(value); }
        public DockSite RightDockSite { get => right; set => right = Own(value); }
        public DockSite TopDockSite { get => top; set => top = Own(value); }
        public DockSite BottomDockSite { get => bottom; set => bottom = Own(value); }
        public DockSite FillDockSite { get => fill; set => fill = Own(value); }
        public DockSite ToolbarLeftDockSite { get => tleft; set => tleft = Own(value); }
        public DockSite ToolbarRightDockSite { get => tright; set => tright = Own(value); }
        public DockSite ToolbarTopDockSite { get => ttop; set => ttop = Own(value); }
        public DockSite ToolbarBottomDockSite { get => tbottom; set => tbottom = Own(value); }
        public bool EnableFullSizeDock { get; set; }
        public string LicenseKey { get; set; }
        public Form ParentForm { get; set; }
        public UserControl ParentUserControl { get; set; }
        public bool ShowCustomizeContextMenu { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public bool UseGlobalColorScheme { get; set; }
        public DockContainerItem ActiveDockContainerItem { get; private set; }
        public event ActiveDockContainerChangedEventHandler ActiveDockContainerChanged;

        DockSite Own(DockSite s) { if (s != null) s.Owner = this; return s; }
        internal IEnumerable<DockSite> Sites() => new[] { fill, top, bottom, left, right, ttop, tbottom, tleft, tright }.Where(s => s != null);

        internal void OnActivated(DockContainerItem item)
        {
            ActiveDockContainerItem = item;
            ActiveDockContainerChanged?.Invoke(this, new ActiveDockContainerChangedEventArgs(item));
        }

        public void RemoveBar(Bar bar)
        {
            bar.Parent?.Controls.Remove(bar);
            foreach (var s in Sites()) s.PerformLayout();
        }

        /// <summary>Which bars and tabs are shown and which tab is selected, as text; setting it restores that.</summary>
        public string LayoutDefinition
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var bar in Bars)
                {
                    sb.Append(bar.Name).Append('|').Append(bar.WantVisible ? 1 : 0).Append('|').Append(bar.SelectedDockContainerItem?.Name);
                    foreach (BaseItem item in bar.Items) sb.Append('|').Append(item.Name).Append('=').Append(item.Visible ? 1 : 0);
                    sb.Append('\n');
                }
                return sb.ToString();
            }
            set
            {
                if (value == null) return;
                foreach (var line in value.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = line.Split('|');
                    var bar = Bars[parts[0]];
                    if (bar == null) continue;
                    for (int i = 3; i < parts.Length; i++)
                    {
                        var kv = parts[i].Split('=');
                        var item = bar.Items[kv[0]];
                        if (item != null) item.Visible = kv[1] == "1";
                    }
                    if (bar.Items[parts[2]] is DockContainerItem sel) bar.SelectedDockContainerItem = sel;
                    bar.Visible = parts[1] == "1";
                }
            }
        }
    }
}
