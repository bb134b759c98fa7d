using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls;
using Xunit;

namespace storybox.Tests
{
    /// <summary>The main window's search box and results, the find bar, and the web lookups.</summary>
    public class SearchTests : ProgramFixture
    {
        private void Write(string title, string text)
        {
            // Write reuses an existing scene with this title or adds a new Scene under Chapter 1,
            // sets its text through an editor, and then closes that view again.
            SBDocument doc = Title(title) ?? Form.AddNewDocumentToParent(title, SBDocument.DocumentTypes.Scene, Doc("Chapter 1"));
            Editor(Form.OpenDocument(doc.ID)).Text = text;
            Form.CloseDocument(doc.ID);
        }

        private SBDocument Title(string title)
        {
            // Title returns null when no tree node has the title. This matters because Doc goes
            // through FindNode, whose First throws when nothing matches.
            return All(Form.fileDrawer.Nodes).Any(n => n.Text == title) ? Doc(title) : null;
        }

        [Fact]
        public void J17_SearchListsTheDocumentsWithTheTermAndReplaceAllChangesEveryMatch()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            Write("Scene 1", "The lantern swung. Another lantern.");
            Write("Scene 2", "Dark and cold.");
            Write("Scene 3", "A LANTERN glowed.");

            Form.txtSearch.Text = "lantern";
            Form.cboSearchScope.SelectedIndex = (int)mainForm.SearchType.Everything;
            // Enter in the search box runs the search. Scene 3 is listed although it says
            // "LANTERN", so matching ignores case when Match Case is off.
            Raise(Form.txtSearch, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal(new[] { "Scene 1", "Scene 3" }, Form.lstSearchResults.Items.Cast<SBDocument>().Select(d => d.Title));

            Form.lstSearchResults.SelectedIndex = 0;
            // Double-clicking the first result opens Scene 1 with the first match selected and the
            // view's search menu shown.
            Raise(Form.lstSearchResults, "OnDoubleClick", EventArgs.Empty);
            DocumentView view = Form.ActiveDocView;
            Assert.Equal("Scene 1", view.BaseDocument.Title);
            Assert.Equal("lantern", Editor(view).SelectedText);
            Assert.True(Field<Control>(view, "menuSearch").Visible);

            Form.chkShowReplace.Checked = true;
            Form.txtReplace.Text = "lamp";
            // Replace All runs with the replace box shown. The project is reopened so the check
            // reads stored text, and TrimEnd removes the editor's trailing newline.
            Field<RadItem>(view, "mnuReplaceAll").PerformClick();
            Form.CloseProject();
            Form.OpenProject(ProjectFile);

            Assert.Equal("The lamp swung. Another lamp.", Editor(Form.OpenDocument(Doc("Scene 1").ID)).Text.TrimEnd('\n'));
            // With Match Case on, only Scene 3 matches. Search returns document IDs rather than
            // documents.
            Form.chkMatchCase.Checked = true;
            Assert.Equal(new[] { Doc("Scene 3").ID }, Form.Search("LANTERN", mainForm.SearchType.Everything, false));
        }

        [Fact]
        public void J17_WholeWordAndTextNotYetSavedCount()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            Write("Scene 2", "Two lanterns.");
            Write("Scene 3", "A Lantern.");
            Editor(Form.OpenDocument(Doc("Scene 1").ID)).Text = "One lantern.";
            // With Whole Word on, "lanterns" in Scene 2 does not match and "lant" matches nothing.
            // Scene 1's text exists only in its open editor, yet it still counts.
            Form.chkWholeWord.Checked = true;

            Assert.Equal(new[] { Doc("Scene 1").ID, Doc("Scene 3").ID }, Form.Search("lantern", mainForm.SearchType.Everything, false));
            Assert.Empty(Form.Search("lant", mainForm.SearchType.Everything, false));
            // Changing the open editor's text removes Scene 1 from the next search straight away.
            Editor(Form.ActiveDocView).Text = "One lamp.";
            Assert.Equal(new[] { Doc("Scene 3").ID }, Form.Search("lantern", mainForm.SearchType.Everything, false));
        }

        [Fact]
        public void J20_LookupsAndLinksHandTheBuiltAddressToTheBrowser()
        {
            OpenScene("the old lighthouse keeper");
            // Start 4, length 14 selects "old lighthouse".
            mEditor.Select(4, 14);

            // OpenedInBrowser waits until four addresses have been logged. They are sorted with
            // ordinal order because the test does not depend on the order in which they were
            // opened.
            string[] urls = OpenedInBrowser(4, () =>
            {
                Field<RadItem>(mView, "lookupGoogleMenuItem").PerformClick();
                Field<RadItem>(mView, "lookupWikipedia").PerformClick();
                Field<RadItem>(mView, "lookupDictionaryComMenuItem").PerformClick();
                typeof(RichTextBox).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mEditor, new object[] { new LinkClickedEventArgs("http://example.org/a%20b") });
            });

            // Dictionary lookup uses only the first word. Wikipedia joins the words with an
            // underscore and Google with a plus. The link's %20 reaches the browser as a space.
            Assert.Equal(new[] {
                "http://dictionary.reference.com/browse/old",
                "http://example.org/a b",
                "http://wikipedia.org/wiki/Special:Search/old_lighthouse",
                "https://www.google.com/#q=old+lighthouse" }, urls.OrderBy(u => u, StringComparer.Ordinal));
        }
    }
}
