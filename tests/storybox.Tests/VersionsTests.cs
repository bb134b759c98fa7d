/*
 * Tests drive the Project menu on the main form to save, restore and delete named versions of a
 * scene's text, and to produce statistics and word-usage pages. SaveVersion and OnVersion each
 * open a modal dialog with a menu click, and the action given to WithModal fills or clicks
 * controls inside it, found by name or button text. The version test closes and reopens the
 * project file, so it checks what was written to disk and not only what the open form holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace storybox.Tests
{
    /// <summary>Versions, statistics and word usage from the Project menu.</summary>
    public class VersionsTests : ProgramFixture
    {
        private void SaveVersion(string name)
        {
            WithModal(dialog =>
            {
                // Single throws unless exactly one control in the dialog is named txtName, so a
                // renamed or duplicated control fails the test here.
                All(dialog.Controls).Single(c => c.Name == "txtName").Text = name;
                All(dialog.Controls).OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            }, () => MenuClick("Project", "Save Version..."));
        }

        /// <summary>Opens the versions list, selects the named version and clicks the button.</summary>
        private void OnVersion(string name, string button)
        {
            WithModal(dialog =>
            {
                var list = (ListView)All(dialog.Controls).Single(c => c.Name == "lstVersions");
                // The version name is matched against the second column of the list, not the
                // first.
                list.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == name).Selected = true;
                All(dialog.Controls).OfType<Button>().Single(b => b.Text == button).PerformClick();
                // If the button left the dialog open, it is closed here so the menu command that
                // opened it can finish.
                if (dialog.Visible) dialog.Close();
            }, () => MenuClick("Project", "Versions..."));
        }

        [Fact]
        public void J30_ARestoredVersionBringsTheOldTextBackAndADeletedOneIsGone()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            Editor(Form.OpenDocument(Doc("Scene 1").ID)).Text = "The first draft.";
            SaveVersion("draft 1");
            Editor(Form.ActiveDocView).Text = "A rewrite.";
            SaveVersion("draft 2");

            OnVersion("draft 1", "Restore");
            // Trailing newlines are ignored, so only the restored words are compared.
            Assert.Equal("The first draft.", Editor(Form.ActiveDocView).Text.TrimEnd('\n'));
            OnVersion("draft 2", "Delete");
            Form.CloseProject();
            Form.OpenProject(ProjectFile);

            Assert.Equal("The first draft.", Editor(Form.ActiveDocView).Text.TrimEnd('\n'));
            // Only draft 1 may remain once the project is read back after the delete.
            Assert.Equal(new[] { "draft 1" }, Program.Project.GetVersions().Select(v => v.Name));
        }

        [Fact]
        public void J31_StatisticsAndWordUsagePagesGoToTheBrowser()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            Editor(Form.OpenDocument(Doc("Scene 1").ID)).Text = "lamp lamp lamp oil";
            // Chapter 1, the parent of Scene 1, is selected in the drawer before both reports are
            // requested.
            Form.fileDrawer.SelectedNode = (Telerik.WinControls.UI.RadTreeNode)FindNode("Chapter 1");

            // Both menu commands must each send one page to the browser; the returned paths are
            // told apart below by file name.
            string[] pages = OpenedInBrowser(2, () =>
            {
                MenuClick("Project", "Statistics");
                MenuClick("Project", "Word Usage");
            });

            string statistics = File.ReadAllText(pages.Single(p => p.EndsWith("statistics.htm")));
            Assert.Contains(DateTime.Today.ToShortDateString(), statistics);
            // Spaces are stripped so a cell holding 4, the word count of "lamp lamp lamp oil",
            // matches however it is padded.
            Assert.Contains(">4<", statistics.Replace(" ", ""));
            string usage = File.ReadAllText(pages.Single(p => p.EndsWith("wordusage.htm")));
            // The pattern allows attributes on the count cell: lamp occurs 3 times and oil once.
            Assert.Matches("lamp</td><td[^>]*>3<", usage);
            Assert.Matches("oil</td><td[^>]*>1<", usage);
        }
    }
}
