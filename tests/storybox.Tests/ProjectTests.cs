/*
 * Tests of the project lifecycle: opening from a startup path, refusing a missing path, the tree
 * of a new project, upgrading an older file, and what closing saves. They drive mainForm and
 * Program.Project. Some also open the .sbx file directly with System.Data.SQLite to change its
 * tables or read them back.
 */
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace storybox.Tests
{
    public class ProjectTests : ProgramFixture
    {
        [Fact]
        public void J1_StartingWithAPathOpensThatProjectAndAMissingOneIsRefused()
        {
            // The project is created and closed first, so StartupFile names an existing file. The
            // asserts show that Show is what opens it.
            Form.NewProject(ProjectFile);
            Form.CloseProject();
            Form.StartupFile = ProjectFile;
            Form.Show();
            Assert.Equal(ProjectFile, Program.CurrentProjectFileName);
            Assert.Equal("Story", Form.fileDrawer.Nodes[0].Text);

            string missing = Path.Combine(Folder, "missing.sbx");
            // Answer clicks OK on the message box shown for the missing path. OpenProject returns
            // false and creates no file there.
            Answer(System.Windows.Forms.DialogResult.OK, () => Assert.False(Form.OpenProject(missing)));
            Assert.False(File.Exists(missing));
        }

        [Fact]
        public void J2_NewProjectHasTheRootsAndAFirstChapterInTheFileDrawer()
        {
            Assert.True(Form.NewProject(ProjectFile));

            // The six root nodes must appear in exactly this order.
            Assert.Equal(new[] { "Story", "Characters", "Locations", "Items", "Box Of Notes", "Trash" },
                Form.fileDrawer.Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Text).ToArray());
            var chapter = FindNode("Chapter 1");
            Assert.Equal("Story", chapter.Parent.Text);
            Assert.Equal("Scene 1", chapter.Nodes[0].Text);
        }

        [Fact]
        public void J3_OpeningAnOlderProjectBacksItUpAndUpgradesIt()
        {
            Form.NewProject(ProjectFile);
            Form.CloseProject();
            // The file is made to look older by dropping the documents.selection column and
            // setting projectversion to 2.0.4. The using block closes this connection before
            // OpenProject reads the file.
            using (var c = new SQLiteConnection("Data Source=" + ProjectFile))
            {
                c.Open();
                var cmd = c.CreateCommand();
                cmd.CommandText = "alter table documents drop column selection; update project_properties set value = '2.0.4' where name = 'projectversion'";
                cmd.ExecuteNonQuery();
            }

            Assert.True(Form.OpenProject(ProjectFile));

            // Opening keeps a copy with the suffix .1.bak and raises Version to
            // LatestProjectCodeVersion. Scene 1's SelStart then reads 0 even though its column had
            // been dropped.
            Assert.True(File.Exists(ProjectFile + ".1.bak"));
            Assert.Equal(Program.Project.LatestProjectCodeVersion, Program.Project.Version);
            Assert.Equal("Chapter 1", FindNode("Chapter 1").Text);
            Assert.Equal(0, Doc("Scene 1").SelStart);
        }

        [Fact]
        public void J4_CloseKeepsWordCountsAndPropertiesAndClearsTheOpenMark()
        {
            Form.NewProject(ProjectFile);
            DocumentView view = Form.OpenDocument(Doc("Scene 1").ID);
            // Five words typed before closing must come back as both the document's and the
            // project's word count after reopening.
            Editor(view).Text = "One two three four five.";
            Program.Project.Title = "The Lantern";
            Form.CloseProject();

            Assert.True(Form.OpenProject(ProjectFile));

            Assert.Equal("The Lantern", Program.Project.Title);
            Assert.Equal(5, Doc("Scene 1").WordCount);
            Assert.Equal(5, Program.Project.TotalWordCount);
            // The open mark reads "True" while the project is open. The final query reads "False"
            // straight from the file after closing.
            Assert.Equal("True", Program.Project.LoadValue("open", ""));
            Form.Show();
            // CloseProject must also hide the Tasks and Outline Builder windows and empty all four
            // word-count labels.
            System.Windows.Forms.Form tasks = Form.ShowTasks(), builder = Form.ShowOutlineBuilder();
            Form.CloseProject();
            Assert.False(tasks.Visible || builder.Visible);
            Assert.Equal("", Form.lblProjectWords.Text + Form.lblStoryWords.Text + Form.lblDailyWords.Text + Form.lblSessionWords.Text);
            using (var c = new SQLiteConnection("Data Source=" + ProjectFile))
            {
                c.Open();
                var cmd = c.CreateCommand();
                cmd.CommandText = "select value from project_properties where name = 'open'";
                Assert.Equal("False", cmd.ExecuteScalar());
            }
        }
    }
}
