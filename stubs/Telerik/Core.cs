// Stand-in for the Telerik UI for WinForms library, which can't be had here: a small replacement
// built on Windows Forms with only the members storybox calls. Elements, themes and visibility.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public enum ElementVisibility { Visible, Hidden, Collapsed }
    public enum GradientStyles { Solid, Linear }
    public enum RadDropDownStyle { DropDown, DropDownList }
    public enum RadEasingType { Linear, InQuad, OutQuad }
    public enum ValueResetFlags { None, Local, All }
    public enum RadFitToSizeMode { FitToParentBounds, FitToParentContent, FitToParentPadding }
    public enum RadAutoSizeMode { Auto, FitToAvailableSize, WrapAroundChildren }

    /// <summary>A visual element: the plain settings the designer code assigns, and its children.</summary>
    public class RadElement
    {
        private readonly List<RadElement> mChildren = new List<RadElement>();
        /// <summary>
        /// The size, colour, visibility and layout settings below are only stored: nothing here
        /// lays out or paints an element by them, apart from a FillPrimitive's colours, unlike
        /// Telerik, where they change how and whether the element is drawn.
        /// </summary>
        public Size MaxSize { get; set; }
        public Size MinSize { get; set; }
        public Padding Padding { get; set; }
        public bool Enabled { get; set; } = true;
        public virtual Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Color BorderColor { get; set; }
        public float BorderWidth { get; set; }
        public ElementVisibility Visibility { get; set; }
        public bool ShouldPaint { get; set; } = true;
        public bool AutoSize { get; set; } = true;
        public RadAutoSizeMode AutoSizeMode { get; set; }
        public RadFitToSizeMode FitToSizeMode { get; set; }
        public bool StretchHorizontally { get; set; } = true;
        public bool StretchVertically { get; set; } = true;
        public string Text { get; set; } = "";
        public Image Image { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public RadElement AddChild(RadElement child) { mChildren.Add(child); return child; }
        public RadElement GetChildAt(int index) { return index < mChildren.Count ? mChildren[index] : null; }
        public int ChildrenCount { get { return mChildren.Count; } }
        /// <summary>
        /// Does nothing here, whereas Telerik's ResetValue clears the value set on the given
        /// property so it falls back to its default; values set through these properties stay as
        /// they are.
        /// </summary>
        public void ResetValue(object property, ValueResetFlags flags) { }
    }

    public class RootRadElement : RadElement { public bool ApplyShapeToControl { get; set; } }

    public class ToolTipTextNeededEventArgs : EventArgs
    {
        public ToolTipTextNeededEventArgs(object item) { Item = item; }
        public string ToolTipText { get; set; } = "";
        public object Item { get; private set; }
    }
    public delegate void ToolTipTextNeededEventHandler(object sender, ToolTipTextNeededEventArgs e);

    public class ThemeNameChangedEventArgs : EventArgs
    {
        public ThemeNameChangedEventArgs(string oldName, string newName) { OldThemeName = oldName; NewThemeName = newName; }
        public string OldThemeName { get; private set; }
        public string NewThemeName { get; private set; }
    }
    public delegate void ThemeNameChangedEventHandler(object source, ThemeNameChangedEventArgs args);

    /// <summary>Themes are only names here: a control tree "gets" a theme by having its name set.</summary>
    public static class ThemeResolutionService
    {
        public static string ApplicationThemeName { get; set; } = "";
        public static void ApplyThemeToControlTree(Control control, string themeName)
        {
            var themed = control as IThemedControl;
            if (themed != null) themed.ThemeName = themeName;
            foreach (Control c in control.Controls) ApplyThemeToControlTree(c, themeName);
        }
        /// <summary>
        /// Always gives a new builder whose BuildStyle does nothing, whatever the names passed; in
        /// Telerik the builder carries the registered theme's styles.
        /// </summary>
        public static StyleBuilder GetRegisteredControlStyleBuilder(string controlType, string elementType, string themeName)
        {
            return new StyleBuilder();
        }
    }

    public interface IThemedControl { string ThemeName { get; set; } }

    /// <summary>Builds a theme's style onto an element; with no theme data there is nothing to apply.</summary>
    public class StyleBuilder
    {
        public void BuildStyle(RadElement element) { }
    }
}

namespace Telerik.WinControls.Primitives
{
    /// <summary>The fill of a panel: setting its colours repaints the owning control.</summary>
    public class FillPrimitive : RadElement
    {
        private readonly Control mOwner;
        private Color mBack, mBack2, mBack3, mBack4;
        public FillPrimitive(Control owner) { mOwner = owner; }
        public override Color BackColor { get { return mBack; } set { mBack = value; mOwner.Invalidate(); } }
        public Color BackColor2 { get { return mBack2; } set { mBack2 = value; mOwner.Invalidate(); } }
        public Color BackColor3 { get { return mBack3; } set { mBack3 = value; mOwner.Invalidate(); } }
        public Color BackColor4 { get { return mBack4; } set { mBack4 = value; mOwner.Invalidate(); } }

        /// <summary>Paints the fill as a vertical gradient through its four colours; transparent or unset colours paint nothing.</summary>
        public void Paint(Graphics g, Rectangle bounds)
        {
            if (mBack.IsEmpty || mBack.A == 0 || bounds.Width <= 0 || bounds.Height <= 0) return;
            Color[] colors = { mBack, Or(mBack2, mBack), Or(mBack3, mBack), Or(mBack4, mBack) };
            using (var brush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, mBack, colors[3], 90f))
            {
                var blend = new System.Drawing.Drawing2D.ColorBlend();
                blend.Colors = colors;
                blend.Positions = new float[] { 0f, 0.33f, 0.66f, 1f };
                brush.InterpolationColors = blend;
                g.FillRectangle(brush, bounds);
            }
        }
        private static Color Or(Color c, Color fallback) { return c.IsEmpty ? fallback : c; }
    }
}

namespace Telerik.WinControls.Enumerations
{
    public enum ToggleState { Off, On, Indeterminate }
    public enum SortStyle { None, Ascending, Descending }
}
