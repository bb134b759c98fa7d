/*
 * Shows a fixed-size, closeless dialog with a caption and a progress bar that the upgrading code
 * drives. Setting Version rewrites the caption and UpdateProgress moves the bar. Both call
 * Application.DoEvents so the window repaints while the caller keeps the UI thread busy.
 */
using System.Drawing;
using System.Windows.Forms;

namespace storybox
{
    /// <summary>The modeless window that shows a project file's upgrade, step by step.</summary>
    public class FileUpdgradeProgress : Form
    {
        private readonly Label mLabel = new Label { Dock = DockStyle.Top, Height = 30, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ProgressBar mBar = new ProgressBar { Dock = DockStyle.Top, Height = 20 };

        public FileUpdgradeProgress()
        {
            Text = "Upgrading Project";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 60);
            Padding = new Padding(8, 4, 8, 4);
            Controls.Add(mBar);
            Controls.Add(mLabel);
        }

        /// <summary>The version the file is being upgraded to.</summary>
        public string Version
        {
            set
            {
                mLabel.Text = "Upgrading the project to version " + value + "...";
                Application.DoEvents();
            }
        }

        public void UpdateProgress(int step, int total)
        {
            // A total of zero or less still gives the bar a range of 1. The clamp below keeps
            // Value inside 0..Maximum, because ProgressBar throws when Value is out of range. For
            // example, step 7 of total 5 shows 5, and step -2 shows 0.
            mBar.Maximum = total > 0 ? total : 1;
            mBar.Value = System.Math.Max(0, System.Math.Min(step, mBar.Maximum));
            Application.DoEvents();
        }
    }
}
