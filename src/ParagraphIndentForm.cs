/*
 * Shows a small modal dialog with one numeric field for a first-line indent. Callers set Indent,
 * show the form, and read Indent back after OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace storybox
{
    /// <summary>Asks for a paragraph's first-line indent, in pixels.</summary>
    public class ParagraphIndentForm : Form
    {
        private readonly NumericUpDown mIndent = new NumericUpDown { Location = new Point(110, 12), Width = 80, Maximum = 1000 };

        public ParagraphIndentForm()
        {
            Text = "Paragraph Indent";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(210, 80);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(30, 45) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(115, 45) };
            Controls.AddRange(new Control[] { new Label { Text = "First line indent:", Location = new Point(8, 15), AutoSize = true }, mIndent, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public int Indent
        {
            get { return (int)mIndent.Value; }
            // NumericUpDown throws on a Value outside its range, so the setter clamps to Minimum
            // (the default 0) and Maximum 1000. For example, 1500 becomes 1000 and -5 becomes 0.
            set { mIndent.Value = System.Math.Max(mIndent.Minimum, System.Math.Min(mIndent.Maximum, value)); }
        }
    }
}
