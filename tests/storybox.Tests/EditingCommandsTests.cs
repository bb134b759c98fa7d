/*
 * Drives the scene editor's text context menu the way a user does, and checks that formatting,
 * clipboard, zoom, insertion, filing, splitting and locking commands change the text and survive a
 * reload of the project. Click, Submenu and Select act on the shared mView and mEditor. Reopened
 * replaces both after the reload, so later calls reach the new view. Each test opens a scene with
 * known text, selects words by their first occurrence, clicks menu entries by field name, then
 * asserts on the editor or the saved documents.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Xunit;

namespace storybox.Tests
{
    /// <summary>The text context menu's commands, clicked as the user clicks them.</summary>
    public class EditingCommandsTests : ProgramFixture
    {
        /// <summary>Opens the text context menu (its Opening handler runs) and clicks the entry.</summary>
        private void Click(string item)
        {
            var menu = Field<RadContextMenu>(mView, "radContextMenu1");
            menu.Strip.Show(mEditor, Point.Empty);
            // The strip is closed before the click, so no menu stays open between successive Click
            // calls.
            menu.Strip.Close();
            Field<RadItem>(mView, item).PerformClick();
        }

        /// <summary>
        /// Leaves the strip open and expands the named item so its child entries exist to be found;
        /// the caller closes the strip when done, as the insert test does.
        /// </summary>
        private RadMenuItem Submenu(string item)
        {
            Field<RadContextMenu>(mView, "radContextMenu1").Strip.Show(mEditor, Point.Empty);
            var menu = Field<RadMenuItem>(mView, item);
            menu.ShowChildItems();
            return menu;
        }

        private void Select(string word)
        {
            // Only the first occurrence is selected; a word not in the text gives IndexOf -1, and
            // Select throws ArgumentOutOfRangeException for a negative start.
            mEditor.Select(mEditor.Text.IndexOf(word), word.Length);
        }

        /// <summary>
        /// Reloads the project file and reopens Scene 1, reassigning mView and mEditor so the
        /// helpers act on the new editor rather than the closed one.
        /// </summary>
        private RichTextBoxEx Reopened()
        {
            Form.CloseProject();
            Form.OpenProject(ProjectFile);
            mView = Form.OpenDocument(Doc("Scene 1").ID);
            return mEditor = Editor(mView);
        }

        [Fact]
        public void J13_FormattingCommandsChangeTheSelectionAndAreKept()
        {
            // Curly quotes, an apostrophe and a double hyphen are part of the scene text; the
            // StartsWith check below proves they are stored and reloaded unchanged.
            const string quoted = "\u201CRun,\u201D she said -- it\u2019s over.\n";
            OpenScene(quoted + "Bold words here.\nCentred line.");
            Select("Bold");
            Click("boldToolStripMenuItem");
            Select("here");
            Click("strikethroughToolStripMenuItem");
            Select("Centred");
            Click("centerToolStripMenuItem");
            Assert.Equal(HorizontalAlignment.Center, mEditor.SelectionAlignment);
            Select("Bold");
            Click("copyToolStripMenuItem");
            // An empty selection at the end puts the caret after "Centred line.", so the paste
            // appends "Bold" there, as the StartsWith check expects.
            mEditor.Select(mEditor.TextLength, 0);
            Click("pasteToolStripMenuItem");
            mEditor.SelectAll();
            // The default font is applied to everything last, and the checks after the reload show
            // bold and strikeout are still where they were set.
            Click("miApplyDefaultFont");

            // Two reloads in a row must give the same text, showing a save and load cycle neither
            // adds nor drops characters.
            string firstReopen = Reopened().Text;
            RichTextBoxEx editor = Reopened();
            Assert.Equal(firstReopen, editor.Text);
            Assert.StartsWith(quoted + "Bold words here.\nCentred line.Bold", editor.Text);
            Select("Bold");
            Assert.True(editor.SelectionFont.Bold);
            Select(" words");
            Assert.False(editor.SelectionFont.Bold);
            Select("here");
            Assert.True(editor.SelectionFont.Strikeout);
            Assert.False(editor.SelectionFont.Bold);
            // The range runs from the period after "here" into the next line, so it checks that
            // strikeout did not spread past the selected word.
            Select(".\nCentred");
            Assert.False(editor.SelectionFont.Strikeout);
        }

        [Fact]
        public void J13_FontListsOfTheFormatMenuChangeTheSelection()
        {
            OpenScene("Some plain words.");
            Select("plain");
            Submenu("formatToolStripMenuItem");
            Field<RadMenuItem>(mView, "fontSelectionMenuItem").ShowChildItems();
            RadDropDownListElement families = Field<RadMenuComboItem>(mView, "miFontSelectCombo").ComboBoxElement;
            // The first family whose name differs from the current font is taken, so the check
            // after it can tell a change from the font already in place.
            RadListDataItem family = families.Items.Cast<RadListDataItem>().First(i => i.Text != mEditor.SelectionFont.FontFamily.Name);
            families.SelectedItem = family;
            RadDropDownListElement sizes = Field<RadMenuComboItem>(mView, "miFontSizeCbo").ComboBoxElement;
            sizes.SelectedItem = sizes.Items.Cast<RadListDataItem>().First(i => i.Text == "20");

            Select("plain");
            Assert.Equal(family.Text, mEditor.SelectionFont.FontFamily.Name);
            Assert.Equal(20f, mEditor.SelectionFont.Size);
        }

        [Fact]
        public void J13_BoldOnAMixedSelectionMakesAllBoldThenTogglesOff()
        {
            OpenScene("one two");
            // Bolding only "one" makes the later full selection mixed; one click on it bolds both
            // words, and a second click turns bold off for both.
            Select("one");
            Click("boldToolStripMenuItem");
            mEditor.SelectAll();
            Click("boldToolStripMenuItem");
            Assert.All(new[] { "one", "two" }, w => { Select(w); Assert.True(mEditor.SelectionFont.Bold); });
            mEditor.SelectAll();
            Click("boldToolStripMenuItem");
            Assert.All(new[] { "one", "two" }, w => { Select(w); Assert.False(mEditor.SelectionFont.Bold); });
        }

        [Fact]
        public void J14_ZoomItemsZoomEveryViewAndTheZoomIsKept()
        {
            OpenScene("Zoom me");
            Click("miZ150");
            Assert.Equal(1.5f, mEditor.ZoomFactor, 2);
            // miZ150 set 1.5; one zoom-out step takes it to 1.4, compared to two decimal places.
            Click("miZoomOut");
            Assert.Equal(1.4f, mEditor.ZoomFactor, 2);

            Assert.Equal(1.4f, Reopened().ZoomFactor, 2);
            // Fifteen more steps of 0.1 from 1.4 would reach -0.1, so this shows zoom-out stops
            // above 0.1.
            for (int i = 0; i < 15; i++) Click("miZoomOut");
            Assert.True(mEditor.ZoomFactor > 0.1f);
        }

        [Fact]
        public void J15_InsertImageLinkMacroAndTemplate()
        {
            OpenScene("");
            Form.fileDrawer.SelectedNode = (RadTreeNode)FindNode("Chapter 1");
            SBDocument picture = Form.AddNewDocumentToParent("Map", SBDocument.DocumentTypes.Picture, Doc("Chapter 1"));
            // The macro setting is a name=value pair: the menu entry is the name "sig", and
            // clicking it inserts "Yours truly".
            Program.WriteSetting("macros", "sig=Yours truly");
            Program.TemplatePath = Folder;
            // The template entry's text "Letter" is the file name without its extension.
            System.IO.File.WriteAllText(System.IO.Path.Combine(Folder, "Letter.rtf"), @"{\rtf1 Dear Sir,\par}");
            Form.OpenDocument(Doc("Scene 1").ID);

            Submenu("insertMenuItem");
            Field<RadMenuItem>(mView, "miInsertImageLink").Items.Cast<RadItem>().Single().PerformClick();
            Field<RadMenuItem>(mView, "miInsertMacro").Items.Cast<RadItem>().Single(i => i.Text == "sig").PerformClick();
            Field<RadMenuItem>(mView, "miInsertTemplate").Items.Cast<RadItem>().Single(i => i.Text == "Letter").PerformClick();
            Field<RadContextMenu>(mView, "radContextMenu1").Strip.Close();

            // The image link and the macro text are adjacent, so each insert goes in at the caret
            // left by the one before.
            Assert.Contains("[picture=" + picture.ID + "]Yours truly", mEditor.Text);
            Assert.Contains("Dear Sir,", mEditor.Text);

            string before = mEditor.Text;
            Select("Yours");
            WithModal(dialog =>
            {
                // Blanking the last text box and accepting must leave the text as it was; the
                // dialog is closed here if accepting left it open, so the test does not wait on
                // it.
                All(dialog.Controls).OfType<TextBox>().Last().Text = "";
                dialog.AcceptButton.PerformClick();
                if (dialog.Visible) dialog.Close();
            }, () => Field<RadItem>(mView, "miInsertHyperlink").PerformClick());
            Assert.Equal(before, mEditor.Text);
        }

        [Fact]
        public void J16_FilingTheSelectionAddsTagCharacterAndNotes()
        {
            OpenScene("Mira lit the lantern.");
            Select("lantern");
            Click("addTagToolStripMenuItem");
            Select("lit");
            Click("addTagToolStripMenuItem");
            Select("Mira");
            Click("addCharacterToolStripMenuItem");
            Doc("Mira").Notes = @"{\rtf1 Tall, \b quiet\b0 .}";
            Select("lit the lantern");
            // Showing the strip runs its Opening handler before the add-to-character entry is
            // searched; Single needs exactly one entry ending in "Mira".
            var menu = Field<RadContextMenu>(mView, "radContextMenu1");
            menu.Strip.Show(mEditor, Point.Empty);
            menu.Strip.Close();
            Field<RadMenuItem>(mView, "addToCharacterToolStripMenuItem").Items.Cast<RadItem>().Single(i => i.Text.EndsWith("Mira")).PerformClick();
            Form.CloseProject();
            Form.OpenProject(ProjectFile);

            // Tags are kept in the order they were added, joined by "|", and each one also joins
            // the project's global tags.
            Assert.Equal("lantern|lit", Doc("Scene 1").Tags);
            Assert.Contains("lantern", Program.Project.GlobalTags);
            Assert.Contains("lit", Program.Project.GlobalTags);
            Assert.Equal("Characters", FindNode("Mira").Parent.Text);
            using (var rtb = new RichTextBox { Rtf = Doc("Mira").Notes })
            {
                // The added text follows a "---" line, and the bold word from the earlier notes is
                // still bold.
                Assert.Contains("---\nlit the lantern", rtb.Text);
                rtb.Select(rtb.Text.IndexOf("quiet"), 5);
                Assert.True(rtb.SelectionFont.Bold);
            }
        }

        [Fact]
        public void J21_SplitMakesTheNextDocumentWithTheRestOfTheText()
        {
            OpenScene("First part. The Cellar Second part.");
            Select("The Cellar");
            Click("miSplitSelectionAsTitle");
            // The split makes "The Cellar" with the text after the title, " Second part." (2
            // words), and leaves "First part. " (2 words); the session count is 4 because the
            // title words leave the body.
            Assert.Equal(2, Doc("The Cellar").WordCount);
            Assert.Equal("Session: 4", Form.lblSessionWords.Text);
            // Select finds the first "part.", so Scene 1 keeps "First " and "New Scene" gets
            // "part. ", one word each; the session total stays 1 + 1 + 2 = 4.
            Select("part.");
            Click("miSplitAtSelection");
            Assert.Equal(1, Doc("New Scene").WordCount);
            Assert.Equal("Session: 4", Form.lblSessionWords.Text);
            Reopened();

            // Each new document is placed right after Scene 1, so the later split sits nearer to
            // it.
            Assert.Equal(new[] { "Scene 1", "New Scene", "The Cellar" }, FindNode("Chapter 1").Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("First ", mEditor.Text.TrimEnd('\n'));
            using (var rtb = new RichTextBox { Rtf = Doc("The Cellar").Body })
                Assert.Equal(" Second part.", rtb.Text.TrimEnd('\n'));
        }

        [Fact]
        public void J22_TheLockIconMakesTheDocumentReadOnlyAndItStaysLocked()
        {
            OpenScene("Finished.");
            PictureBox lockIcon = Field<PictureBox>(mView, "pbLock");
            Assert.NotNull(lockIcon.Image);
            // The icon's click is raised as a user click would raise it; the editor is read-only
            // at once, and Locked is kept after the reload.
            Raise(lockIcon, "OnClick", System.EventArgs.Empty);
            Assert.True(mEditor.ReadOnly);

            Assert.True(Reopened().ReadOnly);
            Assert.True(Doc("Scene 1").Locked);
        }
    }
}
