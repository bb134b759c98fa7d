/*
 * Tests of the timer's sprint word count, the task list and the outline builder. The helpers find
 * the single DataGridView of a tool window and type into it, tick it, select in it and send keys
 * to it. Task and outline rows are then checked after Reopen closes the project and opens it
 * again. Texts reads only rows that have a Tag, which leaves out the placeholder row used for
 * adding.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Xunit;

namespace storybox.Tests
{
    /// <summary>The timer's timed word count, the task list and the outline builder.</summary>
    public class ToolsTests : ProgramFixture
    {
        private static DataGridView Cells(Form window)
        {
            // Single throws unless the window holds exactly one DataGridView.
            return All(window.Controls).OfType<DataGridView>().Single();
        }

        /// <summary>Types into the grid's last line, as a user adds a row.</summary>
        private static void AddLine(Form window, string column, string text)
        {
            DataGridView grid = Cells(window);
            // The last row is the one used for adding. BeginEdit(true) selects the cell's text
            // before it is replaced, and DoEvents lets the grid handle the messages the edit
            // posted before the next call.
            grid.CurrentCell = grid.Rows[grid.Rows.Count - 1].Cells[column];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.EndEdit();
            Application.DoEvents();
        }

        private static void Tick(Form window, int row, string column)
        {
            DataGridView grid = Cells(window);
            grid.CurrentCell = grid.Rows[row].Cells[column];
            grid.BeginEdit(true);
            // The value is set inside an edit so that EndEdit commits it as a user's tick would.
            grid.CurrentCell.Value = true;
            grid.EndEdit();
        }

        private static string[] Texts(Form window, string column)
        {
            DataGridView grid = Cells(window);
            // Rows without a Tag are skipped, such as the "Click here to add new task"
            // placeholder.
            return grid.Rows.Cast<DataGridViewRow>().Where(r => r.Tag != null).Select(r => Convert.ToString(r.Cells[column].Value)).ToArray();
        }

        private static void Button(Form window, string text)
        {
            All(window.Controls).OfType<Button>().Single(b => b.Text == text).PerformClick();
        }

        private static void Select(Form window, int row)
        {
            DataGridView grid = Cells(window);
            // The first visible cell is chosen because DataGridView refuses a hidden cell as
            // CurrentCell.
            grid.CurrentCell = grid.Rows[row].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
        }

        /// <summary>A key message (down 0x100, up 0x101), as the focused control gets it from the keyboard.</summary>
        private static void Key(Control control, int message, Keys key)
        {
            Message m = Message.Create(control.Handle, message, (IntPtr)key, IntPtr.Zero);
            // WndProc is protected, so it is invoked by reflection, and only when
            // PreProcessMessage has not already handled the key.
            if (!control.PreProcessMessage(ref m))
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { m });
        }

        private void Reopen()
        {
            Form.CloseProject();
            Form.OpenProject(ProjectFile);
        }

        [Fact]
        public void J32_ASprintSetToTenSecondsCountsTheWordsTypedInIt()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            RichTextBoxEx editor = Editor(Form.OpenDocument(Doc("Scene 1").ID));
            editor.Text = "Already here.";
            // setTime types into the dialog's masked box and presses Return. The 10 seconds set
            // first must survive the later empty entry, since the label reads 00:00:10 when the
            // sprint starts.
            Action<string> setTime = time => WithModal(config =>
            {
                var box = All(config.Controls).OfType<MaskedTextBox>().Single();
                box.Text = time;
                Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Return));
            }, () => Form.btnTimer.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Set Time...").PerformClick());
            setTime("00:00:10");
            setTime("");
            Form.btnTimer.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Start").PerformClick();
            Assert.Equal("00:00:10", Form.lblTimer.Text);

            // Three words are typed while the timer runs. The two typed during the pause must not
            // count.
            editor.Text = "Already here. Then three more.";
            Form.btnTimer.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Pause").PerformClick();
            editor.Text = "Already here. Then three more. Pause words.";
            Form.btnTimer.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Resume").PerformClick();
            DateTime end = DateTime.Now.AddSeconds(15);
            // The loop pumps messages for up to 15 seconds until the label switches to the sprint
            // result, since the timer needs the message loop to tick.
            while (!Form.lblTimer.Text.StartsWith("Sprint") && DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }

            Assert.Equal("Sprint: 3 words", Form.lblTimer.Text);
        }

        [Fact]
        public void J33_TasksAddedCompletedAndDeletedAreSoAfterReopening()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            Form tasks = Form.ShowTasks();
            // Row 0 starts as the add-task placeholder.
            Assert.Equal("Click here to add new task", Cells(tasks).Rows[0].Cells["colTask"].Value);
            AddLine(tasks, "colTask", "Name the cat");
            AddLine(tasks, "colTask", "Fix chapter two");
            AddLine(tasks, "colTask", "Buy ink");
            // Row 1 ("Fix chapter two") is marked done and row 2 ("Buy ink") is deleted. After
            // reopening, two tasks remain, with completion false and true.
            Tick(tasks, 1, "colDone");
            Select(tasks, 2);
            Button(tasks, "Delete");
            tasks.Close();
            Reopen();

            tasks = Form.ShowTasks();
            Assert.Equal(new[] { "Name the cat", "Fix chapter two" }, Texts(tasks, "colTask"));
            Assert.Equal(new[] { false, true }, Program.Project.Tasks.Items.Select(t => t.Completed));
            // The completed task's date column shows today's short date.
            Assert.Equal(DateTime.Today.ToShortDateString(), Texts(tasks, "colDate")[1]);
            tasks.Close();
        }

        [Fact]
        public void J34_OutlineEntriesAddedMovedAndDeletedAreSoAfterReopening()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            Form builder = Form.ShowOutlineBuilder();
            AddLine(builder, "colText", "Opening");
            AddLine(builder, "colText", "Middle");
            AddLine(builder, "colText", "Ending");
            AddLine(builder, "colText", "Coda");
            // Moving up twice takes "Ending" from index 2 to index 0.
            Select(builder, 2);
            Button(builder, "Move Up");
            Button(builder, "Move Up");
            Assert.Equal(new[] { "Ending", "Opening", "Middle", "Coda" }, Texts(builder, "colText"));
            Select(builder, 0);
            // Deleting row 0 removes "Ending". Space pressed and released on row 1's Used cell
            // marks "Middle" as used, and the flags after reopening are false, true, false.
            Button(builder, "Delete");
            DataGridView cells = Cells(builder);
            cells.CurrentCell = cells.Rows[1].Cells["colUsed"];
            Key(cells, 0x100, Keys.Space);
            Key(cells, 0x101, Keys.Space);
            builder.Close();
            Reopen();

            builder = Form.ShowOutlineBuilder();
            Assert.Equal(new[] { "Opening", "Middle", "Coda" }, Texts(builder, "colText"));
            Assert.Equal(new[] { false, true, false }, Program.Project.Outline.Items.Select(i => i.Used));
            builder.Close();
        }
    }
}
