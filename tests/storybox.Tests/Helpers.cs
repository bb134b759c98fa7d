using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace storybox.Tests
{
    /// <summary>Each test gets its own settings folder, project file and main form, as the program joins them.</summary>
    public abstract class ProgramFixture : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "sbtest-" + Guid.NewGuid().ToString("N"));

        protected ProgramFixture()
        {
            Directory.CreateDirectory(Folder);
            Program.CloseSettings();
            Program.DataFolder = Folder;
            Program.Project = null;
            Program.appForm = new mainForm();
        }

        protected string ProjectFile { get { return Path.Combine(Folder, "novel.sbx"); } }

        protected mainForm Form { get { return Program.appForm; } }

        protected DocumentView mView;
        protected RichTextBoxEx mEditor;

        /// <summary>A new project with Scene 1 open, holding the text, its editor focused.</summary>
        protected void OpenScene(string text)
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            mView = Form.OpenDocument(Doc("Scene 1").ID);
            mEditor = Editor(mView);
            mEditor.Text = text;
            mEditor.Focus();
        }

        protected static RichTextBoxEx Editor(DocumentView view)
        {
            return (RichTextBoxEx)view.Controls.Find("rtDocument", true).Single();
        }

        protected SBDocument Doc(string title)
        {
            return Program.Project.OpenDocument(Convert.ToInt32(FindNode(title).Name));
        }

        protected TreeNode FindNode(string title)
        {
            return All(Form.fileDrawer.Nodes).First(n => n.Text == title);
        }

        protected static System.Collections.Generic.IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (TreeNode c in All(n.Nodes)) yield return c;
            }
        }

        /// <summary>A private control or field of a form or view, as the user reaches it on screen.</summary>
        protected static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Raises a control's input event (OnMouseDown, OnKeyDown...) as the user's action does.</summary>
        protected static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        /// <summary>Runs the action; once the modal window it opens shows, does what the user does there.</summary>
        protected static void WithModal(Action<Form> user, Action action)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (box == null) return;
                timer.Stop();
                user(box);
            };
            timer.Start();
            action();
            timer.Dispose();
        }

        /// <summary>Runs the action, answering the message box it shows with the given button.</summary>
        protected static void Answer(DialogResult answer, Action action)
        {
            WithModal(box => box.DialogResult = answer, action);
        }

        /// <summary>Runs the action, choosing the file in the file dialog it shows.</summary>
        protected static void AnswerFileDialog(string path, Action action)
        {
            WithModal(box =>
            {
                All(box.Controls).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                All(box.Controls).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save").PerformClick();
            }, action);
        }

        protected static System.Collections.Generic.IEnumerable<Control> All(Control.ControlCollection controls)
        {
            foreach (Control c in controls)
            {
                yield return c;
                foreach (Control d in All(c.Controls)) yield return d;
            }
        }

        /// <summary>
        /// Runs the action with an xdg-open first on PATH (the desktop's opener is a host program) that
        /// keeps what it is handed; gives the addresses once count of them came.
        /// </summary>
        protected string[] OpenedInBrowser(int count, Action action)
        {
            string bin = Path.Combine(Folder, "bin"), log = Path.Combine(Folder, "opened.txt"), opener = Path.Combine(bin, "xdg-open");
            Directory.CreateDirectory(bin);
            File.WriteAllText(opener, "#!/bin/sh\nprintf '%s\\n' \"$1\" >> '" + log + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + opener).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            try { action(); }
            finally { Environment.SetEnvironmentVariable("PATH", path); }
            for (int i = 0; i < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length < count); i++) System.Threading.Thread.Sleep(50);
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        /// <summary>Clicks an entry of the main window's menu bar.</summary>
        protected void MenuClick(string menu, string item)
        {
            var top = Form.MainMenuStrip.Items.Cast<ToolStripItem>().OfType<ToolStripMenuItem>().Single(m => m.Text.Replace("&", "") == menu);
            top.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text.Replace("&", "") == item).PerformClick();
        }

        public void Dispose()
        {
            Form.CloseProject();
            Form.Dispose();
            Program.CloseSettings();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
