namespace storybox
{
    public partial class DocumentView : System.Windows.Forms.UserControl
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.GridViewTextBoxColumn colTitle = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn colSynopsis = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewComboBoxColumn colStatus = new Telerik.WinControls.UI.GridViewComboBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn colID = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn colParent = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn colPrecedence = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn colWordCount = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            this.scrollBarPanel = new System.Windows.Forms.Panel();
            this.radRichTextScrollBar = new Telerik.WinControls.UI.RadVScrollBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rtDocument = new RichTextBoxEx();
            this.pnlSpellCheck = new Telerik.WinControls.UI.RadPanel();
            this.btnNextMisspelledWord = new Telerik.WinControls.UI.RadButton();
            this.btnAddGlobal = new Telerik.WinControls.UI.RadButton();
            this.btnSpellCheckDone = new Telerik.WinControls.UI.RadButton();
            this.btnChangeSpellingWord = new Telerik.WinControls.UI.RadButton();
            this.btnAddProject = new Telerik.WinControls.UI.RadButton();
            this.btnIgnoreAllInstancesOfWord = new Telerik.WinControls.UI.RadButton();
            this.btnIgnoreWord = new Telerik.WinControls.UI.RadButton();
            this.lstSuggestions = new Telerik.WinControls.UI.RadListControl();
            this.menuSearch = new Telerik.WinControls.UI.RadMenu();
            this.mnuHideSearchBar = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuSeparatorItem1 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.mnuSearchPrevious = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuSearchNext = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuSeparatorItem2 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.mnuReplace = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuReplaceNext = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuReplaceAll = new Telerik.WinControls.UI.RadMenuItem();
            this.sbStoryboard = new Telerik.WinControls.UI.RadVScrollBar();
            this.radHScrollBar1 = new Telerik.WinControls.UI.RadHScrollBar();
            this.panel2 = new Telerik.WinControls.UI.RadPanel();
            this.pnlStoryboard = new Telerik.WinControls.UI.RadPanel();
            this.boldToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.italicToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.underlineToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.strikethroughToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.toolStripMenuItem2 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.cutToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.copyToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.pasteToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.toolStripMenuItem8 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.formatToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.indentToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.miNoIndent = new Telerik.WinControls.UI.RadMenuItem();
            this.increaseToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.decreaseToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.resetToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.changeToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.alignmentToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.leftToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.centerToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.rightToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.bulletStyleToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.noneToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.bulletsToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.numbersToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.fontSelectionMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.miApplyDefaultFont = new Telerik.WinControls.UI.RadMenuItem();
            this.miFontSelectCombo = new Telerik.WinControls.UI.RadMenuComboItem();
            this.miFontSizeCbo = new Telerik.WinControls.UI.RadMenuComboItem();
            this.zoomToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.miZoomIn = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.miZoomOut = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.miZ75 = new Telerik.WinControls.UI.RadMenuItem();
            this.miZ90 = new Telerik.WinControls.UI.RadMenuItem();
            this.miZ100 = new Telerik.WinControls.UI.RadMenuItem();
            this.miZ110 = new Telerik.WinControls.UI.RadMenuItem();
            this.miZ120 = new Telerik.WinControls.UI.RadMenuItem();
            this.miZ130 = new Telerik.WinControls.UI.RadMenuItem();
            this.miZ140 = new Telerik.WinControls.UI.RadMenuItem();
            this.miZ150 = new Telerik.WinControls.UI.RadMenuItem();
            this.miZ175 = new Telerik.WinControls.UI.RadMenuItem();
            this.miZ200 = new Telerik.WinControls.UI.RadMenuItem();
            this.separatorAddItem = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.addTagToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.addCharacterToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.addLocationToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.addItemToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.separatorAddToItem = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.addToCharacterToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.toolStripMenuItem4 = new Telerik.WinControls.UI.RadMenuItem();
            this.addToLocationToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.toolStripMenuItem5 = new Telerik.WinControls.UI.RadMenuItem();
            this.addToItemToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.toolStripMenuItem6 = new Telerik.WinControls.UI.RadMenuItem();
            this.toolStripMenuItem7 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.searchToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.radContextMenu1 = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.insertMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.miInsertImageLink = new Telerik.WinControls.UI.RadMenuItem();
            this.miInsertHyperlink = new Telerik.WinControls.UI.RadMenuItem();
            this.miInsertMacro = new Telerik.WinControls.UI.RadMenuItem();
            this.miInsertTemplate = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuSeparatorItem3 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.spellCheckMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.dictionaryMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.lookupDictionaryComMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.lookupGoogleMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.lookupWikipedia = new Telerik.WinControls.UI.RadMenuItem();
            this.synonymsMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuItem4 = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuSeparatorItem4 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.miSplit = new Telerik.WinControls.UI.RadMenuItem();
            this.miSplitAtSelection = new Telerik.WinControls.UI.RadMenuItem();
            this.miSplitSelectionAsTitle = new Telerik.WinControls.UI.RadMenuItem();
            this.miColors = new Telerik.WinControls.UI.RadMenuItem();
            this.miPaperColor = new Telerik.WinControls.UI.RadMenuItem();
            this.miTextColor = new Telerik.WinControls.UI.RadMenuItem();
            this.radContextMenuManager1 = new Telerik.WinControls.UI.RadContextMenuManager();
            this.storyboardPnlContextMenu = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.miStoryBoardSeparator = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.miDefaultSBBackgroundImage = new Telerik.WinControls.UI.RadMenuItem();
            this.miSetSBBackgroundImage = new Telerik.WinControls.UI.RadMenuItem();
            this.miClearSBBackImage = new Telerik.WinControls.UI.RadMenuItem();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureContextMenu = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.mnuPicImport = new Telerik.WinControls.UI.RadMenuItem();
            this.miPicView = new Telerik.WinControls.UI.RadMenuItem();
            this.miPicViewActualSize = new Telerik.WinControls.UI.RadMenuItem();
            this.miPicViewFill = new Telerik.WinControls.UI.RadMenuItem();
            this.gvOutline = new Telerik.WinControls.UI.RadGridView();
            this.outlineContextMenu = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.miOutlineSeparatorItem = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.miGridLines = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuSeparatorItem5 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.miOutlineExport = new Telerik.WinControls.UI.RadMenuItem();
            this.pnlPic = new Telerik.WinControls.UI.RadPanel();
            this.backdropContextMenu = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.miBackgroundImage = new Telerik.WinControls.UI.RadMenuItem();
            this.miBackgroundImageLayout = new Telerik.WinControls.UI.RadMenuItem();
            this.miBackStretch = new Telerik.WinControls.UI.RadMenuItem();
            this.miBackFit = new Telerik.WinControls.UI.RadMenuItem();
            this.miBackTile = new Telerik.WinControls.UI.RadMenuItem();
            this.miBackgroundColor = new Telerik.WinControls.UI.RadMenuItem();
            this.miBackgroundColorFromTheme = new Telerik.WinControls.UI.RadMenuItem();
            this.miBackgroundColorCustom = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuItem1 = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuItem2 = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuItem3 = new Telerik.WinControls.UI.RadMenuItem();
            this.radOffice2007ScreenTipElement1 = new Telerik.WinControls.UI.RadOffice2007ScreenTipElement();
            this.tabDocViews = new Telerik.WinControls.UI.RadPageView();
            this.tabDocument = new Telerik.WinControls.UI.RadPageViewPage();
            this.pnlStatus = new Telerik.WinControls.UI.RadPanel();
            this.pbLock = new System.Windows.Forms.PictureBox();
            this.lblWordCount = new Telerik.WinControls.UI.RadLabel();
            this.tabPicture = new Telerik.WinControls.UI.RadPageViewPage();
            this.radScrollablePanel1 = new Telerik.WinControls.UI.RadScrollablePanel();
            this.tabStoryboard = new Telerik.WinControls.UI.RadPageViewPage();
            this.tabOutline = new Telerik.WinControls.UI.RadPageViewPage();
            this.scrollBarPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radRichTextScrollBar)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlSpellCheck)).BeginInit();
            this.pnlSpellCheck.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnNextMisspelledWord)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddGlobal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSpellCheckDone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnChangeSpellingWord)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddProject)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnIgnoreAllInstancesOfWord)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnIgnoreWord)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstSuggestions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.menuSearch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbStoryboard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radHScrollBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel2)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlStoryboard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.miFontSelectCombo.ComboBoxElement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.miFontSizeCbo.ComboBoxElement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvOutline)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvOutline.MasterTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabDocViews)).BeginInit();
            this.tabDocViews.SuspendLayout();
            this.tabDocument.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlStatus)).BeginInit();
            this.pnlStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLock)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWordCount)).BeginInit();
            this.tabPicture.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radScrollablePanel1)).BeginInit();
            this.radScrollablePanel1.PanelContainer.SuspendLayout();
            this.radScrollablePanel1.SuspendLayout();
            this.tabStoryboard.SuspendLayout();
            this.tabOutline.SuspendLayout();
            this.SuspendLayout();
            // scrollBarPanel
            this.scrollBarPanel.BackColor = System.Drawing.SystemColors.Window;
            this.scrollBarPanel.Controls.Add(this.radRichTextScrollBar);
            this.scrollBarPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.scrollBarPanel.Location = new System.Drawing.Point(454, 0);
            this.scrollBarPanel.Name = "scrollBarPanel";
            this.scrollBarPanel.Size = new System.Drawing.Size(16, 448);
            this.scrollBarPanel.TabIndex = 5;
            // radRichTextScrollBar
            this.radRichTextScrollBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radRichTextScrollBar.LargeChange = 1;
            this.radRichTextScrollBar.Location = new System.Drawing.Point(0, 0);
            this.radRichTextScrollBar.Maximum = 0;
            this.radRichTextScrollBar.Name = "radRichTextScrollBar";
            this.radRichTextScrollBar.Size = new System.Drawing.Size(16, 448);
            this.radRichTextScrollBar.TabIndex = 8;
            this.radRichTextScrollBar.Text = "radVScrollBar1";
            this.radRichTextScrollBar.ThumbLengthProportion = 18D;
            this.radRichTextScrollBar.MouseEnter += new System.EventHandler(this.radRichTextScrollBar_MouseEnter);
            // panel1
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.rtDocument);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(138, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(20, 2, 16, 2);
            this.panel1.Size = new System.Drawing.Size(332, 448);
            this.panel1.TabIndex = 4;
            // rtDocument
            this.rtDocument.AcceptsTab = true;
            this.rtDocument.AutoCapitalization = false;
            this.rtDocument.AutoWordSelection = true;
            this.rtDocument.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtDocument.BulletStyle = RichTextBoxEx.AdvRichTextBulletStyle.Period;
            this.rtDocument.BulletType = RichTextBoxEx.AdvRichTextBulletType.None;
            this.rtDocument.CenterInput = false;
            this.rtDocument.CustomScrollBar = null;
            this.rtDocument.CustomScrollBarVisible = true;
            this.rtDocument.CustomScrollBarXOffset = 0;
            this.rtDocument.DetectUrls = true;
            this.rtDocument.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtDocument.EnableAutoDragDrop = true;
            this.rtDocument.Font = new System.Drawing.Font("Georgia", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtDocument.HideSelection = false;
            this.rtDocument.InsertPointOffset = 0;
            this.rtDocument.Location = new System.Drawing.Point(20, 2);
            this.rtDocument.Margin = new System.Windows.Forms.Padding(10);
            this.rtDocument.Name = "rtDocument";
            this.rtDocument.PasteRTFAsPlainText = false;
            this.rtDocument.PrintDocument = null;
            this.radContextMenuManager1.SetRadContextMenu(this.rtDocument, this.radContextMenu1);
            this.rtDocument.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.rtDocument.Size = new System.Drawing.Size(296, 444);
            this.rtDocument.SuppressTextChangeEvents = false;
            this.rtDocument.TabIndex = 2;
            this.rtDocument.Text = "";
            this.rtDocument.UserChangedZoom += new RichTextBoxEx.UserChangedZoomHandler(this.rtDocument_UserChangedZoom);
            this.rtDocument.ContentsResized += new System.Windows.Forms.ContentsResizedEventHandler(this.rtDocument_ContentsResized);
            this.rtDocument.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.rtDocument_LinkClicked);
            this.rtDocument.SelectionChanged += new System.EventHandler(this.rtDocument_SelectionChanged);
            this.rtDocument.TextChanged += new System.EventHandler(this.rtDocument_TextChanged);
            this.rtDocument.Enter += new System.EventHandler(this.rtDocument_Enter);
            this.rtDocument.KeyDown += new System.Windows.Forms.KeyEventHandler(this.rtDocument_KeyDown);
            this.rtDocument.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.rtDocument_KeyPress);
            // pnlSpellCheck
            this.pnlSpellCheck.AutoScroll = true;
            this.pnlSpellCheck.Controls.Add(this.btnNextMisspelledWord);
            this.pnlSpellCheck.Controls.Add(this.btnAddGlobal);
            this.pnlSpellCheck.Controls.Add(this.btnSpellCheckDone);
            this.pnlSpellCheck.Controls.Add(this.btnChangeSpellingWord);
            this.pnlSpellCheck.Controls.Add(this.btnAddProject);
            this.pnlSpellCheck.Controls.Add(this.btnIgnoreAllInstancesOfWord);
            this.pnlSpellCheck.Controls.Add(this.btnIgnoreWord);
            this.pnlSpellCheck.Controls.Add(this.lstSuggestions);
            this.pnlSpellCheck.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlSpellCheck.Location = new System.Drawing.Point(0, 0);
            this.pnlSpellCheck.Name = "pnlSpellCheck";
            this.pnlSpellCheck.Size = new System.Drawing.Size(138, 448);
            this.pnlSpellCheck.TabIndex = 6;
            this.pnlSpellCheck.VisibleChanged += new System.EventHandler(this.pnlSpellCheck_VisibleChanged);
            // btnNextMisspelledWord
            this.btnNextMisspelledWord.Location = new System.Drawing.Point(4, 262);
            this.btnNextMisspelledWord.Name = "btnNextMisspelledWord";
            this.btnNextMisspelledWord.Size = new System.Drawing.Size(128, 23);
            this.btnNextMisspelledWord.TabIndex = 7;
            this.btnNextMisspelledWord.Text = "Next Word";
            this.btnNextMisspelledWord.Click += new System.EventHandler(this.btnIgnoreWord_Click);
            // btnAddGlobal
            this.btnAddGlobal.Location = new System.Drawing.Point(4, 233);
            this.btnAddGlobal.Name = "btnAddGlobal";
            this.btnAddGlobal.Size = new System.Drawing.Size(128, 23);
            this.btnAddGlobal.TabIndex = 6;
            this.btnAddGlobal.Text = "Add To Global Dict";
            this.btnAddGlobal.Click += new System.EventHandler(this.btnAddGlobal_Click);
            // btnSpellCheckDone
            this.btnSpellCheckDone.Location = new System.Drawing.Point(3, 310);
            this.btnSpellCheckDone.Name = "btnSpellCheckDone";
            this.btnSpellCheckDone.Size = new System.Drawing.Size(128, 23);
            this.btnSpellCheckDone.TabIndex = 5;
            this.btnSpellCheckDone.Text = "Done";
            this.btnSpellCheckDone.Click += new System.EventHandler(this.btnSpellCheckDone_Click);
            // btnChangeSpellingWord
            this.btnChangeSpellingWord.Location = new System.Drawing.Point(4, 116);
            this.btnChangeSpellingWord.Name = "btnChangeSpellingWord";
            this.btnChangeSpellingWord.Size = new System.Drawing.Size(128, 23);
            this.btnChangeSpellingWord.TabIndex = 4;
            this.btnChangeSpellingWord.Text = "Change";
            this.btnChangeSpellingWord.Click += new System.EventHandler(this.btnChangeSpellingWord_Click);
            // btnAddProject
            this.btnAddProject.Location = new System.Drawing.Point(4, 204);
            this.btnAddProject.Name = "btnAddProject";
            this.btnAddProject.Size = new System.Drawing.Size(128, 23);
            this.btnAddProject.TabIndex = 3;
            this.btnAddProject.Text = "Add To Project Dict";
            this.btnAddProject.Click += new System.EventHandler(this.btnAddProject_Click);
            // btnIgnoreAllInstancesOfWord
            this.btnIgnoreAllInstancesOfWord.Location = new System.Drawing.Point(4, 175);
            this.btnIgnoreAllInstancesOfWord.Name = "btnIgnoreAllInstancesOfWord";
            this.btnIgnoreAllInstancesOfWord.Size = new System.Drawing.Size(128, 23);
            this.btnIgnoreAllInstancesOfWord.TabIndex = 2;
            this.btnIgnoreAllInstancesOfWord.Text = "Ignore All";
            this.btnIgnoreAllInstancesOfWord.Click += new System.EventHandler(this.btnIgnoreAllInstancesOfWord_Click);
            // btnIgnoreWord
            this.btnIgnoreWord.Location = new System.Drawing.Point(4, 146);
            this.btnIgnoreWord.Name = "btnIgnoreWord";
            this.btnIgnoreWord.Size = new System.Drawing.Size(128, 23);
            this.btnIgnoreWord.TabIndex = 1;
            this.btnIgnoreWord.Text = "Ignore";
            this.btnIgnoreWord.Click += new System.EventHandler(this.btnIgnoreWord_Click);
            // lstSuggestions
            this.lstSuggestions.CaseSensitiveSort = true;
            this.lstSuggestions.ItemHeight = 18;
            this.lstSuggestions.Location = new System.Drawing.Point(3, 3);
            this.lstSuggestions.Name = "lstSuggestions";
            this.lstSuggestions.Size = new System.Drawing.Size(129, 107);
            this.lstSuggestions.TabIndex = 8;
            this.lstSuggestions.ToolTipTextNeeded += new Telerik.WinControls.ToolTipTextNeededEventHandler(this.lstSuggestions_ToolTipTextNeeded);
            // menuSearch
            this.menuSearch.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.menuSearch.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.mnuHideSearchBar,
            this.radMenuSeparatorItem1,
            this.mnuSearchPrevious,
            this.mnuSearchNext,
            this.radMenuSeparatorItem2,
            this.mnuReplace,
            this.mnuReplaceNext,
            this.mnuReplaceAll});
            this.menuSearch.Location = new System.Drawing.Point(0, 448);
            this.menuSearch.Name = "menuSearch";
            this.menuSearch.Size = new System.Drawing.Size(470, 20);
            this.menuSearch.TabIndex = 3;
            this.menuSearch.Text = "radMenu2";
            // mnuHideSearchBar
            this.mnuHideSearchBar.AccessibleDescription = "Hide";
            this.mnuHideSearchBar.AccessibleName = "Hide";
            this.mnuHideSearchBar.Name = "mnuHideSearchBar";
            this.mnuHideSearchBar.PopupDirection = Telerik.WinControls.UI.RadDirection.Down;
            this.mnuHideSearchBar.Text = "Hide";
            this.mnuHideSearchBar.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.mnuHideSearchBar.Click += new System.EventHandler(this.mnuHideSearchBar_Click);
            // radMenuSeparatorItem1
            this.radMenuSeparatorItem1.AccessibleDescription = "radMenuSeparatorItem1";
            this.radMenuSeparatorItem1.AccessibleName = "radMenuSeparatorItem1";
            this.radMenuSeparatorItem1.Name = "radMenuSeparatorItem1";
            this.radMenuSeparatorItem1.PopupDirection = Telerik.WinControls.UI.RadDirection.Down;
            this.radMenuSeparatorItem1.Text = "radMenuSeparatorItem1";
            this.radMenuSeparatorItem1.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // mnuSearchPrevious
            this.mnuSearchPrevious.AccessibleDescription = "Previous";
            this.mnuSearchPrevious.AccessibleName = "Previous";
            this.mnuSearchPrevious.Class = "";
            this.mnuSearchPrevious.Name = "mnuSearchPrevious";
            this.mnuSearchPrevious.PopupDirection = Telerik.WinControls.UI.RadDirection.Down;
            this.mnuSearchPrevious.Text = "Previous";
            this.mnuSearchPrevious.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.mnuSearchPrevious.Click += new System.EventHandler(this.mnuSearchPrevious_Click);
            // mnuSearchNext
            this.mnuSearchNext.AccessibleDescription = "Next";
            this.mnuSearchNext.AccessibleName = "Next";
            this.mnuSearchNext.Class = "";
            this.mnuSearchNext.Name = "mnuSearchNext";
            this.mnuSearchNext.PopupDirection = Telerik.WinControls.UI.RadDirection.Down;
            this.mnuSearchNext.Text = "Next";
            this.mnuSearchNext.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.mnuSearchNext.Click += new System.EventHandler(this.mnuSearchNext_Click);
            // radMenuSeparatorItem2
            this.radMenuSeparatorItem2.AccessibleDescription = "radMenuSeparatorItem2";
            this.radMenuSeparatorItem2.AccessibleName = "radMenuSeparatorItem2";
            this.radMenuSeparatorItem2.Name = "radMenuSeparatorItem2";
            this.radMenuSeparatorItem2.PopupDirection = Telerik.WinControls.UI.RadDirection.Down;
            this.radMenuSeparatorItem2.Text = "radMenuSeparatorItem2";
            this.radMenuSeparatorItem2.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // mnuReplace
            this.mnuReplace.AccessibleDescription = "Replace";
            this.mnuReplace.AccessibleName = "Replace";
            this.mnuReplace.Name = "mnuReplace";
            this.mnuReplace.PopupDirection = Telerik.WinControls.UI.RadDirection.Down;
            this.mnuReplace.Text = "Replace";
            this.mnuReplace.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.mnuReplace.Click += new System.EventHandler(this.mnuReplace_Click);
            // mnuReplaceNext
            this.mnuReplaceNext.AccessibleDescription = "Replace Next";
            this.mnuReplaceNext.AccessibleName = "Replace Next";
            this.mnuReplaceNext.Name = "mnuReplaceNext";
            this.mnuReplaceNext.PopupDirection = Telerik.WinControls.UI.RadDirection.Down;
            this.mnuReplaceNext.Text = "Replace Next";
            this.mnuReplaceNext.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.mnuReplaceNext.Click += new System.EventHandler(this.mnuReplaceNext_Click);
            // mnuReplaceAll
            this.mnuReplaceAll.AccessibleDescription = "Replace All";
            this.mnuReplaceAll.AccessibleName = "Replace All";
            this.mnuReplaceAll.Name = "mnuReplaceAll";
            this.mnuReplaceAll.PopupDirection = Telerik.WinControls.UI.RadDirection.Down;
            this.mnuReplaceAll.Text = "Replace All";
            this.mnuReplaceAll.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.mnuReplaceAll.Click += new System.EventHandler(this.mnuReplaceAll_Click);
            // sbStoryboard
            this.sbStoryboard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sbStoryboard.Location = new System.Drawing.Point(0, 0);
            this.sbStoryboard.MaximumSize = new System.Drawing.Size(GRIP_WIDTH, 0);
            this.sbStoryboard.Name = "sbStoryboard";
            this.sbStoryboard.RootElement.MaxSize = new System.Drawing.Size(GRIP_WIDTH, 0);
            this.sbStoryboard.ShowItemToolTips = false;
            this.sbStoryboard.Size = new System.Drawing.Size(GRIP_WIDTH, 476);
            this.sbStoryboard.TabIndex = 4;
            this.sbStoryboard.Text = "radVScrollBar1";
            this.sbStoryboard.Scroll += new System.Windows.Forms.ScrollEventHandler(this.sbStoryboard_Scroll);
            // radHScrollBar1
            this.radHScrollBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.radHScrollBar1.Location = new System.Drawing.Point(0, 490);
            this.radHScrollBar1.Maximum = 600;
            this.radHScrollBar1.Minimum = 100;
            this.radHScrollBar1.MinimumSize = new System.Drawing.Size(0, GRIP_WIDTH);
            this.radHScrollBar1.MinThumbLength = 16;
            this.radHScrollBar1.Name = "radHScrollBar1";
            this.radHScrollBar1.RootElement.MinSize = new System.Drawing.Size(0, GRIP_WIDTH);
            this.radHScrollBar1.ShowItemToolTips = false;
            this.radHScrollBar1.Size = new System.Drawing.Size(455, GRIP_WIDTH);
            this.radHScrollBar1.TabIndex = 3;
            this.radHScrollBar1.Text = "radHScrollBar1";
            this.radHScrollBar1.Value = 250;
            this.radHScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.radHScrollBar1_Scroll);
            // panel2
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.sbStoryboard);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(455, 0);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(0, 0, 0, GRIP_WIDTH);
            this.panel2.RootElement.Padding = new System.Windows.Forms.Padding(0, 0, 0, GRIP_WIDTH);
            this.panel2.Size = new System.Drawing.Size(GRIP_WIDTH, 491);
            this.panel2.TabIndex = 0;
            // pnlStoryboard
            this.pnlStoryboard.AutoScrollMargin = new System.Drawing.Size(0, 10);
            this.pnlStoryboard.AutoScrollToCurrentControl = false;
            this.pnlStoryboard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlStoryboard.Location = new System.Drawing.Point(0, 0);
            this.pnlStoryboard.Name = "pnlStoryboard";
            this.pnlStoryboard.Padding = new System.Windows.Forms.Padding(3);
            this.radContextMenuManager1.SetRadContextMenu(this.pnlStoryboard, this.storyboardPnlContextMenu);
            this.pnlStoryboard.RootElement.Padding = new System.Windows.Forms.Padding(3);
            this.pnlStoryboard.Size = new System.Drawing.Size(455, 476);
            this.pnlStoryboard.TabIndex = 0;
            this.pnlStoryboard.Scroll += new System.Windows.Forms.ScrollEventHandler(this.pnlStoryboard_Scroll);
            this.pnlStoryboard.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlStoryboard_Paint);
            this.pnlStoryboard.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlStoryboard_MouseClick);
            this.pnlStoryboard.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlStoryboard_MouseMove);
            this.pnlStoryboard.Resize += new System.EventHandler(this.pnlStoryboard_Resize);
            // boldToolStripMenuItem
            this.boldToolStripMenuItem.AccessibleDescription = "Bold";
            this.boldToolStripMenuItem.AccessibleName = "Bold";
            this.boldToolStripMenuItem.HintText = "Ctrl + B";
            this.boldToolStripMenuItem.KeyTip = "CTRL + B";
            this.boldToolStripMenuItem.Name = "boldToolStripMenuItem";
            this.boldToolStripMenuItem.Text = "Bold";
            this.boldToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.boldToolStripMenuItem.Click += new System.EventHandler(this.boldToolStripMenuItem_Click);
            // italicToolStripMenuItem
            this.italicToolStripMenuItem.AccessibleDescription = "Italic";
            this.italicToolStripMenuItem.AccessibleName = "Italic";
            this.italicToolStripMenuItem.HintText = "Ctrl + I";
            this.italicToolStripMenuItem.Name = "italicToolStripMenuItem";
            this.italicToolStripMenuItem.Text = "Italic";
            this.italicToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.italicToolStripMenuItem.Click += new System.EventHandler(this.italicToolStripMenuItem_Click);
            // underlineToolStripMenuItem
            this.underlineToolStripMenuItem.AccessibleDescription = "Underline";
            this.underlineToolStripMenuItem.AccessibleName = "Underline";
            this.underlineToolStripMenuItem.HintText = "Ctrl + U";
            this.underlineToolStripMenuItem.Name = "underlineToolStripMenuItem";
            this.underlineToolStripMenuItem.Text = "Underline";
            this.underlineToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.underlineToolStripMenuItem.Click += new System.EventHandler(this.underlineToolStripMenuItem_Click);
            // strikethroughToolStripMenuItem
            this.strikethroughToolStripMenuItem.AccessibleDescription = "Strikethrough";
            this.strikethroughToolStripMenuItem.AccessibleName = "Strikethrough";
            this.strikethroughToolStripMenuItem.HintText = "Ctrl + K";
            this.strikethroughToolStripMenuItem.Name = "strikethroughToolStripMenuItem";
            this.strikethroughToolStripMenuItem.Text = "Strikethrough";
            this.strikethroughToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.strikethroughToolStripMenuItem.Click += new System.EventHandler(this.strikethroughToolStripMenuItem_Click);
            // toolStripMenuItem2
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // cutToolStripMenuItem
            this.cutToolStripMenuItem.AccessibleDescription = "Cut";
            this.cutToolStripMenuItem.AccessibleName = "Cut";
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            this.cutToolStripMenuItem.Text = "Cut";
            this.cutToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // copyToolStripMenuItem
            this.copyToolStripMenuItem.AccessibleDescription = "Copy";
            this.copyToolStripMenuItem.AccessibleName = "Copy";
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // pasteToolStripMenuItem
            this.pasteToolStripMenuItem.AccessibleDescription = "Paste";
            this.pasteToolStripMenuItem.AccessibleName = "Paste";
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Text = "Paste";
            this.pasteToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // toolStripMenuItem8
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // formatToolStripMenuItem
            this.formatToolStripMenuItem.AccessibleDescription = "&Format";
            this.formatToolStripMenuItem.AccessibleName = "&Format";
            this.formatToolStripMenuItem.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.indentToolStripMenuItem,
            this.alignmentToolStripMenuItem,
            this.bulletStyleToolStripMenuItem,
            this.fontSelectionMenuItem,
            this.zoomToolStripMenuItem});
            this.formatToolStripMenuItem.Name = "formatToolStripMenuItem";
            this.formatToolStripMenuItem.Text = "&Format";
            this.formatToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // indentToolStripMenuItem
            this.indentToolStripMenuItem.AccessibleDescription = "Indent";
            this.indentToolStripMenuItem.AccessibleName = "Indent";
            this.indentToolStripMenuItem.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.miNoIndent,
            this.increaseToolStripMenuItem,
            this.decreaseToolStripMenuItem,
            this.resetToolStripMenuItem,
            this.changeToolStripMenuItem});
            this.indentToolStripMenuItem.Name = "indentToolStripMenuItem";
            this.indentToolStripMenuItem.Text = "Indent";
            this.indentToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.indentToolStripMenuItem.Click += new System.EventHandler(this.indentToolStripMenuItem_Click);
            // miNoIndent
            this.miNoIndent.AccessibleDescription = "None";
            this.miNoIndent.AccessibleName = "None";
            this.miNoIndent.Name = "miNoIndent";
            this.miNoIndent.Text = "None";
            this.miNoIndent.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miNoIndent.Click += new System.EventHandler(this.miNoIndent_Click);
            // increaseToolStripMenuItem
            this.increaseToolStripMenuItem.AccessibleDescription = "Increase";
            this.increaseToolStripMenuItem.AccessibleName = "Increase";
            this.increaseToolStripMenuItem.Name = "increaseToolStripMenuItem";
            this.increaseToolStripMenuItem.Text = "Increase";
            this.increaseToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.increaseToolStripMenuItem.Click += new System.EventHandler(this.increaseToolStripMenuItem_Click);
            // decreaseToolStripMenuItem
            this.decreaseToolStripMenuItem.AccessibleDescription = "Decrease";
            this.decreaseToolStripMenuItem.AccessibleName = "Decrease";
            this.decreaseToolStripMenuItem.Name = "decreaseToolStripMenuItem";
            this.decreaseToolStripMenuItem.Text = "Decrease";
            this.decreaseToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.decreaseToolStripMenuItem.Click += new System.EventHandler(this.decreaseToolStripMenuItem_Click);
            // resetToolStripMenuItem
            this.resetToolStripMenuItem.AccessibleDescription = "Reset";
            this.resetToolStripMenuItem.AccessibleName = "Reset";
            this.resetToolStripMenuItem.Name = "resetToolStripMenuItem";
            this.resetToolStripMenuItem.Text = "Reset";
            this.resetToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.resetToolStripMenuItem.Click += new System.EventHandler(this.resetToolStripMenuItem_Click);
            // changeToolStripMenuItem
            this.changeToolStripMenuItem.AccessibleDescription = "Change";
            this.changeToolStripMenuItem.AccessibleName = "Change";
            this.changeToolStripMenuItem.Name = "changeToolStripMenuItem";
            this.changeToolStripMenuItem.Text = "Change";
            this.changeToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.changeToolStripMenuItem.Click += new System.EventHandler(this.changeToolStripMenuItem_Click);
            // alignmentToolStripMenuItem
            this.alignmentToolStripMenuItem.AccessibleDescription = "Alignment";
            this.alignmentToolStripMenuItem.AccessibleName = "Alignment";
            this.alignmentToolStripMenuItem.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.leftToolStripMenuItem,
            this.centerToolStripMenuItem,
            this.rightToolStripMenuItem});
            this.alignmentToolStripMenuItem.Name = "alignmentToolStripMenuItem";
            this.alignmentToolStripMenuItem.Text = "Alignment";
            this.alignmentToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // leftToolStripMenuItem
            this.leftToolStripMenuItem.AccessibleDescription = "Left";
            this.leftToolStripMenuItem.AccessibleName = "Left";
            this.leftToolStripMenuItem.Name = "leftToolStripMenuItem";
            this.leftToolStripMenuItem.Text = "Left";
            this.leftToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.leftToolStripMenuItem.Click += new System.EventHandler(this.leftToolStripMenuItem_Click);
            // centerToolStripMenuItem
            this.centerToolStripMenuItem.AccessibleDescription = "Center";
            this.centerToolStripMenuItem.AccessibleName = "Center";
            this.centerToolStripMenuItem.Name = "centerToolStripMenuItem";
            this.centerToolStripMenuItem.Text = "Center";
            this.centerToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.centerToolStripMenuItem.Click += new System.EventHandler(this.centerToolStripMenuItem_Click);
            // rightToolStripMenuItem
            this.rightToolStripMenuItem.AccessibleDescription = "Right";
            this.rightToolStripMenuItem.AccessibleName = "Right";
            this.rightToolStripMenuItem.Name = "rightToolStripMenuItem";
            this.rightToolStripMenuItem.Text = "Right";
            this.rightToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.rightToolStripMenuItem.Click += new System.EventHandler(this.rightToolStripMenuItem_Click);
            // bulletStyleToolStripMenuItem
            this.bulletStyleToolStripMenuItem.AccessibleDescription = "BulletStyle";
            this.bulletStyleToolStripMenuItem.AccessibleName = "BulletStyle";
            this.bulletStyleToolStripMenuItem.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.noneToolStripMenuItem,
            this.bulletsToolStripMenuItem,
            this.numbersToolStripMenuItem});
            this.bulletStyleToolStripMenuItem.Name = "bulletStyleToolStripMenuItem";
            this.bulletStyleToolStripMenuItem.Text = "BulletStyle";
            this.bulletStyleToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // noneToolStripMenuItem
            this.noneToolStripMenuItem.AccessibleDescription = "None";
            this.noneToolStripMenuItem.AccessibleName = "None";
            this.noneToolStripMenuItem.Name = "noneToolStripMenuItem";
            this.noneToolStripMenuItem.Text = "None";
            this.noneToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.noneToolStripMenuItem.Click += new System.EventHandler(this.noneToolStripMenuItem_Click);
            // bulletsToolStripMenuItem
            this.bulletsToolStripMenuItem.AccessibleDescription = "Bullets";
            this.bulletsToolStripMenuItem.AccessibleName = "Bullets";
            this.bulletsToolStripMenuItem.Name = "bulletsToolStripMenuItem";
            this.bulletsToolStripMenuItem.Text = "Bullets";
            this.bulletsToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.bulletsToolStripMenuItem.Click += new System.EventHandler(this.bulletsToolStripMenuItem_Click);
            // numbersToolStripMenuItem
            this.numbersToolStripMenuItem.AccessibleDescription = "Numbers";
            this.numbersToolStripMenuItem.AccessibleName = "Numbers";
            this.numbersToolStripMenuItem.Name = "numbersToolStripMenuItem";
            this.numbersToolStripMenuItem.Text = "Numbers";
            this.numbersToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.numbersToolStripMenuItem.Click += new System.EventHandler(this.numbersToolStripMenuItem_Click);
            // fontSelectionMenuItem
            this.fontSelectionMenuItem.AccessibleDescription = "Font";
            this.fontSelectionMenuItem.AccessibleName = "Font";
            this.fontSelectionMenuItem.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.miApplyDefaultFont,
            this.miFontSelectCombo,
            this.miFontSizeCbo});
            this.fontSelectionMenuItem.Name = "fontSelectionMenuItem";
            this.fontSelectionMenuItem.Text = "Font";
            this.fontSelectionMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.fontSelectionMenuItem.DropDownOpening += new System.ComponentModel.CancelEventHandler(this.fontSelectionMenuItem_DropDownOpening);
            // miApplyDefaultFont
            this.miApplyDefaultFont.AccessibleDescription = "Apply Default Font";
            this.miApplyDefaultFont.AccessibleName = "Apply Default Font";
            this.miApplyDefaultFont.Name = "miApplyDefaultFont";
            this.miApplyDefaultFont.Text = "Apply Default Font";
            this.miApplyDefaultFont.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miApplyDefaultFont.Click += new System.EventHandler(this.miApplyDefaultFont_Click);
            // miFontSelectCombo
            this.miFontSelectCombo.AccessibleDescription = "Font";
            this.miFontSelectCombo.AccessibleName = "Font";
            this.miFontSelectCombo.ComboBoxElement.ArrowButtonMinWidth = 16;
            this.miFontSelectCombo.ComboBoxElement.AutoCompleteAppend = null;
            this.miFontSelectCombo.ComboBoxElement.AutoCompleteDataSource = null;
            this.miFontSelectCombo.ComboBoxElement.AutoCompleteDisplayMember = null;
            this.miFontSelectCombo.ComboBoxElement.AutoCompleteSuggest = null;
            this.miFontSelectCombo.ComboBoxElement.AutoCompleteValueMember = null;
            this.miFontSelectCombo.ComboBoxElement.DataSource = null;
            this.miFontSelectCombo.ComboBoxElement.DefaultItemsCountInDropDown = 6;
            this.miFontSelectCombo.ComboBoxElement.DefaultValue = null;
            this.miFontSelectCombo.ComboBoxElement.DisplayMember = "";
            this.miFontSelectCombo.ComboBoxElement.DropDownAnimationEasing = Telerik.WinControls.RadEasingType.InQuad;
            this.miFontSelectCombo.ComboBoxElement.DropDownAnimationEnabled = true;
            this.miFontSelectCombo.ComboBoxElement.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            this.miFontSelectCombo.ComboBoxElement.EditableElementText = "";
            this.miFontSelectCombo.ComboBoxElement.EditorElement = this.miFontSelectCombo.ComboBoxElement;
            this.miFontSelectCombo.ComboBoxElement.EditorManager = null;
            this.miFontSelectCombo.ComboBoxElement.Filter = null;
            this.miFontSelectCombo.ComboBoxElement.FilterExpression = "";
            this.miFontSelectCombo.ComboBoxElement.Focusable = true;
            this.miFontSelectCombo.ComboBoxElement.FormatInfo = ((System.IFormatProvider)(new System.Globalization.CultureInfo("en-US")));
            this.miFontSelectCombo.ComboBoxElement.FormatString = "{0}";
            this.miFontSelectCombo.ComboBoxElement.FormattingEnabled = true;
            this.miFontSelectCombo.ComboBoxElement.ItemHeight = 18;
            this.miFontSelectCombo.ComboBoxElement.MaxLength = 32767;
            this.miFontSelectCombo.ComboBoxElement.MaxValue = null;
            this.miFontSelectCombo.ComboBoxElement.MinValue = null;
            this.miFontSelectCombo.ComboBoxElement.NullText = "Select Font";
            this.miFontSelectCombo.ComboBoxElement.NullValue = null;
            this.miFontSelectCombo.ComboBoxElement.Owner = null;
            this.miFontSelectCombo.ComboBoxElement.OwnerOffset = 0;
            this.miFontSelectCombo.ComboBoxElement.ShowImageInEditorArea = true;
            this.miFontSelectCombo.ComboBoxElement.SortStyle = Telerik.WinControls.Enumerations.SortStyle.Ascending;
            this.miFontSelectCombo.ComboBoxElement.Value = null;
            this.miFontSelectCombo.ComboBoxElement.ValueMember = "";
            this.miFontSelectCombo.ComboBoxElement.TextChanged += new System.EventHandler(this.radMenuComboItem1_ComboBoxElement_TextChanged);
            this.miFontSelectCombo.Name = "miFontSelectCombo";
            this.miFontSelectCombo.Text = "Font";
            this.miFontSelectCombo.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            ((Telerik.WinControls.UI.RadDropDownListElement)(this.miFontSelectCombo.GetChildAt(3))).DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            // miFontSizeCbo
            this.miFontSizeCbo.AccessibleDescription = "Size";
            this.miFontSizeCbo.AccessibleName = "Size";
            this.miFontSizeCbo.Class = "";
            this.miFontSizeCbo.ComboBoxElement.ArrowButtonMinWidth = 16;
            this.miFontSizeCbo.ComboBoxElement.AutoCompleteAppend = null;
            this.miFontSizeCbo.ComboBoxElement.AutoCompleteDataSource = null;
            this.miFontSizeCbo.ComboBoxElement.AutoCompleteDisplayMember = null;
            this.miFontSizeCbo.ComboBoxElement.AutoCompleteSuggest = null;
            this.miFontSizeCbo.ComboBoxElement.AutoCompleteValueMember = null;
            this.miFontSizeCbo.ComboBoxElement.DataSource = null;
            this.miFontSizeCbo.ComboBoxElement.DefaultItemsCountInDropDown = 6;
            this.miFontSizeCbo.ComboBoxElement.DefaultValue = null;
            this.miFontSizeCbo.ComboBoxElement.DisplayMember = "";
            this.miFontSizeCbo.ComboBoxElement.DropDownAnimationEasing = Telerik.WinControls.RadEasingType.InQuad;
            this.miFontSizeCbo.ComboBoxElement.DropDownAnimationEnabled = true;
            this.miFontSizeCbo.ComboBoxElement.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            this.miFontSizeCbo.ComboBoxElement.EditableElementText = "";
            this.miFontSizeCbo.ComboBoxElement.EditorElement = this.miFontSizeCbo.ComboBoxElement;
            this.miFontSizeCbo.ComboBoxElement.EditorManager = null;
            this.miFontSizeCbo.ComboBoxElement.Filter = null;
            this.miFontSizeCbo.ComboBoxElement.FilterExpression = "";
            this.miFontSizeCbo.ComboBoxElement.Focusable = true;
            this.miFontSizeCbo.ComboBoxElement.FormatInfo = ((System.IFormatProvider)(new System.Globalization.CultureInfo("en-US")));
            this.miFontSizeCbo.ComboBoxElement.FormatString = "{0}";
            this.miFontSizeCbo.ComboBoxElement.FormattingEnabled = true;
            this.miFontSizeCbo.ComboBoxElement.ItemHeight = 18;
            this.miFontSizeCbo.ComboBoxElement.MaxLength = 32767;
            this.miFontSizeCbo.ComboBoxElement.MaxValue = null;
            this.miFontSizeCbo.ComboBoxElement.MinValue = null;
            this.miFontSizeCbo.ComboBoxElement.NullText = "Size";
            this.miFontSizeCbo.ComboBoxElement.NullValue = null;
            this.miFontSizeCbo.ComboBoxElement.Owner = null;
            this.miFontSizeCbo.ComboBoxElement.OwnerOffset = 0;
            this.miFontSizeCbo.ComboBoxElement.ShowImageInEditorArea = true;
            this.miFontSizeCbo.ComboBoxElement.SortStyle = Telerik.WinControls.Enumerations.SortStyle.None;
            this.miFontSizeCbo.ComboBoxElement.Value = null;
            this.miFontSizeCbo.ComboBoxElement.ValueMember = "";
            this.miFontSizeCbo.ComboBoxElement.TextChanged += new System.EventHandler(this.radMenuComboItem1_ComboBoxElement_TextChanged_1);
            this.miFontSizeCbo.Name = "miFontSizeCbo";
            this.miFontSizeCbo.Text = "Size";
            this.miFontSizeCbo.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            ((Telerik.WinControls.UI.RadDropDownListElement)(this.miFontSizeCbo.GetChildAt(3))).DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            // zoomToolStripMenuItem
            this.zoomToolStripMenuItem.AccessibleDescription = "Zoom";
            this.zoomToolStripMenuItem.AccessibleName = "Zoom";
            this.zoomToolStripMenuItem.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.miZoomIn,
            this.miZoomOut,
            this.miZ75,
            this.miZ90,
            this.miZ100,
            this.miZ110,
            this.miZ120,
            this.miZ130,
            this.miZ140,
            this.miZ150,
            this.miZ175,
            this.miZ200});
            this.zoomToolStripMenuItem.Name = "zoomToolStripMenuItem";
            this.zoomToolStripMenuItem.Text = "Zoom";
            this.zoomToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // miZoomIn
            this.miZoomIn.AccessibleDescription = "Zoom In";
            this.miZoomIn.AccessibleName = "Zoom In";
            this.miZoomIn.ButtonElement.AccessibleDescription = "Zoom In";
            this.miZoomIn.ButtonElement.AccessibleName = "Zoom In";
            this.miZoomIn.Name = "miZoomIn";
            this.miZoomIn.Text = "Zoom In";
            this.miZoomIn.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miZoomIn.ButtonElement.Click += new System.EventHandler(this.miZoomIn_Click);
            // miZoomOut
            this.miZoomOut.AccessibleDescription = "Zoom Out";
            this.miZoomOut.AccessibleName = "Zoom Out";
            this.miZoomOut.ButtonElement.AccessibleDescription = "Zoom Out";
            this.miZoomOut.ButtonElement.AccessibleName = "Zoom Out";
            this.miZoomOut.Name = "miZoomOut";
            this.miZoomOut.Text = "Zoom Out";
            this.miZoomOut.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miZoomOut.ButtonElement.Click += new System.EventHandler(this.miZoomOut_Click);
            this.miZoomOut.MouseDown += new System.Windows.Forms.MouseEventHandler(this.miZoomOut_MouseDown);
            // miZ75
            this.miZ75.AccessibleDescription = "75%";
            this.miZ75.AccessibleName = "75%";
            this.miZ75.Name = "miZ75";
            this.miZ75.Tag = ".75";
            this.miZ75.Text = "75%";
            this.miZ75.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miZ75.Click += new System.EventHandler(this.miZoomPct_Click);
            // miZ90
            this.miZ90.AccessibleDescription = "90%";
            this.miZ90.AccessibleName = "90%";
            this.miZ90.Name = "miZ90";
            this.miZ90.Tag = ".9";
            this.miZ90.Text = "90%";
            this.miZ90.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miZ90.Click += new System.EventHandler(this.miZoomPct_Click);
            // miZ100
            this.miZ100.AccessibleDescription = "100%";
            this.miZ100.AccessibleName = "100%";
            this.miZ100.Name = "miZ100";
            this.miZ100.Tag = "1.0";
            this.miZ100.Text = "100%";
            this.miZ100.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miZ100.Click += new System.EventHandler(this.miZoomPct_Click);
            // miZ110
            this.miZ110.AccessibleDescription = "110%";
            this.miZ110.AccessibleName = "110%";
            this.miZ110.Name = "miZ110";
            this.miZ110.Tag = "1.1";
            this.miZ110.Text = "110%";
            this.miZ110.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miZ110.Click += new System.EventHandler(this.miZoomPct_Click);
            // miZ120
            this.miZ120.AccessibleDescription = "120%";
            this.miZ120.AccessibleName = "120%";
            this.miZ120.Name = "miZ120";
            this.miZ120.Tag = "1.2";
            this.miZ120.Text = "120%";
            this.miZ120.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miZ120.Click += new System.EventHandler(this.miZoomPct_Click);
            // miZ130
            this.miZ130.AccessibleDescription = "130%";
            this.miZ130.AccessibleName = "130%";
            this.miZ130.Name = "miZ130";
            this.miZ130.Tag = "1.3";
            this.miZ130.Text = "130%";
            this.miZ130.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miZ130.Click += new System.EventHandler(this.miZoomPct_Click);
            // miZ140
            this.miZ140.AccessibleDescription = "140%";
            this.miZ140.AccessibleName = "140%";
            this.miZ140.Name = "miZ140";
            this.miZ140.Tag = "1.4";
            this.miZ140.Text = "140%";
            this.miZ140.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miZ140.Click += new System.EventHandler(this.miZoomPct_Click);
            // miZ150
            this.miZ150.AccessibleDescription = "150%";
            this.miZ150.AccessibleName = "150%";
            this.miZ150.Name = "miZ150";
            this.miZ150.Tag = "1.5";
            this.miZ150.Text = "150%";
            this.miZ150.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miZ150.Click += new System.EventHandler(this.miZoomPct_Click);
            // miZ175
            this.miZ175.AccessibleDescription = "175%";
            this.miZ175.AccessibleName = "175%";
            this.miZ175.Name = "miZ175";
            this.miZ175.Tag = "1.75";
            this.miZ175.Text = "175%";
            this.miZ175.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miZ175.Click += new System.EventHandler(this.miZoomPct_Click);
            // miZ200
            this.miZ200.AccessibleDescription = "200%";
            this.miZ200.AccessibleName = "200%";
            this.miZ200.Name = "miZ200";
            this.miZ200.Tag = "2.0";
            this.miZ200.Text = "200%";
            this.miZ200.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miZ200.Click += new System.EventHandler(this.miZoomPct_Click);
            // separatorAddItem
            this.separatorAddItem.Name = "separatorAddItem";
            this.separatorAddItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // addTagToolStripMenuItem
            this.addTagToolStripMenuItem.AccessibleDescription = "Add Tag";
            this.addTagToolStripMenuItem.AccessibleName = "Add Tag";
            this.addTagToolStripMenuItem.Name = "addTagToolStripMenuItem";
            this.addTagToolStripMenuItem.Text = "Add Tag";
            this.addTagToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.addTagToolStripMenuItem.Click += new System.EventHandler(this.addTagToolStripMenuItem_Click);
            // addCharacterToolStripMenuItem
            this.addCharacterToolStripMenuItem.AccessibleDescription = "Add Character";
            this.addCharacterToolStripMenuItem.AccessibleName = "Add Character";
            this.addCharacterToolStripMenuItem.Name = "addCharacterToolStripMenuItem";
            this.addCharacterToolStripMenuItem.Text = "Add Character";
            this.addCharacterToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.addCharacterToolStripMenuItem.Click += new System.EventHandler(this.addCharacterToolStripMenuItem_Click);
            // addLocationToolStripMenuItem
            this.addLocationToolStripMenuItem.AccessibleDescription = "Add Location";
            this.addLocationToolStripMenuItem.AccessibleName = "Add Location";
            this.addLocationToolStripMenuItem.Name = "addLocationToolStripMenuItem";
            this.addLocationToolStripMenuItem.Text = "Add Location";
            this.addLocationToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.addLocationToolStripMenuItem.Click += new System.EventHandler(this.addLocationToolStripMenuItem_Click);
            // addItemToolStripMenuItem
            this.addItemToolStripMenuItem.AccessibleDescription = "Add Item";
            this.addItemToolStripMenuItem.AccessibleName = "Add Item";
            this.addItemToolStripMenuItem.Name = "addItemToolStripMenuItem";
            this.addItemToolStripMenuItem.Text = "Add Item";
            this.addItemToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.addItemToolStripMenuItem.Click += new System.EventHandler(this.addItemToolStripMenuItem_Click);
            // separatorAddToItem
            this.separatorAddToItem.Name = "separatorAddToItem";
            this.separatorAddToItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // addToCharacterToolStripMenuItem
            this.addToCharacterToolStripMenuItem.AccessibleDescription = "Add To Character";
            this.addToCharacterToolStripMenuItem.AccessibleName = "Add To Character";
            this.addToCharacterToolStripMenuItem.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.toolStripMenuItem4});
            this.addToCharacterToolStripMenuItem.Name = "addToCharacterToolStripMenuItem";
            this.addToCharacterToolStripMenuItem.Text = "Add To Character";
            this.addToCharacterToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // toolStripMenuItem4
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Text = "";
            this.toolStripMenuItem4.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // addToLocationToolStripMenuItem
            this.addToLocationToolStripMenuItem.AccessibleDescription = "Add To Location";
            this.addToLocationToolStripMenuItem.AccessibleName = "Add To Location";
            this.addToLocationToolStripMenuItem.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.toolStripMenuItem5});
            this.addToLocationToolStripMenuItem.Name = "addToLocationToolStripMenuItem";
            this.addToLocationToolStripMenuItem.Text = "Add To Location";
            this.addToLocationToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // toolStripMenuItem5
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Text = "";
            this.toolStripMenuItem5.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // addToItemToolStripMenuItem
            this.addToItemToolStripMenuItem.AccessibleDescription = "Add To Item";
            this.addToItemToolStripMenuItem.AccessibleName = "Add To Item";
            this.addToItemToolStripMenuItem.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.toolStripMenuItem6});
            this.addToItemToolStripMenuItem.Name = "addToItemToolStripMenuItem";
            this.addToItemToolStripMenuItem.Text = "Add To Item";
            this.addToItemToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // toolStripMenuItem6
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Text = "";
            this.toolStripMenuItem6.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // toolStripMenuItem7
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // searchToolStripMenuItem
            this.searchToolStripMenuItem.AccessibleDescription = "Search";
            this.searchToolStripMenuItem.AccessibleName = "Search";
            this.searchToolStripMenuItem.Name = "searchToolStripMenuItem";
            this.searchToolStripMenuItem.Text = "Search";
            this.searchToolStripMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.searchToolStripMenuItem.Click += new System.EventHandler(this.searchToolStripMenuItem_Click);
            // timer1
            this.timer1.Interval = 2000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // radContextMenu1
            this.radContextMenu1.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.boldToolStripMenuItem,
            this.italicToolStripMenuItem,
            this.underlineToolStripMenuItem,
            this.strikethroughToolStripMenuItem,
            this.toolStripMenuItem2,
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.toolStripMenuItem8,
            this.insertMenuItem,
            this.formatToolStripMenuItem,
            this.separatorAddItem,
            this.addTagToolStripMenuItem,
            this.addCharacterToolStripMenuItem,
            this.addLocationToolStripMenuItem,
            this.addItemToolStripMenuItem,
            this.separatorAddToItem,
            this.addToCharacterToolStripMenuItem,
            this.addToLocationToolStripMenuItem,
            this.addToItemToolStripMenuItem,
            this.toolStripMenuItem7,
            this.searchToolStripMenuItem,
            this.radMenuSeparatorItem3,
            this.spellCheckMenuItem,
            this.dictionaryMenuItem,
            this.synonymsMenuItem,
            this.radMenuSeparatorItem4,
            this.miSplit,
            this.miColors});
            this.radContextMenu1.DropDownOpening += new System.ComponentModel.CancelEventHandler(this.radContextMenu1_DropDownOpening);
            this.radContextMenu1.DropDownOpened += new System.EventHandler(this.radContextMenu1_DropDownOpened);
            // insertMenuItem
            this.insertMenuItem.AccessibleDescription = "Insert";
            this.insertMenuItem.AccessibleName = "Insert";
            this.insertMenuItem.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.miInsertImageLink,
            this.miInsertHyperlink,
            this.miInsertMacro,
            this.miInsertTemplate});
            this.insertMenuItem.Name = "insertMenuItem";
            this.insertMenuItem.Text = "Insert";
            this.insertMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.insertMenuItem.DropDownOpening += new System.ComponentModel.CancelEventHandler(this.miInsertMenuItem_DropDownOpening);
            // miInsertImageLink
            this.miInsertImageLink.AccessibleDescription = "Image Link";
            this.miInsertImageLink.AccessibleName = "Image Link";
            this.miInsertImageLink.Name = "miInsertImageLink";
            this.miInsertImageLink.Text = "Image Link";
            this.miInsertImageLink.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // miInsertHyperlink
            this.miInsertHyperlink.AccessibleDescription = "Hyperlink";
            this.miInsertHyperlink.AccessibleName = "Hyperlink";
            this.miInsertHyperlink.Name = "miInsertHyperlink";
            this.miInsertHyperlink.Text = "Hyperlink";
            this.miInsertHyperlink.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miInsertHyperlink.Click += new System.EventHandler(this.miInsertHyperlink_Click);
            // miInsertMacro
            this.miInsertMacro.AccessibleDescription = "Macro";
            this.miInsertMacro.AccessibleName = "Macro";
            this.miInsertMacro.Name = "miInsertMacro";
            this.miInsertMacro.Text = "Macro";
            this.miInsertMacro.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // miInsertTemplate
            this.miInsertTemplate.AccessibleDescription = "Template";
            this.miInsertTemplate.AccessibleName = "Template";
            this.miInsertTemplate.Name = "miInsertTemplate";
            this.miInsertTemplate.Text = "Template";
            this.miInsertTemplate.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // radMenuSeparatorItem3
            this.radMenuSeparatorItem3.AccessibleDescription = "radMenuSeparatorItem3";
            this.radMenuSeparatorItem3.AccessibleName = "radMenuSeparatorItem3";
            this.radMenuSeparatorItem3.Name = "radMenuSeparatorItem3";
            this.radMenuSeparatorItem3.Text = "radMenuSeparatorItem3";
            this.radMenuSeparatorItem3.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // spellCheckMenuItem
            this.spellCheckMenuItem.AccessibleDescription = "Check Spelling";
            this.spellCheckMenuItem.AccessibleName = "Check Spelling";
            this.spellCheckMenuItem.Name = "spellCheckMenuItem";
            this.spellCheckMenuItem.Text = "Check Spelling";
            this.spellCheckMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.spellCheckMenuItem.Click += new System.EventHandler(this.spellCheckMenuItem_Click);
            // dictionaryMenuItem
            this.dictionaryMenuItem.AccessibleDescription = "Lookup";
            this.dictionaryMenuItem.AccessibleName = "Lookup";
            this.dictionaryMenuItem.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.lookupDictionaryComMenuItem,
            this.lookupGoogleMenuItem,
            this.lookupWikipedia});
            this.dictionaryMenuItem.Name = "dictionaryMenuItem";
            this.dictionaryMenuItem.Text = "Lookup";
            this.dictionaryMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // lookupDictionaryComMenuItem
            this.lookupDictionaryComMenuItem.AccessibleDescription = "Dictionary.com";
            this.lookupDictionaryComMenuItem.AccessibleName = "Dictionary.com";
            this.lookupDictionaryComMenuItem.Name = "lookupDictionaryComMenuItem";
            this.lookupDictionaryComMenuItem.Text = "Dictionary.com";
            this.lookupDictionaryComMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.lookupDictionaryComMenuItem.Click += new System.EventHandler(this.lookupDictionaryComMenuItem_Click);
            // lookupGoogleMenuItem
            this.lookupGoogleMenuItem.AccessibleDescription = "Google";
            this.lookupGoogleMenuItem.AccessibleName = "Google";
            this.lookupGoogleMenuItem.Name = "lookupGoogleMenuItem";
            this.lookupGoogleMenuItem.Text = "Google";
            this.lookupGoogleMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.lookupGoogleMenuItem.Click += new System.EventHandler(this.lookupGoogleMenuItem_Click);
            // lookupWikipedia
            this.lookupWikipedia.AccessibleDescription = "Wikipedia";
            this.lookupWikipedia.AccessibleName = "Wikipedia";
            this.lookupWikipedia.Name = "lookupWikipedia";
            this.lookupWikipedia.Text = "Wikipedia";
            this.lookupWikipedia.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.lookupWikipedia.Click += new System.EventHandler(this.lookupWikipedia_Click);
            // synonymsMenuItem
            this.synonymsMenuItem.AccessibleDescription = "Synonyms";
            this.synonymsMenuItem.AccessibleName = "Synonyms";
            this.synonymsMenuItem.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.radMenuItem4});
            this.synonymsMenuItem.Name = "synonymsMenuItem";
            this.synonymsMenuItem.Text = "Synonyms";
            this.synonymsMenuItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // radMenuItem4
            this.radMenuItem4.AccessibleDescription = "radMenuItem4";
            this.radMenuItem4.AccessibleName = "radMenuItem4";
            this.radMenuItem4.Name = "radMenuItem4";
            this.radMenuItem4.Text = "radMenuItem4";
            this.radMenuItem4.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // radMenuSeparatorItem4
            this.radMenuSeparatorItem4.AccessibleDescription = "radMenuSeparatorItem4";
            this.radMenuSeparatorItem4.AccessibleName = "radMenuSeparatorItem4";
            this.radMenuSeparatorItem4.Name = "radMenuSeparatorItem4";
            this.radMenuSeparatorItem4.Text = "radMenuSeparatorItem4";
            this.radMenuSeparatorItem4.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // miSplit
            this.miSplit.AccessibleDescription = "Split";
            this.miSplit.AccessibleName = "Split";
            this.miSplit.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.miSplitAtSelection,
            this.miSplitSelectionAsTitle});
            this.miSplit.Name = "miSplit";
            this.miSplit.Text = "Split";
            this.miSplit.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miSplit.DropDownOpening += new System.ComponentModel.CancelEventHandler(this.miSplit_DropDownOpening);
            // miSplitAtSelection
            this.miSplitAtSelection.AccessibleDescription = "At Selection";
            this.miSplitAtSelection.AccessibleName = "At Selection";
            this.miSplitAtSelection.Name = "miSplitAtSelection";
            this.miSplitAtSelection.Text = "At Selection";
            this.miSplitAtSelection.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miSplitAtSelection.Click += new System.EventHandler(this.miSplitAtSelection_Click);
            // miSplitSelectionAsTitle
            this.miSplitSelectionAsTitle.AccessibleDescription = "SelectionAsTitle";
            this.miSplitSelectionAsTitle.AccessibleName = "SelectionAsTitle";
            this.miSplitSelectionAsTitle.Name = "miSplitSelectionAsTitle";
            this.miSplitSelectionAsTitle.Text = "SelectionAsTitle";
            this.miSplitSelectionAsTitle.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miSplitSelectionAsTitle.Click += new System.EventHandler(this.miSplitSelectionAsTitle_Click);
            // miColors
            this.miColors.AccessibleDescription = "Colors";
            this.miColors.AccessibleName = "Colors";
            this.miColors.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.miPaperColor,
            this.miTextColor});
            this.miColors.Name = "miColors";
            this.miColors.Text = "Colors";
            this.miColors.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // miPaperColor
            this.miPaperColor.AccessibleDescription = "Paper Color";
            this.miPaperColor.AccessibleName = "Paper Color";
            this.miPaperColor.Name = "miPaperColor";
            this.miPaperColor.Text = "Paper Color";
            this.miPaperColor.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miPaperColor.Click += new System.EventHandler(this.miPaperColor_Click);
            // miTextColor
            this.miTextColor.AccessibleDescription = "Text Color";
            this.miTextColor.AccessibleName = "Text Color";
            this.miTextColor.Name = "miTextColor";
            this.miTextColor.Text = "Text Color";
            this.miTextColor.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miTextColor.Click += new System.EventHandler(this.miTextColor_Click);
            // storyboardPnlContextMenu
            this.storyboardPnlContextMenu.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.miStoryBoardSeparator,
            this.miDefaultSBBackgroundImage,
            this.miSetSBBackgroundImage,
            this.miClearSBBackImage});
            this.storyboardPnlContextMenu.DropDownOpening += new System.ComponentModel.CancelEventHandler(this.storyboardPnlContextMenu_DropDownOpening);
            // miStoryBoardSeparator
            this.miStoryBoardSeparator.AccessibleDescription = "miStoryBoardSeparator";
            this.miStoryBoardSeparator.AccessibleName = "miStoryBoardSeparator";
            this.miStoryBoardSeparator.Name = "miStoryBoardSeparator";
            this.miStoryBoardSeparator.Text = "miStoryBoardSeparator";
            this.miStoryBoardSeparator.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // miDefaultSBBackgroundImage
            this.miDefaultSBBackgroundImage.AccessibleDescription = "Use Theme Default Background Image";
            this.miDefaultSBBackgroundImage.AccessibleName = "Use Theme Default Background Image";
            this.miDefaultSBBackgroundImage.Name = "miDefaultSBBackgroundImage";
            this.miDefaultSBBackgroundImage.Text = "Use Theme Default Background Image";
            this.miDefaultSBBackgroundImage.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miDefaultSBBackgroundImage.Click += new System.EventHandler(this.miDefaultSBBackgroundImage_Click);
            // miSetSBBackgroundImage
            this.miSetSBBackgroundImage.AccessibleDescription = "Set Background Image";
            this.miSetSBBackgroundImage.AccessibleName = "Set Background Image";
            this.miSetSBBackgroundImage.Name = "miSetSBBackgroundImage";
            this.miSetSBBackgroundImage.Text = "Set Background Image";
            this.miSetSBBackgroundImage.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miSetSBBackgroundImage.Click += new System.EventHandler(this.miSetSBBackgroundImage_Click);
            // miClearSBBackImage
            this.miClearSBBackImage.AccessibleDescription = "Clear Background Image";
            this.miClearSBBackImage.AccessibleName = "Clear Background Image";
            this.miClearSBBackImage.Name = "miClearSBBackImage";
            this.miClearSBBackImage.Text = "Clear Background Image";
            this.miClearSBBackImage.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miClearSBBackImage.Click += new System.EventHandler(this.miClearSBBackImage_Click);
            // pictureBox1
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.radContextMenuManager1.SetRadContextMenu(this.pictureBox1, this.pictureContextMenu);
            this.pictureBox1.Size = new System.Drawing.Size(468, 489);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // pictureContextMenu
            this.pictureContextMenu.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.mnuPicImport,
            this.miPicView});
            this.pictureContextMenu.DropDownOpening += new System.ComponentModel.CancelEventHandler(this.pictureContextMenu_DropDownOpening);
            // mnuPicImport
            this.mnuPicImport.AccessibleDescription = "Import Picture";
            this.mnuPicImport.AccessibleName = "Import Picture";
            this.mnuPicImport.Name = "mnuPicImport";
            this.mnuPicImport.Text = "Import Picture";
            this.mnuPicImport.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.mnuPicImport.Click += new System.EventHandler(this.mnuPicImport_Click);
            // miPicView
            this.miPicView.AccessibleDescription = "View";
            this.miPicView.AccessibleName = "View";
            this.miPicView.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.miPicViewActualSize,
            this.miPicViewFill});
            this.miPicView.Name = "miPicView";
            this.miPicView.Text = "View";
            this.miPicView.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // miPicViewActualSize
            this.miPicViewActualSize.AccessibleDescription = "Actual Size";
            this.miPicViewActualSize.AccessibleName = "Actual Size";
            this.miPicViewActualSize.Name = "miPicViewActualSize";
            this.miPicViewActualSize.Text = "Actual Size";
            this.miPicViewActualSize.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miPicViewActualSize.Click += new System.EventHandler(this.miPicViewActualSize_Click);
            // miPicViewFill
            this.miPicViewFill.AccessibleDescription = "Fill";
            this.miPicViewFill.AccessibleName = "Fill";
            this.miPicViewFill.Name = "miPicViewFill";
            this.miPicViewFill.Text = "Fill";
            this.miPicViewFill.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miPicViewFill.Click += new System.EventHandler(this.miPicViewFill_Click);
            // gvOutline
            this.gvOutline.AutoGenerateHierarchy = true;
            this.gvOutline.AutoSizeRows = true;
            this.gvOutline.BackColor = System.Drawing.SystemColors.Control;
            this.gvOutline.Cursor = System.Windows.Forms.Cursors.Default;
            this.gvOutline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gvOutline.EnableCustomGrouping = true;
            this.gvOutline.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.gvOutline.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gvOutline.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.gvOutline.Location = new System.Drawing.Point(0, 0);
            this.gvOutline.MasterTemplate.AllowAddNewRow = false;
            this.gvOutline.MasterTemplate.AllowCellContextMenu = false;
            this.gvOutline.MasterTemplate.AllowColumnChooser = false;
            this.gvOutline.MasterTemplate.AllowColumnHeaderContextMenu = false;
            this.gvOutline.MasterTemplate.AllowColumnReorder = false;
            this.gvOutline.MasterTemplate.AllowDeleteRow = false;
            this.gvOutline.MasterTemplate.AllowDragToGroup = false;
            this.gvOutline.MasterTemplate.AutoExpandGroups = true;
            this.gvOutline.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            colTitle.EnableExpressionEditor = false;
            colTitle.HeaderText = "Title";
            colTitle.Name = "colTitle";
            colTitle.Width = 151;
            colSynopsis.AutoEllipsis = false;
            colSynopsis.EnableExpressionEditor = false;
            colSynopsis.HeaderText = "Synopsis";
            colSynopsis.MaxLength = 2147483647;
            colSynopsis.Multiline = true;
            colSynopsis.Name = "colSynopsis";
            colSynopsis.Width = 268;
            colSynopsis.WrapText = true;
            colStatus.DisplayMember = null;
            colStatus.EnableExpressionEditor = false;
            colStatus.HeaderText = "Status";
            colStatus.MaxWidth = 150;
            colStatus.Name = "colStatus";
            colStatus.ValueMember = null;
            colStatus.Width = 22;
            colID.EnableExpressionEditor = false;
            colID.HeaderText = "ID";
            colID.IsVisible = false;
            colID.Name = "colID";
            colParent.EnableExpressionEditor = false;
            colParent.HeaderText = "Parent";
            colParent.IsVisible = false;
            colParent.Name = "colParent";
            colPrecedence.EnableExpressionEditor = false;
            colPrecedence.HeaderText = "Precedence";
            colPrecedence.IsVisible = false;
            colPrecedence.Name = "colPrecedence";
            colWordCount.EnableExpressionEditor = false;
            colWordCount.HeaderText = "Word Count";
            colWordCount.Name = "colWordCount";
            colWordCount.ReadOnly = true;
            colWordCount.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            colWordCount.Width = 31;
            this.gvOutline.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            colTitle,
            colSynopsis,
            colStatus,
            colID,
            colParent,
            colPrecedence,
            colWordCount});
            this.gvOutline.MasterTemplate.EnableCustomGrouping = true;
            this.gvOutline.MasterTemplate.EnableSorting = false;
            this.gvOutline.MasterTemplate.ShowFilteringRow = false;
            this.gvOutline.MasterTemplate.ShowRowHeaderColumn = false;
            this.gvOutline.Name = "gvOutline";
            this.radContextMenuManager1.SetRadContextMenu(this.gvOutline, this.outlineContextMenu);
            this.gvOutline.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.gvOutline.ShowGroupPanel = false;
            this.gvOutline.Size = new System.Drawing.Size(470, 491);
            this.gvOutline.TabIndex = 2;
            this.gvOutline.Text = "radGridView1";
            this.gvOutline.ViewRowFormatting += new Telerik.WinControls.UI.RowFormattingEventHandler(this.gvOutline_ViewRowFormatting);
            this.gvOutline.CellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.gvOutline_CellFormatting);
            this.gvOutline.ViewCellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.gvOutline_ViewCellFormatting);
            this.gvOutline.CellBeginEdit += new Telerik.WinControls.UI.GridViewCellCancelEventHandler(this.gvOutline_CellBeginEdit);
            this.gvOutline.CellEditorInitialized += new Telerik.WinControls.UI.GridViewCellEventHandler(this.gvOutline_CellEditorInitialized);
            this.gvOutline.CellEndEdit += new Telerik.WinControls.UI.GridViewCellEventHandler(this.gvOutline_CellEndEdit);
            this.gvOutline.CurrentCellChanged += new Telerik.WinControls.UI.CurrentCellChangedEventHandler(this.gvOutline_CurrentCellChanged);
            this.gvOutline.CellClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.gvOutline_CellClick);
            this.gvOutline.CellValueChanged += new Telerik.WinControls.UI.GridViewCellEventHandler(this.gvOutline_CellValueChanged);
            this.gvOutline.DoubleClick += new System.EventHandler(this.gvOutline_DoubleClick);
            this.gvOutline.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gvOutline_KeyDown);
            this.gvOutline.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gvOutline_MouseDown);
            // outlineContextMenu
            this.outlineContextMenu.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.miOutlineSeparatorItem,
            this.miGridLines,
            this.radMenuSeparatorItem5,
            this.miOutlineExport});
            this.outlineContextMenu.DropDownOpening += new System.ComponentModel.CancelEventHandler(this.outlineContextMenu_DropDownOpening);
            // miOutlineSeparatorItem
            this.miOutlineSeparatorItem.AccessibleDescription = "radMenuSeparatorItem5";
            this.miOutlineSeparatorItem.AccessibleName = "radMenuSeparatorItem5";
            this.miOutlineSeparatorItem.Name = "miOutlineSeparatorItem";
            this.miOutlineSeparatorItem.Text = "radMenuSeparatorItem5";
            this.miOutlineSeparatorItem.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // miGridLines
            this.miGridLines.AccessibleDescription = "Grid Lines";
            this.miGridLines.AccessibleName = "Grid Lines";
            this.miGridLines.CheckOnClick = true;
            this.miGridLines.Name = "miGridLines";
            this.miGridLines.Text = "Grid Lines";
            this.miGridLines.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miGridLines.Click += new System.EventHandler(this.miGridLines_Click);
            // radMenuSeparatorItem5
            this.radMenuSeparatorItem5.AccessibleDescription = "radMenuSeparatorItem5";
            this.radMenuSeparatorItem5.AccessibleName = "radMenuSeparatorItem5";
            this.radMenuSeparatorItem5.Name = "radMenuSeparatorItem5";
            this.radMenuSeparatorItem5.Text = "radMenuSeparatorItem5";
            this.radMenuSeparatorItem5.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            // miOutlineExport
            this.miOutlineExport.AccessibleDescription = "Export";
            this.miOutlineExport.AccessibleName = "Export";
            this.miOutlineExport.Name = "miOutlineExport";
            this.miOutlineExport.Text = "Export to HTML";
            this.miOutlineExport.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miOutlineExport.Click += new System.EventHandler(this.miOutlineXLS_Click);
            // pnlPic
            this.pnlPic.Location = new System.Drawing.Point(299, 409);
            this.pnlPic.Margin = new System.Windows.Forms.Padding(0);
            this.pnlPic.Name = "pnlPic";
            this.radContextMenuManager1.SetRadContextMenu(this.pnlPic, this.backdropContextMenu);
            this.pnlPic.Size = new System.Drawing.Size(200, 100);
            this.pnlPic.TabIndex = 3;
            this.pnlPic.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DocumentView_MouseDown);
            this.pnlPic.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DocumentView_MouseMove);
            this.pnlPic.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DocumentView_MouseUp);
            // backdropContextMenu
            this.backdropContextMenu.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.miBackgroundImage,
            this.miBackgroundImageLayout,
            this.miBackgroundColor});
            // miBackgroundImage
            this.miBackgroundImage.AccessibleDescription = "Background Image";
            this.miBackgroundImage.AccessibleName = "Background Image";
            this.miBackgroundImage.Name = "miBackgroundImage";
            this.miBackgroundImage.Text = "Background Image";
            this.miBackgroundImage.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miBackgroundImage.Click += new System.EventHandler(this.miBackgroundImage_Click);
            // miBackgroundImageLayout
            this.miBackgroundImageLayout.AccessibleDescription = "Image Layout";
            this.miBackgroundImageLayout.AccessibleName = "Image Layout";
            this.miBackgroundImageLayout.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.miBackStretch,
            this.miBackFit,
            this.miBackTile});
            this.miBackgroundImageLayout.Name = "miBackgroundImageLayout";
            this.miBackgroundImageLayout.Text = "Image Layout";
            this.miBackgroundImageLayout.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // miBackStretch
            this.miBackStretch.AccessibleDescription = "Stretch";
            this.miBackStretch.AccessibleName = "Stretch";
            this.miBackStretch.Name = "miBackStretch";
            this.miBackStretch.Text = "Stretch";
            this.miBackStretch.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miBackStretch.Click += new System.EventHandler(this.miBackStretch_Click);
            // miBackFit
            this.miBackFit.AccessibleDescription = "Fit";
            this.miBackFit.AccessibleName = "Fit";
            this.miBackFit.Name = "miBackFit";
            this.miBackFit.Text = "Fit";
            this.miBackFit.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miBackFit.Click += new System.EventHandler(this.miBackStretch_Click);
            // miBackTile
            this.miBackTile.AccessibleDescription = "Tile";
            this.miBackTile.AccessibleName = "Tile";
            this.miBackTile.Name = "miBackTile";
            this.miBackTile.Text = "Tile";
            this.miBackTile.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miBackTile.Click += new System.EventHandler(this.miBackStretch_Click);
            // miBackgroundColor
            this.miBackgroundColor.AccessibleDescription = "Background Color";
            this.miBackgroundColor.AccessibleName = "Background Color";
            this.miBackgroundColor.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.miBackgroundColorFromTheme,
            this.miBackgroundColorCustom});
            this.miBackgroundColor.Name = "miBackgroundColor";
            this.miBackgroundColor.Text = "Background Color";
            this.miBackgroundColor.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // miBackgroundColorFromTheme
            this.miBackgroundColorFromTheme.AccessibleDescription = "From Theme";
            this.miBackgroundColorFromTheme.AccessibleName = "From Theme";
            this.miBackgroundColorFromTheme.CheckOnClick = true;
            this.miBackgroundColorFromTheme.Name = "miBackgroundColorFromTheme";
            this.miBackgroundColorFromTheme.Text = "From Theme";
            this.miBackgroundColorFromTheme.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miBackgroundColorFromTheme.Click += new System.EventHandler(this.miBackgroundColorFromTheme_Click);
            // miBackgroundColorCustom
            this.miBackgroundColorCustom.AccessibleDescription = "Custom";
            this.miBackgroundColorCustom.AccessibleName = "Custom";
            this.miBackgroundColorCustom.Name = "miBackgroundColorCustom";
            this.miBackgroundColorCustom.Text = "Custom";
            this.miBackgroundColorCustom.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.miBackgroundColorCustom.Click += new System.EventHandler(this.miBackgroundColorCustom_Click);
            // radMenuItem1
            this.radMenuItem1.AccessibleDescription = "radMenuItem1";
            this.radMenuItem1.AccessibleName = "radMenuItem1";
            this.radMenuItem1.Name = "radMenuItem1";
            this.radMenuItem1.Text = "radMenuItem1";
            this.radMenuItem1.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // radMenuItem2
            this.radMenuItem2.AccessibleDescription = "radMenuItem2";
            this.radMenuItem2.AccessibleName = "radMenuItem2";
            this.radMenuItem2.Name = "radMenuItem2";
            this.radMenuItem2.Text = "radMenuItem2";
            this.radMenuItem2.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // radMenuItem3
            this.radMenuItem3.AccessibleDescription = "radMenuItem3";
            this.radMenuItem3.AccessibleName = "radMenuItem3";
            this.radMenuItem3.Name = "radMenuItem3";
            this.radMenuItem3.Text = "radMenuItem3";
            this.radMenuItem3.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // radOffice2007ScreenTipElement1
            this.radOffice2007ScreenTipElement1.Description = "Override this property and provide custom screentip template description in Desig" +
                "nTime.";
            this.radOffice2007ScreenTipElement1.Name = "radOffice2007ScreenTipElement1";
            this.radOffice2007ScreenTipElement1.TemplateType = null;
            this.radOffice2007ScreenTipElement1.TipSize = new System.Drawing.Size(210, mMaxScrollDelta);
            this.radOffice2007ScreenTipElement1.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            // tabDocViews
            this.tabDocViews.Controls.Add(this.tabDocument);
            this.tabDocViews.Controls.Add(this.tabPicture);
            this.tabDocViews.Controls.Add(this.tabStoryboard);
            this.tabDocViews.Controls.Add(this.tabOutline);
            this.tabDocViews.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabDocViews.Location = new System.Drawing.Point(0, 0);
            this.tabDocViews.Name = "tabDocViews";
            this.tabDocViews.SelectedPage = this.tabDocument;
            this.tabDocViews.Size = new System.Drawing.Size(526, 512);
            this.tabDocViews.TabIndex = 2;
            this.tabDocViews.Text = "radTabStrip1";
            this.tabDocViews.PageIndexChanging += new System.EventHandler<Telerik.WinControls.UI.RadPageViewIndexChangingEventArgs>(this.tabDocViews_PageIndexChanging);
            this.tabDocViews.SelectedPageChanging += new System.EventHandler<Telerik.WinControls.UI.RadPageViewCancelEventArgs>(this.tabDocViews_SelectedPageChanging);
            this.tabDocViews.SelectedPageChanged += new System.EventHandler(this.tabDocViews_SelectedPageChanged);
            ((Telerik.WinControls.UI.RadPageViewStripElement)(this.tabDocViews.GetChildAt(0))).StripButtons = Telerik.WinControls.UI.StripViewButtons.All;
            ((Telerik.WinControls.UI.RadPageViewStripElement)(this.tabDocViews.GetChildAt(0))).ItemAlignment = Telerik.WinControls.UI.StripViewItemAlignment.Near;
            ((Telerik.WinControls.UI.RadPageViewStripElement)(this.tabDocViews.GetChildAt(0))).ItemFitMode = Telerik.WinControls.UI.StripViewItemFitMode.None;
            ((Telerik.WinControls.UI.RadPageViewStripElement)(this.tabDocViews.GetChildAt(0))).StripAlignment = Telerik.WinControls.UI.StripViewAlignment.Left;
            ((Telerik.WinControls.UI.RadPageViewStripElement)(this.tabDocViews.GetChildAt(0))).ItemContentOrientation = Telerik.WinControls.UI.PageViewContentOrientation.Horizontal;
            // tabDocument
            this.tabDocument.Controls.Add(this.scrollBarPanel);
            this.tabDocument.Controls.Add(this.panel1);
            this.tabDocument.Controls.Add(this.pnlSpellCheck);
            this.tabDocument.Controls.Add(this.menuSearch);
            this.tabDocument.Controls.Add(this.pnlStatus);
            this.tabDocument.Image = global::storybox.Properties.Resources.Document;
            this.tabDocument.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tabDocument.Location = new System.Drawing.Point(45, 10);
            this.tabDocument.Name = "tabDocument";
            this.tabDocument.Size = new System.Drawing.Size(470, 491);
            this.tabDocument.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tabDocument.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.tabDocument.ToolTipText = "Editor View";
            // pnlStatus
            this.pnlStatus.Controls.Add(this.pbLock);
            this.pnlStatus.Controls.Add(this.lblWordCount);
            this.pnlStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlStatus.Location = new System.Drawing.Point(0, 468);
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new System.Drawing.Size(470, 23);
            this.pnlStatus.TabIndex = 7;
            // pbLock
            this.pbLock.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbLock.BackColor = System.Drawing.Color.Transparent;
            this.pbLock.Location = new System.Drawing.Point(441, 0);
            this.pbLock.Name = "pbLock";
            this.pbLock.Size = new System.Drawing.Size(23, 23);
            this.pbLock.TabIndex = 1;
            this.pbLock.TabStop = false;
            this.pbLock.Click += new System.EventHandler(this.pbLock_Click);
            // lblWordCount
            this.lblWordCount.Location = new System.Drawing.Point(4, 2);
            this.lblWordCount.Name = "lblWordCount";
            this.lblWordCount.Size = new System.Drawing.Size(mMaxScrollDelta, 18);
            this.lblWordCount.TabIndex = 0;
            this.lblWordCount.Text = "Words: 0";
            this.lblWordCount.Click += new System.EventHandler(this.lblWordCount_Click);
            // tabPicture
            this.tabPicture.Controls.Add(this.radScrollablePanel1);
            this.tabPicture.Image = global::storybox.Properties.Resources.Photo;
            this.tabPicture.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tabPicture.Location = new System.Drawing.Point(45, 10);
            this.tabPicture.Name = "tabPicture";
            this.tabPicture.Size = new System.Drawing.Size(470, 491);
            this.tabPicture.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tabPicture.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.tabPicture.ToolTipText = "Picture Viewer";
            // radScrollablePanel1
            this.radScrollablePanel1.AutoScroll = true;
            this.radScrollablePanel1.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.radScrollablePanel1.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.radScrollablePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radScrollablePanel1.Location = new System.Drawing.Point(0, 0);
            this.radScrollablePanel1.Name = "radScrollablePanel1";
            this.radScrollablePanel1.Padding = new System.Windows.Forms.Padding(1);
            this.radScrollablePanel1.PanelContainer.AutoScroll = true;
            this.radScrollablePanel1.PanelContainer.Controls.Add(this.pictureBox1);
            this.radScrollablePanel1.PanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radScrollablePanel1.PanelContainer.Location = new System.Drawing.Point(1, 1);
            this.radScrollablePanel1.PanelContainer.Name = "PanelContainer";
            this.radScrollablePanel1.PanelContainer.Size = new System.Drawing.Size(468, 489);
            this.radScrollablePanel1.PanelContainer.TabIndex = 0;
            this.radScrollablePanel1.RootElement.Padding = new System.Windows.Forms.Padding(1);
            this.radScrollablePanel1.Size = new System.Drawing.Size(470, 491);
            this.radScrollablePanel1.TabIndex = 1;
            this.radScrollablePanel1.Text = "radScrollablePanel1";
            // tabStoryboard
            this.tabStoryboard.Controls.Add(this.pnlStoryboard);
            this.tabStoryboard.Controls.Add(this.radHScrollBar1);
            this.tabStoryboard.Controls.Add(this.panel2);
            this.tabStoryboard.Image = global::storybox.Properties.Resources.Bubble6;
            this.tabStoryboard.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tabStoryboard.Location = new System.Drawing.Point(45, 10);
            this.tabStoryboard.Name = "tabStoryboard";
            this.tabStoryboard.Size = new System.Drawing.Size(470, 491);
            this.tabStoryboard.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tabStoryboard.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.tabStoryboard.ToolTipText = "Storyboard View";
            // tabOutline
            this.tabOutline.Controls.Add(this.gvOutline);
            this.tabOutline.Image = global::storybox.Properties.Resources.AlignRight;
            this.tabOutline.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tabOutline.Location = new System.Drawing.Point(45, 10);
            this.tabOutline.Name = "tabOutline";
            this.tabOutline.Size = new System.Drawing.Size(470, 491);
            this.tabOutline.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tabOutline.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.tabOutline.ToolTipText = "Outline View";
            // DocumentView
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tabDocViews);
            this.Controls.Add(this.pnlPic);
            this.Name = "DocumentView";
            this.Size = new System.Drawing.Size(526, 512);
            this.Load += new System.EventHandler(this.DocumentView_Load);
            this.Enter += new System.EventHandler(this.DocumentView_Enter);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DocumentView_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DocumentView_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DocumentView_MouseUp);
            this.Resize += new System.EventHandler(this.DocumentView_Resize);
            this.scrollBarPanel.ResumeLayout(false);
            this.scrollBarPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radRichTextScrollBar)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlSpellCheck)).EndInit();
            this.pnlSpellCheck.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnNextMisspelledWord)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddGlobal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSpellCheckDone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnChangeSpellingWord)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddProject)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnIgnoreAllInstancesOfWord)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnIgnoreWord)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstSuggestions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.menuSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbStoryboard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radHScrollBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel2)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlStoryboard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.miFontSelectCombo.ComboBoxElement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.miFontSizeCbo.ComboBoxElement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvOutline.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvOutline)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabDocViews)).EndInit();
            this.tabDocViews.ResumeLayout(false);
            this.tabDocument.ResumeLayout(false);
            this.tabDocument.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlStatus)).EndInit();
            this.pnlStatus.ResumeLayout(false);
            this.pnlStatus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLock)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWordCount)).EndInit();
            this.tabPicture.ResumeLayout(false);
            this.radScrollablePanel1.PanelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radScrollablePanel1)).EndInit();
            this.radScrollablePanel1.ResumeLayout(false);
            this.radScrollablePanel1.PerformLayout();
            this.tabStoryboard.ResumeLayout(false);
            this.tabStoryboard.PerformLayout();
            this.tabOutline.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
