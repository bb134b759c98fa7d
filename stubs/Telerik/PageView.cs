// Stand-in for the Telerik UI library's page view and tree view: a page strip of buttons over the
// selected page, and a TreeView whose nodes know their root.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public enum StripViewButtons { None, All }
    public enum StripViewItemAlignment { Near, Center, Far }
    public enum StripViewItemFitMode { None, Fill }
    public enum StripViewAlignment { Top, Left, Right, Bottom }
    public enum PageViewContentOrientation { Auto, Horizontal }

    public class RadPageViewCancelEventArgs : CancelEventArgs
    {
        public RadPageViewCancelEventArgs(RadPageViewPage page) { Page = page; }
        public RadPageViewPage Page { get; private set; }
    }
    public class RadPageViewIndexChangingEventArgs : CancelEventArgs
    {
        public RadPageViewIndexChangingEventArgs(RadPageViewPage page, int index) { Page = page; NewIndex = index; }
        public RadPageViewPage Page { get; private set; }
        public int NewIndex { get; private set; }
    }

    /// <summary>A page's header in the strip: hiding it removes the header, not the page.</summary>
    public class RadPageViewItem : RadElement
    {
        private readonly Button mButton;
        private ElementVisibility mVisibility = ElementVisibility.Visible;
        internal RadPageViewItem(Button button) { mButton = button; }
        public new ElementVisibility Visibility
        {
            get { return mVisibility; }
            set { mVisibility = value; mButton.Visible = value == ElementVisibility.Visible; }
        }
    }

    public class RadPageViewPage : Panel
    {
        internal readonly Button Header = new Button { AutoSize = true, FlatStyle = FlatStyle.Flat, Margin = new Padding(0, 0, 2, 0) };
        public RadPageViewPage()
        {
            Item = new RadPageViewItem(Header);
            Dock = DockStyle.Fill;
        }
        public RadPageViewItem Item { get; private set; }
        public Image Image { get { return Header.Image; } set { Header.Image = value; } }
        /// <summary>The header's tooltip; a page without text shows it on its header too.</summary>
        public string ToolTipText
        {
            get { return mToolTip; }
            set { mToolTip = value; if (string.IsNullOrEmpty(Text)) Header.Text = value; }
        }
        private string mToolTip;
        public TextImageRelation TextImageRelation { get { return Header.TextImageRelation; } set { Header.TextImageRelation = value; } }
        public ContentAlignment TextAlignment { get { return Header.TextAlign; } set { Header.TextAlign = value; } }
        public ContentAlignment ImageAlignment { get { return Header.ImageAlign; } set { Header.ImageAlign = value; } }
        public override string Text { get { return base.Text; } set { base.Text = value; Header.Text = value; } }
        public RadPageView Owner { get; internal set; }
    }

    public class RadPageViewStripElement : RadElement
    {
        /// <summary>
        /// All strip settings here are only stored: the header strip is always a row of buttons
        /// docked at the top, while Telerik places, aligns and sizes the strip and its items by
        /// them.
        /// </summary>
        public StripViewButtons StripButtons { get; set; }
        public StripViewItemAlignment ItemAlignment { get; set; }
        public StripViewItemFitMode ItemFitMode { get; set; }
        public StripViewAlignment StripAlignment { get; set; }
        public PageViewContentOrientation ItemContentOrientation { get; set; }
        public RadElement ContentArea { get; } = new RadElement();
    }

    /// <summary>The pages of a page view, in the order of their headers.</summary>
    public class RadPageViewPageCollection : IEnumerable<RadPageViewPage>
    {
        private readonly RadPageView mOwner;
        private readonly List<RadPageViewPage> mPages = new List<RadPageViewPage>();
        internal RadPageViewPageCollection(RadPageView owner) { mOwner = owner; }
        public int Count { get { return mPages.Count; } }
        public RadPageViewPage this[int index] { get { return mPages[index]; } }
        public int IndexOf(RadPageViewPage page) { return mPages.IndexOf(page); }
        public bool Contains(RadPageViewPage page) { return mPages.Contains(page); }
        public void Add(RadPageViewPage page)
        {
            if (mPages.Contains(page)) return;
            mPages.Add(page);
            mOwner.Attach(page);
        }
        public void Remove(RadPageViewPage page)
        {
            if (mPages.Remove(page)) mOwner.Detach(page);
        }
        public void Clear() { foreach (var p in mPages.ToArray()) Remove(p); }
        public IEnumerator<RadPageViewPage> GetEnumerator() { return mPages.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return mPages.GetEnumerator(); }
    }

    /// <summary>Pages with a header strip; the selected page fills the rest. Changing page raises
    /// SelectedPageChanging (which may cancel) and then SelectedPageChanged.</summary>
    public class RadPageView : Control, ISupportInitialize, IThemedControl
    {
        private readonly FlowLayoutPanel mStrip = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = false };
        private readonly RadPageViewStripElement mStripElement = new RadPageViewStripElement();
        private RadPageViewPage mSelected;
        private bool mAttaching;

        public event EventHandler<RadPageViewCancelEventArgs> SelectedPageChanging;
        /// <summary>
        /// This stub never raises PageIndexChanging, whereas Telerik raises it when a page's
        /// position among the pages is about to change.
        /// </summary>
        public event EventHandler<RadPageViewIndexChangingEventArgs> PageIndexChanging;
        public event EventHandler SelectedPageChanged;

        public RadPageView()
        {
            Pages = new RadPageViewPageCollection(this);
            mAttaching = true;
            Controls.Add(mStrip);
            mAttaching = false;
        }
        public RadPageViewPageCollection Pages { get; private set; }
        public RadPageViewStripElement ViewElement { get { return mStripElement; } }
        public RadElement GetChildAt(int index) { return index == 0 ? mStripElement : null; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public string ThemeName { get; set; }

        public RadPageViewPage SelectedPage
        {
            get { return mSelected; }
            set
            {
                if (value == mSelected || (value != null && !Pages.Contains(value))) return;
                if (value != null)
                {
                    var args = new RadPageViewCancelEventArgs(value);
                    if (SelectedPageChanging != null) SelectedPageChanging(this, args);
                    if (args.Cancel) return;
                }
                mSelected = value;
                foreach (RadPageViewPage p in Pages)
                {
                    p.Visible = p == value;
                    p.Header.BackColor = p == value ? SystemColors.Highlight : SystemColors.Control;
                    p.Header.ForeColor = p == value ? SystemColors.HighlightText : SystemColors.ControlText;
                }
                if (SelectedPageChanged != null) SelectedPageChanged(this, EventArgs.Empty);
            }
        }

        internal void Attach(RadPageViewPage page)
        {
            page.Owner = this;
            mAttaching = true;
            if (!Controls.Contains(page)) Controls.Add(page);
            mAttaching = false;
            page.BringToFront();
            page.Header.Click -= Header_Click;
            page.Header.Click += Header_Click;
            mStrip.Controls.Add(page.Header);
            page.Visible = false;
            if (mSelected == null) SelectedPage = page;
        }
        internal void Detach(RadPageViewPage page)
        {
            mStrip.Controls.Remove(page.Header);
            mAttaching = true;
            Controls.Remove(page);
            mAttaching = false;
            page.Owner = null;
            if (mSelected == page) mSelected = null;
        }
        private void Header_Click(object sender, EventArgs e)
        {
            foreach (RadPageViewPage p in Pages) if (p.Header == sender) SelectedPage = p;
        }
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            var page = e.Control as RadPageViewPage;
            if (!mAttaching && page != null) Pages.Add(page);
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A tree node whose Name holds its key; RootNode is its top-level ancestor.</summary>
    public class RadTreeNode : TreeNode
    {
        public RadTreeNode() { }
        public RadTreeNode(string text) : base(text) { }
        public RadTreeNode RootNode
        {
            get
            {
                TreeNode n = this;
                while (n.Parent != null) n = n.Parent;
                return (RadTreeNode)n;
            }
        }
        public object Value { get; set; }
    }

    public class RadTreeView : TreeView, ISupportInitialize, IThemedControl
    {
        public RootRadElement RootElement { get; } = new RootRadElement();
        public string ThemeName { get; set; }
        public new RadTreeNode SelectedNode { get { return base.SelectedNode as RadTreeNode; } set { base.SelectedNode = value; } }
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace Telerik.WinControls.UI
{
    /// <summary>A tab strip event's arguments: the tab it is about.</summary>
    public class TabEventArgs : EventArgs
    {
        public TabEventArgs(object tab) { Tab = tab; }
        public object Tab { get; private set; }
    }
}
