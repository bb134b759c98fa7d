/*
 * Handles the editing side of a document view: paragraph and line-spacing menus, keyboard
 * shortcuts, find and replace, font menus, a step-by-step spell check, splitting a document in
 * two, the storyboard context menu, switching between view tabs and importing a picture, all
 * acting on the rich text box rtDocument. Find and replace share m_searchTerm, which StartSearch
 * sets and SearchNext, SearchPrevious and Replace All reuse, so a search must be started before
 * stepping through it. The spell check keeps its range, its current word and an ignore list in
 * fields set by StartSpellCheck; each panel button acts only while mSpellChecking is true and then
 * calls FindNextMisspelledWord to continue. The font menu fills its combos under the
 * mfontSelectionMenuItemDrowDownOpening flag, so the combos' TextChanged handlers do not apply
 * fonts while the lists are being filled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Ionic.Zip;

namespace storybox
{
    public partial class DocumentView : UserControl
    {
        private void bulletedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.SelectionBullet = true;
        }

        private void numbersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Sets only the bullet style; whether the paragraph is bulleted at all is controlled
            // by SelectionBullet in the handlers around it.
            rtDocument.BulletType = global::storybox.RichTextBoxEx.AdvRichTextBulletType.Number;
        }

        private void bulletsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.BulletType = global::storybox.RichTextBoxEx.AdvRichTextBulletType.Normal;
        }

        private void noneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Turning bullets off also restores the plain paragraph layout. With the usual
            // RichTextBox meaning of these properties, the first line starts FirstLineIndent in
            // and the hanging indent of minus that amount brings wrapped lines back to the left
            // edge; for example, 20 gives a 20-pixel first-line indent and wrapped lines at 0.
            rtDocument.SelectionBullet = false;
            rtDocument.SelectionIndent = Program.FirstLineIndent;
            rtDocument.SelectionHangingIndent = -Program.FirstLineIndent;
        }


        private void singleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            rtDocument.LineSpacing(RichTextBoxEx.LineSpacingRule.SingleSpace, 0);
        }

        private void doubleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Despite the handler's name, this applies one-and-a-half line spacing; double spacing
            // is set by the handler below it.
            rtDocument.LineSpacing(RichTextBoxEx.LineSpacingRule.OneAndAHalfSpace, 0);
        }

        private void doubleToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            rtDocument.LineSpacing(RichTextBoxEx.LineSpacingRule.DoubleSpace, 0);
        }

        private void rtDocument_KeyDown(object sender, KeyEventArgs e)
        {
            // Any key pressed with Ctrl lands in this branch, so Ctrl+F3 and Ctrl+Escape reach
            // neither the search nor the full-screen cases below.
            if (e.Control)
            {
                if (e.KeyCode == Keys.V)
                {
                    // Only a clipboard image is examined here; the event is not marked handled, so
                    // the control's own paste still runs afterwards and reads whatever is then on
                    // the clipboard.
                    if (Clipboard.ContainsImage())
                    {
                        Image image = Clipboard.GetImage();           
                        
                        // image size is too much for the KB size for a scene
                        if ((image.Width * image.Height * 3) > (1024*1024*3))
                        {
                            // A scale is computed only for a side longer than 1024, and the
                            // smaller of the two is used so the aspect ratio is kept. For example,
                            // 2000x1500 gives 0.512 and 0.683, so the image becomes 1024x768;
                            // 2000x600 is over the pixel limit and becomes 1024x307 (the cast
                            // truncates).
                            float scale1 = 1.0f;
                            float scale2 = 1.0f;

                            if (image.Width > 1024)
                            {
                                scale1 = 1024.0f / image.Width;

                            }

                            if (image.Height > 1024)
                            {
                                scale2 = 1024.0f / image.Height;
                            }

                            float scale = Math.Min(scale1, scale2);
                            int newWidth = (int)(image.Width * scale);
                            int newHeight = (int)(image.Height * scale);

                            Bitmap result = new Bitmap(newWidth, newHeight);
                            Graphics g = Graphics.FromImage(result);
                            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            g.DrawImage(image, 0, 0, newWidth, newHeight);

                            g.Dispose();
                            // Putting the shrunk bitmap back on the clipboard lets the paste that
                            // follows insert the smaller image in place of the original.
                            Clipboard.SetImage(result);
                        }                        
                        image.Dispose();
                    }

                }
                else if (e.KeyCode == Keys.R && e.Shift)
                {
                    // Wraps the selection in the [ri] and [/ri] markers. With nothing selected the
                    // empty pair is inserted at the caret, and marking the key handled stops the R
                    // from also being typed.
                    rtDocument.SelectedText = "[ri]" + rtDocument.SelectedText + "[/ri]";

                    // stop the event
                    e.Handled = true;
                    return;
                }                
            }
            else if (e.Shift)
            {
                if (e.KeyCode == Keys.F3)
                {
                    SearchPrevious();
                }
            }
            else 
            {
                switch (e.KeyCode)
                {
                    case Keys.F3:
                        SearchNext();
                        break;
                    case Keys.Escape:

                        // check if we're in fullscreen mode
                        if (Program.appForm.IsInFullScreen)
                        {
                            // Only reached while in full screen, so Escape does nothing here in
                            // windowed mode. Suppressing the key press keeps Escape from reaching
                            // the text box as well.
                            Program.appForm.ShowFullScreen();

                            // no more keyboard handling
                            e.SuppressKeyPress = true;
                        }
                        break;
                }
            }

        }    

        /// <summary>
        /// Shows or hides all three replace items together according to Program.ShowReplace, so
        /// they always match one another.
        /// </summary>
        public void  UpdateReplaceMenuItems()
        {
            if (Program.ShowReplace)
            {
                mnuReplace.Visibility = Telerik.WinControls.ElementVisibility.Visible;
                mnuReplaceAll.Visibility = Telerik.WinControls.ElementVisibility.Visible;
                mnuReplaceNext.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            }
            else
            {
                mnuReplace.Visibility = Telerik.WinControls.ElementVisibility.Hidden;
                mnuReplaceAll.Visibility = Telerik.WinControls.ElementVisibility.Hidden;
                mnuReplaceNext.Visibility = Telerik.WinControls.ElementVisibility.Hidden;
            }
        }

        /// <summary>
        /// The replace items are refreshed every time the bar is shown or hidden, which picks up
        /// any change to Program.ShowReplace since the last time.
        /// </summary>
        public void ShowFindBar(bool val)
        {
            UpdateReplaceMenuItems();
            
            menuSearch.Visible = val;
        }

        private void mnuHideSearchBar_Click(object sender, EventArgs e)
        {
            ShowFindBar(false);
        }

        /// <summary>
        /// Stores the term for later Next, Previous and Replace All calls, then searches the whole
        /// text from position 0. RichTextBox.Find selects a match and returns its index, or -1 when
        /// there is none; the find bar is shown on a hit and hidden on a miss. The returned index
        /// lets Replace All know whether to start replacing.
        /// </summary>
        public int StartSearch(string term)
        {
            m_searchTerm = term;

            // get the different options
            int searchOptions = (int)Program.appForm.SearchOptions;

            int searchPredecessor = rtDocument.Find(
                m_searchTerm,
                0,
                rtDocument.TextLength,
                (RichTextBoxFinds)searchOptions);

            ShowFindBar(searchPredecessor >=0);
            

            return searchPredecessor; 
        }

        public int SearchNext()
        {
            int searchOptions = (int)Program.appForm.SearchOptions;

            // Searches from the end of the current selection to the end of the text, so repeated
            // calls step past the match already selected. It does not wrap around and returns -1
            // once no later match exists.
            return rtDocument.Find(m_searchTerm,
                rtDocument.SelectionStart + rtDocument.SelectionLength,
                (RichTextBoxFinds)searchOptions);

        }

        public void SearchPrevious()
        {
            // The Reverse flag is added to the user's options, and the range 0 to SelectionStart
            // limits the search to text before the current match, so the nearest earlier match is
            // selected.
            int searchOptions = (int)Program.appForm.SearchOptions | (int)RichTextBoxFinds.Reverse;


            rtDocument.Find(m_searchTerm,
                0,
                rtDocument.SelectionStart,
                (RichTextBoxFinds)searchOptions);
        }

        private void mnuSearchNext_Click(object sender, EventArgs e)
        {
            SearchNext();
            rtDocument.Focus();
        }

        private void mnuSearchPrevious_Click(object sender, EventArgs e)
        {
            SearchPrevious();
            rtDocument.Focus();
        }

        private void radMenuItem2_Click(object sender, EventArgs e)
        {

        }

        private void mnuReplace_Click(object sender, EventArgs e)
        {
            // Replaces whatever is currently selected, whether or not it is a search match, and
            // leaves the caret after the new text.
            string val = Program.appForm.GetReplaceText();
            rtDocument.SelectedText = val;
            rtDocument.Focus();

        }

        private void mnuReplaceNext_Click(object sender, EventArgs e)
        {
            string val = Program.appForm.GetReplaceText();

            // Replaces first and then searches on from the caret, which sits after the inserted
            // text, so the replacement itself is not searched again.
            rtDocument.SelectedText = val;

            SearchNext();
            rtDocument.Focus();
        }

        /// <summary>
        /// Starts again from the top of the document, then alternates replace and search until
        /// SearchNext returns -1. Each search begins after the text just inserted, so a replacement
        /// that contains the term is not matched again. For example, "cat cat" with "cat" → "dog":
        /// a match at 0, then one at 4, then -1. If there are no matches, StartSearch also hides
        /// the find bar.
        /// </summary>
        private void mnuReplaceAll_Click(object sender, EventArgs e)
        {
            int index = StartSearch(m_searchTerm);

            string val = Program.appForm.GetReplaceText();
            while (index >= 0)
            {
                rtDocument.SelectedText = val;
                index = SearchNext();
            }

            rtDocument.Focus();
        }

        private void strikethroughToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToggleStrikethrough();
        }

        private void fontSelectionMenuItem_DropDownOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The flag stays set until the end of this method and makes both combo TextChanged
            // handlers return early, so selecting items here does not change the document's font.
            mfontSelectionMenuItemDrowDownOpening = true;
            miFontSizeCbo.Enabled = false;
            bool buildList = false;


            // need to size the combot fontsizeitem
            int [] fontsizes = {6,7,8,9,10,11,12,14,16,18,20,22,24,28, 
                             32, 36, 40, 44, 48, 52, 56, 58, 62, 72};
            // build the menuitems for the fomt size combo and select the correct font size


            if (miFontSizeCbo.ComboBoxElement.Items.Count != fontsizes.Length)
            {
                // The size combo starts empty, so on the first opening its count differs from the
                // 24 sizes and both the size list and the font-name list are built; later openings
                // only reselect items in the lists already there.
                buildList = true;                
            }

            // check single font size
            RadListDataItem selIt = null;

            if (buildList)
            {
                // build the list
                foreach (int size in fontsizes)
                {
                    RadListDataItem it = new RadListDataItem();

                    it.Text = size.ToString();
                    miFontSizeCbo.ComboBoxElement.Items.Add(it);

                    // While building, an item is matched only when the float size equals the whole
                    // number exactly, so 10.5 matches no item and ends up as custom text below.
                    if (rtDocument.SelectionFont != null && rtDocument.SelectionFont.Size == size)
                        selIt = it;
                }
            }
            else
            {
                // list already built - just clear the checks and then match up whats selected
                foreach (RadListDataItem it in miFontSizeCbo.ComboBoxElement.Items)
                {
                    // On later openings both sides are converted with Convert.ToInt32, which
                    // rounds to the nearest integer and, at exactly .5, to the even one: 11.5
                    // picks "12" while 10.5 picks "10". A mixed selection has a null
                    // SelectionFont, and then nothing is selected.
                    if (rtDocument.SelectionFont != null &&
                        Convert.ToInt32(it.Text) == Convert.ToInt32(rtDocument.SelectionFont.Size))
                    {
                        selIt = it;
                        break;
                    }
                }
            }


            // When no listed size matches, the combo shows the real size as text, for example
            // "13", without adding it to the list.
            if (selIt != null)
            {
                // select that item
                miFontSizeCbo.ComboBoxElement.SelectedItem = selIt;
            }
            else if (rtDocument.SelectionFont != null)
            {
                // set a custom string
                miFontSizeCbo.ComboBoxElement.Text = rtDocument.SelectionFont.Size.ToString();
            }

            miFontSizeCbo.Enabled = true;

            // add the font names
            if (buildList)
            {            
                // Each family is stored in the item's Tag; the font-name handler needs that Tag
                // and returns early for items without one. A family that throws while it is being
                // read is skipped by the empty catch.
                foreach (FontFamily family in System.Drawing.FontFamily.Families)
                {
                    try
                    {     
                        RadListDataItem it = new RadListDataItem();
                        
                        it.Text = family.Name;
                        it.Tag = family;
                        miFontSelectCombo.ComboBoxElement.Items.Add(it);

                        // need to check as we go along since incremental find will screw up at the end of the list
                        if (rtDocument.SelectionFont != null && rtDocument.SelectionFont.FontFamily.Name == family.Name)
                        {
                            miFontSelectCombo.ComboBoxElement.SelectedItem = it;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else
            {
                // select the correct one
                if (rtDocument.SelectionFont != null)
                {
                    foreach (RadListDataItem item in this.miFontSelectCombo.ComboBoxElement.Items)
                    {
                        // Compares the item's family name with the font's Name; the combo text is
                        // then set to the family name below, whatever the loop picked.
                        if (item.Text == rtDocument.SelectionFont.Name)
                        {
                            miFontSelectCombo.ComboBoxElement.SelectedItem = item;
                        }
                    }
                }
            }

            if (rtDocument.SelectionFont != null)
            {
                miFontSelectCombo.Text = rtDocument.SelectionFont.FontFamily.Name;
            }

            mfontSelectionMenuItemDrowDownOpening = false;
        }

        private void radMenuComboItem1_ComboBoxElement_TextChanged(object sender, EventArgs e)
        {
            // Acts only for a real list item that carries a FontFamily, and never while the
            // drop-down is filling the lists. The menu popup is closed before the font is applied;
            // the font is applied by the item's text, and any exception leaves the selection as it
            // was.
            if (miFontSelectCombo.ComboBoxElement.SelectedItem == null)
                return;

            if (miFontSelectCombo.ComboBoxElement.SelectedItem.Tag == null)
                return;

            if (mfontSelectionMenuItemDrowDownOpening)
                return;

            try
            {
                // get the current font
                Font oldFont = rtDocument.SelectionFont;
                // get the new fontname
                FontFamily newFont = (FontFamily)miFontSelectCombo.ComboBoxElement.SelectedItem.Tag;

                radContextMenu1.DropDown.ClosePopup(Telerik.WinControls.UI.RadPopupCloseReason.Mouse);
                rtDocument.SetSelectionFont(miFontSelectCombo.ComboBoxElement.SelectedItem.Text);                
                
            }
            catch 
            {
            }

        }

        private void radMenuComboItem1_ComboBoxElement_TextChanged_1(object sender, EventArgs e)
        {
            // The size comes from the selected item's text. With no selected item or text that is
            // not a number, the exception is caught and the selection keeps its size.
            if (mfontSelectionMenuItemDrowDownOpening)
                return;

            Font oldFont = rtDocument.SelectionFont;

            // get the font filter
            try
            {
                float fSize = (float)Convert.ToDouble(miFontSizeCbo.ComboBoxElement.SelectedItem.Text);
                radContextMenu1.DropDown.ClosePopup(Telerik.WinControls.UI.RadPopupCloseReason.Mouse);
                rtDocument.SetSelectionFontSize(fSize);

            }
            catch (Exception )
            {

            }

        }

        private void miApplyDefaultFont_Click(object sender, EventArgs e)
        {
            rtDocument.SetSelectionFont(Program.DocumentFont);
        }

        private void btnSpellCheckDone_Click(object sender, EventArgs e)
        {
           pnlSpellCheck.Visible = false;            
           mSpellChecking = false;
        }

        private void spellCheckMenuItem_Click(object sender, EventArgs e)
        {
            StartSpellCheck();
        }

        private void StartSpellCheck()
        {
            // The ignore list is created only once, so words ignored with "Ignore All" stay
            // ignored in later spell checks in this view.
            if (mIgnoreList == null)
                mIgnoreList = new List<string>();
            mSpellCheckSelectionStart = rtDocument.SelectionStart;
            mSpellCheckSelectionLen = rtDocument.SelectionLength;

            // spellcheck either the whole document or just from the selection onwards
            if (mSpellCheckSelectionLen == 0)
            {
                mSpellCheckSelectionStart = 0;
                mSpellCheckEnd = rtDocument.TextLength;
            }
            else
            {
                mSpellCheckEnd  = mSpellCheckSelectionStart + mSpellCheckSelectionLen;
            }

            mSpellChecking = true;            
    
            // Places the word iterator at the range start before the first word is fetched;
            // FindNextMisspelledWord then moves it forward one word at a time.
            rtDocument.ResetSpellingWordSearch(mSpellCheckSelectionStart);
            FindNextMisspelledWord();
        }

        /// <summary>
        /// The predicate for List.Exists in FindNextMisspelledWord. It compares against
        /// mCurrentWordCheck with exact, case-sensitive string equality, so that field must be set
        /// before Exists is called.
        /// </summary>
        bool StringEquals(string s)
        {
            return mCurrentWordCheck == s;
        }

        private void OnSmartQuotesChanged(bool newValue)
        {
            rtDocument.SmartQuotes(newValue);
        }

        private void FindNextMisspelledWord()
        {
            string word = "";
            // An empty string from GetNextSpellingWord means no more words. A word whose start is
            // at or past mSpellCheckEnd also ends the loop, while a word that starts before the
            // end is still checked even if it runs past it.
            while ((word = rtDocument.GetNextSpellingWord()) != "")
            {
                if (rtDocument.SpellingWordStart >= mSpellCheckEnd)
                    break;
                // process the current word               
                mCurrentWordCheck = word;

                // A word is reported only when the spelling check rejects it and it is not in this
                // session's ignore list. The method then returns with mSpellChecking still true,
                // leaving the panel's buttons to decide what happens to the word.
                if (!Program.CheckSpelling(word) && !mIgnoreList.Exists(StringEquals))
                {
                    // show the error
                    pnlSpellCheck.Visible = true;
                    // highlight the word

                    List<string> suggestions = Program.SpellingSuggestions(word);
                    rtDocument.SelectSpellingWord();                
                    lstSuggestions.Items.Clear();

                    // DoEvents processes pending window messages, so the newly shown panel and the
                    // highlighted word are painted before and after the suggestion list is filled.
                    Application.DoEvents();
                    // fill the list
                    foreach (string suggestion in suggestions)
                    {
                        RadListDataItem it = new RadListDataItem(suggestion);
                        lstSuggestions.Items.Add(it);                    
                    }

                    Application.DoEvents();

                    // The first suggestion is preselected so Change can be used at once. With no
                    // suggestions, Change is disabled and only the ignore and add buttons can move
                    // on.
                    if (lstSuggestions.Items.Count > 0)
                    {
                        btnChangeSpellingWord.Enabled = true;
                        lstSuggestions.SelectedItem = lstSuggestions.Items[0];                                            
                    }
                    else
                        btnChangeSpellingWord.Enabled = false;
                    lstSuggestions.ScrollToItem(lstSuggestions.SelectedItem);
                    rtDocument.Focus();

                    return;                  
                }
                               
            }

            // The panel becomes visible only when at least one word was reported, so its state at
            // this point tells apart a run with no errors from one that found and handled some.
            if (pnlSpellCheck.Visible == false)
                Program.appForm.ShowMessageBox("No errors found.", "Spell Check", MessageBoxButtons.OK);
            else
                Program.appForm.ShowMessageBox("Spellcheck complete.", "Spell Check", MessageBoxButtons.OK);


            mSpellChecking = false;
            pnlSpellCheck.Visible = false;
        }

        private void btnChangeSpellingWord_Click(object sender, EventArgs e)
        {
            // replace the currently selected word with the highlighted one
            if (mSpellChecking && lstSuggestions.Items.Count > 0)
            {
                // With smart quotes on, the suggestion's apostrophe is converted so the
                // replacement matches the typed text.
                string replaceWord = lstSuggestions.SelectedItem.Text;

                // do the right thing with a smart apostrophe
                if (rtDocument.IsSmartQuotesOn)
                {

                    replaceWord = Program.ConvertWordToSmartApostrophe(replaceWord);

                }
    
                // The end of the range moves with the text, so a longer or shorter word leaves
                // the same words to check.
                int oldLength = rtDocument.TextLength;
                rtDocument.ReplaceSpellingWord(replaceWord);
                // For example, replacing "alot" with "a lot" adds one character, so an end of 200
                // becomes 201.
                mSpellCheckEnd += rtDocument.TextLength - oldLength;

                // get the next Word
                FindNextMisspelledWord();
            }

        }

        private void btnIgnoreWord_Click(object sender, EventArgs e)
        {
            // just move to next one
            if (mSpellChecking)
                FindNextMisspelledWord();

        }

        private void btnIgnoreAllInstancesOfWord_Click(object sender, EventArgs e)
        {
            // add to ignore list
            if (mSpellChecking)
            {
                // Adds the word that is currently reported, so every later occurrence with the
                // same case is skipped for the rest of this view's lifetime.
                mIgnoreList.Add(mCurrentWordCheck);
                FindNextMisspelledWord();
            }
        }

        private void btnAddProject_Click(object sender, EventArgs e)
        {
            // add the word to the project dictionary
            if (mSpellChecking)
            {
                // The word goes to the project dictionary through Program and the check goes on
                // from the next word.
                Program.AddWordToProjectDictionary(mCurrentWordCheck);
                FindNextMisspelledWord();
            }
        }

        private void btnAddGlobal_Click(object sender, EventArgs e)
        {
            // add the word to the global dictionary
            if (mSpellChecking)
            {
                Program.AddWordToGlobalDictionary(mCurrentWordCheck);
                FindNextMisspelledWord();
            }
        }

        private void pnlSpellCheck_VisibleChanged(object sender, EventArgs e)
        {
            // Styles the panel only when it appears. Office2007Black applies the registered
            // "StoryBoxBlack" style to the panel's root element, three other themes are applied to
            // the whole panel tree, and any other theme name leaves the panel as it is.
            if (pnlSpellCheck.Visible)
            {
                StyleBuilder sb = null;

                switch (Program.appForm.ThemeName)
                {
                    case "Office2007Black":
                        sb = ThemeResolutionService.GetRegisteredControlStyleBuilder(
                            typeof(RadPanel).FullName,
                               typeof(RootRadElement).FullName, "StoryBoxBlack");

                        if (sb != null)
                        {
                            sb.BuildStyle(pnlSpellCheck.RootElement);

                        }
                        
                        break;
                    case "Office2007Silver":
                    case "Desert":
                    case "OfficeBlue":
                        ThemeResolutionService.ApplyThemeToControlTree(pnlSpellCheck, Program.appForm.ThemeName);                        
                        break;

                }
                
            }
        }


        private void miSplit_DropDownOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // only enabled the as title menu if a selection has been made
            miSplitSelectionAsTitle.Enabled = (rtDocument.SelectionLength > 0);
        }

        private void miSplitAtSelection_Click(object sender, EventArgs e)
        {
            // decide whether to split using the name from the text or using the selected text as title attribute
            Split("");

        }

        private void miSplitSelectionAsTitle_Click(object sender, EventArgs e)
        {
            // decide whether to split using the name from the text or using the selected text as title attribute
            string title = rtDocument.SelectedText;

            // The title text is removed before splitting, which leaves the caret where the
            // selection began, so only the text after the title goes into the new document.
            rtDocument.SelectedText = "";

            Split(title);

        }

        private void Split(string title)
        {
            // capture the current position before we split
            int scrollpos = rtDocument.CustomScrollBar.Value;
            int currpos = rtDocument.SelectionStart;

            // get the remainder of the text after the cursor            
            rtDocument.Select(rtDocument.SelectionStart, rtDocument.TextLength - rtDocument.SelectionStart);

            string value = rtDocument.SelectedRtf;

            rtDocument.SelectedText = "";

            rtDocument.SelectionStart = currpos;
            // this should perform a selection change event which writes back to irtf
            // resets the scrollpos since scenes can be large and the whole contents

            rtDocument.CustomScrollBar.Value = scrollpos;

            // create a new document using specified title and pass the rtf so the content is reused
            SBDocument newDoc = Program.appForm.AddNewDocumentFromSplit(title, value, m_sbDocument);
            // A null document means the split failed; the captured RTF is put back at the caret,
            // which is now the end of the text, so the document ends up with its original content.
            if (newDoc == null)
            {
                
                // restore the removed text
                rtDocument.SelectedRtf = value;
                                
                Program.appForm.ShowMessageBox(
                "An error occurred trying to create the new document.",
                "Split Document Error",
                MessageBoxButtons.OK); 

            }


        }

     

        private void miClearSBBackImage_Click(object sender, EventArgs e)
        {
            // Clearing turns off the default theme image as well as the custom path, so the
            // storyboard is left with neither.
            Program.StoryBoardDefaultThemeImage = false;
            Program.StoryBoardBackgroundImage = "";
        }

        private void miSetSBBackgroundImage_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.Filter = "Image File (*.png, *.bmp, *.jpg)|*.png;*.bmp;*.jpg";
            openFileDialog1.InitialDirectory = Application.StartupPath + "\\backgrounds";

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {

                // Choosing a file turns off the default theme image so the chosen file is the one
                // used.
                Program.StoryBoardDefaultThemeImage = false;
                Program.StoryBoardBackgroundImage = openFileDialog1.FileName;               
            }
        }

        private void miDefaultSBBackgroundImage_Click(object sender, EventArgs e)
        {
            // Toggles the setting and keeps the menu check mark in step with it.
            Program.StoryBoardDefaultThemeImage= !Program.StoryBoardDefaultThemeImage;
            miDefaultSBBackgroundImage.IsChecked = Program.StoryBoardDefaultThemeImage;
        }
  
        private void OnAddChildDocument(object sender, EventArgs e)
        {
            // The menu item's Tag holds either the string "dated" or a DocumentTypes value.
            // "dated" makes a plain Document titled with today's date in short form; any other tag
            // is cast to its type and given an empty title. The new document becomes a child of
            // this view's base document.
            var tag = ((RadItem)sender).Tag;
            SBDocument.DocumentTypes docType = SBDocument.DocumentTypes.Document;
            string docTitle = "";
            if (tag.ToString() == "dated")
            {
                DateTime date = DateTime.Now;
                docTitle = date.Date.ToShortDateString();
            }
            else
                docType = (SBDocument.DocumentTypes)((RadItem)sender).Tag;

            Program.appForm.AddNewDocumentToParent(docTitle, docType, this.BaseDocument);
            
        }

        private void storyboardPnlContextMenu_DropDownOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Items above the separator are rebuilt on every opening, so all of them are removed
            // first. The loop relies on miStoryBoardSeparator being in the menu's items.
            while (storyboardPnlContextMenu.Items[0] != miStoryBoardSeparator)
            {
                storyboardPnlContextMenu.Items.RemoveAt(0);
            }

            RadMenuItem menuItem = null;
            
            // obtain the currently selected document - it's the storyboard so root will be act,story or chapter
            // based on the currently selected doc type show what can be added
            menuItem = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Document, OnAddChildDocument);

            // Every item is inserted at the top, so the last one inserted shows first. For a Story
            // the order from top to bottom is Act, Chapter, Scene, then Document; types not listed
            // in the switch get only Document.
            if (menuItem != null)
               storyboardPnlContextMenu.Items.Insert(0, menuItem);

            switch ((SBDocument.DocumentTypes)this.BaseDocument.DocumentType)
            {
                case SBDocument.DocumentTypes.Act:
                    menuItem = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Scene, OnAddChildDocument);
                    if (menuItem != null)
                       storyboardPnlContextMenu.Items.Insert(0, menuItem);

                    menuItem = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Chapter, OnAddChildDocument);
                    if (menuItem != null)
                       storyboardPnlContextMenu.Items.Insert(0, menuItem);
                    break;

                case SBDocument.DocumentTypes.Story:
                    menuItem = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Scene, OnAddChildDocument);
                    if (menuItem != null)
                       storyboardPnlContextMenu.Items.Insert(0, menuItem);

                    menuItem = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Chapter, OnAddChildDocument);
                    if (menuItem != null)
                       storyboardPnlContextMenu.Items.Insert(0, menuItem);

                    menuItem = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Act, OnAddChildDocument);
                    if (menuItem != null)
                       storyboardPnlContextMenu.Items.Insert(0, menuItem);
                    break;

                case SBDocument.DocumentTypes.Chapter:
                    menuItem = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Scene, OnAddChildDocument);
                    if (menuItem != null)
                       storyboardPnlContextMenu.Items.Insert(0, menuItem);
                    break;

                case SBDocument.DocumentTypes.Character:
                case SBDocument.DocumentTypes.CharacterRoot:
                    menuItem = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Character, OnAddChildDocument);
                    if (menuItem != null)
                       storyboardPnlContextMenu.Items.Insert(0, menuItem);
                    break;

                case SBDocument.DocumentTypes.Location:
                case SBDocument.DocumentTypes.LocationRoot:
                    menuItem = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Location, OnAddChildDocument);
                    if (menuItem != null)
                       storyboardPnlContextMenu.Items.Insert(0, menuItem);
                    break;

                case SBDocument.DocumentTypes.Item:
                case SBDocument.DocumentTypes.ItemRoot:
                    menuItem = Program.appForm.GetNewDocumentMenuItem(SBDocument.DocumentTypes.Item, OnAddChildDocument);
                    if (menuItem != null)
                       storyboardPnlContextMenu.Items.Insert(0, menuItem);
                    break;
            }

            // Syncs the check mark with the setting, which can change outside this menu.
            miDefaultSBBackgroundImage.IsChecked = Program.StoryBoardDefaultThemeImage;
        }

        private void rtDocument_SelectionChanged(object sender, EventArgs e)
        {
            // Keeps the caret position in lastPosition after every selection change.
            lastPosition = rtDocument.SelectionStart;
        }

        /// <summary>
        /// Setting false does nothing; only true switches tabs, and then the text box also gets
        /// focus. Any exception raised while switching is swallowed, as in the other page
        /// properties below.
        /// </summary>
        public bool DocumentPageSelected
        {
            get
            {
                return (tabDocViews.SelectedPage == tabDocument);
            }
            set
            {
                if (value)
                {
                    try
                    {
                        tabDocViews.SelectedPage = tabDocument;
                        rtDocument.Focus();
                    }
                    catch
                    {
                    }
                }
            }
        }

        public bool OutlinePageSelected
        {
            get { return (tabDocViews.SelectedPage == tabOutline); }
            set
            {
                if (value)
                {
                    try
                    {
                        tabDocViews.SelectedPage = tabOutline;
                        gvOutline.Focus();
                    }
                    catch { }
                }
            }
        }

        public bool StoryboardPageSelected
        {
            get { return (tabDocViews.SelectedPage == tabStoryboard); }
            set
            {
                if (value)
                {
                    try
                    {
                        tabDocViews.SelectedPage = tabStoryboard;
                    }
                    catch { }
                }
            }
        }

        public bool PicturePageSelected
        {
            get { return (tabDocViews.SelectedPage == tabPicture); }
            set
            {
                if (value)
                {
                    try
                    {
                        tabDocViews.SelectedPage = tabPicture;
                    }

                    catch { }
                }
            }
        }

        private void tabDocViews_PageIndexChanging(object sender, Telerik.WinControls.UI.RadPageViewIndexChangingEventArgs e)
        {

            

        }

        private void tabDocViews_SelectedPageChanged(object sender, EventArgs e)
        {
           
        }

        private void tabDocViews_SelectedPageChanging(object sender, Telerik.WinControls.UI.RadPageViewCancelEventArgs e)
        {
            // View changes made while a document is loading are ignored here, including the
            // LastView update.
            if (!m_loadingDocument)
            {
                // The expansion state is saved when leaving the outline, so it can be restored the
                // next time the outline is loaded.
                if (tabDocViews.SelectedPage == tabOutline)
                {
                    // record expansion status of the outline group in case of view changes
                    RecordOutlineExpansion();
                }

                // Each view is loaded only when it is about to be shown, so its content reflects
                // the document at the time of the switch.
                if (e.Page == tabOutline)
                {
                    LoadOutline();
                }
                else if (e.Page == tabStoryboard)
                {
                    LoadIndexCards();
                    // adjust the scroll bar - it gets hidden when you switch to another view
                    radHScrollBar1.Value = Program.IndexCardSize;
                    UpdateCardSize(Program.IndexCardSize);                                        
                }
                else if (e.Page == tabPicture)
                {
                    // load the picture
                    pictureBox1.Image = m_sbDocument.Picture;

                }

                if (m_sbDocument != null)
                {
                    // Saves the index of the page being switched to, so the document records its
                    // last view.
                    m_sbDocument.LastView = tabDocViews.Pages.IndexOf(e.Page);
                }
            }
        }

        private void mnuPicImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.Filter = "Image File (*.png, *.bmp, *.jpg)|*.png;*.bmp;*.jpg";

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Image.FromFile throws for a file that is not a valid image, and the catch
                    // turns that into a message naming the file.
                    Image image = Image.FromFile(openFileDialog1.FileName);

                    if (image != null)
                    {
                        // The image is handed to the document first, and the picture box then
                        // shows the document's Picture rather than the loaded image.
                        m_sbDocument.SetPicture(image);
                        pictureBox1.Image = m_sbDocument.Picture;
                    }

                }
                catch
                {
                    Program.appForm.ShowMessageBox(
                        "The file '" + openFileDialog1.FileName + "' does not appear to be a valid image.",
                        "Invalid Image",
                       MessageBoxButtons.OK);                     


                }


             

            }
        }


        public void UpdateZoom()
        {
            // The zoom is chosen by the window mode and assigned only when it differs from the
            // current factor, so calling this repeatedly does not reset an unchanged zoom.
            if (Program.appForm.IsInFullScreen)
            {
                if (rtDocument.ZoomFactor != Program.fullScreenZoom)
                    rtDocument.ZoomFactor = Program.fullScreenZoom;
            }
            else
            {
                if (rtDocument.ZoomFactor != Program.windowedZoom)
                    rtDocument.ZoomFactor = Program.windowedZoom;
            }
        }

        private void rtDocument_ContentsResized(object sender, ContentsResizedEventArgs e)
        {
        }

        private void gvOutline_ViewCellFormatting(object sender, CellFormattingEventArgs e)
        {
            // Group rows get a thinner expander sign with a width of 2.
            if (e.CellElement is GridGroupExpanderCellElement)
            {
                GridGroupExpanderCellElement element = (GridGroupExpanderCellElement)e.CellElement;
                element.Expander.SignWidth = 2.0f;
            }

            // Only the first column of data rows carries the row expander; its background is
            // matched to the cell and it is drawn as a bare 9x9 plus/minus sign with no fill or
            // border.
            if ((e.CellElement is Telerik.WinControls.UI.GridDataCellElement) && (e.CellElement.ColumnIndex == 0))
            { 
                GridDataCellElement element = (GridDataCellElement)e.CellElement;


                if (element.ExpanderItem != null)
                {
                    element.ExpanderItem.BackColor = element.BackColor;
                    element.ExpanderItem.SignGradientStyle = Telerik.WinControls.GradientStyles.Solid;
                    element.ExpanderItem.DrawSignFill = false;
                    element.ExpanderItem.DrawSignBorder = false;
                    element.ExpanderItem.SignStyle = Telerik.WinControls.UI.ExpanderItem.SignStyles.PlusMinus;
                    element.ExpanderItem.SignWidth = 2.0f;
                    element.ExpanderItem.SignSize = new Size(9, 9);
                }

            }

        }

        private void pictureContextMenu_DropDownOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The theme is copied on every opening, so the menu follows a theme change made after
            // the view was created.
            pictureContextMenu.ThemeName = Program.appForm.ThemeName;
        }

        private void pnlStoryboard_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicking the storyboard panel gives it keyboard focus.
            pnlStoryboard.Focus();
        }

    }
}
