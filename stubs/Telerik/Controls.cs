// Stand-in for the Telerik UI library's basic controls, each a Windows Forms control doing the
// same work (form, buttons, labels, text, panels, scroll bars, lists, masked box, alerts).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.Primitives;

namespace Telerik.WinControls.UI
{

    /// <summary>A form with a theme name; ThemeNameChanged fires when the name changes.</summary>
    public class RadForm : Form, ISupportInitialize, IThemedControl
    {
        private string mThemeName = "";
        public event ThemeNameChangedEventHandler ThemeNameChanged;
        public RootRadElement RootElement { get; } = new RootRadElement();
        public string ThemeName
        {
            get { return mThemeName; }
            set
            {
                if (mThemeName == value) return;
                string old = mThemeName;
                mThemeName = value ?? "";
                if (ThemeNameChanged != null) ThemeNameChanged(this, new ThemeNameChangedEventArgs(old, mThemeName));
            }
        }
        /// <summary>Mono frames a borderless form that hides its icon (3 px a side); a borderless form shows no icon anyway.</summary>
        public new bool ShowIcon
        {
            get { return base.ShowIcon; }
            set { base.ShowIcon = value || FormBorderStyle == FormBorderStyle.None; }
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadButton : Button, ISupportInitialize, IThemedControl
    {
        public RootRadElement RootElement { get; } = new RootRadElement();
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadLabel : Label, ISupportInitialize, IThemedControl
    {
        public RadLabel() { AutoSize = true; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadTextBox : TextBox, ISupportInitialize, IThemedControl
    {
        public RootRadElement RootElement { get; } = new RootRadElement();
        public string ThemeName { get; set; }
        /// <summary>
        /// Stored only: an empty box shows nothing, whereas Telerik's RadTextBox shows NullText as
        /// a grey prompt until something is typed.
        /// </summary>
        public string NullText { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadCheckBox : CheckBox, ISupportInitialize, IThemedControl
    {
        public RootRadElement RootElement { get; } = new RootRadElement();
        public string ThemeName { get; set; }
        /// <summary>
        /// Only On and Off are kept: setting Indeterminate unchecks the box and reads back as Off,
        /// unlike Telerik's RadCheckBox, which can hold a third state.
        /// </summary>
        public ToggleState ToggleState
        {
            get { return Checked ? ToggleState.On : ToggleState.Off; }
            set { Checked = value == ToggleState.On; }
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A panel whose first element's first child is the FillPrimitive that paints its fill.</summary>
    public class RadPanel : Panel, ISupportInitialize, IThemedControl
    {
        private readonly RootRadElement mRoot = new RootRadElement();
        private readonly FillPrimitive mFill;
        public RadPanel()
        {
            mFill = new FillPrimitive(this);
            mRoot.AddChild(new RadElement()).AddChild(mFill);
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
        }
        public RootRadElement RootElement { get { return mRoot; } }
        public RadElement GetChildAt(int index) { return mRoot.GetChildAt(index); }
        public string ThemeName { get; set; }
        public bool AutoScrollToCurrentControl { get; set; }
        private bool mEnableTheming = true;
        /// <summary>Turned on, the panel takes its default look back: default colours and no picture.</summary>
        public bool EnableTheming
        {
            get { return mEnableTheming; }
            set
            {
                mEnableTheming = value;
                if (value) { ResetBackColor(); BackgroundImage = null; }
            }
        }
        public void SuspendUpdate() { SuspendLayout(); }
        public void ResumeUpdate() { ResumeLayout(); }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if (BackgroundImage == null) mFill.Paint(e.Graphics, ClientRectangle);
        }
        protected override Point ScrollToControl(Control activeControl)
        {
            return AutoScrollToCurrentControl ? base.ScrollToControl(activeControl) : DisplayRectangle.Location;
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A panel with its own scrolling container.</summary>
    public class RadScrollablePanel : Panel, ISupportInitialize, IThemedControl
    {
        public RadScrollablePanel()
        {
            PanelContainer = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            Controls.Add(PanelContainer);
        }
        public Panel PanelContainer { get; private set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadVScrollBar : VScrollBar, ISupportInitialize, IThemedControl
    {
        public RootRadElement RootElement { get; } = new RootRadElement();
        public string ThemeName { get; set; }
        public double ThumbLengthProportion { get; set; }
        public int MinThumbLength { get; set; }
        public bool ShowItemToolTips { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadHScrollBar : HScrollBar, ISupportInitialize, IThemedControl
    {
        public RootRadElement RootElement { get; } = new RootRadElement();
        public string ThemeName { get; set; }
        public double ThumbLengthProportion { get; set; }
        public int MinThumbLength { get; set; }
        public bool ShowItemToolTips { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>An entry of a list or drop-down list; shown by its Text.</summary>
    public class RadListDataItem
    {
        public RadListDataItem() { Text = ""; }
        public RadListDataItem(string text) { Text = text; }
        public RadListDataItem(string text, object value) { Text = text; Value = value; }
        public string Text { get; set; }
        public object Value { get; set; }
        public object Tag { get; set; }
        public Font Font { get; set; }
        public bool Selected { get; set; }
        public override string ToString() { return Text; }
    }

    /// <summary>The entries of a list, held by the Windows Forms list that shows them.</summary>
    public class RadListDataItemCollection : IEnumerable<RadListDataItem>
    {
        private readonly IList mList;
        public RadListDataItemCollection(IList list) { mList = list; }
        public int Count { get { return mList.Count; } }
        public RadListDataItem this[int index] { get { return (RadListDataItem)mList[index]; } }
        public void Add(RadListDataItem item) { mList.Add(item); }
        public void Add(string text) { mList.Add(new RadListDataItem(text)); }
        public void Remove(RadListDataItem item) { mList.Remove(item); }
        public void Clear() { mList.Clear(); }
        public int IndexOf(RadListDataItem item) { return mList.IndexOf(item); }
        public IEnumerator<RadListDataItem> GetEnumerator() { foreach (object o in mList) yield return (RadListDataItem)o; }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A list box of RadListDataItems, with a tooltip asked of ToolTipTextNeeded.</summary>
    public class RadListControl : ListBox, ISupportInitialize, IThemedControl
    {
        private readonly ToolTip mTip = new ToolTip();
        public event ToolTipTextNeededEventHandler ToolTipTextNeeded;
        public RadListControl()
        {
            Items = new RadListDataItemCollection(base.Items);
        }
        public new RadListDataItemCollection Items { get; private set; }
        public new RadListDataItem SelectedItem { get { return base.SelectedItem as RadListDataItem; } set { base.SelectedItem = value; } }
        /// <summary>
        /// Stored only; the list is never sorted here, so the setting changes nothing.
        /// </summary>
        public bool CaseSensitiveSort { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public string ThemeName { get; set; }
        public void ScrollToItem(RadListDataItem item) { int i = Items.IndexOf(item); if (i >= 0) TopIndex = i; }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int i = IndexFromPoint(e.Location);
            if (i < 0 || ToolTipTextNeeded == null) return;
            var args = new ToolTipTextNeededEventArgs(Items[i]);
            ToolTipTextNeeded(this, args);
            if (mTip.GetToolTip(this) != args.ToolTipText) mTip.SetToolTip(this, args.ToolTipText);
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>The list part of a drop-down: a ComboBox of RadListDataItems.</summary>
    public class RadDropDownListElement : RadElement, ISupportInitialize
    {
        private readonly ComboBox mCombo;
        public event EventHandler TextChanged;
        public event Telerik.WinControls.UI.Data.PositionChangedEventHandler SelectedIndexChanged;
        public RadDropDownListElement(ComboBox combo)
        {
            mCombo = combo;
            Items = new RadListDataItemCollection(combo.Items);
            combo.TextChanged += (s, e) => { if (TextChanged != null) TextChanged(this, e); };
            combo.SelectedIndexChanged += (s, e) =>
            {
                // Mono raises no TextChanged when a drop-down list's item is picked.
                if (combo.DropDownStyle == ComboBoxStyle.DropDownList && TextChanged != null) TextChanged(this, e);
                if (SelectedIndexChanged != null) SelectedIndexChanged(this, new Telerik.WinControls.UI.Data.PositionChangedEventArgs(combo.SelectedIndex));
            };
        }
        public RadListDataItemCollection Items { get; private set; }
        public RadListDataItem SelectedItem { get { return mCombo.SelectedItem as RadListDataItem; } set { mCombo.SelectedItem = value; } }
        public int SelectedIndex { get { return mCombo.SelectedIndex; } set { mCombo.SelectedIndex = value; } }
        public new string Text { get { return mCombo.Text; } set { mCombo.Text = value; } }
        public RadDropDownStyle DropDownStyle
        {
            get { return mCombo.DropDownStyle == ComboBoxStyle.DropDownList ? RadDropDownStyle.DropDownList : RadDropDownStyle.DropDown; }
            set { mCombo.DropDownStyle = value == RadDropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }
        public int ArrowButtonMinWidth { get; set; }
        public int ItemHeight { get { return mCombo.ItemHeight; } set { mCombo.ItemHeight = value; } }
        /// <summary>
        /// From here on the settings are only stored: binding, auto-complete, filtering, formatting
        /// and sorting never act on the combo box, unlike Telerik, where DataSource fills the list
        /// and the filter and sort settings change what it shows.
        /// </summary>
        public object Owner { get; set; }
        public object AutoCompleteAppend { get; set; }
        public object AutoCompleteDataSource { get; set; }
        public string AutoCompleteDisplayMember { get; set; }
        public object AutoCompleteSuggest { get; set; }
        public string AutoCompleteValueMember { get; set; }
        public object DataSource { get; set; }
        public int DefaultItemsCountInDropDown { get; set; }
        public object DefaultValue { get; set; }
        public string DisplayMember { get; set; }
        public RadEasingType DropDownAnimationEasing { get; set; }
        public bool DropDownAnimationEnabled { get; set; }
        public string EditableElementText { get; set; }
        public object EditorElement { get; set; }
        public object EditorManager { get; set; }
        public object Filter { get; set; }
        public string FilterExpression { get; set; }
        public bool Focusable { get; set; }
        public object FormatInfo { get; set; }
        public string FormatString { get; set; }
        public bool FormattingEnabled { get; set; }
        public int MaxDropDownItems { get; set; }
        public int MaxLength { get; set; }
        public object MaxValue { get; set; }
        public object MinValue { get; set; }
        public string NullText { get; set; }
        public object NullValue { get; set; }
        public int OwnerOffset { get; set; }
        public bool ShowImageInEditorArea { get; set; }
        public object SortStyle { get; set; }
        public object Value { get; set; }
        public string ValueMember { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A drop-down list control of RadListDataItems.</summary>
    public class RadDropDownList : UserControl, ISupportInitialize, IThemedControl
    {
        private readonly ComboBox mCombo = new ComboBox { Dock = DockStyle.Fill };
        public event Telerik.WinControls.UI.Data.PositionChangedEventHandler SelectedIndexChanged;
        public bool DropDownAnimationEnabled { get; set; }
        public bool ShowImageInEditorArea { get; set; }
        public RadDropDownList()
        {
            Controls.Add(mCombo);
            DropDownListElement = new RadDropDownListElement(mCombo);
            DropDownListElement.SelectedIndexChanged += (s, e) => { if (SelectedIndexChanged != null) SelectedIndexChanged(this, e); };
            mCombo.TextChanged += (s, e) => OnTextChanged(e);
            Height = mCombo.Height;
        }
        public RadDropDownListElement DropDownListElement { get; private set; }
        public RadListDataItemCollection Items { get { return DropDownListElement.Items; } }
        public RadListDataItem SelectedItem { get { return DropDownListElement.SelectedItem; } set { DropDownListElement.SelectedItem = value; } }
        public int SelectedIndex { get { return mCombo.SelectedIndex; } set { mCombo.SelectedIndex = value; } }
        public override string Text { get { return mCombo.Text; } set { mCombo.Text = value; } }
        public RadDropDownStyle DropDownStyle { get { return DropDownListElement.DropDownStyle; } set { DropDownListElement.DropDownStyle = value; } }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public enum MaskType { None, Standard, DateTime, Numeric, Regex }

    /// <summary>A masked text box; the mask's prompt character fills the empty places.</summary>
    public class RadMaskedEditBox : MaskedTextBox, ISupportInitialize, IThemedControl
    {
        /// <summary>Text keeps the prompt character in empty slots, where the caller reads '_' as '0'.</summary>
        public RadMaskedEditBox() { TextMaskFormat = MaskFormat.IncludePromptAndLiterals; InsertKeyMode = InsertKeyMode.Overwrite; }
        /// <summary>
        /// Not read: Mask is always taken as a Windows Forms standard mask, whereas Telerik's
        /// MaskType picks how the mask is read (numeric, date-time, regex or standard).
        /// </summary>
        public MaskType MaskType { get; set; }
        public bool AcceptsReturn { get; set; }
        public char PlaceHolder { get; set; }
        /// <summary>Kept apart from the box's own prompt ('_'): a digit prompt would turn typed zeros into blanks.</summary>
        public new char PromptChar { get; set; }
        /// <summary>Empty places of the mask read as PromptChar (Mono gives blanks there, not the box's prompt).</summary>
        public override string Text
        {
            get
            {
                MaskedTextProvider mask = MaskedTextProvider;
                if (mask == null || PromptChar == '\0') return base.Text;
                char[] text = mask.ToString(true, true).ToCharArray();
                for (int i = 0; i < text.Length; i++)
                    if (mask.IsEditPosition(i) && (text[i] == ' ' || text[i] == mask.PromptChar)) text[i] = PromptChar;
                return new string(text);
            }
            set { base.Text = value; }
        }
        /// <summary>With AcceptsReturn, Enter and Escape reach the box's KeyDown instead of the form.</summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return (AcceptsReturn && (keyData == Keys.Return || keyData == Keys.Escape)) || base.IsInputKey(keyData);
        }
        /// <summary>
        /// Only stored and never tied to the text, whereas Telerik's Value follows what is typed.
        /// </summary>
        public object Value { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A notice: shown as a small window at the bottom right of the screen, closed after a few seconds.</summary>
    public class RadDesktopAlert : Component
    {
        public RadDesktopAlert() { }
        public RadDesktopAlert(IContainer container) { if (container != null) container.Add(this); }
        public string CaptionText { get; set; } = "";
        public string ContentText { get; set; } = "";
        public string ThemeName { get; set; }
        /// <summary>
        /// Not read: the tool-window frame always has a close box, while Telerik hides the alert's
        /// close button when this is false.
        /// </summary>
        public bool ShowCloseButton { get; set; } = true;
        public int AutoCloseDelay { get; set; } = 5;
        public Form Popup { get; private set; }

        public void Show()
        {
            var form = new Form
            {
                Text = PlainText(CaptionText), FormBorderStyle = FormBorderStyle.FixedToolWindow, ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual, Size = new Size(300, 110), TopMost = true
            };
            form.Controls.Add(new Label { Text = PlainText(ContentText), Dock = DockStyle.Fill, Padding = new Padding(8) });
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            form.Location = new Point(area.Right - form.Width - 8, area.Bottom - form.Height - 8);
            var timer = new Timer { Interval = Math.Max(1, AutoCloseDelay) * 1000 };
            timer.Tick += (s, e) => { timer.Dispose(); form.Close(); };
            form.FormClosed += (s, e) => { timer.Dispose(); form.Dispose(); };
            Popup = form;
            form.Show();
            timer.Start();
        }
        public void Hide() { if (Popup != null && !Popup.IsDisposed) Popup.Close(); }

        /// <summary>The texts may be written as HTML: the alert shows them without the markup.</summary>
        private static string PlainText(string html)
        {
            return System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(html ?? "", "<[^>]*>", ""));
        }
    }

    /// <summary>A colour picker dialog.</summary>
    public class RadColorDialogForm : Form
    {
        private readonly ColorDialog mDialog = new ColorDialog { FullOpen = true };
        public Color SelectedColor { get { return mDialog.Color; } set { mDialog.Color = value; } }
        public Color OldColor { get; set; }
        public bool ShowWebColors { get; set; }
        /// <summary>
        /// Opens the Windows common colour dialog rather than Telerik's own picker form; OldColor
        /// and ShowWebColors are not read by it.
        /// </summary>
        public new DialogResult ShowDialog() { return mDialog.ShowDialog(); }
        public new DialogResult ShowDialog(IWin32Window owner) { return mDialog.ShowDialog(owner); }
    }

    /// <summary>A tooltip element of a menu; it only holds its settings.</summary>
    public class RadOffice2007ScreenTipElement : RadElement
    {
        public string CaptionText { get; set; }
        public string MainText { get; set; }
        public Size FixedSize { get; set; }
        public Size TipSize { get; set; }
        public object TemplateType { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}

namespace Telerik.WinControls.UI.Data
{
    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(int position) { Position = position; }
        public int Position { get; private set; }
    }
    public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);
}
