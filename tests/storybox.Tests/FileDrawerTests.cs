/*
 * Drives the main form's file drawer through its right-click menu. It checks that new, renamed,
 * moved, duplicated and deleted documents keep their place once the project is reloaded, and that
 * hovering a node shows its details. DrawerCommand selects a node, opens the drawer menu, finds an
 * entry by its text and clicks it. Reopen reloads the same project file, so each check reads what
 * was saved.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace storybox.Tests
{
    public class FileDrawerTests : ProgramFixture
    {
        /// <summary>Right-clicks the node and clicks the drawer menu's entry, as the user does.</summary>
        private void DrawerCommand(string nodeTitle, string command)
        {
            Form.fileDrawer.SelectedNode = (Telerik.WinControls.UI.RadTreeNode)FindNode(nodeTitle);
            Form.drawerMenu.Strip.Show(Form.fileDrawer, Point.Empty);
            // First throws InvalidOperationException when no entry has the given text.
            ToolStripItem item = Form.drawerMenu.Strip.Items.Cast<ToolStripItem>().First(i => i.Text == command);
            Form.drawerMenu.Strip.Close();
            item.PerformClick();
        }

        private void Reopen()
        {
            Form.CloseProject();
            Form.OpenProject(ProjectFile);
        }

        [Fact]
        public void J7_NewDocumentsFromTheDrawerMenuAreMadeUnderTheSelectedNode()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            DrawerCommand("Chapter 1", "New Scene");
            DrawerCommand("Characters", "New Character");
            DrawerCommand("Box Of Notes", "New Dated Note");
            Reopen();

            // The new scene comes after Scene 1 and belongs to Story.
            Assert.Equal(new[] { "Scene 1", "New Scene" }, FindNode("Chapter 1").Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(SBDocument.DocumentTypes.Scene, Doc("New Scene").RealDocType);
            Assert.Equal(Doc("Story").ID, Doc("New Scene").StoryID);
            Assert.Equal("Characters", FindNode("New Character").Parent.Text);
            // A dated note is titled with today's short date and placed under Box Of Notes.
            Assert.Equal("Box Of Notes", FindNode(DateTime.Now.ToShortDateString()).Parent.Text);
        }

        [Fact]
        public void J8_RenamedMovedAndDuplicatedNodesAreKept()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            Editor(Form.OpenDocument(Doc("Scene 1").ID)).Text = "Five words are in here.";
            Form.CloseDocument(Doc("Scene 1").ID);
            DrawerCommand("Chapter 1", "New Scene");
            DrawerCommand("New Scene", "Rename");
            Assert.True(Form.IsFileDrawerInEditMode());
            // Renaming goes through the drawer's edit box; ending the edit commits "The Cellar".
            Form.fileDrawer.Controls.OfType<TextBox>().Single().Text = "The Cellar";
            Form.EndFileDrawerEdit();
            DrawerCommand("The Cellar", "Move Up");
            // Duplicating Chapter 1 copies its scenes: both chapters list the same order, the
            // copies get their own ids, and Scene 1's five words count twice, giving a total of
            // 10.
            DrawerCommand("Chapter 1", "Duplicate");
            Reopen();

            TreeNode[] chapters = FindNode("Story").Nodes.Cast<TreeNode>().ToArray();
            Assert.Equal(2, chapters.Length);
            foreach (TreeNode chapter in chapters)
                Assert.Equal(new[] { "The Cellar", "Scene 1" }, chapter.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.NotEqual(chapters[0].Nodes[0].Name, chapters[1].Nodes[0].Name);
            Assert.Equal(5, Program.Project.OpenDocument(Convert.ToInt32(chapters[1].Nodes[1].Name)).WordCount);
            Assert.Equal(10, Program.Project.TotalWordCount);
        }

        [Fact]
        public void J9_DeleteMovesToTrashAndEmptyTrashDeletesForGood()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            DrawerCommand("Characters", "New Character");
            int id = Doc("New Character").ID;
            DocumentView chapter = Form.OpenDocument(Doc("Chapter 1").ID);
            // The chapter's outline tab is showing, so deleting Scene 1 must refresh its rows down
            // to the chapter alone.
            Field<Telerik.WinControls.UI.RadPageView>(chapter, "tabDocViews").SelectedPage = Field<Telerik.WinControls.UI.RadPageViewPage>(chapter, "tabOutline");
            DrawerCommand("Scene 1", "Delete");
            var outline = Field<Telerik.WinControls.UI.RadGridView>(chapter, "gvOutline");
            Assert.Equal(new[] { "Chapter 1" }, outline.Rows.Cast<Telerik.WinControls.UI.GridViewRowInfo>().Select(r => (string)r.Cells["colTitle"].Value));
            DrawerCommand("New Character", "Delete");
            Assert.Equal("Trash", FindNode("New Character").Parent.Text);
            Assert.True(Program.Project.IsInTrash(id));

            // Empty Trash asks first; after Yes and a reload, no node carries the deleted id.
            Answer(DialogResult.Yes, () => DrawerCommand("Trash", "Empty Trash"));
            Reopen();

            Assert.Empty(FindNode("Trash").Nodes);
            Assert.Empty(Program.Project.GetChildrenOf((int)SBProject.Folders.Trash));
            Assert.DoesNotContain(All(Form.fileDrawer.Nodes), n => n.Name == id.ToString());
        }

        [Fact]
        public void J10_HoveringANodeShowsItsWordsStatusAndDates()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            Editor(Form.OpenDocument(Doc("Scene 1").ID)).Text = "Four words in here";
            Form.CloseDocument(Doc("Scene 1").ID);
            TreeNode chapter = FindNode("Chapter 1");
            Rectangle r = chapter.Bounds;
            // The mouse moves two pixels inside the node; the drawer's own tooltips stay off, and
            // the text goes on the node itself.
            Raise(Form.fileDrawer, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, r.X + 2, r.Y + 2, 0));
            Assert.False(Form.fileDrawer.ShowNodeToolTips);

            // The chapter has no words of its own and its scene has four, shown as 0(4).
            Assert.Contains("Word Count: 0(4)", chapter.ToolTipText);
            Assert.Contains("Status: ", chapter.ToolTipText);
            Assert.Contains("Created: " + DateTime.Now.ToShortDateString(), chapter.ToolTipText);
        }
    }
}
