/*
 * Handles saving the editor text and two views of the document's children: a storyboard of index
 * cards and an outline grid. The storyboard path goes from LoadIndexCards, which orders the
 * children by Precedence and reuses existing cards, to SetCardDrawPostions, which lays the cards
 * out in a grid, and then to ScrollCardPositions, which offsets every card by mCurScrollValue.
 * Scrolling is animated: StartStoryboardScrollTo sets mScrollTarget, and mScrollTimer steps
 * mCurScrollValue toward it. LoadOutline rebuilds gvOutline depth-first, with the base document
 * first. Both LoadIndexCards and LoadOutline ask Program.appForm.UpdatePrecedence to renumber and
 * retry when two children share a precedence.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace storybox
{
	public partial class DocumentView : System.Windows.Forms.UserControl 
	{
        /// <summary>
        /// Saves the editor text back into the document, together with the selection and, if the
        /// document is dirty, a fresh word count. A failed save leaves the editor untouched and
        /// says why in a message box.
        /// </summary>
        public void SaveDocument()
        {
            // Any exception from the steps below is caught and shown to the user. The editor keeps
            // its content.
            try
            {
                // The RTF copy in mCrashProtection is only replaced when the editor has text, so
                // an empty editor never overwrites the last non-empty copy.
                if (rtDocument.TextLength > 0)
                    mCrashProtection = rtDocument.Rtf;
                if (m_sbDocument != null)
                {
                    m_sbDocument.SelStart = rtDocument.SelectionStart;
                    m_sbDocument.SelLen = rtDocument.SelectionLength;
                    // Without PreserveFormat, the stored body has its colours forced to black text
                    // on a transparent background. With it, only the highlights are stripped and
                    // the other formatting stays.
                    if (m_sbDocument.PreserveFormat == false)
                        m_sbDocument.Body = Program.ChangeRTFColorsTo(rtDocument.Rtf, Color.Black, Color.Transparent);
                    else
                        m_sbDocument.Body = RemoveHighlights(rtDocument.Rtf);
                    // Only dirty documents are recounted. A clean document keeps its stored
                    // WordCount and skips a count over the whole text.
                    if (m_sbDocument.Dirty)
                        m_sbDocument.WordCount = rtDocument.CountWords();
                    // The document saves itself last, once the selection, body and word count are
                    // all set on it.
                    m_sbDocument.SaveDocument();
                }

            }
            catch (Exception ex)
            {
                Program.appForm.ShowMessageBox(ex.Message, "Failed to save document", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// May be null, as SaveDocument allows. Most other members here dereference it without a
        /// check.
        /// </summary>
        public SBDocument BaseDocument
        {
            get
            {
                return m_sbDocument;
            }
        }

        public void OnDocumentTitleChanged(SBDocument document)
        {
            // Reads the title from m_sbDocument, not from the document argument.
            this.Parent.Text = m_sbDocument.Title;
        }

        public void OnDocumentIncludeChanged(SBDocument document)
        {
            // While a document is loading, the story and project totals are left alone. Otherwise
            // the include flag decides whether lastWords or 0 is passed on. The daily bars are
            // updated in both cases.
            if (m_loadingDocument == false)
            {
                if (m_sbDocument.Include == true)
                {
                    Program.appForm.UpdateStoryWordCountWithActiveWC(lastWords);
                    Program.appForm.UpdateProjectWordCountWithActiveWC(lastWords);
                }  
                else
                {
                    Program.appForm.UpdateStoryWordCountWithActiveWC(0);
                    Program.appForm.UpdateProjectWordCountWithActiveWC(0);
                }  
            }
            Program.appForm.UpdateDailyWordCountBar();
            Program.appForm.UpdateStoryDailyWordCountBar();
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // One save per tick, after which the timer stops, so each Start of timer1 gives
            // exactly one delayed save.
            SaveDocument();
            timer1.Stop();
        }

        private void lblWordCount_Click(object sender, System.EventArgs e)
        {
            // Turning the count on recounts right away and stores the result in lastWords, which
            // OnDocumentIncludeChanged passes to the totals. Focus goes back to the editor
            // afterwards.
            m_wordCountEnabled = !m_wordCountEnabled;
            if (m_wordCountEnabled == false)
                lblWordCount.Text = "Words: Off";
            else
            {
                lastWords = rtDocument.CountWords();
                lblWordCount.Text = "Words: " + lastWords.ToString();
            }
            rtDocument.Focus();
        }

        public void LoadIndexCards()
        {
            // Precedences are renumbered before they are read, so the comparisons below see
            // current values.
            Program.appForm.UpdatePrecedence(BaseDocument.ID);

            // A fresh load or a card-count mismatch forces a full rebuild. Otherwise the panel is
            // rebuilt only if its cards are out of order: precedences 1, 3, 3 count as unsorted
            // because 3 >= 3, while 1, 2, 5 return early with no layout change.
            if (LoadChildren() == true || pnlStoryboard.Controls.Count != m_children.Count)
            { // brand new load no need to check for precedence changes
            }
            else
            {
                int lastPrecedence = -1;
                bool sorted = true;
                for (int i = 0; i < pnlStoryboard.Controls.Count; i++)
                {
                    IndexCard c = (IndexCard)pnlStoryboard.Controls[i];
                    if (lastPrecedence >= c.Document.Precedence)
                        sorted = false;
                    lastPrecedence = c.Document.Precedence;
                }
                if (sorted == true)
                {
                    return;
                }
            }
            // Layout is suspended until the cards are re-added and positioned, and resumed at the
            // end.
            pnlStoryboard.SuspendLayout();
            bool redo = false;
            int redoCount = 0;
            // The SortedList is keyed by Precedence, so Add throws on a duplicate. The catch then
            // clears the list, asks for renumbering and starts over. Retries stop after
            // m_children.Count attempts; if the last attempt still collides, the list is left
            // empty.
            SortedList<int, SBDocument> orderedChildren = new SortedList<int, SBDocument>();
            do
            {
                redo = false;
                for (int i = 0; i < m_children.Count; i++)
                {
                    SBDocument doc = m_children.Values[i];
                    try
                    {
                        orderedChildren.Add(doc.Precedence, doc);
                    }
                    catch
                    {
                        orderedChildren.Clear();
                        Program.appForm.UpdatePrecedence(m_sbDocument.ID);
                        redo = true;
                        redoCount++;
                        break;
                    }
                }
            } while (redo == true && redoCount < m_children.Count);
            
            // The current cards are copied out before the panel is cleared so they can be reused.
            // A card whose document is no longer in orderedChildren is not added back.
            Control[] orderedControls = new Control[pnlStoryboard.Controls.Count];
            pnlStoryboard.Controls.CopyTo(orderedControls, 0);
            pnlStoryboard.Controls.Clear();

            foreach (SBDocument doc in orderedChildren.Values)
            {
                IndexCard ic = null;
                // Matches cards to documents by reference to the same SBDocument object, not by
                // ID.
                foreach (Control c2 in orderedControls)
                {
                    IndexCard ic2 = (IndexCard)c2;
                    if (ic2.Document == doc)
                        ic = ic2;
                }
                if (ic == null)
                {
                    // ParentDocView is set before Document on a new card.
                    ic = new IndexCard();
                    ic.ParentDocView = this;
                    ic.Document = doc;
                }
                pnlStoryboard.Controls.Add(ic);
            }
            // Cards are positioned and scrolled before layout resumes, so they appear in place at
            // once.
            AdjustIndexCardPositions();
            pnlStoryboard.ResumeLayout();
        }

        public void StopTimer()
        {
            timer1.Stop();
        }

        private void tabStoryboard_Click(object sender, EventArgs e)
        {
            // The size slider is synced to the shared Program.IndexCardSize, and that size is
            // applied to the freshly loaded cards.
            LoadIndexCards();
            radHScrollBar1.Value = Program.IndexCardSize;
            UpdateCardSize(Program.IndexCardSize);
        }

        private void pnlStoryboard_Scroll(object sender, ScrollEventArgs e)
        {
            pnlStoryboard.Refresh();
        }

        public bool IsLastChild(SBDocument doc)
        {
            // Requires at least one card in the panel. After LoadIndexCards the last control holds
            // the highest precedence, and documents are compared by ID.
            IndexCard ic = (IndexCard)pnlStoryboard.Controls[pnlStoryboard.Controls.Count - 1];
            if (ic.Document.ID == doc.ID)
                return true;
            return false;
        }

        void SetCardDrawPostions()
        {
            // With a zero-sized client area no layout is done, and card positions stay as they
            // were.
            if (pnlStoryboard.ClientSize.Width == 0 || pnlStoryboard.ClientSize.Height == 0)
                return;
            Program.WriteDebug("pnlStoryboard.ClientSize.Width=" + pnlStoryboard.ClientSize.Width);

            int border = 5;
            int padding = 5;
            int curY = padding;
            // Example: width 700, card width 200 gives 700 / 210 = 3 cards per row. leftMargin =
            // (700 % (3 * 205 + 5)) / 2 = (700 % 620) / 2 = 40.
            int cardsPerRow = pnlStoryboard.ClientSize.Width / (m_cardWidth + border + padding);
            if (cardsPerRow == 0)
                cardsPerRow = 1;
            int leftMargin = (pnlStoryboard.ClientSize.Width % ((cardsPerRow * (m_cardWidth + border)) + padding)) / 2;
            int curX = leftMargin;

            for (int i = 0; i < pnlStoryboard.Controls.Count; i++)
            {
                IndexCard ic = (IndexCard)pnlStoryboard.Controls[i];
                ic.Left = curX;
                // CardLocationY keeps the unscrolled Y, which ScrollIndexCardIntoView uses to
                // compute scroll values.
                ic.CardLocationY = ic.Top = curY;
                ic.Height = m_cardHeight;
                ic.Width = m_cardWidth;

                // The row wraps when a second card would not fit after this one. With the numbers
                // above, cards start at X = 40, 245 and 450; at 450, 450 + 400 + 5 = 855 >= 700,
                // so the next card starts a new row.
                if (ic.Left + (m_cardWidth) * 2 + border < pnlStoryboard.ClientSize.Width)
                    curX += border + m_cardWidth;
                else
                {
                    curX = leftMargin;
                    curY += padding + ic.Height;
                }
            }
            if (pnlStoryboard.Controls.Count > 0)
            {
                // Rows are the card count divided by cardsPerRow, rounded up. For example, 7 cards
                // at 3 per row give 3 rows; with a card height of 120, Maximum = (3 + 2) * 5 + 360
                // = 385.
                int visibleRows = (pnlStoryboard.Controls.Count / cardsPerRow);
                if (pnlStoryboard.Controls.Count % cardsPerRow > 0)
                    visibleRows++;
                sbStoryboard.Maximum = ((visibleRows + 2) * padding) + (m_cardHeight * visibleRows); 
            }
        }

        private void mScrollTimer_Tick(object sender, EventArgs e)
        {
            // The final step still runs ScrollCardPositions after the timer stops, so the last
            // position is drawn.
            if (UpdateScrollDelta() == mScrollTarget)
            {
                mScrollTimer.Stop();
            }
            ScrollCardPositions();
        }

        int UpdateScrollDelta()
        {
            // Moves mCurScrollValue toward mScrollTarget by at most mMaxScrollDelta and returns
            // it. For example, with current 0, target 250 and max 100, successive calls give 100,
            // 200, 250.
            if (mScrollTarget - mCurScrollValue < -mMaxScrollDelta)
                mCurScrollValue -= mMaxScrollDelta;
            else if (mScrollTarget - mCurScrollValue > mMaxScrollDelta)
                mCurScrollValue += mMaxScrollDelta;
            else
                mCurScrollValue = mScrollTarget;
            return mCurScrollValue;
        }

        void ScrollCardPositions()
        {
            pnlStoryboard.SuspendUpdate();
            for (int i = 0; i < pnlStoryboard.Controls.Count; i++)
            {
                IndexCard ic = (IndexCard)pnlStoryboard.Controls[i];

                // After scrolling, a card lying entirely above or below the client area is hidden,
                // and all others are shown.
                ic.ScrollTo(mCurScrollValue);
                if (ic.Bottom < 0 || ic.Top > pnlStoryboard.ClientSize.Height)
                    ic.Visible = false;
                else
                    ic.Visible = true;
            }
            pnlStoryboard.ResumeUpdate();
            pnlStoryboard.Refresh();
        }

        private void AdjustIndexCardPositions()
        {
            // Grid positions are recomputed first, and then the current scroll offset is applied
            // to them.
            SetCardDrawPostions();
            ScrollCardPositions();
        }

        public void UpdateIndexCards(IndexCard changedCard, int mouseX, int mouseY)
        {
            // mouseX and mouseY are taken relative to the dragged card; adding its location gives
            // the drop point in panel coordinates.
            int newX = changedCard.Location.X + mouseX;
            int newY = changedCard.Location.Y + mouseY;

            bool indexCardsMoved = false;
            for (int i = 0; i < pnlStoryboard.Controls.Count; i++)
            {
                IndexCard ic = (IndexCard)pnlStoryboard.Controls[i];
                if (ic != changedCard)
                {
                    // A card is hit only if the drop point lies strictly inside its bounds. A
                    // point in its right half moves the dragged document after it (1); the left
                    // half moves it before (-1). For example, with a card at X 245 and width 200,
                    // X = 400 > 345 means after.
                    if (newX > ic.Location.X)
                    {
                        if (newY > ic.Location.Y)
                        {
                            if (newX < ic.Location.X + ic.Size.Width)
                            {
                                if (newY < ic.Location.Y + ic.Size.Height)
                                {
                                    if (newX > ic.Location.X + (ic.Size.Width / 2))
                                    {
                                        Program.appForm.ChangeNodePrecedence(changedCard.Document.ID, ic.Document.ID, 1);
                                        indexCardsMoved = true;
                                    }
                                    else
                                    {
                                        Program.appForm.ChangeNodePrecedence(changedCard.Document.ID, ic.Document.ID, -1);
                                        indexCardsMoved = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // When nothing was hit, the layout is reapplied, which puts the dragged card back in
            // its grid slot.
            if (indexCardsMoved == false)
                AdjustIndexCardPositions();
            pnlStoryboard.ScrollControlIntoView(changedCard);
            pnlStoryboard.Refresh();
        }

        public void ScrollIndexCardIntoView(IndexCard card)
        {
            // A card above the view is scrolled so its top sits 5 px below the panel top. A card
            // below is scrolled so its bottom sits 5 px above the panel bottom: panel height 400,
            // card height 120 and CardLocationY 900 give 900 - (400 - 125) = 625.
            if (card.Top < 0)
                sbStoryboard.Value = card.CardLocationY - 5;
            if (card.Bottom > pnlStoryboard.Height)
                sbStoryboard.Value = card.CardLocationY - (pnlStoryboard.Height - (card.Height + 5));

            // The value is reached through the animated scroll, not set at once.
            StartStoryboardScrollTo(sbStoryboard.Value);
            pnlStoryboard.Refresh();
        }

        private void pnlStoryboard_Resize(object sender, EventArgs e)
        {
            AdjustIndexCardPositions();
            // One page of scroll equals the panel height, and one small step equals a card height
            // plus the 5 px padding.
            sbStoryboard.LargeChange = pnlStoryboard.Height;
            sbStoryboard.SmallChange = (m_cardHeight + 5);
        }

        private void UpdateCardSize(int cardwidth)
        {
            m_cardWidth = cardwidth;
            // Height is 60% of width, truncated: 200 gives 120, and 205 gives 123.
            m_cardHeight = (int)(m_cardWidth * 0.6f);
            AdjustIndexCardPositions();
            radHScrollBar1.Refresh();
            sbStoryboard.SmallChange = (m_cardHeight + 5);
        }

        private void radHScrollBar1_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            // The slider value is stored in the shared Program.IndexCardSize, and cards are
            // resized only when it differs from that value.
            if (radHScrollBar1.Value != Program.IndexCardSize)
            {
                Program.IndexCardSize = radHScrollBar1.Value;
                UpdateCardSize(Program.IndexCardSize);
            }
        }

        private void pnlStoryboard_MouseMove(object sender, MouseEventArgs e)
        {
            foreach (Control c in pnlStoryboard.Controls)
            {
                // The exact-type check skips any control that is not an IndexCard.
                if (c.GetType() == typeof(IndexCard))
                {
                    ((IndexCard)c).HideButtons();
                }
            }
            Cursor = Cursors.Default;
        }

        public void ChangeThemeTo(string themeName)
        {
            // Theme names not listed here leave mSelectedCardColor as it was.
            switch (themeName)
            {
                case "Office2007Silver":
                    mSelectedCardColor = Color.Yellow;
                    break;
                case "Office2007Black":
                    mSelectedCardColor = Color.Yellow;
                    break;
                case "OfficeBlue":
                    mSelectedCardColor = Color.Yellow;
                    break;
                case "Desert":
                    mSelectedCardColor = Color.Yellow;
                    break;
                case "flatblack":
                    mSelectedCardColor = Color.LightGray;
                    break;
                case "tabletdark":
                    mSelectedCardColor = Color.LightGray;
                    break;
                case "carbon":
                    mSelectedCardColor = Color.Yellow;
                    break;
                case "Office2010Black":
                    mSelectedCardColor = Color.Yellow;
                    break;
                case "forest":
                    mSelectedCardColor = Color.Yellow;
                    break;
            }
            UpdateStoryboardPanelForTheme(themeName);
            radContextMenu1.ThemeName = themeName;
            backdropContextMenu.ThemeName = themeName;

            foreach (Control c in pnlStoryboard.Controls)
            {
                if (c.GetType() == typeof(IndexCard))
                {
                    ((IndexCard)c).UpdateButtons();
                }
            }

            if (themeName == "MacNCheese")
            {
                tabDocViews.ViewElement.ContentArea.BorderColor = Color.FromArgb(255, 193, 191, 169);
            }

            // Icons come from the theme's 24-pixel icon path, and each call also gets the tab's
            // current image.
            string path = Program.appForm.IconPath(themeName, 24);
            tabDocument.Image = Program.appForm.LoadIcon(path + "document.png", tabDocument.Image);
            tabPicture.Image = Program.appForm.LoadIcon(path + "photo.png", tabPicture.Image);
            tabOutline.Image = Program.appForm.LoadIcon(path + "AlignRight.png", tabOutline.Image);
            tabStoryboard.Image = Program.appForm.LoadIcon(path + "bubble6.png", tabStoryboard.Image);
        }

        void StartStoryboardScrollTo(int value)
        {
            // Nothing is done when the scroll is already settled at the requested value.
            if (mCurScrollValue == mScrollTarget && mCurScrollValue == value)
                return; // not changing
            
            mScrollTarget = value;
            // The first step is taken and drawn at once; the timer is started only if the target
            // was not reached in that step.
            UpdateScrollDelta();
            ScrollCardPositions();
            // Short jumps finish in the single step above. The timer animates the steps still left.
            if (mCurScrollValue != value)
            {
                mScrollTimer.Interval = mScrollUpdateTime;
                mScrollTimer.Start();
            }
        }

        private void sbStoryboard_Scroll(object sender, ScrollEventArgs e)
        {
            StartStoryboardScrollTo(sbStoryboard.Value);
        }

        private void OnOutlineViewChapterPropertiesChanged()
        {
            LoadOutline();
        }

        public void LoadOutline()
        {
            // No reload while the grid or the file drawer is editing, or while DeferViewUpdate is
            // set, because the rebuild clears every row.
            if (gvOutline.IsInEditMode || Program.appForm.IsFileDrawerInEditMode() || DeferViewUpdate)
                return;
            Program.appForm.UpdatePrecedence(BaseDocument.ID);
            LoadChildren();

            // Same duplicate-precedence retry as in LoadIndexCards, including the empty list when
            // the retry cap is reached.
            bool redo = false;
            int redoCount = 0;
            SortedList<int, SBDocument> orderedChildren = new SortedList<int, SBDocument>();
            do
            {
                redo = false;
                for (int i = 0; i < m_children.Count; i++)
                {
                    SBDocument doc = m_children.Values[i];
                    try
                    {
                        orderedChildren.Add(doc.Precedence, doc);
                    }
                    catch
                    {
                        orderedChildren.Clear();
                        Program.appForm.UpdatePrecedence(m_sbDocument.ID);
                        redo = true;
                        redoCount++;
                        break;
                    }
                }
            } while (redo == true && redoCount < m_children.Count);

            // m_rowIndex is reset here and counts rows as AddDocumentToOutline adds them.
            m_rowIndex = 0;
            gvOutline.Rows.Clear();
            using (gvOutline.DeferRefresh())
            {
                // The base document's row is kept in outlineBaseRow so synopsis changes can update
                // it without a search.
                outlineBaseRow = AddDocumentToOutline(BaseDocument);
                AddChildrenToOutline(orderedChildren, 0, false, true);
            }

            // Rows are expanded in a second deferred pass, once every row exists.
            using (gvOutline.DeferRefresh())
            {
                foreach (GridViewRowInfo row in gvOutline.Rows)
                {
                    ExpandRow(row);
                }
            }
        }

        private void ExpandRow(GridViewRowInfo row)
        {
            row.IsExpanded = true;
        }

        private void tabOutline_Click(object sender, EventArgs e)
        {
            LoadOutline();
        }

        private void SetOutlineGridLines()
        {
            // Refreshing the grid and invalidating each row redraws it with the new
            // Program.OutlineGridLines setting.
            gvOutline.Refresh();
            gvOutline.Invalidate();
            foreach (GridViewRowInfo row in gvOutline.Rows)
            {
                row.InvalidateRow();
            }
        }

        private void miGridLines_Click(object sender, EventArgs e)
        {
            Program.OutlineGridLines = miGridLines.IsChecked;
            SetOutlineGridLines();
        }

        void UpdateOutlineColumnWithText(GridViewDataRowInfo row, string colName, string text)
        {
            // A null row is ignored, and a cell that already shows the same text is left
            // untouched. The comparison uses the value's ToString.
            if (row == null) return;

            if (row.Cells[colName].Value != null && row.Cells[colName].Value.ToString() == text)
                return;

            GridViewCellInfo cell = row.Cells[colName];
            cell.Value = text;
        }

        private void OnChildDocumentSynopsisChanged(SBDocument document)
        {
            // The base document goes through the cached row. Any other document is found by
            // comparing IDs as strings, and only the first matching row is updated.
            if (BaseDocument == document && outlineBaseRow != null)
            {
                UpdateOutlineColumnWithText((GridViewDataRowInfo)outlineBaseRow, "colSynopsis", document.Synopsis);
                return;
            }

            foreach (GridViewDataRowInfo row in gvOutline.Rows)
            {
                if (row.Cells["colID"].Value.ToString() == document.ID.ToString())
                {
                    UpdateOutlineColumnWithText(row, "colSynopsis", document.Synopsis);
                    break;
                }
            }
        }

        GridViewRowInfo GetRowForID(int id)
        {
            // Linear search over all rows by ID text; returns null when no row matches.
            GridViewRowInfo ogRow = null;
            foreach (GridViewRowInfo row in gvOutline.Rows)
            {
                if (row.Cells["colID"].Value.ToString() == id.ToString() == true)
                {
                    ogRow = row;
                    break;
                }
            }

            return ogRow;
        }

        GridViewRowInfo AddDocumentToOutline(SBDocument doc)
        {
            GridViewRowInfo newRow = null;
            // The word-count column shows the document's own count, followed by the subtree total
            // in parentheses when that is larger: own 500 with a tree total of 2300 gives
            // "500(2300)".
            string wordCountString = doc.WordCount.ToString();
            int subTreeWordCount = 0;
            subTreeWordCount = Program.Project.CountWordsInTree(doc.ID);
            if (subTreeWordCount > doc.WordCount)
                wordCountString += "(" + subTreeWordCount + ")";
            // Values follow the grid's column order: title, synopsis, status text, ID, parent,
            // precedence and word count.
            int rowIndex = gvOutline.Rows.Add(doc.Title, doc.Synopsis, Program.Project.TextForStatusID(doc.Status), doc.ID.ToString(), doc.Parent.ToString(), doc.Precedence.ToString(), wordCountString);
            if (rowIndex >= 0)
            {
                // The row's Tag holds the document, which the context menu reads back.
                gvOutline.Rows[rowIndex].Tag = doc;
                newRow = gvOutline.Rows[rowIndex];
            }
            else
            {
                // If Add gives no index, the row is looked up by ID instead.
                newRow = GetRowForID(doc.ID);
                if (newRow != null)
                    newRow.Tag = doc;
            }

            m_rowIndex++;
            return newRow;
        }

        /// <summary>
        /// Walks the tree depth-first: each document's row is followed by its children, sorted by
        /// precedence, before its next sibling. With countOnly, m_rowIndex advances without adding
        /// rows. A level whose documents have only leaf children returns depth + 1. LoadOutline
        /// ignores the returned value.
        /// </summary>
        int AddChildrenToOutline(SortedList<int, SBDocument> children, int depth, bool countOnly, bool first)
        {
            bool childrenFound = false;
            GridViewRowInfo newRow = null;
            for (int i = 0; i < children.Count; i++)
            {
                SBDocument doc = children.Values[i];
                newRow = null;
                if (countOnly == false)
                    newRow = AddDocumentToOutline(doc);
                else
                {
                    m_rowIndex++;
                }

                SortedList<int, SBDocument> childChildren = GetChildrenOf(doc);
                if (childChildren.Count > 0)
                {
                    depth = AddChildrenToOutline(SortChildrenByPrecedence(childChildren), depth, countOnly, false);
                    childrenFound = true;
                }
            }
            if (childrenFound == true)
                depth++;
            return depth;
        }

        /// <summary>
        /// Re-keys the children by Precedence. A duplicate precedence makes Add throw here, with no
        /// retry.
        /// </summary>
        private SortedList<int, SBDocument> SortChildrenByPrecedence(SortedList<int, SBDocument> children)
        {
            SortedList<int, SBDocument> ret = new SortedList<int, SBDocument>();
            for (int i = 0; i < children.Count; i++)
            {
                SBDocument doc = children.Values[i];
                ret.Add(doc.Precedence, doc);
            }
            return ret;
        }

        private void gvOutline_MouseDown(object sender, MouseEventArgs e)
        {
            // Any file-drawer edit is ended on every mouse button press, not only on right-click.
            Program.appForm.EndFileDrawerEdit();
            if (e.Button == MouseButtons.Right)
            {
                outlineContextMenu.ThemeName = Program.appForm.ThemeName;
                // Items inserted above miOutlineSeparatorItem on earlier openings are removed
                // first. The loop needs that separator to be in Items.
                while (outlineContextMenu.Items[0] != miOutlineSeparatorItem)
                    outlineContextMenu.Items.RemoveAt(0);
                // In the trash, the menu offers only Empty Trash, and Export is hidden.
                if (m_sbDocument.RealDocType == SBDocument.DocumentTypes.Trash)
                {
                    RadMenuItem emptyTrash = new RadMenuItem("Empty Trash");
                    emptyTrash.Click += new EventHandler(Program.appForm.emptyTrashItem_Click);
                    outlineContextMenu.Items.Insert(0, emptyTrash);
                    miOutlineExport.Visibility = ElementVisibility.Collapsed; ;
                }
                else
                {
                    miOutlineExport.Visibility = ElementVisibility.Visible;
                    SBDocument doc = null;
                    // The target is the row of the first selected cell, replaced by the selected
                    // row when exactly one row is selected, and otherwise the base document.
                    if (gvOutline.SelectedCells.Count > 0)
                        doc = (SBDocument)gvOutline.SelectedCells[0].RowInfo.Tag;
                    if (gvOutline.SelectedRows.Count == 1)
                        doc = (SBDocument)gvOutline.SelectedRows[0].Tag;
                    if (doc == null)
                        doc = BaseDocument;
                    RadMenuItem newMenu = null;
                    miOutlineSeparatorItem.Visibility = ElementVisibility.Visible;
                    // Every later item is inserted at index 0 above this one. For a Story, the
                    // final order from the top is Act, Chapter, Scene, then Document.
                    newMenu = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Document, OnAddDocumentToOutline);
                    if (newMenu != null) outlineContextMenu.Items.Insert(0, newMenu);
                    switch ((SBDocument.DocumentTypes)doc.DocumentType)
                    {
                        case SBDocument.DocumentTypes.NotesRoot:
                        case SBDocument.DocumentTypes.Trash:
                        case SBDocument.DocumentTypes.Document:
                            {
                                // These types get only the Document item.
                                return;
                            }
                        case SBDocument.DocumentTypes.Act:
                            newMenu = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Scene, OnAddDocumentToOutline);
                            if (newMenu != null) outlineContextMenu.Items.Insert(0, newMenu);
                            newMenu = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Chapter, OnAddDocumentToOutline);
                            if (newMenu != null) outlineContextMenu.Items.Insert(0, newMenu);
                            break;
                        case SBDocument.DocumentTypes.Story:
                            newMenu = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Scene, OnAddDocumentToOutline);
                            if (newMenu != null) outlineContextMenu.Items.Insert(0, newMenu);
                            newMenu = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Chapter, OnAddDocumentToOutline);
                            if (newMenu != null) outlineContextMenu.Items.Insert(0, newMenu);
                            newMenu = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Act, OnAddDocumentToOutline);
                            if (newMenu != null) outlineContextMenu.Items.Insert(0, newMenu);
                            break;
                        case SBDocument.DocumentTypes.Chapter:
                        case SBDocument.DocumentTypes.Scene:
                            newMenu = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Scene, OnAddDocumentToOutline);
                            if (newMenu != null) outlineContextMenu.Items.Insert(0, newMenu);
                            break;
                        case SBDocument.DocumentTypes.Character:
                        case SBDocument.DocumentTypes.CharacterRoot:
                            newMenu = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Character, OnAddDocumentToOutline);
                            if (newMenu != null) outlineContextMenu.Items.Insert(0, newMenu);
                            break;
                        case SBDocument.DocumentTypes.Location:
                        case SBDocument.DocumentTypes.LocationRoot:
                            newMenu = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Location, OnAddDocumentToOutline);
                            if (newMenu != null) outlineContextMenu.Items.Insert(0, newMenu);
                            break;
                        case SBDocument.DocumentTypes.Item:
                        case SBDocument.DocumentTypes.ItemRoot:
                            newMenu = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Item, OnAddDocumentToOutline);
                            if (newMenu != null) outlineContextMenu.Items.Insert(0, newMenu);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void gvOutline_ViewRowFormatting(object sender, RowFormattingEventArgs e)
        {
            // The minimum row height follows the row font's height plus 6 px, so rows grow with
            // larger fonts.
            e.RowElement.RowInfo.MinHeight = e.RowElement.Font.Height + 6;
        }
	}
}
