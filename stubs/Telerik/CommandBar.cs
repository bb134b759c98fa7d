// Stand-in for the Telerik UI library's command bar: rows of strips, each strip a Windows Forms
// ToolStrip whose buttons are RadItems.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadCommandBar : UserControl, ISupportInitialize, IThemedControl
    {
        public RadCommandBar() { Rows = new CommandBarRowCollection(this); }
        public CommandBarRowCollection Rows { get; private set; }
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }

        internal void AddStrip(CommandBarStripElement strip)
        {
            // Each strip becomes its own full-width ToolStrip docked to the top, and the bar takes
            // the height of the last strip added, so rows are simply stacked; Telerik instead lays
            // a row's strips side by side and sizes the bar to all of its rows.
            strip.Strip.Dock = DockStyle.Top;
            Controls.Add(strip.Strip);
            Height = strip.Strip.Height;
        }
    }

    public class CommandBarRowCollection
    {
        private readonly RadCommandBar mOwner;
        internal CommandBarRowCollection(RadCommandBar owner) { mOwner = owner; }
        public void AddRange(params CommandBarRowElement[] rows)
        {
            foreach (CommandBarRowElement row in rows)
            {
                row.Owner = mOwner;
                foreach (CommandBarStripElement strip in row.Strips) mOwner.AddStrip(strip);
            }
        }
    }

    public class CommandBarRowElement : RadElement
    {
        public CommandBarRowElement() { Strips = new CommandBarStripCollection(this); }
        internal RadCommandBar Owner { get; set; }
        public string DisplayName { get; set; }
        public CommandBarStripCollection Strips { get; private set; }
        public event MouseEventHandler LostMouseCapture;
        internal void OnLostMouseCapture(MouseEventArgs e) { if (LostMouseCapture != null) LostMouseCapture(this, e); }
    }

    public class CommandBarStripCollection : List<CommandBarStripElement>
    {
        private readonly CommandBarRowElement mRow;
        internal CommandBarStripCollection(CommandBarRowElement row) { mRow = row; }
        public new void AddRange(IEnumerable<CommandBarStripElement> strips)
        {
            foreach (CommandBarStripElement strip in strips)
            {
                Add(strip);
                strip.Strip.MouseCaptureChanged += (s, e) => mRow.OnLostMouseCapture(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
                if (mRow.Owner != null) mRow.Owner.AddStrip(strip);
            }
        }
    }

    /// <summary>A strip of buttons: child 0 is its grip and child 2 its overflow button.</summary>
    public class CommandBarStripElement : RadElement
    {
        /// <summary>
        /// The grip and overflow button are empty elements that do nothing here, so strips can't be
        /// dragged and have no overflow menu, unlike Telerik's, where the grip moves or floats a
        /// strip and the overflow button lists the items that don't fit.
        /// </summary>
        private readonly RadElement[] mChildren = { new RadCommandBarGrip(), new RadElement(), new RadCommandBarOverflowButton() };
        internal readonly ToolStrip Strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, CanOverflow = false, Padding = Padding.Empty };
        private RadItemOwnerCollection mItems;
        public RadItemOwnerCollection Items { get { return mItems ?? (mItems = new RadItemOwnerCollection(() => Strip.Items)); } }
        public string DisplayName { get; set; }
        public Form FloatingForm { get; set; }
        public string Name { get; set; }
        public new RadElement GetChildAt(int index) { return index < mChildren.Length ? mChildren[index] : null; }
    }

    public class RadCommandBarGrip : RadElement { }
    public class RadCommandBarOverflowButton : RadElement { }

    /// <summary>An item of a strip; its size is its button's.</summary>
    public class RadCommandBarBaseItem : RadItem
    {
        protected override ToolStripItem CreateStripItem() { return new ToolStripButton(); }
        /// <summary>The room the button takes in its strip, margins included.</summary>
        public Size Size { get { return new Size(StripItem.Width + StripItem.Margin.Horizontal, StripItem.Height + StripItem.Margin.Vertical); } }
    }

    public class CommandBarButton : RadCommandBarBaseItem { }
}
