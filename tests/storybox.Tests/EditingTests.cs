using Xunit;

namespace storybox.Tests
{
    public class EditingTests : ProgramFixture
    {
        [Fact]
        public void J11_TextTypedIntoAnOpenedDocumentIsThereAfterReopening()
        {
            Form.NewProject(ProjectFile);
            DocumentView view = Form.OpenDocument(Doc("Scene 1").ID);
            RichTextBoxEx editor = Editor(view);
            editor.Text = "It was a dark night. The lantern swung.";
            editor.Select(9, 4);
            Form.CloseProject();

            Form.OpenProject(ProjectFile);

            Assert.Same(Form.ActiveDocView.BaseDocument, Doc("Scene 1"));
            RichTextBoxEx reopened = Editor(Form.ActiveDocView);
            Assert.Equal("It was a dark night. The lantern swung.", reopened.Text.TrimEnd('\n'));
            Assert.Equal(9, reopened.SelectionStart);
            Assert.Equal(4, reopened.SelectionLength);
        }

        [Fact]
        public void J12_StatusBarCountsFollowTyping()
        {
            Form.NewProject(ProjectFile);
            DocumentView view = Form.OpenDocument(Doc("Scene 1").ID);
            Editor(view).Text = "Three little words";

            Assert.Equal(3, view.WordCount);
            Assert.StartsWith("Project: 3", Form.lblProjectWords.Text);
            Assert.StartsWith("Story: 3", Form.lblStoryWords.Text);
            Assert.StartsWith("Today: 3", Form.lblDailyWords.Text);
            Assert.Equal("Session: 3", Form.lblSessionWords.Text);
        }
    }
}
