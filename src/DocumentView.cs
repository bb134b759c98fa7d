/*
 * Shows one project document in a tabbed view with a rich-text editor, a picture page, a
 * storyboard of cards and an outline grid. SetDocument unloads any previous document, picks the
 * tabs from the document type and its child count, and loads the body RTF into the editor with the
 * default paragraph formatting. It then subscribes to the document's change events and selects the
 * starting tab. UnloadDocument writes the selection and scroll position back to the document,
 * saves it and clears the views. Typing goes through rtDocument_TextChanged, which recounts words,
 * updates the main form's counters and restarts the autosave timer. Unload detaches the
 * program-wide events before disposing the control.
 */
namespace storybox
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data.SQLite;
  using System.Drawing;
  using System.Linq;
  using System.Runtime.Remoting.Messaging;
  using System.Speech.Synthesis;
  using System.Text;
  using System.Windows.Forms;
  using NHunspell;
  using Telerik.WinControls.UI;

  public partial class DocumentView : UserControl
  {
    /// <summary>
    /// Starts true and is set true again by SetDocument for each load. While it is true, word-count
    /// changes update the label but are not passed to the main form's project and story totals.
    /// </summary>
    private bool m_loadingDocument = true;
    /// <summary>
    /// Exposed read-only through CrashDocument.
    /// </summary>
    private string mCrashProtection = "";
    /// <summary>
    /// Gates the word recount in rtDocument_TextChanged.
    /// </summary>
    private bool m_wordCountEnabled = true;
    /// <summary>
    /// Gates recording of the text length into lastLen in rtDocument_TextChanged.
    /// </summary>
    private bool m_charCountEnabled = true;
    /// <summary>
    /// Its Tick handler is attached in DocumentView_Load, not here.
    /// </summary>
    private Timer mScrollTimer = new Timer();
    /// <summary>
    /// Seeds radHScrollBar1 in DocumentView_Load.
    /// </summary>
    private int m_cardWidth = 250;
    private int m_cardHeight = 175;
    private Color mSelectedCardColor = Color.Yellow;
    private string m_searchTerm = "";
    private string mCurrentWordCheck = "";

    /// <summary>
    /// Binds the editor to its custom scroll bar and applies the program's font, indent and
    /// auto-capitalisation defaults. It also subscribes to three program and project events, which
    /// Unload removes again.
    /// </summary>
    public DocumentView()
    {
      this.InitializeComponent();

      rtDocument.CustomScrollBar = radRichTextScrollBar;
      this.rtDocument.Font = Program.DocumentFont;
      // A positive indent with an equal negative hanging indent indents only the first line. For
      // example, an indent of 20 puts the first line at 20 and the wrapped lines at 20 + (-20) =
      // 0.
      this.rtDocument.SelectionIndent = Program.FirstLineIndent;
      this.rtDocument.SelectionHangingIndent = -Program.FirstLineIndent;
      this.rtDocument.AutoCapitalization = Program.AutoCapitalize;

      Program.DatabaseReset += new Program.DatabaseResetHandler(this.ResetCommands);
      Program.Project.DocumentCreated += new SBProject.DocumentCreatedHandler(this.OnDocumentCreated);
      Program.StoryBoardBackgroundImageChanged += new Program.StoryBoardBackgroundImageHandler(this.Program_StoryBoardBackgroundImageChanged);

      this.pnlStoryboard.BackgroundImageLayout = ImageLayout.Tile;
      this.pnlStoryboard.BackgroundImage = Program.GetStoryBoardBackgroundImage();

      // Allways hide spell check dlg when switching files
      this.pnlSpellCheck.Visible = false;

      // Same with search/replace menu
      this.menuSearch.Visible = false;

      // Setup card view scroll.
      this.pnlStoryboard.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.pnlStoryboard_MouseWheel);
      this.sbStoryboard.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.pnlStoryboard_MouseWheel);

      // The outline's status combo offers the project's status texts in the order of StatusList.
      List<string> statusNames = new List<string>();
      foreach (Status s in Program.Project.StatusList)
        statusNames.Add(s.text);

      ((GridViewComboBoxColumn)this.gvOutline.Columns["colStatus"]).DataSource = statusNames.ToArray();

      // The autosave interval is read again on every text change, so a later SaveInterval change
      // takes effect at the next keystroke.
      this.timer1.Interval = Program.SaveInterval;
    }

    ~DocumentView()
    {
    }

    /// <summary>
    /// UpdateStoryboardPanelForTheme is called again because the panel's fill is made transparent
    /// only when a background image is set, and is themed otherwise.
    /// </summary>
    private void Program_StoryBoardBackgroundImageChanged(Image newImage)
    {
      this.pnlStoryboard.BackgroundImageLayout = ImageLayout.Tile;
      this.pnlStoryboard.BackgroundImage = newImage;
      this.UpdateStoryboardPanelForTheme(Program.appForm.ThemeName);
    }

    /// <summary>
    /// Only auto-capitalisation is re-read here; indent and spacing changes arrive through their
    /// own Program events.
    /// </summary>
    public void UpdateAfterPreferenceChanges()
    {
      this.rtDocument.AutoCapitalization = Program.AutoCapitalize;
    }

    #region Show/Hide
    /// <summary>
    /// Tab choice follows RealDocType. Trash gets only the outline. Picture gets picture,
    /// storyboard and outline. A scene without children gets only the text page, with its tab
    /// header collapsed. Every other type gets text, storyboard and outline. Pages are added back
    /// in that order, which is the order the tabs show.
    /// </summary>
    public void SetDocument(SBDocument document)
    {
      // unload any previous doc.
      if (this.m_sbDocument != null)
        this.UnloadDocument();

      if (document != null)
      {
        this.m_loadingDocument = true;

        this.tabDocViews.Pages.Clear(); // Hack because changing visibility on document tab doesn't actually hide the tab, oddly.

        this.m_sbDocument = document;

        if (this.m_sbDocument.RealDocType == SBDocument.DocumentTypes.Trash)
          this.tabDocViews.Pages.Add(this.tabOutline);
        else if (this.m_sbDocument.RealDocType == SBDocument.DocumentTypes.Picture)
        {
          this.tabDocViews.Pages.Add(this.tabPicture);
          this.tabDocViews.Pages.Add(this.tabStoryboard);
          this.tabDocViews.Pages.Add(this.tabOutline);
        }
        else if (this.m_sbDocument.RealDocType == SBDocument.DocumentTypes.Scene)
        {
          if (Program.Project.GetChildrenOf(this.m_sbDocument.ID).Count == 0)
          {
            // A childless scene has no storyboard or outline page, so LastView is forced to 0 and
            // the text view is chosen below.
            this.m_sbDocument.LastView = 0;
            this.tabDocViews.Pages.Add(this.tabDocument);
            this.tabDocument.Item.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
          }
          else
          {
            this.tabDocViews.Pages.Add(this.tabDocument);
            this.tabDocViews.Pages.Add(this.tabStoryboard);
            this.tabDocViews.Pages.Add(this.tabOutline);
          }
        }
        else
        {
          this.tabDocViews.Pages.Add(this.tabDocument);
          this.tabDocViews.Pages.Add(this.tabStoryboard);
          this.tabDocViews.Pages.Add(this.tabOutline);          
        }

        // The tabDocument page is reused for every document, so its header must be made visible
        // again after a childless scene collapsed it.
        if (this.m_sbDocument.RealDocType != SBDocument.DocumentTypes.Scene ||
            Program.Project.GetChildrenOf(this.m_sbDocument.ID).Count > 0)
        {
          if (this.tabDocument.Item != null)
            this.tabDocument.Item.Visibility = Telerik.WinControls.ElementVisibility.Visible;
        }

        // The body is rewritten, first by the font change and then by the optional recolouring,
        // before it reaches the editor.
        this.m_sbDocument.ChangeBodyFont();

        // If "preserve format" is off, force all text to black. This should have been
        // done when loading (or had "preserve formatting" turned off). This is just a saftey
        // in case of newly added documents.
        if (!this.m_sbDocument.PreserveFormat)
          this.m_sbDocument.Body = Program.ChangeRTFColorsTo(this.m_sbDocument.Body, Color.Black, Color.Transparent);

        // UnloadDocument removes these same handlers; a handler added here without a matching
        // removal would keep firing for a document that is no longer shown.
        this.m_sbDocument.SynopsisChanged += new SBDocument.SynopsisChangedHandler(this.OnChildDocumentSynopsisChanged);
        this.m_sbDocument.TitleChanged += new SBDocument.TitleChangedHandler(this.OnChildDocumentTitleChanged);
        this.m_sbDocument.PreserveFormatChanged += new SBDocument.PreserveFormatChangedHandler(this.OnPreserveFormatChanged);
        this.m_sbDocument.BodyChanged += new SBDocument.BodyChangedHandler(this.OnDocumentBodyChanged);

        try
        {
          // When formatting is not preserved, pasted RTF goes in as plain text;
          // OnPreserveFormatChanged keeps this in step afterwards.
          this.rtDocument.PasteRTFAsPlainText = !this.m_sbDocument.PreserveFormat;

          // Redraw stays off while the text is loaded and reformatted so the select-all steps do
          // not flicker; the finally block turns it back on even if SetRTF throws.
          this.rtDocument.SetRedraw(false);
          this.rtDocument.SetRTF(this.m_sbDocument.Body);

          // Set default paragraph formats
          this.rtDocument.SelectAll();
          // This runs while the whole text is selected, so every paragraph gets the default line
          // and paragraph spacing. The Select call below then restores the selection saved with
          // the document.
          this.rtDocument.LineSpacing(Program.DefaultLineSpacingRule, Program.DefaultLineSpacingY);
          this.rtDocument.ParagraphSpacing(Program.DefaultParagraphSpacingBefore, Program.DefaultParagraphSpacingAfter);

          if (!this.m_sbDocument.PreserveFormat)
          {
            this.rtDocument.SelectionIndent = Program.FirstLineIndent;
            this.rtDocument.SelectionHangingIndent = -Program.FirstLineIndent;
          }          
          
          this.rtDocument.Select(this.m_sbDocument.SelStart, this.m_sbDocument.SelLen);
          this.rtDocument.UpdateScrollBarPosition();

          // ScrollPos is the character index that UnloadDocument read at the editor's top-left
          // point, so this brings back the same first visible line.
          this.rtDocument.ScrollToChar(this.m_sbDocument.ScrollPos);

          this.UpdateZoom();
        }
        finally
        {
          this.rtDocument.SetRedraw(true);
          this.rtDocument.Invalidate();
        }

        this.UpdateDocumentColors();
        this.SetLock(this.m_sbDocument.Locked);
        // The flag is cleared only after the body is loaded and formatted, so the counts produced
        // by the load are not sent to the main form as typing.
        this.m_loadingDocument = false;

        // View numbers are 0 for text or picture, 1 for storyboard and 2 for outline. For example,
        // a scene with LastView 1 in a project that remembers the last view opens on the
        // storyboard. Trash always opens on 2 because the outline is its only page.
        int viewToSet = Program.DefaultDocumentView((SBDocument.DocumentTypes)this.m_sbDocument.DocumentType);
        if (this.m_sbDocument.RealDocType == SBDocument.DocumentTypes.Trash)
          viewToSet = 2;
        else if (this.m_sbDocument.LastView >= 0 && Program.Project.RememberLastView)
          viewToSet = this.m_sbDocument.LastView;

        switch (viewToSet)
        {
          case 0:
            // Picture documents have no text page, so view 0 means the picture page for them.
            if (this.m_sbDocument.DocumentType == (int)SBDocument.DocumentTypes.Picture)
              this.tabDocViews.SelectedPage = this.tabPicture;
            else
              this.tabDocViews.SelectedPage = this.tabDocument;
            break;
          case 1:
            this.tabDocViews.SelectedPage = this.tabStoryboard;
            break;
          case 2:
            this.tabDocViews.SelectedPage = this.tabOutline;
            break;
        }

        this.UpdateTabs();

        // Make other threads, that may be waiting to update this thread, finish before updating the views.
        Application.DoEvents();
        this.UpdateViews();
      } // if document not null
    } // function SetDocument

    // event called when the document body changed.
    private void OnDocumentBodyChanged(SBDocument sender)
    {
    }

    /// <summary>
    /// Keeps the paste mode in step when the document's PreserveFormat flag changes while it is
    /// shown.
    /// </summary>
    private void OnPreserveFormatChanged(SBDocument sender)
    {
      this.rtDocument.PasteRTFAsPlainText = !sender.PreserveFormat;
    }
    #endregion Show/Hide

    #region Load/Save Events
    /// <summary>
    /// Subscribes to the program-wide formatting events here, when the control loads; Unload
    /// detaches the same handlers.
    /// </summary>
    private void DocumentView_Load(object sender, EventArgs e)
    {
      Program.DefaultIndentChanged += new Program.DefaultIndentChangedHandler(this.OnDefaultIndentChanged);
      Program.DefaultLineSpacingChanged += new Program.DefaultLineSpacingChangedHandler(this.OnDefaultLineSpacingChanged);
      Program.DefaultParagraphSpacingChanged += new Program.DefaultParagraphSpacingChangedHandler(this.OnDefaultParagraphSpacingChanged);
      Program.OutlineViewChapterPropertiesChanged += new Program.OutlineViewChapterPropertiesChangedHandler(this.OnOutlineViewChapterPropertiesChanged);

      this.rtDocument.SmartQuotes(Program.Project.SmartQuotes);
      Program.Project.SmartQuotesChanged += new SBProject.SmartQuotesChangedHandler(this.OnSmartQuotesChanged);

      this.UpdateCenterTyping();

      this.radHScrollBar1.Value = this.m_cardWidth;

      // setup outline related view
      this.gvOutline.Relations.AddSelfReference(this.gvOutline.MasterTemplate, "colID", "colParent");
      // The self-reference added just above makes the grid hierarchical: a row whose colParent
      // equals another row's colID is nested under that row.
      this.gvOutline.Columns["colTitle"].Width = 50;
      this.gvOutline.Columns["colSynopsis"].Width = 100;
      this.miGridLines.IsChecked = Program.OutlineGridLines;
      this.SetOutlineGridLines();

      // The tick handler is attached once per load. Starting and stopping the timer happens
      // elsewhere.
      this.mScrollTimer.Tick += new EventHandler(this.mScrollTimer_Tick);

      this.UpdateFullScreen();
      this.UpdateDocumentColors();
    }

    /// <summary>
    /// Documents that keep their own formatting are left untouched. Otherwise the editor's current
    /// text is saved first, so the font change works on the latest body, and then the rewritten RTF
    /// is loaded back.
    /// </summary>
    public void UpdateDocumentWithDefaultFont()
    {
      if (this.m_sbDocument.PreserveFormat)
        return;

      this.m_sbDocument.SaveDocument();

      this.m_sbDocument.ChangeBodyFont();

      this.rtDocument.SetRTF(this.m_sbDocument.Body);
    }

    /// <summary>
    /// Scrolls to the stored first-visible character index, for example after a layout change.
    /// </summary>
    public void UpdateDocumentScrollPosition()
    {
      this.rtDocument.ScrollToChar(this.m_sbDocument.ScrollPos);
    }

    /// <summary>
    /// Without a background image, the named themes set a four-stop colour fill on the panel's
    /// inner fill primitive, and a theme not listed leaves the fill as it was. With an image, all
    /// four stops become transparent so the tiled image shows.
    /// </summary>
    public void UpdateStoryboardPanelForTheme(string theme)
    {
      this.storyboardPnlContextMenu.ThemeName = theme;

      if (this.pnlStoryboard.BackgroundImage == null)
      {
        switch (theme)
        {
          case "Office2007Black":
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor = System.Drawing.Color.Black;
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor2 = System.Drawing.Color.FromArgb(255, 49, 49, 49);
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor3 = System.Drawing.Color.FromArgb(255, 80, 80, 80);
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor4 = System.Drawing.Color.FromArgb(255, 100, 100, 100);
            break;
          case "Office2007Silver":
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor = System.Drawing.Color.FromArgb(255, 200, 200, 200);
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor2 = System.Drawing.Color.FromArgb(255, 225, 225, 225);
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor3 = System.Drawing.Color.FromArgb(255, 240, 240, 240);
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor4 = System.Drawing.Color.FromArgb(255, 240, 240, 240);
            break;
          case "Desert":
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor = System.Drawing.Color.FromArgb(255, 224, 231, 222);
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor2 = System.Drawing.Color.FromArgb(255, 217, 225, 215);
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor3 = System.Drawing.Color.FromArgb(255, 210, 220, 206);
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor4 = System.Drawing.Color.FromArgb(255, 193, 207, 189);
            break;
          case "OfficeBlue":
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor = System.Drawing.Color.Transparent;
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor2 = System.Drawing.Color.Transparent;
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor3 = System.Drawing.Color.Transparent;
            (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor4 = System.Drawing.Color.Transparent;
            break;
        }
      }
      else
      {
        (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor = System.Drawing.Color.Transparent;
        (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor2 = System.Drawing.Color.Transparent;
        (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor3 = System.Drawing.Color.Transparent;
        (this.pnlStoryboard.GetChildAt(0).GetChildAt(0) as Telerik.WinControls.Primitives.FillPrimitive).BackColor4 = System.Drawing.Color.Transparent;
      }
    }

    /// <summary>
    /// Runs on Program.DatabaseReset, which the constructor subscribes to and Unload detaches.
    /// </summary>
    public void ResetCommands()
    {
      this.cmdLoadChildren = null;
    }

    /// <summary>
    /// everything was handled prior to call to close
    /// </summary>
    public void Close()
    {
    }

    /// <summary>
    /// An empty grid stores null rather than an empty list. An empty list means rows existed but
    /// none were expanded.
    /// </summary>
    public void RecordOutlineExpansion()
    {
      // record what outline rows are expanded
      if (this.gvOutline.RowCount > 0)
      {
        // A new list is created on each call, so ids from earlier calls do not pile up.
        this.m_sbDocument.OutlineExpansionList = new List<int>();

        foreach (GridViewRowInfo r in this.gvOutline.Rows)
        {
          if (r.IsExpanded)
            this.m_sbDocument.OutlineExpansionList.Add(Convert.ToInt32(r.Cells["colID"].Value));
        }
      }
      else
        this.m_sbDocument.OutlineExpansionList = null;
    }

    /// <summary>
    /// The order matters. Selection and scroll position are read from the editor, and a pending
    /// grid cell edit is committed, before SaveDocument runs. Only after that are the handlers
    /// detached and the document reference dropped. ClearChildren runs even when no document is
    /// loaded.
    /// </summary>
    public void UnloadDocument()
    {
      if (this.m_sbDocument != null)
      {
        // The scroll position is the character index at point (0,0), which is the first visible
        // character.
        this.m_sbDocument.SelStart = this.rtDocument.SelectionStart;
        this.m_sbDocument.SelLen = this.rtDocument.SelectionLength;
        this.m_sbDocument.ScrollPos = this.rtDocument.GetCharIndexFromPosition(new Point(0, 0));        

        // record what outline rows are expanded
        this.RecordOutlineExpansion();

        // Ending the edit first commits the cell value being typed, so the save below includes it.
        if (this.gvOutline.IsInEditMode)
          this.gvOutline.EndEdit();

        this.SaveDocument();

        this.m_sbDocument.TitleChanged -= new SBDocument.TitleChangedHandler(this.OnDocumentTitleChanged);
        this.m_sbDocument.TitleChanged -= new SBDocument.TitleChangedHandler(this.OnChildDocumentTitleChanged);
        this.m_sbDocument.SynopsisChanged -= new SBDocument.SynopsisChangedHandler(this.OnChildDocumentSynopsisChanged);
        this.m_sbDocument.PreserveFormatChanged -= new SBDocument.PreserveFormatChangedHandler(this.OnPreserveFormatChanged);
        this.m_sbDocument.BodyChanged -= new SBDocument.BodyChangedHandler(this.OnDocumentBodyChanged);

        this.m_sbDocument = null;

        // clear cards
        this.gvOutline.Rows.Clear();
        // The counters are reset to zero so the next document's first TextChanged compares against
        // a clean state.
        this.pnlStoryboard.Controls.Clear();
        this.rtDocument.SafeClear();
        this.lastLen = 0;
        this.lastWords = 0;
        this.lastPosition = 0;
      }

      this.ClearChildren();
    }

    /// <summary>
    /// This is the full teardown: it unloads the document, detaches every program and project
    /// handler and disposes the editor, the tabs and the control itself. The instance cannot be
    /// used after this call.
    /// </summary>
    public void Unload()
    {
      // Program.LastTextFocus is cleared first so it does not keep pointing at an editor that is
      // about to be disposed.
      if (Program.LastTextFocus == this.rtDocument)
        Program.LastTextFocus = null;

      this.UnloadDocument();

      // detatch project change events
      Program.Project.SmartQuotesChanged -= new SBProject.SmartQuotesChangedHandler(this.OnSmartQuotesChanged);

      // detatch program change events
      Program.DefaultIndentChanged -= new Program.DefaultIndentChangedHandler(this.OnDefaultIndentChanged);
      Program.DefaultLineSpacingChanged -= new Program.DefaultLineSpacingChangedHandler(this.OnDefaultLineSpacingChanged);
      Program.DefaultParagraphSpacingChanged -= new Program.DefaultParagraphSpacingChangedHandler(this.OnDefaultParagraphSpacingChanged);
      Program.OutlineViewChapterPropertiesChanged -= new Program.OutlineViewChapterPropertiesChangedHandler(this.OnOutlineViewChapterPropertiesChanged);
      Program.StoryBoardBackgroundImageChanged -= new Program.StoryBoardBackgroundImageHandler(this.Program_StoryBoardBackgroundImageChanged);
      Program.Project.DocumentCreated -= new SBProject.DocumentCreatedHandler(this.OnDocumentCreated);
      Program.DatabaseReset -= new Program.DatabaseResetHandler(this.ResetCommands);

      // The custom scroll bar is unlinked before the editor is disposed.
      this.rtDocument.CustomScrollBar = null;
      this.rtDocument.Dispose();
      tabDocViews.Dispose();
      this.Dispose(true);
    }
    #endregion Load/Save Events

    #region Document Changes
    private void OnDefaultIndentChanged(int value)
    {
      // The indent is applied only when no document is loaded or the document does not keep its
      // own formatting. The whole text is selected, the first-line indent is set with the same
      // negative hanging indent as in the constructor, and the user's selection is restored.
      if (this.m_sbDocument == null || !this.m_sbDocument.PreserveFormat)
      {
        int selStart = this.rtDocument.SelectionStart;
        int selLen = this.rtDocument.SelectionLength;

        this.rtDocument.SelectionStart = 0;
        this.rtDocument.SelectionLength = this.rtDocument.TextLength;
        this.rtDocument.SelectionIndent = value;
        this.rtDocument.SelectionHangingIndent = -value;

        this.rtDocument.SelectionStart = selStart;
        this.rtDocument.SelectionLength = selLen;
      }
    }

    /// <summary>
    /// Unlike the indent, line spacing is applied to the whole text regardless of PreserveFormat,
    /// with the selection saved and restored around it.
    /// </summary>
    private void OnDefaultLineSpacingChanged(RichTextBoxEx.LineSpacingRule value)
    {
      int selStart = this.rtDocument.SelectionStart;
      int selLen = this.rtDocument.SelectionLength;

      this.rtDocument.SelectionStart = 0;
      this.rtDocument.SelectionLength = this.rtDocument.TextLength;
      this.rtDocument.LineSpacing(value, Program.DefaultLineSpacingY);

      this.rtDocument.SelectionStart = selStart;
      this.rtDocument.SelectionLength = selLen;
    }

    private void OnDefaultParagraphSpacingChanged()
    {
      int selStart = this.rtDocument.SelectionStart;
      int selLen = this.rtDocument.SelectionLength;

      this.rtDocument.SelectionStart = 0;
      this.rtDocument.SelectionLength = this.rtDocument.TextLength;
      this.rtDocument.ParagraphSpacing(Program.DefaultParagraphSpacingBefore, Program.DefaultParagraphSpacingAfter);

      this.rtDocument.SelectionStart = selStart;
      this.rtDocument.SelectionLength = selLen;
    }
    #endregion Document Changes

    #region Word Counts
    /// <summary>
    /// Returns the count cached by the last TextChanged; it is 0 after an unload and is not
    /// recomputed on read.
    /// </summary>
    public int WordCount
    {
      get
      {
        return this.lastWords;
      }
    }

    /// <summary>
    /// Any exception from CountWords gives a count of 0 instead of reaching the caller.
    /// </summary>
    private int DoWordcount(RichTextBoxEx text)
    {
      try
      {
        return text.CountWords();
      }
      catch
      {
        return 0;
      }
    }

    /// <summary>
    /// Completion callback for an asynchronous word count. EndInvoke rethrows nothing here, because
    /// DoWordcount turns every failure into 0. The callback runs on a pool thread, so it hands
    /// itself to the UI thread before the label and counters are set.
    /// </summary>
    private void DoWordcountDone(IAsyncResult ar)
    {
      if (this.InvokeRequired)
      {
        this.Invoke(new AsyncCallback(this.DoWordcountDone), ar);
        return;
      }
      // The delegate that BeginInvoke ran on is recovered from the AsyncResult, because EndInvoke
      // must be called on that same delegate.
      AsyncResult result = (AsyncResult)ar;
      DoWordcountDelagate caller = (DoWordcountDelagate)result.AsyncDelegate;
      int words = caller.EndInvoke(ar);

      this.lblWordCount.Text = "Words: " + words.ToString();

      // This uses the same gate as TextChanged: only documents included in the counts, and not
      // while a document is loading.
      if (this.m_sbDocument.Include && !m_loadingDocument)
      {
        Program.appForm.UpdateProjectWordCountWithActiveWC(words);
        Program.appForm.UpdateStoryWordCountWithActiveWC(words);
        Program.appForm.UpdateDailyWordCountBar();
        Program.appForm.UpdateStoryDailyWordCountBar();
      }
    }
    #endregion

    #region TextChanged Events
    /// <summary>
    /// Words are recounted synchronously on every change, but the main form is updated only when
    /// the count differs. For example, 120 words followed by typing "a " gives 121, which is passed
    /// on. A changed count also clears the loading flag.
    /// </summary>
    private void rtDocument_TextChanged(object sender, System.EventArgs e)
    {                     
      if (this.m_wordCountEnabled && this.m_sbDocument != null)
      {
        // This local shadows the field to hold the previous count for the comparison below.
        int lastWords = this.lastWords;
        this.lastWords = this.rtDocument.CountWords();
        this.lblWordCount.Text = "Words: " + this.lastWords.ToString();

        if (lastWords != this.lastWords)
        {
          if (this.m_sbDocument.Include && !m_loadingDocument)
          {
            Program.appForm.UpdateProjectWordCountWithActiveWC(this.lastWords);
            Program.appForm.UpdateStoryWordCountWithActiveWC(this.lastWords);
            Program.appForm.UpdateDailyWordCountBar();
            Program.appForm.UpdateStoryDailyWordCountBar();
          }

          this.m_loadingDocument = false;
        }
      }

      if (this.m_charCountEnabled)
      {
        int len = this.rtDocument.TextLength;
        this.lastLen = len;
      }

      this.lastPosition = this.rtDocument.SelectionStart;

      // reset autosave timer
      this.timer1.Stop();

      // Stopping and restarting the timer means autosave fires only after SaveInterval
      // milliseconds without edits. With no document loaded, the timer stays stopped.
      if (this.m_sbDocument != null)
      {
        this.timer1.Interval = Program.SaveInterval;
        this.timer1.Start();
      }
    }
    #endregion TextChanged Events
    #region Insert Menu Commands

    /// <summary>
    /// builds a generic menu
    /// </summary>
    /// <param name="root">the parent node</param>
    /// <param name="doctype">Document type to load</param>
    /// <param name="evtHandler">Command handler for each generated node</param>
    public static void BuildAddToMenu(ToolStripMenuItem root, SBDocument.DocumentTypes doctype, EventHandler evtHandler)
    {
      // The command is cached on the project and shared with the other overload. Its text is set
      // only when the cached command is null, so both overloads run whichever SQL was created
      // first; this one adds no ordering.
      Program.Project.VerifyConnectionState();
      if (Program.Project.getDocumentTitlesForDocType == null)
      {
        Program.Project.getDocumentTitlesForDocType = Program.Project.Connection.CreateCommand();
        Program.Project.getDocumentTitlesForDocType.CommandText = "select id, title from documents where type=@doctype";
        Program.Project.getDocumentTitlesForDocType.Parameters.Add(new SQLiteParameter("@doctype"));
      }

      // The type parameter is set on every call because the command object is reused.
      Program.Project.getDocumentTitlesForDocType.Parameters["@doctype"].Value = (int)doctype;

      // Items are cleared before the query, so a failed query leaves an empty, disabled menu.
      root.DropDownItems.Clear();
      SQLiteDataReader rd = null;

      try
      {
        rd = Program.Project.getDocumentTitlesForDocType.ExecuteReader();

        while (rd.Read())
        {
          int id = rd.GetInt32(0);
          // A NULL title gives an empty item rather than ending the list.
          string title = Convert.ToString(rd.GetValue(1));

          ToolStripMenuItem tsMenu = new ToolStripMenuItem(title, null, evtHandler);
          tsMenu.Tag = id;
          root.DropDownItems.Add(tsMenu);
        }
      }
      catch { }

      // Any exception while reading is swallowed. Items added before the failure stay in the menu,
      // and the reader is still closed here.
      if (rd != null)
        rd.Close();

      // The root is enabled only when at least one item was added.
      if (root.DropDownItems.Count > 0)
        root.Enabled = true;
      else
        root.Enabled = false;
    }

    /// <summary>
    /// The image-link and template lists are rebuilt each time the menu opens. The macro list is
    /// built only while it is empty, so later changes to Program.SBMacros are not picked up.
    /// </summary>
    private void miInsertMenuItem_DropDownOpening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      miInsertImageLink.Items.Clear();
      // Lists the picture documents of the current document's story.
      List<int> ids = Program.Project.GetDocumentIDsOfType(SBDocument.DocumentTypes.Picture, this.m_sbDocument.StoryID);

      string fullPath = "";

      foreach (int id in ids)
      {
        RadTreeNode n = Program.appForm.FindDocNode(id);

        // Pictures whose tree root is the trash folder, or that have no tree node, are left out.
        // Each item shows the node's full tree path and carries the document id.
        if (n != null && Convert.ToInt32(n.RootNode.Name) != (int)SBProject.Folders.Trash)
        {
          fullPath = n.FullPath;
          
          RadMenuItem ri = new RadMenuItem(fullPath, id);
          ri.Click += new EventHandler(this.miInsertImage_Click);

          miInsertImageLink.Items.Add(ri);
        }
      }

      miInsertTemplate.Items.Clear();
      // Templates from the shared application data folder are added first, then those from the
      // user's template path.
      Program.appForm.BuildTemplateMenu(this.miInsertTemplate, Application.CommonAppDataPath + "\\templates", false);
      Program.appForm.BuildTemplateMenu(this.miInsertTemplate, Program.TemplatePath, false);
      
      // Only macros flagged as user macros are offered; each item carries the macro's value to
      // insert.
      if (miInsertMacro.Items.Count == 0)
      {
        foreach (Macro m in Program.SBMacros)
        {
          if (m.User)
          {
            RadMenuItem rMenu = new RadMenuItem(m.Name, m.Value);
            rMenu.Click += new EventHandler(this.miInsertMacro_Click);
            miInsertMacro.Items.Add(rMenu);
          }
        }
      }
    }

    /// <summary>
    /// The macro value stored in the item's Tag replaces the current selection.
    /// </summary>
    private void miInsertMacro_Click(object sender, EventArgs e)
    {
      RadMenuItem item = sender as RadMenuItem;

      if (item != null)
      {
        this.rtDocument.SelectedText = item.Tag.ToString();
      }
    }

    /// <summary>
    /// Inserts a picture reference tag in place of the selection. For example, document id 42 gives
    /// "[picture=42]".
    /// </summary>
    private void miInsertImage_Click(object sender, EventArgs e)
    {
      RadMenuItem item = sender as RadMenuItem;

      if (item != null)
      {
        this.rtDocument.SelectedText = "[picture=" + item.Tag.ToString() + "]";
      }
    }

    /// <summary>
    /// builds a generic menu
    /// </summary>
    /// <param name="root">the parent node</param>
    /// <param name="doctype">Document type to load</param>
    /// <param name="evtHandler">Command handler for each generated node</param>
    public static void BuildAddToMenu(RadMenuItem root, SBDocument.DocumentTypes doctype, EventHandler evtHandler)
    {
      // A NULL title becomes an empty string. When the document has a tree node, the label is
      // replaced by the node's full tree path; otherwise the database title is used. Errors go to
      // Program.HandleException, and the reader is closed in the finally block either way.
      Program.Project.VerifyConnectionState();
      if (Program.Project.getDocumentTitlesForDocType == null)
      {
        Program.Project.getDocumentTitlesForDocType = Program.Project.Connection.CreateCommand();
        Program.Project.getDocumentTitlesForDocType.CommandText = "select id, title from documents where type=@doctype order by title";
        Program.Project.getDocumentTitlesForDocType.Parameters.Add(new SQLiteParameter("@doctype"));
      }

      Program.Project.getDocumentTitlesForDocType.Parameters["@doctype"].Value = (int)doctype;

      root.Items.Clear();
      SQLiteDataReader rd = null;

      try
      {
        rd = Program.Project.getDocumentTitlesForDocType.ExecuteReader();

        while (rd.Read())
        {
          int id = rd.GetInt32(0);

          string title = "";
          if (!rd.IsDBNull(1))
            title = rd.GetString(1);

          RadTreeNode trueNode = Program.appForm.FindDocNode(id);

          if (trueNode != null)
          {
            // Items whose tree root node is the trash (named by its id) are left out of the menu.
            // The image-link menu applies the same rule.
            if (Convert.ToInt32(trueNode.RootNode.Name) == (int)SBProject.Folders.Trash)
              continue;

            title = trueNode.FullPath;
          }

          // The shared handler sees the document id through the item's Tag.
          RadMenuItem menu = new RadMenuItem(title, null);
          menu.Click += evtHandler;
          menu.Tag = id;
          root.Items.Add(menu);
        }
      }
      catch (Exception ex)
      {
        Program.HandleException(ex, "");
      }
      finally
      {
        if (rd != null)
          rd.Close();
      }

      // The root is collapsed rather than disabled when no items remain.
      if (root.Items.Count > 0)
        root.Visibility = Telerik.WinControls.ElementVisibility.Visible;
      else
        root.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
    }
    #endregion Insert Menu Commands

    #region Edit Menu Commands
    /// <summary>
    /// The RTF is loaded, all text is forced to black, the given selection is restored, and the
    /// editor takes focus before it scrolls to the given character index.
    /// </summary>
    public void SetBody(string text, int selectionStart, int selectionLength, int scrollToCharIndex)
    {
      this.rtDocument.SetRTF(text);
      this.rtDocument.SelectAll();
      this.rtDocument.SelectionColor = Color.Black;
      this.rtDocument.Select(selectionStart, selectionLength);
      this.rtDocument.Focus();
      this.rtDocument.ScrollToChar(scrollToCharIndex);
    }

    #endregion Edit Menu Commands

    #region Saving Data

    public string CrashDocument
    {
      get { return this.mCrashProtection; }
    }

    /// <summary>
    /// Any exception from saving settings is swallowed.
    /// </summary>
    public void SaveSettings()
    {
      try
      {
        this.m_sbDocument.SaveSettings();
      }
      catch { }
    }

    /// <summary>
    /// Remove the highlight directive from the RTF. The standard rich text box doesn't appear to 
    /// recognize this directive.
    /// </summary>
    /// <param name="text"></param>
    /// <returns>String that does not contain highlight directives.</returns>
    private string RemoveHighlights(string text)
    {
      // The text is copied in pieces, leaving out each highlight control word. For example,
      // "x{\highlight3 hi}" finds the match at 2, keeps "x{", then skips to the space after "3"
      // and past it, so the result is "x{hi}".
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      int match = 0;
      int start = 0;

      // Each match is searched for from where the previous control word ended.
      while ((match = text.IndexOf(@"\highlight", start)) > 0)
      {
        sb.Append(text.Substring(start, match - start));
        // The search starts one character past the match, so the backslash of the highlight word
        // itself is skipped. A following backslash is kept because it begins the next control
        // word, while a delimiting space is dropped.
        start = text.IndexOfAny(new char[] { ' ', '\\' }, match + 1);

        if (text[start] == ' ')
          start++;
      }

      // The text after the last highlight word is appended unchanged.
      sb.Append(text.Substring(start, text.Length - start));

      return sb.ToString();
    }
    #endregion Saving Data
  }
}
