/*
 * Checks that reopening the project restores the scene's text, selection and scroll position, and
 * that the status bar's word counts follow edits across documents.
 */
using System.Linq;
using Xunit;

namespace storybox.Tests
{
    public class EditingTests : ProgramFixture
    {
        [Fact]
        public void J11_TextSelectionAndScrollPositionAreThereAfterReopening()
        {
            OpenScene(string.Concat(System.Linq.Enumerable.Range(1, 60).Select(i => "Line " + i + " of the scene.\n")));
            int line26 = mEditor.GetFirstCharIndexFromLine(25);
            mEditor.Select(line26, "Line 26 of the scene.".Length);
            mEditor.ScrollToChar(mEditor.GetFirstCharIndexFromLine(6));
            string text = mEditor.Text;
            Form.CloseProject();

            Form.OpenProject(ProjectFile);

            Assert.Same(Form.ActiveDocView.BaseDocument, Doc("Scene 1"));
            RichTextBoxEx reopened = Editor(Form.ActiveDocView);
            // Trailing newlines are trimmed because a reload may end the text with a different
            // number of them.
            Assert.Equal(text.TrimEnd('\n'), reopened.Text.TrimEnd('\n'));
            Assert.Equal(line26, reopened.SelectionStart);
            Assert.Equal("Line 26 of the scene.", reopened.SelectedText);
            // The character at the editor's top-left corner is the first visible one, so this
            // compares the restored scroll with line index 6.
            Assert.Equal(reopened.GetFirstCharIndexFromLine(6), reopened.GetCharIndexFromPosition(new System.Drawing.Point(0, 0)));
        }

        [Fact]
        public void J12_StatusBarCountsFollowTyping()
        {
            OpenScene("Three little words");
            DocumentView view = mView;

            Assert.Equal(3, view.WordCount);
            Assert.StartsWith("Project: 3", Form.lblProjectWords.Text);
            Assert.StartsWith("Story: 3", Form.lblStoryWords.Text);
            Assert.StartsWith("Today: 3", Form.lblDailyWords.Text);
            Assert.Equal("Session: 3", Form.lblSessionWords.Text);

            SBDocument other = Form.AddNewDocumentToParent("Scene 2", SBDocument.DocumentTypes.Scene, Doc("Chapter 1"));
            // Two words in a new scene raise the project total from 3 to 5; switching back to
            // Scene 1 must keep 5.
            Editor(Form.OpenDocument(other.ID)).Text = "Two more";
            Assert.StartsWith("Project: 5", Form.lblProjectWords.Text);
            Form.OpenDocument(Doc("Scene 1").ID);
            Assert.StartsWith("Project: 5", Form.lblProjectWords.Text);
            Assert.StartsWith("Today: 5", Form.lblDailyWords.Text);
        }
    }
}
