/*
 * Tests that Project > Settings and Tools > Preferences take effect and persist. EditSettings
 * opens each dialog from the menu, edits the object its PropertyGrid shows and clicks OK. The
 * asserts then look at Program.Project, the form's labels and progress bars, open editors, a
 * listener on DefaultIndentChanged, and the macro submenu of a document view.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Xunit;

namespace storybox.Tests
{
    /// <summary>Project > Settings and Tools > Preferences.</summary>
    public class SettingsTests : ProgramFixture
    {
        /// <summary>Opens the menu entry's dialog, edits its settings object as the grid does and clicks OK.</summary>
        private void EditSettings<T>(string menu, string item, Action<T> edit)
        {
            // WithModal starts polling for the dialog before MenuClick opens it modally. The edit
            // goes straight to the grid's SelectedObject, and OK closes the dialog.
            WithModal(dialog =>
            {
                edit((T)All(dialog.Controls).OfType<PropertyGrid>().Single().SelectedObject);
                All(dialog.Controls).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            }, () => MenuClick(menu, item));
        }

        [Fact]
        public void J5_TitleAndDailyGoalSetInTheSettingsAreKept()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            // With goal calculation off, the daily goal of 500 survives a reopen. It also sets the
            // daily progress bar's maximum, and the form title starts with the project title.
            EditSettings<ProjectSettings>("Project", "Settings...", s => { s.Title = "The Lantern"; s.CalculateGoals = false; s.DailyWordCountGoal = 500; });
            Form.CloseProject();
            Form.OpenProject(ProjectFile);

            Assert.Equal("The Lantern", Program.Project.Title);
            Assert.Equal(500, Program.Project.DailyWordCountGoal);
            Assert.Equal(500, Form.pbDailyGoal.Maximum);
            Assert.StartsWith("StoryBox - The Lantern", Form.Text);

            // With calculation on, the story label shows "0 / 1000" right away. After a reopen,
            // ten words ("Ten words" plus eight "more") give "10 / 1000", and the daily goal
            // becomes the story daily goal of 50.
            EditSettings<ProjectSettings>("Project", "Settings...", s => { s.CalculateGoals = true; s.StoryWordCountGoal = 1000; s.StoryDailyWordCountGoal = 50; });
            Assert.Equal("Story: 0 / 1000", Form.lblStoryWords.Text);
            Form.CloseProject();
            Form.OpenProject(ProjectFile);
            Editor(Form.OpenDocument(Doc("Scene 1").ID)).Text = "Ten words " + string.Join(" ", Enumerable.Repeat("more", 8));
            Assert.Equal("Story: 10 / 1000", Form.lblStoryWords.Text);
            Assert.Equal(50, Program.Project.DailyWordCountGoal);
            Assert.Equal(10, Form.pbStoryDailyGoal.Value);
            Assert.True(Form.pbStoryDailyGoal.Visible);
        }

        [Fact]
        public void J6_PreferencesReachTheOpenViewsAndTheMacroMenu()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            DocumentView view = Form.OpenDocument(Doc("Scene 1").ID);
            Editor(view).Text = "Some words here.\nMore words.";
            Editor(view).Select(0, 4);
            // The first four characters are made bold before the close and reopen, so the font
            // change later must keep that bold. ActiveDocView is the view restored when the
            // project opens.
            Editor(view).SelectionFont = new Font(Editor(view).Font, FontStyle.Bold);
            Form.CloseProject();
            Form.OpenProject(ProjectFile);
            view = Form.ActiveDocView;
            int indentSent = 0;
            // The listener records the value carried by DefaultIndentChanged and is removed once
            // the dialog has closed.
            Program.DefaultIndentChangedHandler listener = value => indentSent = value;
            Program.DefaultIndentChanged += listener;
            EditSettings<Preferences>("Tools", "Preferences...", p =>
            {
                p.FirstLineIndent = 45;
                p.DocumentFont = new Font("DejaVu Sans", 14f);
                p.Macros = "sig=Yours truly";
            });
            Program.DefaultIndentChanged -= listener;

            Assert.Equal(45, indentSent);
            Assert.Equal(45, Program.FirstLineIndent);
            RichTextBoxEx editor = Editor(view);
            // "words" at 5..9 takes the new family and size. The bold first word keeps its bold
            // but also takes the new family.
            editor.Select(5, 5);
            Assert.Equal("DejaVu Sans", editor.SelectionFont.FontFamily.Name);
            Assert.Equal(14f, editor.SelectionFont.Size);
            editor.Select(0, 4);
            Assert.True(editor.SelectionFont.Bold);
            Assert.Equal("DejaVu Sans", editor.SelectionFont.FontFamily.Name);
            DocumentView other = Form.OpenDocument(Doc("Chapter 1").ID);
            var menu = Field<RadContextMenu>(other, "radContextMenu1");
            // The context menu is shown and the Insert submenu expanded before the macro items are
            // read, then the menu is closed. The list holds just "sig", the part of "sig=Yours
            // truly" before the equals sign.
            menu.Strip.Show(Editor(other), Point.Empty);
            var insert = Field<RadMenuItem>(other, "insertMenuItem");
            insert.ShowChildItems();
            var macros = Field<RadMenuItem>(other, "miInsertMacro");
            menu.Strip.Close();
            Assert.Equal(new[] { "sig" }, macros.Items.Cast<RadItem>().Select(i => i.Text));
        }
    }
}
