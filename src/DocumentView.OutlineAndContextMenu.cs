/*
 * Runs the outline grid, the child-document list and the editor's context menu for one document
 * view. The outline grid gets a font and padding for each title cell from its document's type. An
 * mCancelEdit flag, set and cleared by click, key, double-click and edit events, decides whether a
 * cell may enter edit mode, and committed cell values are written back to the row's SBDocument.
 * Child documents are read through one cached SQLite command, cmdLoadChildren, which is ordered by
 * precedence, and their title and synopsis events are subscribed on load and removed on clear. The
 * context menu is rebuilt on each opening from the selection, the thesaurus and the lock state,
 * and its commands act on rtDocument.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SQLite;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using System.Drawing;
using NHunspell;
using System.ComponentModel;

namespace storybox
{
    public partial class DocumentView : UserControl
    {
        /// <summary>
        /// Telerik reuses cell elements as rows scroll, so every branch here either sets the font,
        /// padding and border locally or resets them. A value set for one row would otherwise stay
        /// on whichever row the element is recycled for.
        /// </summary>
        private void gvOutline_CellFormatting(object sender, Telerik.WinControls.UI.CellFormattingEventArgs e)
        {
            
            // Only the title column gets sizing by document type. Every other column falls to the
            // final else and gets the plain outline size.
            if (e.ColumnIndex == e.Row.Cells["colTitle"].ColumnInfo.Index)
            {
                int id = Convert.ToInt32(e.Row.Cells["colID"].Value);
                // Rows with no children get 16 extra pixels of left padding. The local padding is
                // reset first so that the 16 is added to the default and does not pile up on
                // repeated formatting: a default left of 4 gives 20 every time, not 20, 36, 52.
                if (!Program.appForm.DocumentHasChildren(id))
                {
                    e.CellElement.ResetValue(LightVisualElement.PaddingProperty, Telerik.WinControls.ValueResetFlags.Local);
                    Padding padding = e.CellElement.Padding;
                    e.CellElement.Padding = new Padding(padding.Left + 16, padding.Top, padding.Right, padding.Bottom);
                }
                else
                {
                    e.CellElement.ResetValue(LightVisualElement.PaddingProperty, Telerik.WinControls.ValueResetFlags.Local);
                }

                // GetDocument can return null for the row's ID. The font is then reset to the
                // theme default rather than sized.
                SBDocument d = Program.Project.GetDocument(id);

                if (d != null)
                {
                    // Title sizes grow with the level of the document. With an outline size of 10,
                    // a chapter gets 10, an act 12 and a story 14, and all three use the same
                    // bold setting.
                    if (d.RealDocType == SBDocument.DocumentTypes.Chapter)
                    {
                        FontStyle style = FontStyle.Regular;
                        if (Program.OutlineChapterTitleBold) style = FontStyle.Bold;
                        e.CellElement.Font = new Font(e.CellElement.Font.FontFamily, 
                            Program.OutlineViewChapterTitleSize, style);
                    }
                    else if (d.RealDocType == SBDocument.DocumentTypes.Act)
                    {
                        FontStyle style = FontStyle.Regular;
                        if (Program.OutlineChapterTitleBold) style = FontStyle.Bold;
                        e.CellElement.Font = new Font(e.CellElement.Font.FontFamily,
                            Program.OutlineViewChapterTitleSize + 2, style);
                    }
                    else if (d.RealDocType == SBDocument.DocumentTypes.Story)
                    {
                        FontStyle style = FontStyle.Regular;
                        if (Program.OutlineChapterTitleBold) style = FontStyle.Bold;
                        e.CellElement.Font = new Font(e.CellElement.Font.FontFamily,
                            Program.OutlineViewChapterTitleSize + 4, style);
                    }
                    else
                    {
                        // Resetting first makes FontFamily come from the default font rather than
                        // from a chapter, act or story font left on a recycled element, and the
                        // regular style clears any bold.
                        e.CellElement.ResetValue(LightVisualElement.FontProperty, Telerik.WinControls.ValueResetFlags.Local);
                        FontStyle style = FontStyle.Regular;

                        e.CellElement.Font = new Font(e.CellElement.Font.FontFamily,
                            Program.OutlineViewChapterTitleSize, style);
                    }
                }
                else
                {
                    e.CellElement.ResetValue(LightVisualElement.FontProperty, Telerik.WinControls.ValueResetFlags.Local);
                }
            }
            else
            {
                e.CellElement.ResetValue(LightVisualElement.FontProperty, Telerik.WinControls.ValueResetFlags.Local);
                FontStyle style = FontStyle.Regular;
                e.CellElement.Font = new Font(e.CellElement.Font.FontFamily,
                    Program.OutlineViewChapterTitleSize, style);
            }

            // With grid lines on, the local DrawBorder value is cleared so the theme's border
            // shows. With them off, the border is turned off locally on every formatted cell.
            if (Program.OutlineGridLines)
            {
                e.CellElement.ResetValue(LightVisualElement.DrawBorderProperty, Telerik.WinControls.ValueResetFlags.Local);
            }
            else
            {
                e.CellElement.DrawBorder = false;
            }
        }
        /// <summary>
        /// Commits any open cell editor, which makes CellValueChanged write the pending value into
        /// the document. Does nothing when the grid is not editing.
        /// </summary>
        public void EndOutlineEdit()
        {
            if (gvOutline.IsInEditMode)
            {
                gvOutline.EndEdit();
            }
        }
        /// <summary>
        /// Writes an edited cell back into the SBDocument opened from the row's colID. Null and
        /// DBNull values become an empty string, and the cast expects the three handled columns to
        /// hold strings.
        /// </summary>
        private void gvOutline_CellValueChanged(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            // Negative row indices are skipped, so only data rows reach the document.
            if (e.RowIndex >= 0)
            {
                GridViewRowInfo row = e.Row;
                GridViewCellInfo cell = row.Cells[e.ColumnIndex];
                SBDocument d = Program.Project.OpenDocument(Convert.ToInt32(row.Cells["colID"].Value));
                string s = "";
                if ((cell.Value is System.DBNull || cell.Value == null) == false )
                {
                    s = (string)cell.Value;
                }

                if (e.Column.Name == "colStatus") 
                {
                    // Status is stored as an ID looked up from the displayed text. The main form's
                    // status combo is refreshed only when this view is the active one.
                    d.Status = Program.Project.IDForStatusText(s);
                    if (Program.appForm.ActiveDocView == this) Program.appForm.UpdateStatusCombo();
                }

                if (e.Column.Name == "colSynopsis")
                {
                    d.Synopsis = s;
                }

                if (e.Column.Name == "colTitle")
                {
                    d.Title = s;
                }

            }
        }
        /// <summary>
        /// Double-clicking opens the selected row's document and ends any edit. It then sets
        /// mCancelEdit so that the edit the double-click would otherwise start is refused in
        /// CellBeginEdit.
        /// </summary>
        private void gvOutline_DoubleClick(object sender, EventArgs e)
        {
            if (gvOutline.SelectedRows.Count > 0)
            {
                int ID = Convert.ToInt32(gvOutline.SelectedRows[0].Cells["colID"].Value);
                Program.appForm.OpenDocument(ID);
                if (gvOutline.IsInEditMode) gvOutline.EndEdit();
                mCancelEdit = true;
            }
        }
        /// <summary>
        /// Moving to another cell commits the open edit, so the value reaches CellValueChanged
        /// before the focus leaves the row.
        /// </summary>
        private void gvOutline_CurrentCellChanged(object sender, CurrentCellChangedEventArgs e)
        {
            if (gvOutline.IsInEditMode) gvOutline.EndEdit();
        }
        /// <summary>
        /// Refuses one edit attempt whenever mCancelEdit is set and clears the flag, so only that
        /// one attempt is blocked. When the program is unregistered and DaysLeft is below zero, the
        /// flag is forced on, so every edit is refused.
        /// </summary>
        private void gvOutline_CellBeginEdit(object sender, GridViewCellCancelEventArgs e)
        {
            if (Program.IsRegistered() == false && Program.DaysLeft < 0)
            {
                mCancelEdit = true;
            }
            if (mCancelEdit == true)
            {
                e.Cancel = true;
                mCancelEdit = false;
            }
        }
        /// <summary>
        /// A plain click clears the flag, so the next begin-edit on a clicked cell is allowed.
        /// </summary>
        private void gvOutline_CellClick(object sender, GridViewCellEventArgs e)
        {
            mCancelEdit = false;
        }
        /// <summary>
        /// After an edit ends, the flag is set, so an edit the grid would start on its own is
        /// refused until a click or key press clears it again.
        /// </summary>
        private void gvOutline_CellEndEdit(object sender, GridViewCellEventArgs e)
        {
            mCancelEdit = true;
        }
        /// <summary>
        /// Any key press clears the flag, so typing can start an edit.
        /// </summary>
        private void gvOutline_KeyDown(object sender, KeyEventArgs e)
        {
            mCancelEdit = false;
        }
        /// <summary>
        /// The synopsis editor gets its text with each bare "\n" turned into Environment.NewLine,
        /// "\r\n" on Windows, so the text box shows the line breaks.
        /// </summary>
        private void gvOutline_CellEditorInitialized(object sender, GridViewCellEventArgs e)
        {
            if (e.Column.Name == "colSynopsis")
            {
                RadTextBoxEditor editor = gvOutline.ActiveEditor as RadTextBoxEditor;

                if (editor != null)
                {
                    editor.Value = editor.Value.ToString().Replace("\n", Environment.NewLine);
                }
            }
        }
        /// <summary>
        /// The menu item's Tag is either the string "dated" or a DocumentTypes value. "dated" adds
        /// a plain Document titled with today's short date string, and any other Tag adds a
        /// document of that type with an empty title.
        /// </summary>
        private void OnAddDocumentToOutline(object sender, EventArgs e)
        {
            object o = ((RadItem)sender).Tag;
            SBDocument.DocumentTypes t = SBDocument.DocumentTypes.Document;
            string title = "";

            if (o.ToString() == "dated")
            {
                DateTime d = DateTime.Now;
                title = d.Date.ToShortDateString();
            }
            else
            {
                // The Tag must be a boxed DocumentTypes here, or the unboxing cast throws.
                t = (SBDocument.DocumentTypes)((RadItem)sender).Tag;
            }

            SBDocument doc = null;
            // The new document goes under the selected row's document, taken from the row's Tag.
            // With no selection, or a row whose Tag is null, it goes under BaseDocument.
            if (gvOutline.SelectedRows.Count > 0)
            {
                doc = (SBDocument)gvOutline.SelectedRows[0].Tag;
            }
            if (doc == null)
            {
                doc = BaseDocument;
            }

            // The vertical scroll position is saved before the add and restored after it so the
            // grid stays where the user was. It is capped at the current Maximum, so a shorter
            // grid clamps the value: a saved 300 with a new Maximum of 250 gives 250.
            int scrollValue = gvOutline.TableElement.VScrollBar.Value;

            Program.appForm.AddNewDocumentToParent(title, t, doc);

            gvOutline.TableElement.VScrollBar.Value = Math.Min(gvOutline.TableElement.VScrollBar.Maximum, scrollValue);
            
        }
        /// <summary>
        /// Records the index of the selected tab page as the document's LastView.
        /// </summary>
        private void radTabStrip1_TabSelected(object sender, TabEventArgs args)
        {
            if (m_sbDocument != null)
            {
                m_sbDocument.LastView = tabDocViews.Pages.IndexOf(tabDocViews.SelectedPage);
            }

        }
        public void UpdateTabs()
        {
            if (m_sbDocument == null) return;
        }
        /// <summary>
        /// Reacts only to new documents whose parent is this view's document. It reloads the cards
        /// or the outline, whichever page is showing, or on the picture page reassigns the
        /// document's picture.
        /// </summary>
        private void OnDocumentCreated(SBProject sender, SBDocument doc)
        {
            if (m_sbDocument != null && doc.Parent == m_sbDocument.ID)
            {

                if (this.StoryboardPageSelected)
                { 
                    LoadIndexCards();
                    return;
                }
                else if (this.OutlinePageSelected)
                { 
                    LoadOutline();
                    return;
                }
                else if (this.PicturePageSelected)
                {
                    pictureBox1.Image = m_sbDocument.Picture;
                }
            }
        }
        /// <summary>
        /// While true, UpdateViews returns at once. Callers can set it, make many changes, clear it
        /// and then call UpdateViews a single time.
        /// </summary>
        public bool DeferViewUpdate { get; set; }
        /// <summary>
        /// Refreshes only the page that is showing: index cards for the storyboard, the grid for
        /// the outline, or the image for the picture page.
        /// </summary>
        public void UpdateViews()
        {
            if (DeferViewUpdate) return;

            DBChildCount(m_sbDocument);

            if (this.StoryboardPageSelected)
            {
                LoadIndexCards();
                return;
            }
            else if (this.OutlinePageSelected)
            {
                LoadOutline();
                return;
            }
            else if (this.PicturePageSelected)
            {
                pictureBox1.Image = m_sbDocument.Picture;
            }

        }
        /// <summary>
        /// On entering the view, the editor's scroll position is reapplied. If the storyboard page
        /// is showing, the cards are reloaded and the size slider is moved to Program.IndexCardSize
        /// before the card size is applied, so every view shows the shared card size.
        /// </summary>
        private void DocumentView_Enter(object sender, EventArgs e)
        {
            rtDocument.UpdateScrollBarPosition();
            if (this.StoryboardPageSelected)
            {
                LoadIndexCards();
                if (radHScrollBar1.Value != Program.IndexCardSize) radHScrollBar1.Value = Program.IndexCardSize;
                UpdateCardSize(radHScrollBar1.Value);
            }
            else if (this.OutlinePageSelected)
            {
            }
        }

        #region Child Documents
        /// <summary>
        /// Unsubscribes this view from each child's title and synopsis events before emptying the
        /// list, so the cleared documents stop calling into the view. Removing a new delegate
        /// instance works because C# delegate removal matches on target and method.
        /// </summary>
        private void ClearChildren()
        {
            if (m_children == null) return;

            for (int i = 0; i < m_children.Count; i++)
            {
                SBDocument child = m_children.Values[i];
                child.TitleChanged -= new SBDocument.TitleChangedHandler(OnChildDocumentTitleChanged);
                child.SynopsisChanged -= new SBDocument.SynopsisChangedHandler(OnChildDocumentSynopsisChanged);
            }

            m_children.Clear();
    
        }
        /// <summary>
        /// Reloads the child list and returns true when it differs from the previous one. The copy
        /// in swap has to be taken before ClearChildren, which empties the same list object.
        /// </summary>
        private bool LoadChildren()
        {
            SortedList<int, SBDocument> swap = new SortedList<int,SBDocument>();

            if (m_children != null)
            {
                foreach (KeyValuePair<int, SBDocument> kvp in m_children) swap.Add(kvp.Key, kvp.Value);
            }
            else
            {
                m_children = new SortedList<int, SBDocument>();
            }

            ClearChildren();

            if (m_sbDocument !=null)
            {
                // GetChildrenOf subscribes the events again, so each loaded child carries one
                // subscription. With no document, m_children stays the emptied list.
                m_children = GetChildrenOf(m_sbDocument);

            }

            // The lists are compared position by position. SortedList orders them by document ID,
            // so old {3,5} against new {3,5} gives false. New {3,5,8} has a different count and
            // gives true, and {3,6} differs at index 1 and gives true.
            if (swap != null && m_children != null && swap.Count == m_children.Count)
            {
                for (int i = 0; i < swap.Count; i++)
                {
                    if (swap.Values[i] != m_children.Values[i])
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Finds every grid row whose colID, compared as text, matches the changed child. It
        /// updates only that row's title cell and does not reload the grid.
        /// </summary>
        private void OnChildDocumentTitleChanged(SBDocument document)
        {

            foreach (GridViewDataRowInfo row in gvOutline.Rows)
            {
                if (row.Cells["colID"].Value.ToString() == document.ID.ToString())
                {
                    this.UpdateOutlineColumnWithText(row, "colTitle", document.Title);
                }
            }

        }

        /// <summary>
        /// Counts a document's children by reading every row of the query. It shares
        /// cmdLoadChildren with GetChildrenOf, and whichever method runs first creates the command
        /// on the project's connection.
        /// </summary>
        private int DBChildCount(SBDocument doc)
        {

            Program.Project.VerifyConnectionState();

            if (cmdLoadChildren == null)
            {
                string cmd = @"select id from documents where parent = @id order by precedence";
                cmdLoadChildren = Program.Project.Connection.CreateCommand();
                cmdLoadChildren.CommandText = cmd;
                cmdLoadChildren.Parameters.Add(new SQLiteParameter("@id"));
            }

            cmdLoadChildren.Parameters["@id"].Value = doc.ID;

            // An exception from ExecuteReader itself reaches the caller. One thrown while reading
            // is swallowed, and the count read so far is returned.
            SQLiteDataReader reader = cmdLoadChildren.ExecuteReader();
            int count = 0;
            try
            {
                while (reader.Read())
                {
                    count++;
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                if (reader != null) reader.Close();
            }
            return count;
        }

        /// <summary>
        /// Opens each child document from the precedence-ordered query, subscribes this view to its
        /// title and synopsis events and stores it under its ID. Because SortedList sorts by key,
        /// the returned order is by ID, not by precedence.
        /// </summary>
        private SortedList<int, SBDocument> GetChildrenOf(SBDocument doc)
        {

            Program.Project.VerifyConnectionState();

            SortedList<int, SBDocument> list = new SortedList<int, SBDocument>();

            if (cmdLoadChildren == null)
            {
                string cmd = @"select id from documents where parent = @id order by precedence";
                cmdLoadChildren = Program.Project.Connection.CreateCommand();
                cmdLoadChildren.CommandText = cmd;
                cmdLoadChildren.Parameters.Add(new SQLiteParameter("@id"));
            }

            cmdLoadChildren.Parameters["@id"].Value = doc.ID;

            SQLiteDataReader reader = null;
            // Any exception ends the read and returns the children gathered so far. Those children
            // are already subscribed.
            try
            {
                reader = cmdLoadChildren.ExecuteReader();
                while (reader.Read())
                {
                    int childID = reader.GetInt32(0);
                    SBDocument childDoc = Program.Project.OpenDocument(childID);
                    childDoc.SynopsisChanged += new SBDocument.SynopsisChangedHandler(OnChildDocumentSynopsisChanged);
                    childDoc.TitleChanged += new SBDocument.TitleChangedHandler(OnChildDocumentTitleChanged);
                    list.Add(childID, childDoc);
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                if (reader != null) reader.Close();
            }
            return list;
        }
        
        #endregion

        private void boldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.SetFontStyle(FontStyle.Bold);
        }
        private void italicToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.SetFontStyle(FontStyle.Italic);
        }
        private void underlineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.SetFontStyle(FontStyle.Underline);
        }
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.Copy();
        }
        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.Cut();
        }
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.FixedPaste();
        }
        /// <summary>
        /// Shapes the editor's context menu just before it opens. Colour items appear only in full
        /// screen, and the add and add-to items only when more than one character is selected.
        /// </summary>
        private void radContextMenu1_DropDownOpening(object sender, CancelEventArgs e)
        {
            if (Program.appForm.IsInFullScreen)
            {
                this.miColors.Visibility = ElementVisibility.Visible;
            }
            else
            {
                this.miColors.Visibility = ElementVisibility.Collapsed;
            }
 
            if (rtDocument.SelectionLength > 1)
            {
                synonymsMenuItem.Visibility = ElementVisibility.Visible;
                addCharacterToolStripMenuItem.Visibility = ElementVisibility.Visible;
                addItemToolStripMenuItem.Visibility = ElementVisibility.Visible;
                addLocationToolStripMenuItem.Visibility = ElementVisibility.Visible;
                addToCharacterToolStripMenuItem.Visibility = ElementVisibility.Visible;
                addToItemToolStripMenuItem.Visibility = ElementVisibility.Visible;
                addToLocationToolStripMenuItem.Visibility = ElementVisibility.Visible;
                addTagToolStripMenuItem.Visibility = ElementVisibility.Visible;
                this.separatorAddItem.Visibility = ElementVisibility.Visible;
                this.separatorAddToItem.Visibility = ElementVisibility.Visible;

                // BuildAddToMenu fills each add-to submenu with its documents of one type. The
                // separator is hidden when all three submenus end up collapsed.
                BuildAddToMenu(this.addToCharacterToolStripMenuItem, SBDocument.DocumentTypes.Character, new EventHandler(this.addToDocumentToolStripMenuItem_Click));
                BuildAddToMenu(this.addToLocationToolStripMenuItem, SBDocument.DocumentTypes.Location, new EventHandler(this.addToDocumentToolStripMenuItem_Click));
                BuildAddToMenu(this.addToItemToolStripMenuItem, SBDocument.DocumentTypes.Item, new EventHandler(this.addToDocumentToolStripMenuItem_Click));

                if (this.addToCharacterToolStripMenuItem.Visibility == ElementVisibility.Collapsed
                    && this.addToLocationToolStripMenuItem.Visibility == ElementVisibility.Collapsed
                    && this.addToItemToolStripMenuItem.Visibility == ElementVisibility.Collapsed)
                {
                    this.separatorAddToItem.Visibility = ElementVisibility.Collapsed;
                }
            }
            else
            {
                addCharacterToolStripMenuItem.Visibility = ElementVisibility.Collapsed;
                addItemToolStripMenuItem.Visibility = ElementVisibility.Collapsed;
                addLocationToolStripMenuItem.Visibility = ElementVisibility.Collapsed;
                addToCharacterToolStripMenuItem.Visibility = ElementVisibility.Collapsed;
                addToItemToolStripMenuItem.Visibility = ElementVisibility.Collapsed;
                addToLocationToolStripMenuItem.Visibility = ElementVisibility.Collapsed;
                addTagToolStripMenuItem.Visibility = ElementVisibility.Collapsed;
                this.separatorAddItem.Visibility = ElementVisibility.Collapsed;
                this.separatorAddToItem.Visibility = ElementVisibility.Collapsed;
            }

            // Synonyms are offered only for a non-empty word under the cursor with the thesaurus
            // loaded. The item's label changes to the unavailable text only when the thesaurus
            // failed to load.
            string word = rtDocument.GetWordUnderCursor();
            if (word != null && word.Length > 0 && Program.ThesaurusLoaded == true)
            {
                synonymsMenuItem.Enabled = true;
                BuildSynonmymsList(word);
            }
            else
            {
                if (Program.ThesaurusLoaded==false) synonymsMenuItem.Text = "Thesaurus Unavailable";
                synonymsMenuItem.Enabled = false;
            }

            // A locked document disables every item that changes the text, while copy stays
            // available. Synonyms keep their earlier state only if the document is unlocked.
            italicToolStripMenuItem.Enabled = !(m_sbDocument.Locked);
            boldToolStripMenuItem.Enabled = !(m_sbDocument.Locked);
            underlineToolStripMenuItem.Enabled = !(m_sbDocument.Locked);
            strikethroughToolStripMenuItem.Enabled = !(m_sbDocument.Locked);

            cutToolStripMenuItem.Enabled = !(m_sbDocument.Locked);
            pasteToolStripMenuItem.Enabled = !(m_sbDocument.Locked);

            formatToolStripMenuItem.Enabled = !(m_sbDocument.Locked);
            insertMenuItem.Enabled = !(m_sbDocument.Locked);
            miSplit.Enabled = !(m_sbDocument.Locked);
            spellCheckMenuItem.Enabled = !(m_sbDocument.Locked);
            synonymsMenuItem.Enabled = synonymsMenuItem.Enabled && !(m_sbDocument.Locked);

            // Indenting needs the document's PreserveFormat setting. The tooltip explains why it
            // is off, and each indent subitem follows the parent's Enabled state.
            if (m_sbDocument.PreserveFormat == false)
            {
                
                this.indentToolStripMenuItem.Enabled = false;
                this.indentToolStripMenuItem.ToolTipText = "Paragraph indenting is disabled because Preserve Format is not selected in the documents properites.";
            }
            else
            {
                this.indentToolStripMenuItem.Enabled = true;
                this.indentToolStripMenuItem.ToolTipText = "";
            }

            foreach (RadMenuItem item in this.indentToolStripMenuItem.Items)
            {
                item.Enabled = this.indentToolStripMenuItem.Enabled;
            }

            // Moves the drop-down left by half its width, so it is centred across the point where
            // it would have opened.
            this.radContextMenu1.DropDown.Left -= this.radContextMenu1.DropDown.Width / 2;
        }
        /// <summary>
        /// Rebuilds the synonyms submenu on each opening. The looked-up word comes first as a plain
        /// item, then a separator, then one submenu per meaning holding its synonyms. A null lookup
        /// adds a single disabled "None Found" item.
        /// </summary>
        private void BuildSynonmymsList(string word)
        {
            synonymsMenuItem.Items.Clear();
            synonymsMenuItem.Items.Add(new RadMenuItem(word));
            synonymsMenuItem.Items.Add(new RadMenuSeparatorItem());

            ThesResult result = Program.GetSynonyms(word);

            if (result == null)
            {
                RadMenuItem rmiNone = new RadMenuItem("None Found");
                synonymsMenuItem.Items.Add(rmiNone);
                rmiNone.Enabled = false;
                return;
            }

            List<ThesMeaning> meanings = result.Meanings;

            foreach (ThesMeaning meaning in meanings)
            {
                RadMenuItem rmiMeaningRoot = new RadMenuItem(meaning.Description);

                foreach (string synonym in meaning.Synonyms)
                {
                    RadMenuItem rmis = new RadMenuItem(synonym);
                    rmis.Tag = synonym;

                    // A synonym with a parenthesised note keeps only the text before the space
                    // ahead of "(" as the replacement. For "quick (similar term)", IndexOf('(') is
                    // 6, so the Tag becomes Substring(0, 5), "quick".
                    if (synonym.Contains("("))
                    {
                        rmis.Tag = synonym.Substring(0, synonym.IndexOf('(') - 1);
                    }

                    rmis.Click += new EventHandler(rmis_Click);
                    rmiMeaningRoot.Items.Add(rmis);
                }
                synonymsMenuItem.Items.Add(rmiMeaningRoot);

            }

        }
        /// <summary>
        /// Selects the word under the cursor first, so the replacement lands on that word and not
        /// on an earlier selection, then inserts the Tag text.
        /// </summary>
        private void rmis_Click(object sender, EventArgs e)
        {
            rtDocument.SelectSpellingWord();

            RadMenuItem rmi = (RadMenuItem)sender;

            string word = rmi.Tag.ToString();

            rtDocument.ReplaceSpellingWord(word);
        }
        /// <summary>
        /// The selection is trimmed of surrounding whitespace before the main form adds it as a
        /// tag. The three handlers below pass it on the same way.
        /// </summary>
        private void addTagToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.appForm.AddTag(rtDocument.SelectedText.Trim());
        }
        private void addCharacterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.appForm.AddCharacter(rtDocument.SelectedText.Trim());
        }
        private void addLocationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.appForm.AddLocation(rtDocument.SelectedText.Trim());
        }
        private void addItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.appForm.AddItem(rtDocument.SelectedText.Trim());
        }
        /// <summary>
        /// Each toggle switches one style on the selection and returns focus to the editor, so
        /// typing goes on in the document after a toolbar click.
        /// </summary>
        public void ToggleStrikethrough()
        {
            rtDocument.SetFontStyle(FontStyle.Strikeout);
            rtDocument.Focus();
        }
        public void ToggleBold()
        {
            rtDocument.SetFontStyle(FontStyle.Bold);
            rtDocument.Focus();
        }
        public void ToggleItalics()
        {
            rtDocument.SetFontStyle(FontStyle.Italic);
            rtDocument.Focus();
        }
        public void ToggleUnderline()
        {
            rtDocument.SetFontStyle(FontStyle.Underline);
            rtDocument.Focus();
        }
        /// <summary>
        /// The clicked item's Tag must be a boxed int document ID. The selected text is added to
        /// that document's notes.
        /// </summary>
        private void addToDocumentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int id = (int)((RadMenuItem)sender).Tag;
            SBDocument doc = Program.Project.OpenDocument(id);

            if (doc != null)
            {
                using (RichTextBoxEx rtb = new RichTextBoxEx())
                {
                    try
                    {
                        // Notes that are not valid RTF are loaded as plain text instead, so an
                        // append still works on notes saved as plain text.
                        rtb.SetRTF(doc.Notes);
                    }
                    catch (Exception)
                    {
                        rtb.Text = doc.Notes;
                    }
                    // The selected text is appended after a "---" line and saved back as RTF,
                    // keeping the notes' own formatting.
                    rtb.AppendText("\r\n---\r\n" + rtDocument.SelectedText.Trim());
                    doc.Notes = rtb.Rtf;
                }
            }

        }
        private void rtDocument_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Only "%20" sequences become spaces before the link goes to the browser. Other
            // percent escapes stay as they are.
            string s = e.LinkText.Replace("%20", " ");
            Program.appForm.ShowBrowser(s, true);
        }
        private void searchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A base document with a StoryID above zero limits the search to its story. Otherwise
            // the selected text is searched everywhere.
            if (this.BaseDocument.StoryID > 0)
            {
                Program.appForm.Search(rtDocument.SelectedText, mainForm.SearchType.CurrentStory, false);
            }
            else
            {
                Program.appForm.Search(rtDocument.SelectedText, mainForm.SearchType.Everything, false);
            }
        }
        public bool getSelectionBulleted()
        {
            return rtDocument.SelectionBullet;
        }
        /// <summary>
        /// When bullets are switched off, the first-line indent comes back. With FirstLineIndent
        /// 20, the first line starts 20 in and the hanging indent of -20 puts the following lines
        /// back at 0, because WinForms measures the hanging indent from the first line.
        /// </summary>
        public void toggleBullet()
        {
            rtDocument.SelectionBullet = !(rtDocument.SelectionBullet);
            if (!(rtDocument.SelectionBullet))
            {
                rtDocument.SelectionIndent = Program.FirstLineIndent;
                rtDocument.SelectionHangingIndent = -(Program.FirstLineIndent);
            }

        }
        private void indentToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Zero for both puts every line of the paragraph at the left margin.
        /// </summary>
        private void miNoIndent_Click(object sender, EventArgs e)
        {
            rtDocument.SelectionIndent = 0;
            rtDocument.SelectionHangingIndent = 0;
        }
        /// <summary>
        /// The first line moves 10 right while the hanging indent moves 10 left, so the following
        /// lines stay put. From 20 and -20, this gives 30 and -30, with the wrapped lines still at
        /// 0.
        /// </summary>
        private void increaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.SelectionIndent += 10;
            rtDocument.SelectionHangingIndent -= 10;
        }
        /// <summary>
        /// The mirror of increase: the first line moves 10 left and the following lines keep their
        /// position.
        /// </summary>
        private void decreaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.SelectionIndent -= 10;
            rtDocument.SelectionHangingIndent += 10;
        }
        /// <summary>
        /// Restores the default paragraph shape, the first line at FirstLineIndent and the
        /// following lines at the margin.
        /// </summary>
        private void resetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.SelectionIndent = Program.FirstLineIndent;
            rtDocument.SelectionHangingIndent = -(Program.FirstLineIndent);
        }
        private void leftToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.SelectionAlignment = HorizontalAlignment.Left;
        }
        private void centerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.SelectionAlignment = HorizontalAlignment.Center;
        }
        private void rightToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.SelectionAlignment = HorizontalAlignment.Right;
        }
        /// <summary>
        /// The dialog starts with the current first-line indent. On OK, the same value is applied
        /// with a matching negative hanging indent, so only the first line is indented.
        /// </summary>
        private void changeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ParagraphIndentForm paragraphIndentForm = new ParagraphIndentForm();

            paragraphIndentForm.Indent = rtDocument.SelectionIndent;
            if (paragraphIndentForm.ShowDialog(this) == DialogResult.OK)
            {
                rtDocument.SelectionIndent = paragraphIndentForm.Indent;
                rtDocument.SelectionHangingIndent = -(paragraphIndentForm.Indent);
            }
        }

    }
}
