/*
 * Tests of full-screen mode, each run on the fresh settings folder and main form that
 * ProgramFixture builds. The first test takes one scene editor into full screen from the menu, out
 * with Escape and back in again. At each stage it checks the window bounds, the menu bar, the text
 * column, the backdrop colour and the full-screen toolbar. The second test works the backdrop's
 * picture menu items. Both reach private controls by field name through Field, so renaming those
 * fields in the view breaks these tests.
 */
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
            var column = Field<RadPageView>(view, "tabDocViews");
            MenuClick("View", "Full Screen");
            // Escape and then F11 are sent one after the other. The asserts below expect
            // ProcessCmdKey to report F11 as handled and the form to end up in full screen.
            Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Escape));
            // ProcessCmdKey is protected, so it is called by reflection with its two arguments:
            // the message and the key data. 0x100 is the key-down message, as in ToolsTests.Key.
            object[] f11 = { Message.Create(editor.Handle, 0x100, (IntPtr)Keys.F11, IntPtr.Zero), Keys.F11 };
            Assert.True((bool)typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, f11));

            Assert.True(Form.IsInFullScreen);
            Assert.Equal(FormBorderStyle.None, Form.FormBorderStyle);
            Assert.Equal(Screen.FromControl(Form).Bounds, Form.Bounds);
            Assert.False(Form.MainMenuStrip.Visible);
            // The column must be about half the form's width and centred in the view, within 20
            // pixels each way. For example, a form 1920 wide needs a column width between 940 and
            // 980.
            Assert.InRange(column.Width, Form.Width / 2 - 20, Form.Width / 2 + 20);
            Assert.InRange(column.Left + column.Width / 2, view.Width / 2 - 20, view.Width / 2 + 20);

            var backdrop = Field<Panel>(view, "pnlPic");
            // A left-button drag starts two pixels right of the column's edge on the backdrop and
            // moves 100 pixels further right. The column must then be more than 100 pixels wider
            // than half the form.
            int edge = column.Right + 2;
            Raise(backdrop, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, edge, column.Top + 50, 0));
            Raise(backdrop, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 1, edge + 100, column.Top + 50, 0));
            Raise(backdrop, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, edge + 100, column.Top + 50, 0));
            int widened = column.Width;
            Assert.True(widened > Form.Width / 2 + 100);
            // The colour is set in Program and only applied by SetFullScreenBackgroundColor. The
            // check compares ToArgb values because Color equality also compares whether a colour
            // is named.
            Program.FullSCreenBackColor = Color.DarkBlue;
            Form.SetFullScreenBackgroundColor();
            Assert.Equal(Color.DarkBlue.ToArgb(), backdrop.BackColor.ToArgb());

            // Escape now leaves full screen. Bold on the first four characters survives, and the
            // bounds go back to those saved before entering.
            Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Escape));
            Assert.False(Form.IsInFullScreen);
            editor.Select(0, 4);
            Assert.True(editor.SelectionFont.Bold);
            Assert.Equal(window, Form.Bounds);
            Assert.True(Form.MainMenuStrip.Visible);

            // Entering again keeps the width reached by dragging and the backdrop colour.
            MenuClick("View", "Full Screen");
            Assert.Equal(widened, column.Width);
            Assert.Equal(Color.DarkBlue.ToArgb(), backdrop.BackColor.ToArgb());
            Form.ShowToolBar(new Point(400, 600));
            // The floating toolbar must hold exactly one ToolStrip, and every item must sit on the
            // strip itself rather than in its overflow.
            var bar = All(Form.ToolBar.Controls).OfType<ToolStrip>().Single();
            Assert.All(bar.Items.Cast<ToolStripItem>(), i => Assert.Equal(ToolStripItemPlacement.Main, i.Placement));
            // Leave Full Screen on the toolbar exits full screen and also hides the toolbar.
            bar.Items.Cast<ToolStripItem>().Single(i => i.Text == "Leave Full Screen").PerformClick();
            Assert.False(Form.IsInFullScreen);
            Assert.False(Form.ToolBar.Visible);
        }

        [Fact]
        public void J26_TheBackgroundPictureKeepsItsLayoutsAndTheThemeTakesItsPlace()
        {
            OpenScene("Words");
            // With FullScreenTextBoxAlign at 1, the column is expected at a fixed left offset
            // rather than centred as in the first test.
            Program.FullScreenTextBoxAlign = 1;
            MenuClick("View", "Full Screen");
            Assert.Equal(16, Field<RadPageView>(mView, "tabDocViews").Left); // at the grip's width from the left edge
            string png = System.IO.Path.Combine(Folder, "sky.png");
            // A blank 20 by 20 bitmap is written to the test folder so that the file dialog has a
            // real picture to choose.
            using (var bmp = new Bitmap(20, 20)) bmp.Save(png);
            // AnswerFileDialog types the path into the modal dialog that the menu item opens.
            // Choosing the file sets the backdrop picture and records the folder as
            // LastImageDirectory.
            AnswerFileDialog(png, () => Field<RadMenuItem>(mView, "miBackgroundImage").PerformClick());
            var backdrop = Field<Panel>(mView, "pnlPic");
            Assert.NotNull(backdrop.BackgroundImage);
            Assert.Equal(Folder, Program.LastImageDirectory);

            // Tiling keeps the picture. Taking the colour from the theme removes the picture and
            // resets the backdrop to the default control colour.
            Field<RadMenuItem>(mView, "miBackTile").PerformClick();
            Assert.NotNull(backdrop.BackgroundImage);
            Assert.Equal(ImageLayout.Tile, backdrop.BackgroundImageLayout);
            Field<RadMenuItem>(mView, "miBackgroundColorFromTheme").PerformClick();
            Assert.Null(backdrop.BackgroundImage);
            Assert.Equal(Control.DefaultBackColor, backdrop.BackColor);
        }
    }
}
