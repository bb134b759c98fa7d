using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Xunit;

namespace storybox.Tests
{
    public class FullScreenTests : ProgramFixture
    {
        [Fact]
        public void J26_FullScreenLaysOutTheColumnByTheSettingsAndKeepsWidthAndColour()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            DocumentView view = Form.OpenDocument(Doc("Scene 1").ID);
            RichTextBoxEx editor = Editor(view);
            editor.Text = "Bold and plain";
            editor.Select(0, 4);
            editor.SelectionFont = new Font(editor.Font, FontStyle.Bold);
            Rectangle window = Form.Bounds;
            MenuClick("View", "Full Screen");

            Assert.True(Form.IsInFullScreen);
            Assert.Equal(FormBorderStyle.None, Form.FormBorderStyle);
            Assert.Equal(Screen.FromControl(Form).Bounds, Form.Bounds);
            Assert.False(Form.MainMenuStrip.Visible);
            var column = Field<RadPageView>(view, "tabDocViews");
            Assert.InRange(column.Width, Form.Width / 2 - 20, Form.Width / 2 + 20);
            Assert.InRange(column.Left + column.Width / 2, view.Width / 2 - 20, view.Width / 2 + 20);

            var backdrop = Field<Panel>(view, "pnlPic");
            int edge = column.Right + 2;
            Raise(backdrop, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, edge, column.Top + 50, 0));
            Raise(backdrop, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 1, edge + 100, column.Top + 50, 0));
            Raise(backdrop, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, edge + 100, column.Top + 50, 0));
            int widened = column.Width;
            Assert.True(widened > Form.Width / 2 + 100);
            Program.FullSCreenBackColor = Color.DarkBlue;
            Form.SetFullScreenBackgroundColor();
            Assert.Equal(Color.DarkBlue.ToArgb(), backdrop.BackColor.ToArgb());

            Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Escape));
            Assert.False(Form.IsInFullScreen);
            editor.Select(0, 4);
            Assert.True(editor.SelectionFont.Bold);
            Assert.Equal(window, Form.Bounds);
            Assert.True(Form.MainMenuStrip.Visible);

            MenuClick("View", "Full Screen");
            Assert.Equal(widened, column.Width);
            Assert.Equal(Color.DarkBlue.ToArgb(), backdrop.BackColor.ToArgb());
            Form.ShowToolBar(new Point(400, 600));
            var bar = All(Form.ToolBar.Controls).OfType<ToolStrip>().Single();
            bar.Items.Cast<ToolStripItem>().Single(i => i.Text == "Leave Full Screen").PerformClick();
            Assert.False(Form.IsInFullScreen);
            Assert.False(Form.ToolBar.Visible);
        }
    }
}
