/*
 * Declares the fields of DocumentView: the controls of its editor, spell-check bar, menus,
 * storyboard, picture and outline pages, and the view's own state for the loaded document, its
 * children, scrolling, resizing and spell checking. Dispose releases the components container
 * before passing on to the base class.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using Telerik.WinControls.UI;

namespace storybox
{
    /// <summary>
    /// DocumentView's designer fields: the controls InitializeComponent builds, and the view's
    /// private state.
    /// </summary>
    public partial class DocumentView
    {
        /// <summary>Width of the grips at the sides of the full-screen text column and of the storyboard's scroll bars.</summary>
        private const int GRIP_WIDTH = 16;

        /// <summary>
        /// Disposed in Dispose when the view is disposed explicitly. It may be null, so it is
        /// checked first.
        /// </summary>
        private System.ComponentModel.Container components;
        /// <summary>
        /// These control fields are only declared here. Each stays null until it is assigned.
        /// </summary>
        private System.Windows.Forms.Panel scrollBarPanel;
        private Telerik.WinControls.UI.RadVScrollBar radRichTextScrollBar;
        private System.Windows.Forms.Panel panel1;
        private RichTextBoxEx rtDocument;
        private Telerik.WinControls.UI.RadPanel pnlSpellCheck;
        private Telerik.WinControls.UI.RadButton btnNextMisspelledWord;
        private Telerik.WinControls.UI.RadButton btnAddGlobal;
        private Telerik.WinControls.UI.RadButton btnSpellCheckDone;
        private Telerik.WinControls.UI.RadButton btnChangeSpellingWord;
        private Telerik.WinControls.UI.RadButton btnAddProject;
        private Telerik.WinControls.UI.RadButton btnIgnoreAllInstancesOfWord;
        private Telerik.WinControls.UI.RadButton btnIgnoreWord;
        private Telerik.WinControls.UI.RadListControl lstSuggestions;
        private Telerik.WinControls.UI.RadMenu menuSearch;
        private Telerik.WinControls.UI.RadMenuItem mnuHideSearchBar;
        private Telerik.WinControls.UI.RadMenuSeparatorItem radMenuSeparatorItem1;
        private Telerik.WinControls.UI.RadMenuItem mnuSearchPrevious;
        private Telerik.WinControls.UI.RadMenuItem mnuSearchNext;
        private Telerik.WinControls.UI.RadMenuSeparatorItem radMenuSeparatorItem2;
        private Telerik.WinControls.UI.RadMenuItem mnuReplace;
        private Telerik.WinControls.UI.RadMenuItem mnuReplaceNext;
        private Telerik.WinControls.UI.RadMenuItem mnuReplaceAll;
        private Telerik.WinControls.UI.RadVScrollBar sbStoryboard;
        private Telerik.WinControls.UI.RadHScrollBar radHScrollBar1;
        private Telerik.WinControls.UI.RadPanel panel2;
        private Telerik.WinControls.UI.RadPanel pnlStoryboard;
        private Telerik.WinControls.UI.RadMenuItem boldToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem italicToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem underlineToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem strikethroughToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuSeparatorItem toolStripMenuItem2;
        private Telerik.WinControls.UI.RadMenuItem cutToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem copyToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem pasteToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuSeparatorItem toolStripMenuItem8;
        private Telerik.WinControls.UI.RadMenuItem formatToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem indentToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem miNoIndent;
        private Telerik.WinControls.UI.RadMenuItem increaseToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem decreaseToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem resetToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem changeToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem alignmentToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem leftToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem centerToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem rightToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem bulletStyleToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem noneToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem bulletsToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem numbersToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem fontSelectionMenuItem;
        private Telerik.WinControls.UI.RadMenuItem miApplyDefaultFont;
        private Telerik.WinControls.UI.RadMenuComboItem miFontSelectCombo;
        private Telerik.WinControls.UI.RadMenuComboItem miFontSizeCbo;
        private Telerik.WinControls.UI.RadMenuItem zoomToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuButtonItem miZoomIn;
        private Telerik.WinControls.UI.RadMenuButtonItem miZoomOut;
        private Telerik.WinControls.UI.RadMenuItem miZ75;
        private Telerik.WinControls.UI.RadMenuItem miZ90;
        private Telerik.WinControls.UI.RadMenuItem miZ100;
        private Telerik.WinControls.UI.RadMenuItem miZ110;
        private Telerik.WinControls.UI.RadMenuItem miZ120;
        private Telerik.WinControls.UI.RadMenuItem miZ130;
        private Telerik.WinControls.UI.RadMenuItem miZ140;
        private Telerik.WinControls.UI.RadMenuItem miZ150;
        private Telerik.WinControls.UI.RadMenuItem miZ175;
        private Telerik.WinControls.UI.RadMenuItem miZ200;
        private Telerik.WinControls.UI.RadMenuSeparatorItem separatorAddItem;
        private Telerik.WinControls.UI.RadMenuItem addTagToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem addCharacterToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem addLocationToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem addItemToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuSeparatorItem separatorAddToItem;
        private Telerik.WinControls.UI.RadMenuItem addToCharacterToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem toolStripMenuItem4;
        private Telerik.WinControls.UI.RadMenuItem addToLocationToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem toolStripMenuItem5;
        private Telerik.WinControls.UI.RadMenuItem addToItemToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem toolStripMenuItem6;
        private Telerik.WinControls.UI.RadMenuSeparatorItem toolStripMenuItem7;
        private Telerik.WinControls.UI.RadMenuItem searchToolStripMenuItem;
        private System.Windows.Forms.Timer timer1;
        private Telerik.WinControls.UI.RadContextMenu radContextMenu1;
        private Telerik.WinControls.UI.RadMenuItem insertMenuItem;
        private Telerik.WinControls.UI.RadMenuItem miInsertImageLink;
        private Telerik.WinControls.UI.RadMenuItem miInsertHyperlink;
        private Telerik.WinControls.UI.RadMenuItem miInsertMacro;
        private Telerik.WinControls.UI.RadMenuItem miInsertTemplate;
        private Telerik.WinControls.UI.RadMenuSeparatorItem radMenuSeparatorItem3;
        private Telerik.WinControls.UI.RadMenuItem spellCheckMenuItem;
        private Telerik.WinControls.UI.RadMenuItem dictionaryMenuItem;
        private Telerik.WinControls.UI.RadMenuItem lookupDictionaryComMenuItem;
        private Telerik.WinControls.UI.RadMenuItem lookupGoogleMenuItem;
        private Telerik.WinControls.UI.RadMenuItem lookupWikipedia;
        private Telerik.WinControls.UI.RadMenuItem synonymsMenuItem;
        private Telerik.WinControls.UI.RadMenuItem radMenuItem4;
        private Telerik.WinControls.UI.RadMenuSeparatorItem radMenuSeparatorItem4;
        private Telerik.WinControls.UI.RadMenuItem miSplit;
        private Telerik.WinControls.UI.RadMenuItem miSplitAtSelection;
        private Telerik.WinControls.UI.RadMenuItem miSplitSelectionAsTitle;
        private Telerik.WinControls.UI.RadMenuItem miColors;
        private Telerik.WinControls.UI.RadMenuItem miPaperColor;
        private Telerik.WinControls.UI.RadMenuItem miTextColor;
        private Telerik.WinControls.UI.RadContextMenuManager radContextMenuManager1;
        private Telerik.WinControls.UI.RadContextMenu storyboardPnlContextMenu;
        private Telerik.WinControls.UI.RadMenuSeparatorItem miStoryBoardSeparator;
        private Telerik.WinControls.UI.RadMenuItem miDefaultSBBackgroundImage;
        private Telerik.WinControls.UI.RadMenuItem miSetSBBackgroundImage;
        private Telerik.WinControls.UI.RadMenuItem miClearSBBackImage;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Telerik.WinControls.UI.RadContextMenu pictureContextMenu;
        private Telerik.WinControls.UI.RadMenuItem mnuPicImport;
        private Telerik.WinControls.UI.RadMenuItem miPicView;
        private Telerik.WinControls.UI.RadMenuItem miPicViewActualSize;
        private Telerik.WinControls.UI.RadMenuItem miPicViewFill;
        private Telerik.WinControls.UI.RadGridView gvOutline;
        private Telerik.WinControls.UI.RadContextMenu outlineContextMenu;
        private Telerik.WinControls.UI.RadMenuSeparatorItem miOutlineSeparatorItem;
        private Telerik.WinControls.UI.RadMenuItem miGridLines;
        private Telerik.WinControls.UI.RadMenuSeparatorItem radMenuSeparatorItem5;
        private Telerik.WinControls.UI.RadMenuItem miOutlineExport;
        private Telerik.WinControls.UI.RadPanel pnlPic;
        private Telerik.WinControls.UI.RadContextMenu backdropContextMenu;
        private Telerik.WinControls.UI.RadMenuItem miBackgroundImage;
        private Telerik.WinControls.UI.RadMenuItem miBackgroundImageLayout;
        private Telerik.WinControls.UI.RadMenuItem miBackStretch;
        private Telerik.WinControls.UI.RadMenuItem miBackFit;
        private Telerik.WinControls.UI.RadMenuItem miBackTile;
        private Telerik.WinControls.UI.RadMenuItem miBackgroundColor;
        private Telerik.WinControls.UI.RadMenuItem miBackgroundColorFromTheme;
        private Telerik.WinControls.UI.RadMenuItem miBackgroundColorCustom;
        private Telerik.WinControls.UI.RadMenuItem radMenuItem1;
        private Telerik.WinControls.UI.RadMenuItem radMenuItem2;
        private Telerik.WinControls.UI.RadMenuItem radMenuItem3;
        private Telerik.WinControls.UI.RadOffice2007ScreenTipElement radOffice2007ScreenTipElement1;
        private Telerik.WinControls.UI.RadPageView tabDocViews;
        private Telerik.WinControls.UI.RadPageViewPage tabDocument;
        private Telerik.WinControls.UI.RadPanel pnlStatus;
        private System.Windows.Forms.PictureBox pbLock;
        private Telerik.WinControls.UI.RadLabel lblWordCount;
        private Telerik.WinControls.UI.RadPageViewPage tabPicture;
        private Telerik.WinControls.UI.RadScrollablePanel radScrollablePanel1;
        private Telerik.WinControls.UI.RadPageViewPage tabStoryboard;
        private Telerik.WinControls.UI.RadPageViewPage tabOutline;
        /// <summary>
        /// A value-type field, so it starts as a 0 by 0 size rather than null.
        /// </summary>
        private System.Drawing.Size Size;

        private SBDocument m_sbDocument;
        /// <summary>
        /// Keys are unique and enumeration runs in ascending key order. Adding a key that is
        /// already present throws an ArgumentException.
        /// </summary>
        private SortedList<int, SBDocument> m_children = new SortedList<int, SBDocument>();
        private SQLiteCommand cmdLoadChildren;
        /// <summary>
        /// These counters start at 0 and the flag at false, since none has an initializer.
        /// </summary>
        private int lastWords;
        private int lastLen;
        private int lastPosition;
        private bool mCancelEdit;
        // Storyboard scrolling moves at most mMaxScrollDelta pixels each mScrollUpdateTime milliseconds.
        private int mMaxScrollDelta = 40;
        private int mScrollTarget;
        private int mCurScrollValue;
        /// <summary>
        /// With a 40 pixel step every 15 milliseconds, scrolling covers at most about 2,667 pixels
        /// per second.
        /// </summary>
        private int mScrollUpdateTime = 15;
        /// <summary>
        /// Both resize flags start false.
        /// </summary>
        private bool mMouseDownResizeLeft;
        private bool mMouseDownResizeRight;
        private int mRightResizeOffset;
        private bool mfontSelectionMenuItemDrowDownOpening;
        private bool mSpellChecking;
        /// <summary>
        /// List&lt;string&gt; compares with default string equality, which is case-sensitive, and
        /// it allows duplicates.
        /// </summary>
        private List<string> mIgnoreList = new List<string>();
        /// <summary>
        /// The spell-check positions start at 0 until they are set.
        /// </summary>
        private int mSpellCheckSelectionStart;
        private int mSpellCheckSelectionLen;
        private int mSpellCheckEnd;
        private int m_rowIndex;
        private GridViewRowInfo outlineBaseRow;

        /// <summary>
        /// base.Dispose is called for both values of disposing, so the base class always gets its
        /// own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
