// Stand-in for the Telerik UI library's menus: RadItem models that each keep a Windows Forms
// ToolStripItem in step, so a RadContextMenu or RadMenu shows and clicks like a ContextMenuStrip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace Telerik.WinControls
{
    /// <summary>An item of a menu, strip or list: text, tag, visibility and Click, shown through its ToolStripItem.</summary>
    public class RadItem : Component
    {
        private ToolStripItem mStrip;
        private ElementVisibility mVisibility = ElementVisibility.Visible;

        public event EventHandler Click;

        public ToolStripItem StripItem
        {
            get
            {
                if (mStrip == null)
                {
                    mStrip = CreateStripItem();
                    mStrip.Click += (s, e) => OnClick(e);
                    mStrip.Available = mVisibility == ElementVisibility.Visible;
                }
                return mStrip;
            }
        }
        protected virtual ToolStripItem CreateStripItem() { return new ToolStripMenuItem(); }

        public string Text { get { return StripItem.Text; } set { StripItem.Text = value; } }
        public string Name { get { return StripItem.Name; } set { StripItem.Name = value; } }
        public object Tag { get; set; }
        public Image Image { get { return StripItem.Image; } set { StripItem.Image = value; } }
        public bool Enabled { get { return StripItem.Enabled; } set { StripItem.Enabled = value; } }
        public Font Font { get { return StripItem.Font; } set { StripItem.Font = value; } }
        public string ToolTipText { get { return StripItem.ToolTipText; } set { StripItem.ToolTipText = value; } }
        /// <summary>
        /// These properties are only stored and change nothing in how the item is shown, unlike
        /// Telerik, where they set its accessibility data, style class, size limits, alignment,
        /// stretching and spacing.
        /// </summary>
        public string AccessibleDescription { get; set; }
        public string AccessibleName { get; set; }
        public string Class { get; set; }
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public bool StretchHorizontally { get; set; }
        public bool StretchVertically { get; set; }
        public Padding Padding { get; set; }
        public Padding Margin { get; set; }

        /// <summary>Hidden and Collapsed both take the item out of its menu.</summary>
        public ElementVisibility Visibility
        {
            get { return mVisibility; }
            // Both Hidden and Collapsed set Available to false here, unlike Telerik, where Hidden
            // still keeps the item's space and only Collapsed frees it.
            set { mVisibility = value; StripItem.Available = value == ElementVisibility.Visible; }
        }

        public void PerformClick() { OnClick(EventArgs.Empty); }
        protected virtual void OnClick(EventArgs e) { if (Click != null) Click(this, e); }
    }

    /// <summary>The items of a menu: every change is mirrored in the ToolStripItemCollection it shows.</summary>
    public class RadItemOwnerCollection : IEnumerable<RadItem>
    {
        private readonly List<RadItem> mItems = new List<RadItem>();
        private readonly Func<ToolStripItemCollection> mTarget;
        public RadItemOwnerCollection(Func<ToolStripItemCollection> target) { mTarget = target; }

        public int Count { get { return mItems.Count; } }
        public RadItem this[int index] { get { return mItems[index]; } }
        public void Add(RadItem item) { Insert(mItems.Count, item); }
        public void AddRange(params RadItem[] items) { foreach (RadItem i in items) Add(i); }
        public void Insert(int index, RadItem item)
        {
            mItems.Insert(index, item);
            mTarget().Insert(index, item.StripItem);
        }
        public void Remove(RadItem item)
        {
            if (mItems.Remove(item)) mTarget().Remove(item.StripItem);
        }
        public void RemoveAt(int index) { Remove(mItems[index]); }
        public void Clear()
        {
            mItems.Clear();
            mTarget().Clear();
        }
        public bool Contains(RadItem item) { return mItems.Contains(item); }
        public int IndexOf(RadItem item) { return mItems.IndexOf(item); }
        public IEnumerator<RadItem> GetEnumerator() { return mItems.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return mItems.GetEnumerator(); }
    }
}

namespace Telerik.WinControls.UI
{
    public enum RadDirection { Left, Right, Up, Down }

    public class RadMenuItemBase : RadItem
    {
        public RadDirection PopupDirection { get; set; }
    }

    /// <summary>A menu entry with a submenu; DropDownOpening can be cancelled.</summary>
    public class RadMenuItem : RadMenuItemBase
    {
        private RadItemOwnerCollection mItems;
        public event CancelEventHandler DropDownOpening;
        public event EventHandler DropDownClosed;

        public RadMenuItem() { }
        public RadMenuItem(string text) { Text = text; }
        public RadMenuItem(string text, object tag) { Text = text; Tag = tag; }

        protected override ToolStripItem CreateStripItem()
        {
            var mi = new ToolStripMenuItem();
            mi.DropDownOpening += (s, e) =>
            {
                // A Cancel set by a handler is never read, so the submenu opens anyway, unlike
                // Telerik, where a cancelled DropDownOpening keeps it closed.
                var args = new CancelEventArgs();
                if (DropDownOpening != null) DropDownOpening(this, args);
            };
            mi.DropDownClosed += (s, e) => { if (DropDownClosed != null) DropDownClosed(this, e); };
            return mi;
        }
        private ToolStripMenuItem MenuStrip { get { return (ToolStripMenuItem)StripItem; } }

        public RadItemOwnerCollection Items
        {
            get { return mItems ?? (mItems = new RadItemOwnerCollection(() => MenuStrip.DropDownItems)); }
        }
        public RadDropDownMenu DropDown { get { return new RadDropDownMenu(MenuStrip.DropDown, ShowChildItems); } }
        public bool IsChecked { get { return MenuStrip.Checked; } set { MenuStrip.Checked = value; } }
        public bool CheckOnClick { get { return MenuStrip.CheckOnClick; } set { MenuStrip.CheckOnClick = value; } }
        public string HintText { get { return MenuStrip.ShortcutKeyDisplayString; } set { MenuStrip.ShortcutKeyDisplayString = value; } }
        /// <summary>
        /// KeyTip and DescriptionText are only stored; Telerik shows the description text beneath
        /// the item's text, but this stub shows nothing.
        /// </summary>
        public string KeyTip { get; set; }
        public string DescriptionText { get; set; }

        /// <summary>Opens the submenu as a user's hover would, raising DropDownOpening.</summary>
        public void ShowChildItems() { if (MenuStrip.Owner != null && MenuStrip.Owner.Visible) MenuStrip.ShowDropDown(); }
    }

    public class RadMenuSeparatorItem : RadMenuItemBase
    {
        protected override ToolStripItem CreateStripItem() { return new ToolStripSeparator(); }
    }

    /// <summary>A menu entry that is a button (no submenu).</summary>
    public class RadMenuButtonItem : RadMenuItemBase
    {
        public event MouseEventHandler MouseDown;
        public RadButtonElement ButtonElement { get; } = new RadButtonElement();
        protected override ToolStripItem CreateStripItem()
        {
            var item = new ToolStripMenuItem();
            item.MouseDown += (s, e) => { if (MouseDown != null) MouseDown(this, e); };
            return item;
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            ButtonElement.PerformClick();
        }
    }

    public class RadButtonElement : RadElement
    {
        public event EventHandler Click;
        public bool ShowBorder { get; set; }
        public string AccessibleName { get; set; }
        public string AccessibleDescription { get; set; }
        public void PerformClick() { if (Click != null) Click(this, EventArgs.Empty); }
    }

    public enum RadPopupCloseReason { Mouse, Keyboard, CloseCalled, AppFocusChange }

    /// <summary>The drop-down of a menu: it can be moved, shown again and closed.</summary>
    public class RadDropDownMenu
    {
        private readonly ToolStripDropDown mDropDown;
        private readonly Action mShow;
        internal RadDropDownMenu(ToolStripDropDown dropDown, Action show) { mDropDown = dropDown; mShow = show; }
        public int Left { get { return mDropDown.Left; } set { mDropDown.Left = value; } }
        public int Width { get { return mDropDown.Width; } }
        public void Show() { mShow(); }
        /// <summary>
        /// The reason argument is ignored, and the drop-down is always closed with CloseCalled,
        /// whereas Telerik passes the given reason on to its close events.
        /// </summary>
        public void ClosePopup(RadPopupCloseReason reason) { mDropDown.Close(ToolStripDropDownCloseReason.CloseCalled); }
    }

    /// <summary>A menu entry holding a drop-down list: its ComboBoxElement is the list.</summary>
    public class RadMenuComboItem : RadMenuItemBase
    {
        private RadDropDownListElement mCombo;
        protected override ToolStripItem CreateStripItem()
        {
            var host = new ToolStripComboBox();
            host.DropDownStyle = ComboBoxStyle.DropDownList;
            mCombo = new RadDropDownListElement(host.ComboBox);
            return host;
        }
        public RadDropDownListElement ComboBoxElement { get { var s = StripItem; return mCombo; } }
        public RadElement GetChildAt(int index) { return index == 3 ? ComboBoxElement : null; }
    }

    /// <summary>A context menu: a ContextMenuStrip whose Opening is DropDownOpening.</summary>
    public class RadContextMenu : Component, IThemedControl
    {
        private readonly ContextMenuStrip mStrip = new ContextMenuStrip();
        private RadItemOwnerCollection mItems;
        public event CancelEventHandler DropDownOpening;
        public event EventHandler DropDownOpened;
        public event EventHandler DropDownClosed;

        public RadContextMenu() { Init(); }
        public RadContextMenu(IContainer container) { if (container != null) container.Add(this); Init(); }
        private void Init()
        {
            mStrip.Opening += (s, e) => { if (DropDownOpening != null) DropDownOpening(this, e); };
            mStrip.Closed += (s, e) => { if (DropDownClosed != null) DropDownClosed(this, e); };
            mStrip.Opened += (s, e) => { if (DropDownOpened != null) DropDownOpened(this, e); };
        }
        public RadDropDownMenu DropDown { get { return new RadDropDownMenu(mStrip, () => mStrip.Show(mStrip.Location)); } }
        public ContextMenuStrip Strip { get { return mStrip; } }
        public RadItemOwnerCollection Items { get { return mItems ?? (mItems = new RadItemOwnerCollection(() => mStrip.Items)); } }
        /// <summary>
        /// The theme name is only stored and no theme is applied, unlike Telerik, which styles the
        /// menu from the named theme.
        /// </summary>
        public string ThemeName { get; set; }
        public void Show(Control control, Point location) { mStrip.Show(control, location); }
        public void Show(Point screenLocation) { mStrip.Show(screenLocation); }
        protected override void Dispose(bool disposing) { if (disposing) mStrip.Dispose(); base.Dispose(disposing); }
    }

    /// <summary>Attaches context menus to controls.</summary>
    public class RadContextMenuManager : Component
    {
        public void SetRadContextMenu(Control control, RadContextMenu menu) { control.ContextMenuStrip = menu == null ? null : menu.Strip; }
    }

    /// <summary>A menu bar.</summary>
    public class RadMenu : MenuStrip, ISupportInitialize, IThemedControl
    {
        private RadItemOwnerCollection mItems;
        public new RadItemOwnerCollection Items { get { return mItems ?? (mItems = new RadItemOwnerCollection(() => base.Items)); } }
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }
}
