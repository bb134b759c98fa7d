/*
 * Handles the document view's full-screen layout and the editing commands tied to it. When the
 * main form is in full screen, UpdateFullScreen undocks the tab control, places it through
 * AdjustTextboxPosition from the stored width fraction, and hides the status panel. The mouse
 * handlers let the user drag the free edges of the text area, and ResizeTextArea turns the pointer
 * position into a new fraction that is saved on Program and applied again. Background, paper and
 * text colors, typewriter centering and zoom are read from and written to settings on Program, and
 * then applied again through the main form or this control. Other menu handlers cover outline
 * export, hyperlinks, web lookups, picture sizing and the document lock.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Data;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.Enumerations;


namespace storybox
{
    public partial class DocumentView : System.Windows.Forms.UserControl
    {
        // ---------- ***********************************************
        // FULL SCREEN RESIZE CODE
        // ---------- ***********************************************

        public void pnlStoryboard_MouseWheel(object sender, MouseEventArgs e)
        {
            // A negative delta scrolls down. Its size is added to the value and capped at Maximum,
            // so a value of 100 with a delta of -120 gives 220.
            if (e.Delta < 0)
            {
                sbStoryboard.Value = Math.Min(sbStoryboard.Value + -e.Delta, sbStoryboard.Maximum);
            }
            else if (e.Delta > 0)
            {
                // A positive delta moves the value back by the same amount, floored at Minimum.
                // With a Minimum of 0, a value of 50 and a delta of 120 give 0 instead of -70.
                sbStoryboard.Value = Math.Max(sbStoryboard.Value + -e.Delta, sbStoryboard.Minimum);
            }

            // The scroll is started whether or not the value changed, so a zero delta still
            // scrolls to the current value.
            this.StartStoryboardScrollTo(sbStoryboard.Value);
        }

        private void rtDocument_Enter(object sender, EventArgs e)
        {
            // Records the editor on Program as the last text control to take focus.
            Program.LastTextFocus = rtDocument;
        }

        private void miOutlineXLS_Click(object sender, EventArgs e)
        {
            // The HTML outline is offered under the document title. AddExtension with DefaultExt
            // appends .htm when the user types a bare name.
            SaveFileDialog dialog = new SaveFileDialog();

            dialog.AddExtension = true;
            dialog.DefaultExt = "htm";
            dialog.FileName = m_sbDocument.Title + "_outline.htm";
            dialog.Filter = "HTM|*.htm";

            if(dialog.ShowDialog() == DialogResult.OK)
            {
                OutlineComplier compiler = new OutlineComplier();
                // The outline is built from the document ID and written as UTF-8, replacing any
                // file already at that path. Nothing is written if the dialog is cancelled.
                System.IO.File.WriteAllText(dialog.FileName,compiler.MakeHTMLOutline(m_sbDocument.ID), Encoding.UTF8);
            }

        }

        private void miOutlinePDF_Click(object sender, EventArgs e)
        {
        }

        private void pnlStoryboard_Paint(object sender, PaintEventArgs e)
        {
            // Each selected index card gets a 4-pixel outline around its bounds in the
            // selected-card color at alpha 200. Other child controls are skipped, and the pen is
            // disposed after each rectangle.
            foreach(Control control in pnlStoryboard.Controls)
            {
                if ((control is IndexCard) && ((IndexCard)control).IsSelected)
                {
                    using (Pen pen = new Pen(Color.FromArgb(200, mSelectedCardColor), 4))
                        e.Graphics.DrawRectangle(pen, new Rectangle(control.Location, control.Size));
                }
            }
            
        }

        // ------ *************************************************
        // Document, Hyperlinks, and Word Count Handling
        // ------ *************************************************
        private delegate int DoWordcountDelagate(RichTextBoxEx text);

        public void UpdateFullScreen()
        {
            // In full screen the tab control leaves docking so its bounds can be set by hand, and
            // it takes the full client height.
            if(Program.appForm.IsInFullScreen) 
            {
                // doesn't seem like you can dock in the textbox while it's splitter dock is set to Fill
                tabDocViews.Dock = DockStyle.None;
                // Mono keeps the docked bounds and skips a placement equal to the last one: start from none.
                tabDocViews.Bounds = Rectangle.Empty;

                // Always set border to 0 while an in full-screen mode so it looks better
                tabDocViews.ViewElement.ContentArea.BorderWidth = 0.0f;

                // Width and left position come from the stored width fraction and the alignment
                // setting. Top and Height are set after this call.
                AdjustTextboxPosition(Program.fullScreenTextWidthPct);

                tabDocViews.Top = 0;
                tabDocViews.Height = this.ClientSize.Height;

                // Refreshes the backdrop panel that shows around the narrowed text area.
                UpdateBackground();

                // The status panel is hidden only while in full screen.
                pnlStatus.Visible = false;
            }
            else
            {
                // In windowed mode the border comes back, and Fill docking overrides the bounds
                // that were set by hand in full screen.
                tabDocViews.ViewElement.ContentArea.BorderWidth = 1.0f;

                // Need to reset the textbox to fill it's whole container when we become unhinged
                tabDocViews.Dock = DockStyle.Fill;

                pnlStatus.Visible = true;
            }

            // Centering depends on the mode, so it is checked again after every switch.
            UpdateCenterTyping();
        }

        public void UpdateDocumentColors()
        {
            // Full screen uses the user's paper and text colors. Windowed mode uses the system
            // window colors, so the custom colors take effect only in full screen.
            if (Program.appForm.IsInFullScreen)
            {
                ChangePaperColor(Program.FullScreenPaperColor);
                ChangeTextColor(Program.FullScreenForeColor);
            }
            else
            {
                ChangePaperColor(SystemColors.Window);
                ChangeTextColor(SystemColors.WindowText);
            }
        }

        private void DocumentView_Resize(object sender, EventArgs e)
        {
            // Only the full-screen branch of UpdateFullScreen sets Dock to None, so a resize
            // recomputes the layout by hand only then. Windowed resizes are left to Fill docking.
            if (this.tabDocViews.Dock == DockStyle.None)
            {
                UpdateFullScreen();
            }
        }

        private bool InLeftDragArea(MouseEventArgs e)
        {
            // A left-aligned text area is pinned at the left, so its left edge has no drag zone.
            if(Program.FullScreenTextBoxAlign == 1) // left
            {
                return false;
            }

            // The zone runs from GRIP_WIDTH pixels left of the tab control to the editor's own
            // left edge inside it, with both ends excluded. With Left 100, a grip of 10 and an
            // editor Left of 5, X values from 91 to 104 qualify.
            return e.X < (this.tabDocViews.Left + rtDocument.Left) && e.X > (this.tabDocViews.Left - GRIP_WIDTH);
        }

        private bool InRightDragArea(MouseEventArgs e)
        {
            // A right-aligned text area is pinned at the right, so its right edge has no drag
            // zone.
            if (Program.FullScreenTextBoxAlign == 2) // right
            {
                return false;
            }

            // The zone is the GRIP_WIDTH pixels just past the tab control's right edge, with both
            // ends excluded. With Right 700 and a grip of 10, X values from 701 to 709 qualify.
            return (e.X < this.tabDocViews.Right + GRIP_WIDTH) && e.X > this.tabDocViews.Right;
        }

        private void DocumentView_MouseDown(object sender, MouseEventArgs e)
        {
            // A left-button press in full screen decides which edge, if any, is being dragged. If
            // both flags are set, ResizeTextArea handles the left one.
            if (Program.appForm.IsInFullScreen && e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                mMouseDownResizeLeft = InLeftDragArea(e);
                mMouseDownResizeRight = InRightDragArea(e);

                // The offset is reset for each drag. ResizeTextArea subtracts it from the pointer
                // X.
                mRightResizeOffset = 0;
            }
        }

        private void DocumentView_MouseUp(object sender, MouseEventArgs e)
        {
            // The text area is repainted once when a drag ends. Both flags are then cleared, so
            // later moves only update the cursor.
            if (mMouseDownResizeRight || mMouseDownResizeLeft)
            {
                this.tabDocViews.Refresh();
            }
            mMouseDownResizeRight = mMouseDownResizeLeft = false;
        }

        private void DocumentView_MouseMove(object sender, MouseEventArgs e)
        {
            // During a drag every move resizes the text area. Otherwise the cursor changes only
            // while the pointer is within the tab control's vertical span, and it is left
            // unchanged outside that span.
            if(mMouseDownResizeRight || mMouseDownResizeLeft)
            {
                ResizeTextArea(e);
            }
            else if(Program.appForm.IsInFullScreen)
            {
                if (e.Y > this.tabDocViews.Top && e.Y < this.tabDocViews.Bottom)
                {
                    if (InRightDragArea(e) || InLeftDragArea(e))
                    {
                        this.Cursor = Cursors.SizeWE;
                    }
                    else
                    {
                        this.Cursor = Cursors.Default;
                    }
                }
            }
        }

        private void ResizeTextArea(MouseEventArgs e)
        {
            if(mMouseDownResizeLeft)
            {
                // The pointer becomes the new left edge, kept at least GRIP_WIDTH from this
                // control's left side.
                int newLeft = e.X;
                if (newLeft < GRIP_WIDTH)
                {
                    newLeft = GRIP_WIDTH;
                }

                int oldLeft = tabDocViews.Left;
                int newWidth = tabDocViews.Width;

                // Centered text shrinks on both sides, so its width is the control width minus
                // twice the left margin: a width of 1000 with the pointer at 200 gives 600.
                // Right-aligned text keeps its right edge and grows by the distance the left edge
                // moved. Left-aligned text keeps its width.
                switch (Program.FullScreenTextBoxAlign)
                {
                    case 0: // center
                        newWidth = this.Width - (newLeft*2);
                        break;
                    case 2: // right
                        newWidth += oldLeft - newLeft;
                        break;
                }

                // The width is stored as a fraction of the main form's width, not this control's,
                // with a floor of 0.25. For example, 600 over a form 1200 wide gives 0.5.
                float newWidthPct = ((float)newWidth / Program.appForm.Width);
                if (newWidthPct < .25f)
                {
                    newWidthPct = .25f;
                }

                // Saved on Program so that later layout passes, such as UpdateFullScreen, reuse
                // it. It is then applied at once.
                Program.fullScreenTextWidthPct = newWidthPct;

                AdjustTextboxPosition(newWidthPct);
            }
            else if (mMouseDownResizeRight)
            {
                // The pointer minus the offset becomes the new right edge, capped GRIP_WIDTH short
                // of this control's right side.
                int newRight = e.X - mRightResizeOffset;
                if(newRight > this.Width - GRIP_WIDTH)
                {
                    newRight = this.Width - GRIP_WIDTH;
                }

                int oldRight = tabDocViews.Left + tabDocViews.Width;
                int newWidth = tabDocViews.Width;
                int oldLeft = tabDocViews.Left;

                // Centered text grows on both sides, so its width changes by twice the movement:
                // moving the right edge from 800 to 850 adds 100. Left-aligned width runs from the
                // current left to the new right. Right-aligned width stays the same.
                switch (Program.FullScreenTextBoxAlign)
                {
                    case 0: // center
                        newWidth = newWidth + ((newRight - oldRight)*2);
                        break;
                    case 1: // left
                        newWidth = newRight - oldLeft;
                        break;
                    case 2: // right
                        break;
                }

                // The same conversion to a fraction of the form width is used, with the same 0.25
                // floor.
                float newWidthPct = ((float)newWidth / Program.appForm.Width);
                if(newWidthPct < .25f)
                {
                    newWidthPct = .25f;
                }

                Program.fullScreenTextWidthPct = newWidthPct;

                AdjustTextboxPosition(newWidthPct);
            }
        }

        private void AdjustTextboxPosition(float widthPct)
        {
            // Converts the fraction back to pixels against the main form's width. The result is
            // then capped at this control's width minus 30.
            float newFullScreenWidth = Program.appForm.Width * widthPct;
            // can't make the grid view bigger than the screen
            if ((int)newFullScreenWidth > this.Width - 30)
            {
                newFullScreenWidth = this.Width - 30;
            }

            // Full-screen resizing, center aligned, "the really big box"
            if (Program.FullScreenTextBoxAlign == 0)
            {
                // Centering is measured against the main form. The control's screen X minus the
                // form's X gives its inset, the box is centered on the form, and subtracting the
                // inset converts the result back to control coordinates.
                Point screenLocation = this.PointToScreen(this.Location);
                int textBoxOffset = screenLocation.X - Program.appForm.Location.X;
                // For example, a form 1200 wide and a box 600 wide give a form-relative left of
                // 300. With an inset of 100, the tab control's Left becomes 200.
                int newLeft = (Program.appForm.Width / 2) - ((int)newFullScreenWidth / 2);

                // Keeps at least GRIP_WIDTH free at this control's left so the drag grip remains
                // reachable.
                if (newLeft - textBoxOffset < GRIP_WIDTH)
                {
                    newLeft = GRIP_WIDTH + textBoxOffset; // we need width past the start of the Form
                }

                // Likewise keeps GRIP_WIDTH free before this control's right edge. If the box is
                // too wide for both limits, this later clamp wins.
                if ((newLeft - textBoxOffset) + ((int)newFullScreenWidth) > this.Width - GRIP_WIDTH)
                {
                    newLeft = this.Width - GRIP_WIDTH - ((int)newFullScreenWidth) + textBoxOffset; // we need width past the end the form
                }
    
                tabDocViews.Width = (int)newFullScreenWidth;
                tabDocViews.Left = newLeft - textBoxOffset;

                // In centered mode the backdrop panel is shifted by the negative inset and given
                // the form's size, so it covers the whole form rather than only this control.
                pnlPic.Left = -textBoxOffset;
                pnlPic.Width = Program.appForm.Width;

                pnlPic.Top = -(screenLocation.Y - Program.appForm.Location.Y);
                pnlPic.Height = Program.appForm.Height;
            }   // Full-screen resizing, left aligned
            else if (Program.FullScreenTextBoxAlign == 1)
            {
                // Left-aligned text starts one grip width in from the left.
                tabDocViews.Left = GRIP_WIDTH;
                tabDocViews.Width = (int)newFullScreenWidth;
            }   // Full-screen resizing, right aligned
            else if (Program.FullScreenTextBoxAlign == 2)
            {
                // Right-aligned text ends one grip width in from this control's right side.
                tabDocViews.Left = this.Width - ((int)newFullScreenWidth+GRIP_WIDTH);
                tabDocViews.Width = (int)newFullScreenWidth;
            }
   
        }
        
        // --------- ***********************************************
        // BACKGROUND IMAGE HANDLING
        // --------- ***********************************************
        private void miBackStretch_Click(object sender, EventArgs e)
        {
            // One handler serves all three layout items and tells them apart by sender, with Fit
            // mapped to Zoom. Any other sender leaves the layout unchanged, but the background is
            // still applied again.
            if(sender == miBackTile)
            {
                Program.FullScreenBackgroundArrangement = System.Windows.Forms.ImageLayout.Tile;
            }
            else if(sender == miBackStretch)
            {
                Program.FullScreenBackgroundArrangement = System.Windows.Forms.ImageLayout.Stretch;
            }
            else if(sender == miBackFit)
            {
                Program.FullScreenBackgroundArrangement = System.Windows.Forms.ImageLayout.Zoom;
            }

            Program.appForm.SetFullScreenBackground(false);
        }

        private void UpdateBackgroundImageStyleMenuCheckmarks()
        {
            // Only Zoom, Stretch and Tile are handled. Any other layout leaves the checkmarks as
            // they were.
            switch(Program.FullScreenBackgroundArrangement)
            {
                case System.Windows.Forms.ImageLayout.Zoom:
                    miBackTile.IsChecked = false;
                    miBackStretch.IsChecked = false;
                    miBackFit.IsChecked = true;
                    break;
                case System.Windows.Forms.ImageLayout.Stretch:
                    miBackTile.IsChecked = false;
                    miBackStretch.IsChecked = true;
                    miBackFit.IsChecked = false;
                    break;
                case System.Windows.Forms.ImageLayout.Tile:
                     miBackTile.IsChecked = true;
                    miBackStretch.IsChecked = false;
                    miBackFit.IsChecked = false;
                    break;
            }
            
            
        }

        public void UpdateBackground()
        {
            // remove all the check marks first
            miBackgroundColorFromTheme.IsChecked = false;
            miBackgroundImage.IsChecked = false;
            miBackgroundColorCustom.IsChecked = false;

            // State 0 lets the theme paint the panel, while states 1 and 2 turn theming off before
            // applying their own color or image. Any other value leaves all three items unchecked.
            switch (Program.FullScreenBackGroundState)
            {
                case 0: // follow theme color
                    pnlPic.EnableTheming = true;
                    miBackgroundColorFromTheme.IsChecked = true;
                    break;
                case 1: // Custom color
                    pnlPic.EnableTheming = false;

                    miBackgroundColorCustom.IsChecked = true;
                    pnlPic.BackColor = Program.FullSCreenBackColor;
                    // Picking a custom color drops any image so that the color shows.
                    pnlPic.BackgroundImage = null;
                    break;
                case 2: // Custom Image
                    pnlPic.EnableTheming = false;

                    miBackgroundImage.IsChecked = true;
                    // The image is assigned only when it is a different object from the one
                    // already shown.
                    if (pnlPic.BackgroundImage != Program.FullScreenBackgroundImage)
                    {
                        pnlPic.BackgroundImage = Program.FullScreenBackgroundImage;
                    }
                    pnlPic.BackgroundImageLayout = Program.FullScreenBackgroundArrangement;
                    UpdateBackgroundImageStyleMenuCheckmarks();
                    break;
            }
        }


        private void miBackgroundColorFromTheme_Click(object sender, EventArgs e)
        {
            Program.FullScreenBackGroundState = 0;
            this.UpdateBackground();
        }

        private void miBackgroundColorCustom_Click(object sender, EventArgs e)
        {
            RadColorDialogForm colorDialog = GetColorDialog(Program.FullSCreenBackColor);

            if (colorDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Alpha is forced to 255, so a partly transparent pick becomes opaque before the
                // main form applies it.
                Program.FullSCreenBackColor = Color.FromArgb(255, colorDialog.SelectedColor); // I always want the colors to be solid
                Program.appForm.SetFullScreenBackgroundColor();
            }
        }

        private void miBackgroundImage_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Image File (*.png, *.bmp, *.jpg)|*.png;*.bmp;*.jpg";
            dialog.InitialDirectory = Program.LastImageDirectory;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    // The name is stored first, so it stays set even if a later step throws and
                    // the exception is swallowed.
                    Program.FullScreenBackgroundImageName = (dialog.FileName);
                    // The picture's folder is kept for the next open dialog.
                    Program.LastImageDirectory = System.IO.Path.GetDirectoryName(dialog.FileName);
                    Program.appForm.SetFullScreenBackground(true);
                }
                catch
                {
                    // not much we can do if there's a bad/corrupt image passed in
                }
            }
        }

        private void rtDocument_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 27 is Escape, which plays no sound. Every other typed character does.
            if (e.KeyChar != 27)
            {
                Program.appForm.PlayKeyPressSound();
            }
        }
        // ---------- ***************************************************
        // TYPEWRITER MODE
        // ---------- ***************************************************
        public void UpdateCenterTyping()
        {
            // Centering turns on when the setting covers the current mode, with Both covering
            // either mode. Otherwise control falls through and centering is switched off.
            if (Program.appForm.IsInFullScreen)
            {
                if (Program.CenterTypingState == Program.CenterTyping.Fullscreen || Program.CenterTypingState == Program.CenterTyping.Both)
                {
                    this.rtDocument.CenterInput = true;
                    return;
                }
            }
            if (!Program.appForm.IsInFullScreen)
            {
                if (Program.CenterTypingState == Program.CenterTyping.Windowed || Program.CenterTypingState == Program.CenterTyping.Both)
                {
                    this.rtDocument.CenterInput = true;
                    return;
                }
            }
            this.rtDocument.CenterInput = false;
        }

        private void radContextMenu1_DropDownOpened(object sender, EventArgs e)
        {

        }

        private RadColorDialogForm GetColorDialog(Color defaultColor)
        {
            RadColorDialogForm colorDialog = new RadColorDialogForm();
            // The dialog takes the main form's theme and opens on the given color.
            ThemeResolutionService.ApplyThemeToControlTree(colorDialog, Program.appForm.ThemeName);
            colorDialog.ShowWebColors = false; // Web names are very unintuitive, giving only systematic names
            colorDialog.SelectedColor = defaultColor;

            return colorDialog;
        }

        public void ChangePaperColor(Color color)
        {
            // Redraw is suspended while the editor and its surrounding panels change color, so
            // they update together.
            this.rtDocument.SetRedraw(false);

            rtDocument.BackColor = color;
            
            this.panel1.BackColor = this.panel2.BackColor = this.scrollBarPanel.BackColor = color;

            this.rtDocument.SetRedraw(true);
        }

        public void ChangeTextColor(Color color)
        {
            this.rtDocument.SetRedraw(false);

            rtDocument.ForeColor = color; // this only effects new text inserted on a blank document it appears
            // The selection is saved because SelectAll is used to recolor the existing text. It is
            // restored after the color is set.
            int start = rtDocument.SelectionStart;
            int len = rtDocument.SelectionLength;

            rtDocument.SelectAll();
            rtDocument.SelectionColor = color;

            rtDocument.Select(start, len); // reset the seelction here because setting the color bubbles down into Select()
            this.rtDocument.SetRedraw(true);
            // Forces a repaint once redrawing resumes.
            this.rtDocument.Invalidate();
        }

        private void miTextColor_Click(object sender, EventArgs e)
        {
            RadColorDialogForm colorDialog = GetColorDialog(Program.FullScreenForeColor);

            if (colorDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Alpha is forced to 255, and the main form then applies both document colors
                // again.
                Program.FullScreenForeColor = Color.FromArgb(255, colorDialog.SelectedColor); // I always want the colors to be solid
                Program.appForm.UpdateDocumentColors();
            }
        }

        private void miPaperColor_Click(object sender, EventArgs e)
        {
            RadColorDialogForm colorDialog = GetColorDialog(Program.FullScreenPaperColor);

            if (colorDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Same as the text color: forced opaque, then applied again through the main form.
                Program.FullScreenPaperColor = Color.FromArgb(255, colorDialog.SelectedColor); // I always want the colors to be solid
                Program.appForm.UpdateDocumentColors();
            }
        }

        //------***************************************************
        // Editing Events
        //------***************************************************
        private void rtDocument_UserChangedZoom(RichTextBoxEx sender, float newValue)
        {
            // Zoom is stored separately for each mode, so full screen and windowed keep their own
            // levels. The main form then applies the zoom again.
            if (Program.appForm.IsInFullScreen)
            {
                Program.fullScreenZoom = newValue;
                Program.appForm.UpdateZoom();
            }
            else if (!Program.appForm.IsInFullScreen)
            {
                Program.windowedZoom = newValue;
                Program.appForm.UpdateZoom();
            }
        }

        private void radRichTextScrollBar_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        private void miInsertHyperlink_Click(object sender, EventArgs e)
        {
            MakeHyperlink form = new MakeHyperlink();
            // Selected text, if any, fills in the link description. On OK the hyperlink text
            // replaces the selection, or it is inserted at the caret when nothing is selected.
            if (this.rtDocument.SelectedText.Length > 0)
            {
                form.LinkDescription = this.rtDocument.SelectedText;
            }
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                this.rtDocument.SelectedText = form.Hyperlink;
            }
            form.Close();
        }

        //*************************
        // PICTURE VIEW
        //****

        private void miPicViewActualSize_Click(object sender, EventArgs e)
        {
            // Actual size undocks the picture box, centers the image and sizes the box to the
            // image.
            pictureBox1.Dock = DockStyle.None;
            pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBox1.Size = pictureBox1.Image.Size;
        }

        private void miPicViewFill_Click(object sender, EventArgs e)
        {
            // Fill docks the picture box and zooms the image to fit while keeping its aspect
            // ratio.
            pictureBox1.Dock = DockStyle.Fill;
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
        }

        //
        // WORDNET LOOKUP
        // 

        private void lstSuggestions_ToolTipTextNeeded(object sender, ToolTipTextNeededEventArgs e)
        {
        }
        //
        // HTTP LOOKUPS
        //
        private void lookupDictionaryComMenuItem_Click(object sender, EventArgs e)
        {
            // The word under the cursor is appended to the lookup address as is.
            Program.appForm.ShowBrowser("http://dictionary.reference.com/browse/" + rtDocument.GetWordUnderCursor());
        }

        private void lookupGoogleMenuItem_Click(object sender, EventArgs e)
        {
            // The selected text is appended with spaces turned into plus signs.
            Program.appForm.ShowBrowser("https://www.google.com/#q=" + this.rtDocument.SelectedText.Replace(' ', '+'));
        }

        private void lookupWikipedia_Click(object sender, EventArgs e)
        {
            // The selected text is appended with spaces turned into underscores.
            Program.appForm.ShowBrowser("http://wikipedia.org/wiki/Special:Search/" + this.rtDocument.SelectedText.Replace(' ', '_'));
        }

        // ---------------------
        // Outline Views
        // ---------------------
        private void outlineContextMenu_DropDownOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        //---------
        // Zoom handling
        //---------
        private void miZoomIn_Click(object sender, EventArgs e)
        {
            // Zoom in steps by 0.1 with no upper limit here. The value is saved for the current
            // mode, and the zoom drop-down is shown again so the user can keep clicking.
            this.rtDocument.ZoomFactor += 0.1f;
            this.rtDocument_UserChangedZoom(this.rtDocument, this.rtDocument.ZoomFactor);
            this.zoomToolStripMenuItem.DropDown.Show();
        }

        private void miZoomOut_Click(object sender, EventArgs e)
        {
            // Zoom out steps by 0.1 with a floor of 0.5, so 0.55 becomes 0.5.
            this.rtDocument.ZoomFactor = Math.Max(0.5f, this.rtDocument.ZoomFactor - 0.1f);
            this.rtDocument_UserChangedZoom(this.rtDocument, this.rtDocument.ZoomFactor);

            this.zoomToolStripMenuItem.DropDown.Show();
            
        }

        private void miZoomOut_MouseDown(object sender, MouseEventArgs e)
        {
        }


        private void miZoomPct_Click(object sender, EventArgs e)
        {
            RadMenuItem control = sender as RadMenuItem;
            if (control != null)
            {
                float f = (float)Convert.ToDouble(control.Tag);
                this.rtDocument.ZoomFactor = f;
                this.rtDocument_UserChangedZoom(this.rtDocument, this.rtDocument.ZoomFactor);
            }
        }
        // -------
        // LOCK/UNLOCK ******
        // -------

        private void pbLock_Click(object sender, EventArgs e)
        {
            this.ToggleLock();
        }

        private void ToggleLock()
        {
            // Flips the document's stored lock state.
            this.SetLock(!m_sbDocument.Locked);
        }

        private void SetLock(bool val)
        {
            m_sbDocument.Locked = val;
            // Setting the lock always refreshes the icon and the editor's read-only state
            // together.
            this.SetLockImage();
        }

        private void SetLockImage()
        {
            this.pbLock.SizeMode = PictureBoxSizeMode.CenterImage;

            string path = "";
            // Icons come from the current theme's 24-pixel folder. Locked shows the closed lock
            // and makes the editor read-only, and unlocked reverses both.
            path = Program.appForm.IconPath(Program.appForm.ThemeName, 24);

            if (m_sbDocument.Locked)
            {
                this.pbLock.Image = Program.appForm.LoadIcon(path + "Lock.png");
                this.rtDocument.ReadOnly = true;
            }
            else
            {
                this.pbLock.Image = Program.appForm.LoadIcon(path + "Lock Open.png");
                this.rtDocument.ReadOnly = false;
            }
        }
    }
}
