using System.Drawing;
using System.Windows.Forms;

namespace storybox
{
    /// <summary>Asks for a link's text and address; Hyperlink is what goes into the document.</summary>
    public class MakeHyperlink : Form
    {
        private readonly TextBox mDescription = new TextBox { Location = new Point(90, 10), Width = 260 };
        private readonly TextBox mAddress = new TextBox { Location = new Point(90, 40), Width = 260, Text = "http://" };

        public MakeHyperlink()
        {
            Text = "Insert Hyperlink";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 105);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(190, 72) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, 72) };
            Controls.AddRange(new Control[] {
                new Label { Text = "Text:", Location = new Point(8, 13), AutoSize = true }, mDescription,
                new Label { Text = "Address:", Location = new Point(8, 43), AutoSize = true }, mAddress, ok, cancel });
            // With no address there is no link to give.
            mAddress.TextChanged += (s, e) => ok.Enabled = Address.Length > 0;
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string LinkDescription
        {
            set { mDescription.Text = value; }
        }

        public string Address
        {
            get { return mAddress.Text.Trim(); }
            set { mAddress.Text = value; }
        }

        /// <summary>The address, after the link's text when there is one; the editor shows the address as a link.</summary>
        public string Hyperlink
        {
            get
            {
                string text = mDescription.Text.Trim();
                return text.Length == 0 || text == Address ? Address : text + " <" + Address + ">";
            }
        }
    }
}
