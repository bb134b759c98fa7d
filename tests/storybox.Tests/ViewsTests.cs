/*
 * Tests cover the storyboard, outline and picture pages of a document view, reaching its private
 * controls through Field and calling protected event methods with Raise or reflection. OpenChapter
 * builds a new project whose Chapter 1 holds Scene 1 to Scene 3 and shows the chapter on a chosen
 * tab. OutlineCell and EditOutline find and edit cells in the DataGridView hosted inside the
 * Telerik outline grid. Most tests close and reopen the project file to confirm that changes were
 * stored. One test writes a first-start setting 40 days back and expects outline edits to be
 * refused.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Xunit;

namespace storybox.Tests
{
    /// <summary>The storyboard, outline and picture pages of a document view.</summary>
    public class ViewsTests : ProgramFixture
    {
        /// <summary>A chapter with three scenes, opened on the given page.</summary>
        private void OpenChapter(string page)
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            // Scene 2 and Scene 3 join the Scene 1 that the new project already places under
            // Chapter 1.
            Form.AddNewDocumentToParent("Scene 2", SBDocument.DocumentTypes.Scene, Doc("Chapter 1"));
            Form.AddNewDocumentToParent("Scene 3", SBDocument.DocumentTypes.Scene, Doc("Chapter 1"));
            // The opened view is kept in mView, which every helper and test below reads.
            mView = Form.OpenDocument(Doc("Chapter 1").ID);
            Field<RadPageView>(mView, "tabDocViews").SelectedPage = Field<RadPageViewPage>(mView, page);
        }

        private DataGridViewCell OutlineCell(string title, string column)
        {
            var grid = Field<RadGridView>(mView, "gvOutline");
            // Rows are found by title, so two rows with the same title make Single throw.
            GridViewRowInfo row = grid.Rows.Cast<GridViewRowInfo>().Single(r => (string)r.Cells["colTitle"].Value == title);
            // The Telerik row's Index is used as the row number in the single hosted DataGridView,
            // so both must list rows in the same order.
            return grid.Controls.OfType<DataGridView>().Single().Rows[row.Index].Cells[column];
        }

        /// <summary>Types into an outline cell as a user does: begin the edit, type, leave the cell.</summary>
        private bool EditOutline(string title, string column, string text)
        {
            DataGridViewCell cell = OutlineCell(title, column);
            DataGridView grid = cell.DataGridView;
            grid.CurrentCell = cell;
            // F2 sent through OnKeyDown starts the edit the way a user would, instead of calling
            // BeginEdit directly.
            Raise(grid, "OnKeyDown", new KeyEventArgs(Keys.F2));
            // A grid that refuses the edit, as in the expired-trial test, yields false without
            // typing anything.
            if (!grid.IsCurrentCellInEditMode) return false;
            grid.EditingControl.Text = text;
            // EndEdit commits the typed text and leaves the cell, which is what carries the value
            // to the document.
            grid.EndEdit();
            return true;
        }

        [Fact]
        public void J23_StoryboardShowsACardPerChildAndADraggedCardReordersTheChapter()
        {
            OpenChapter("tabStoryboard");
            IndexCard[] cards = Field<Panel>(mView, "pnlStoryboard").Controls.Cast<IndexCard>().ToArray();
            Assert.Equal(new[] { "Scene 1", "Scene 2", "Scene 3" }, cards.Select(c => c.Document.Title));
            int top = cards[0].Top;
            var scrollBar = Field<ScrollBar>(mView, "sbStoryboard");
            scrollBar.Value = 60;
            // Setting Value does not raise the Scroll event, so OnScroll is invoked directly with
            // a ThumbTrack to position 60.
            typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(scrollBar, new object[] { new ScrollEventArgs(ScrollEventType.ThumbTrack, 60) });
            // Messages are pumped for about 400 ms (20 rounds of 20 ms) so the cards have time to
            // move.
            for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            // Scrolling by 60 must lift the first card by exactly 60 pixels.
            Assert.Equal(top - 60, cards[0].Top);

            IndexCard third = cards[2], first = cards[0];
            Raise(third, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
            Cursor.Position = first.PointToScreen(new Point(10, 10));
            // The release point is given relative to the third card: with first.Top 0 and
            // third.Top 200 it is y = -190, the same screen point the cursor was moved to on the
            // first card.
            Raise(third, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, first.Left - third.Left + 10, first.Top - third.Top + 10, 0));
            Form.CloseProject();
            Form.OpenProject(ProjectFile);

            // Dropping the third card on the first must move Scene 3 to the front in the saved
            // tree.
            Assert.Equal(new[] { "Scene 3", "Scene 1", "Scene 2" }, FindNode("Chapter 1").Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        [Fact]
        public void J24_OutlineShowsTheTreeAndEditsReachTheDocuments()
        {
            OpenChapter("tabOutline");
            var grid = Field<RadGridView>(mView, "gvOutline");
            Assert.Equal(new[] { "Chapter 1", "Scene 1", "Scene 2", "Scene 3" }, grid.Rows.Cast<GridViewRowInfo>().Select(r => (string)r.Cells["colTitle"].Value));
            // Row 1 is Scene 1, whose parent column must hold the chapter's ID; Convert accepts
            // whatever numeric type the cell stores.
            Assert.Equal(Doc("Chapter 1").ID, Convert.ToInt32(grid.Rows[1].Cells["colParent"].Value));

            var gridLines = Field<RadMenuItem>(mView, "miGridLines");
            gridLines.IsChecked = false;
            // The item is unchecked before the click, and the checks below expect the cells drawn
            // without borders afterwards.
            gridLines.PerformClick();
            Assert.NotNull(OutlineCell("Scene 1", "colTitle").FormattedValue);
            Assert.Equal(DataGridViewCellBorderStyle.None, OutlineCell("Scene 1", "colTitle").DataGridView.CellBorderStyle);

            Assert.True(EditOutline("Scene 2", "colSynopsis", "They meet at the inn."));
            Assert.True(EditOutline("Scene 3", "colTitle", "The Inn"));
            string html = Path.Combine(Folder, "Chapter 1_outline.htm");
            // The export's save dialog is answered with a path in the test folder, and the file is
            // then read to find the edited synopsis.
            AnswerFileDialog(html, () => Field<Telerik.WinControls.RadItem>(mView, "miOutlineExport").PerformClick());
            Assert.Contains("They meet at the inn.", File.ReadAllText(html));
            Form.CloseProject();
            Form.OpenProject(ProjectFile);

            Assert.Equal("They meet at the inn.", Doc("Scene 2").Synopsis);
            // The scene is looked up by its new title, so the rename must reach the tree.
            Assert.Equal("The Inn", FindNode("The Inn").Text);
        }

        [Fact]
        public void J24_TheStatusPickedInTheMainWindowAndTheOutlineShowInBoth()
        {
            OpenChapter("tabOutline");
            Assert.Equal("Not Set", Form.cboStatus.Text);
            Form.cboStatus.SelectedItem = "First Draft";
            // A status picked in the main window's combo box must appear in the outline's status
            // cell.
            Assert.Equal("First Draft", OutlineCell("Chapter 1", "colStatus").Value);

            Assert.True(EditOutline("Chapter 1", "colStatus", "Done"));
            Assert.Equal("Done", Form.cboStatus.Text);
            Form.CloseProject();
            Form.OpenProject(ProjectFile);
            // The document stores a status ID, so the text "Done" is mapped through the project
            // before comparing.
            Assert.Equal(Program.Project.IDForStatusText("Done"), Doc("Chapter 1").Status);
        }

        [Fact]
        public void J24_OutlineRefusesEditsOnceTheTrialHasRunOut()
        {
            // A first start 40 days back, written as yyyy-MM-dd, is expected to put the program
            // past its trial.
            Program.WriteSetting("firststart", DateTime.Today.AddDays(-40).ToString("yyyy-MM-dd"));
            OpenChapter("tabOutline");

            Assert.False(EditOutline("Scene 2", "colSynopsis", "Not kept."));
            // The refused edit must leave the synopsis empty.
            Assert.Equal("", Doc("Scene 2").Synopsis);
        }

        [Fact]
        public void J25_AnImportedPictureIsStoredAndShownAfterReopening()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            SBDocument picture = Form.AddNewDocumentToParent("Map", SBDocument.DocumentTypes.Picture, Doc("Chapter 1"));
            mView = Form.OpenDocument(picture.ID);
            string png = Path.Combine(Folder, "map.jpg");
            using (var bmp = new Bitmap(30, 20))
            {
                // A single solid colour keeps the test stable under lossy JPEG compression.
                using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
                bmp.Save(png, System.Drawing.Imaging.ImageFormat.Jpeg);
            }

            AnswerFileDialog(png, () => Field<Telerik.WinControls.RadItem>(mView, "mnuPicImport").PerformClick());
            Form.CloseProject();
            Form.OpenProject(ProjectFile);
            mView = Form.OpenDocument(Doc("Map").ID);

            Image shown = Field<PictureBox>(mView, "pictureBox1").Image;
            Assert.Equal(new Size(30, 20), shown.Size);
            using (var drawn = new Bitmap(30, 20))
            {
                // The shown image is redrawn into a plain bitmap so pixels can be read whatever
                // format it was loaded as.
                using (Graphics g = Graphics.FromImage(drawn)) g.DrawImage(shown, 0, 0);
                // The ranges allow for JPEG noise while still requiring a strongly red pixel.
                Assert.InRange(drawn.GetPixel(3, 4).R, 200, 255);
                Assert.InRange(drawn.GetPixel(3, 4).G, 0, 60);
            }
            // The cast to Image chooses the SetPicture overload for a null argument.
            Doc("Map").SetPicture((Image)null);
            Assert.Null(Doc("Map").Picture);
        }
    }
}
