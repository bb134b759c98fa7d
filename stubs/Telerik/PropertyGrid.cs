// Stand-in for the Telerik UI library's property grid: a Windows Forms PropertyGrid over the
// selected object, with a flat list of items whose Value, Visible and Enabled can be set in code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    /// <summary>One property of the selected object, by its display name.</summary>
    public class PropertyGridItem
    {
        private readonly RadPropertyGrid mGrid;
        private bool mVisible = true, mEnabled = true;

        internal PropertyGridItem(RadPropertyGrid grid, PropertyDescriptor property)
        {
            mGrid = grid;
            Property = property;
        }

        internal PropertyDescriptor Property { get; private set; }
        public string Label { get { return Property.DisplayName; } }
        public string Name { get { return Property.Name; } }

        /// <summary>Setting the value writes it to the object and raises the grid's PropertyValueChanged.</summary>
        public object Value
        {
            get { return Property.GetValue(mGrid.SelectedObject); }
            set
            {
                Property.SetValue(mGrid.SelectedObject, value);
                mGrid.OnItemValueChanged(this);
            }
        }
        public bool Visible { get { return mVisible; } set { if (mVisible != value) { mVisible = value; mGrid.ShowItems(); } } }
        public bool Enabled { get { return mEnabled; } set { if (mEnabled != value) { mEnabled = value; mGrid.ShowItems(); } } }
    }

    public class PropertyGridTableElement { public int ValueColumnWidth { get; set; } }
    public class PropertyGridElement { public PropertyGridTableElement PropertyTableElement { get; } = new PropertyGridTableElement(); }

    public class RadPropertyGrid : UserControl, ISupportInitialize, IThemedControl
    {
        private readonly PropertyGrid mGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        private object mSelected;

        public event PropertyGridSelectedObjectChangedEventHandler SelectedObjectChanged;
        public event PropertyGridItemValueChangedEventHandler PropertyValueChanged;
        /// <summary>
        /// PropertyValueChanging, SelectedGridItemChanging, Editing, EditorInitialized, Edited and
        /// PropertyValidating are declared but never raised here, so a handler that cancels or
        /// validates an edit has no effect; Telerik raises them as the user selects and edits
        /// items.
        /// </summary>
        public event PropertyGridItemValueChangingEventHandler PropertyValueChanging;
        public event RadPropertyGridCancelEventHandler SelectedGridItemChanging;
        public event PropertyGridItemEditingEventHandler Editing;
        public event PropertyGridItemEditorInitializedEventHandler EditorInitialized;
        public event PropertyGridItemEditedEventHandler Edited;
        public event PropertyValidatingEventHandler PropertyValidating;

        public RadPropertyGrid()
        {
            Controls.Add(mGrid);
            mGrid.PropertyValueChanged += (s, e) =>
            {
                PropertyGridItem item = Items.FirstOrDefault(i => i.Name == e.ChangedItem.PropertyDescriptor.Name);
                if (item != null) OnItemValueChanged(item);
            };
        }

        public List<PropertyGridItem> Items { get; private set; } = new List<PropertyGridItem>();
        public PropertyGridElement PropertyGridElement { get; } = new PropertyGridElement();
        public string ThemeName { get; set; }
        /// <summary>
        /// ItemSpacing, like ValueColumnWidth, is only stored and changes nothing in the Windows
        /// Forms grid, whereas Telerik applies both to the grid's layout.
        /// </summary>
        public int ItemSpacing { get; set; }
        public PropertySort PropertySort { get { return mGrid.PropertySort; } set { mGrid.PropertySort = value; } }

        /// <summary>Every assignment lists the object's browsable properties anew and raises SelectedObjectChanged.</summary>
        public object SelectedObject
        {
            get { return mSelected; }
            set
            {
                mSelected = value;
                Items = value == null ? new List<PropertyGridItem>() :
                    TypeDescriptor.GetProperties(value).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable).Select(p => new PropertyGridItem(this, p)).ToList();
                ShowItems();
                if (SelectedObjectChanged != null) SelectedObjectChanged(this, new PropertyGridSelectedObjectChangedEventArgs());
            }
        }

        public void EndEdit() { ShowItems(); }

        internal void OnItemValueChanged(PropertyGridItem item)
        {
            ShowItems();
            if (PropertyValueChanged != null) PropertyValueChanged(this, new PropertyGridItemValueChangedEventArgs(item));
        }

        internal void ShowItems()
        {
            mGrid.SelectedObject = mSelected == null ? null : new VisibleItems(this);
        }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>The selected object as the Windows Forms grid sees it: only the visible items, the disabled ones read-only.</summary>
        private class VisibleItems : CustomTypeDescriptor
        {
            private readonly RadPropertyGrid mOwner;
            public VisibleItems(RadPropertyGrid owner) : base(TypeDescriptor.GetProvider(owner.mSelected).GetTypeDescriptor(owner.mSelected)) { mOwner = owner; }
            public override PropertyDescriptorCollection GetProperties() { return GetProperties(null); }
            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                return new PropertyDescriptorCollection(mOwner.Items.Where(i => i.Visible).Select(i => (PropertyDescriptor)new ItemDescriptor(i, mOwner)).ToArray());
            }
            public override object GetPropertyOwner(PropertyDescriptor pd) { return this; }
        }

        private class ItemDescriptor : PropertyDescriptor
        {
            private readonly PropertyGridItem mItem;
            private readonly RadPropertyGrid mOwner;
            public ItemDescriptor(PropertyGridItem item, RadPropertyGrid owner) : base(item.Property) { mItem = item; mOwner = owner; }
            public override Type ComponentType { get { return mItem.Property.ComponentType; } }
            public override bool IsReadOnly { get { return !mItem.Enabled || mItem.Property.IsReadOnly; } }
            public override Type PropertyType { get { return mItem.Property.PropertyType; } }
            public override TypeConverter Converter { get { return mItem.Property.Converter; } }
            public override bool CanResetValue(object component) { return false; }
            public override object GetValue(object component) { return mItem.Property.GetValue(mOwner.mSelected); }
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { mItem.Property.SetValue(mOwner.mSelected, value); }
            public override bool ShouldSerializeValue(object component) { return false; }
        }
    }

    /// <summary>An editor of an item; the stand-in grid edits in place and raises no editor events.</summary>
    public class BaseInputEditor
    {
        public object Value { get; set; }
        public event EventHandler ValueChanged;
    }
    public class PropertyGridDropDownListEditor : BaseInputEditor { }

    public class PropertyGridItemEventArgs : EventArgs
    {
        public PropertyGridItemEventArgs(PropertyGridItem item) { Item = item; }
        public PropertyGridItem Item { get; private set; }
        public BaseInputEditor Editor { get; set; }
    }
    public class PropertyGridItemValueChangedEventArgs : PropertyGridItemEventArgs { public PropertyGridItemValueChangedEventArgs(PropertyGridItem item) : base(item) { } }
    public class PropertyGridItemEditorInitializedEventArgs : PropertyGridItemEventArgs { public PropertyGridItemEditorInitializedEventArgs(PropertyGridItem item) : base(item) { } }
    public class PropertyGridItemEditedEventArgs : PropertyGridItemEventArgs { public PropertyGridItemEditedEventArgs(PropertyGridItem item) : base(item) { } }
    public class PropertyGridItemEditingEventArgs : PropertyGridItemEventArgs { public PropertyGridItemEditingEventArgs(PropertyGridItem item) : base(item) { } }
    public class PropertyGridItemValueChangingEventArgs : CancelEventArgs { }
    public class RadPropertyGridCancelEventArgs : CancelEventArgs { }
    public class PropertyValidatingEventArgs : CancelEventArgs { }
    public class PropertyGridSelectedObjectChangedEventArgs : EventArgs { }
    public class StateChangedEventArgs : EventArgs { }

    public delegate void PropertyGridSelectedObjectChangedEventHandler(object sender, PropertyGridSelectedObjectChangedEventArgs e);
    public delegate void PropertyGridItemValueChangedEventHandler(object sender, PropertyGridItemValueChangedEventArgs e);
    public delegate void PropertyGridItemValueChangingEventHandler(object sender, PropertyGridItemValueChangingEventArgs e);
    public delegate void RadPropertyGridCancelEventHandler(object sender, RadPropertyGridCancelEventArgs e);
    public delegate void PropertyGridItemEditingEventHandler(object sender, PropertyGridItemEditingEventArgs e);
    public delegate void PropertyGridItemEditorInitializedEventHandler(object sender, PropertyGridItemEditorInitializedEventArgs e);
    public delegate void PropertyGridItemEditedEventHandler(object sender, PropertyGridItemEditedEventArgs e);
    public delegate void PropertyValidatingEventHandler(object sender, PropertyValidatingEventArgs e);
}
