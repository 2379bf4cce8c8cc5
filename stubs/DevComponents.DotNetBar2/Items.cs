// Stands in for DotNetBar's items (BaseItem, ButtonItem, LabelItem, TextBoxItem, DockContainerItem): shown through ToolStrip items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public abstract class BaseItem : Component
    {
        string text = "", tooltip;
        bool visible = true, enabled = true, beginGroup;
        Image image;
        internal ToolStripItem Ui;
        internal object OwnerObject;
        internal BaseItem ParentItem;

        protected BaseItem() { SubItems = new SubItemsCollection(this); }

        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public virtual string Text { get => text; set { text = value ?? ""; Sync(); } }
        public bool Visible { get => visible; set { visible = value; Sync(); OnVisibleChanged(); } }
        public bool Enabled { get => enabled; set { enabled = value; Sync(); } }
        public bool BeginGroup { get => beginGroup; set { beginGroup = value; Changed(); } }
        public string Tooltip { get => tooltip; set { tooltip = value; Sync(); } }
        public Image Image { get => image; set { image = value; Sync(); } }
        public Icon Icon { get => null; set { if (value != null) Image = value.ToBitmap(); } }
        public SubItemsCollection SubItems { get; }
        public eItemAlignment ItemAlignment { get; set; }
        public eDotNetBarStyle Style { get; set; }

        public event EventHandler Click;

        /// <summary>The manager or bar that holds this item.</summary>
        public object GetOwner()
        {
            BaseItem top = this;
            while (top.ParentItem != null) top = top.ParentItem;
            if (top.OwnerObject is Bar bar) return (object)bar.Manager ?? bar;
            return top.OwnerObject;
        }

        protected virtual void OnClick(EventArgs e) { Click?.Invoke(this, e); }
        protected virtual void OnVisibleChanged() { Changed(); }

        internal void Changed()
        {
            if (ParentItem != null) ParentItem.Changed();
            else (OwnerObject as Bar)?.RecalcLayout();
        }

        internal virtual void Sync()
        {
            if (Ui == null) return;
            Ui.Text = Markup.Plain(Text);
            Ui.Visible = Visible;
            Ui.Enabled = Enabled;
            Ui.ToolTipText = Tooltip ?? (Ui.DisplayStyle == ToolStripItemDisplayStyle.Image ? Markup.Plain(Text) : null);
            if (!(Ui is ToolStripLabel)) Ui.Image = Image;
        }

        /// <summary>Makes the ToolStrip item that shows this item.</summary>
        internal abstract ToolStripItem CreateUi(bool inMenu);
    }

    public class SubItemsCollection : CollectionBase
    {
        readonly object owner;
        internal SubItemsCollection(object owner) { this.owner = owner; }
        public BaseItem this[int index] => (BaseItem)List[index];
        public BaseItem this[string name]
        {
            get { foreach (BaseItem i in List) if (i.Name == name) return i; return null; }
        }
        public int Add(BaseItem item) => List.Add(item);
        public void AddRange(BaseItem[] items) { foreach (var i in items) List.Add(i); }
        public void Remove(BaseItem item) => List.Remove(item);
        public bool Contains(BaseItem item) => List.Contains(item);
        public int IndexOf(BaseItem item) => List.IndexOf(item);
        public void Insert(int index, BaseItem item) => List.Insert(index, item);

        protected override void OnInsertComplete(int index, object value)
        {
            var item = (BaseItem)value;
            if (owner is BaseItem p) item.ParentItem = p; else item.OwnerObject = owner;
            Touch();
        }
        protected override void OnRemoveComplete(int index, object value)
        {
            var item = (BaseItem)value;
            item.ParentItem = null; item.OwnerObject = null; item.Ui = null;
            Touch();
        }
        protected override void OnClearComplete() { Touch(); }
        void Touch()
        {
            if (owner is BaseItem p) p.Changed();
            else (owner as Bar)?.ItemsChanged();
        }
    }

    public class ButtonItem : BaseItem
    {
        bool isChecked;
        public ButtonItem() { }
        public ButtonItem(string name) { Name = name; }
        public ButtonItem(string name, string text) { Name = name; Text = text; }

        public bool Checked { get => isChecked; set { if (isChecked == value) return; isChecked = value; Sync(); CheckedChanged?.Invoke(this, EventArgs.Empty); } }
        public eImagePosition ImagePosition { get; set; }
        public Size ImageFixedSize { get; set; }
        public eButtonStyle ButtonStyle { get; set; }
        public bool ShowSubItems { get; set; } = true;
        public string OptionGroup { get; set; }
        public string AlternateShortCutText { get; set; }
        public ShortcutsCollection Shortcuts { get; } = new ShortcutsCollection();
        public event EventHandler CheckedChanged;

        internal override ToolStripItem CreateUi(bool inMenu)
        {
            ToolStripItem ui;
            if (inMenu || SubItems.Count > 0 && ShowSubItems)
            {
                var mi = new ToolStripMenuItem();
                if (ShowSubItems)
                    foreach (BaseItem sub in SubItems) mi.DropDownItems.AddRange(Bar.MakeUi(sub, true));
                if (Shortcuts.Count > 0)
                {
                    mi.ShortcutKeys = ShortcutMap.ToKeys(Shortcuts[0]);
                    if (!string.IsNullOrEmpty(AlternateShortCutText)) mi.ShortcutKeyDisplayString = AlternateShortCutText;
                }
                ui = mi;
            }
            else
            {
                ui = new ToolStripButton();
                if (ImagePosition == eImagePosition.Right) ui.TextImageRelation = TextImageRelation.TextBeforeImage;
            }
            // On a toolbar a default-style button with an image shows the image alone (its text is the tooltip).
            ui.DisplayStyle = !inMenu && ButtonStyle == eButtonStyle.Default && Image != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
            ui.Click += (s, e) => OnClick(EventArgs.Empty);
            Ui = ui;
            Sync();
            return ui;
        }

        internal override void Sync()
        {
            base.Sync();
            if (Ui is ToolStripMenuItem mi) mi.Checked = Checked;
            else if (Ui is ToolStripButton b) b.Checked = Checked;
        }
    }

    public class ShortcutsCollection : List<eShortcut> { }

    public class LabelItem : BaseItem
    {
        public LabelItem() { }
        public LabelItem(string name, string text) { Name = name; Text = text; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public int Width { get; set; }
        public Color BackColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;

        internal override ToolStripItem CreateUi(bool inMenu)
        {
            var l = new ToolStripLabel();
            l.Margin = new Padding(PaddingLeft, 1, PaddingRight, 2);
            if (Width > 0) { l.AutoSize = false; l.Width = Width; l.TextAlign = ContentAlignment.MiddleLeft; }
            if (!BackColor.IsEmpty) l.BackColor = BackColor;
            if (!ForeColor.IsEmpty) l.ForeColor = ForeColor;
            Ui = l;
            Sync();
            return l;
        }
    }

    /// <summary>A text box on a bar; Text is what the box holds.</summary>
    public class TextBoxItem : BaseItem
    {
        public TextBoxItem() { }
        public TextBoxItem(string name, string text) { Name = name; Text = text; }
        public int TextBoxWidth { get; set; } = 64;
        public Color WatermarkColor { get; set; }
        public Color FocusHighlightColor { get; set; }
        public TextBox TextBox => (Ui as ToolStripTextBox)?.TextBox;
        public event EventHandler TextChanged;

        public override string Text
        {
            get => base.Text;
            set { if (base.Text == (value ?? "")) return; base.Text = value; TextChanged?.Invoke(this, EventArgs.Empty); }
        }

        internal override ToolStripItem CreateUi(bool inMenu)
        {
            var t = new ToolStripTextBox { Text = Text, Width = TextBoxWidth, AutoSize = false };
            // A box change made by Sync itself is not echoed back: Mono raises TextChanged with the old text first.
            t.TextChanged += (s, e) => { if (!syncing) Text = t.Text; };
            Ui = t;
            Sync();
            return t;
        }
        internal override void Sync()
        {
            if (Ui == null) return;
            if (Ui.Text != Text) { syncing = true; try { Ui.Text = Text; } finally { syncing = false; } }
            Ui.Visible = Visible; Ui.Enabled = Enabled; Ui.ToolTipText = Tooltip;
        }
        bool syncing;
    }

    /// <summary>A dock tab: its Control is shown in the owning bar while the tab is selected.</summary>
    public class DockContainerItem : BaseItem
    {
        Control control;
        public DockContainerItem() { }
        public DockContainerItem(string name, string text) { Name = name; Text = text; }

        public Control Control
        {
            get => control;
            set { control = value; if (OwnerObject is Bar b && value != null && !b.Controls.Contains(value)) b.Controls.Add(value); Changed(); }
        }
        eTabItemColor tabColor;
        public eTabItemColor PredefinedTabColor { get => tabColor; set { tabColor = value; (OwnerObject as Bar)?.RecalcLayout(); } }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Selected
        {
            get => OwnerObject is Bar b && b.SelectedDockContainerItem == this;
            set { if (value && OwnerObject is Bar b) b.SelectedDockContainerItem = this; }
        }
        public override string Text { get => base.Text; set { base.Text = value; (OwnerObject as Bar)?.RecalcLayout(); } }

        internal override ToolStripItem CreateUi(bool inMenu) { return null; }
        internal override void Sync() { }
        protected override void OnVisibleChanged() { (OwnerObject as Bar)?.RecalcLayout(); }
    }
}
