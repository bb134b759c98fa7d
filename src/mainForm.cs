/*
 * Builds and runs the main window of a writing program: menus, a tree of the project's documents,
 * one tab per open document, a search bar, and a status bar with word counts, goals, document
 * status and a sprint timer. The open project is held in Program.Project, and most handlers return
 * early or stay disabled while it is null. NewProject and OpenProject always call CloseProject
 * first, which empties the tree, tabs and tool windows. Tree nodes carry their document's ID as
 * their Name text, which the handlers convert back to an int to reach the SBDocument. Moves,
 * deletions and status changes are saved to the document and then pushed to the open DocumentViews
 * through UpdateViews.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Localization;

namespace storybox
{
    /// <summary>
    /// The main window: the File menu, the file drawer (the project's document tree), one tab per
    /// open document, and the status bar with the word counts and goals.
    /// </summary>
    public class mainForm : RadForm
    {
        /// <summary>
        /// Its ordinals match the scope combo's item indexes ("Current Story" is 0, "Everything" is
        /// 1), because BuildSearchBar casts SelectedIndex straight to this enum.
        /// </summary>
        public enum SearchType { CurrentStory, Everything }

        public RadDesktopAlert radDesktopAlert1 = new RadDesktopAlert();
        /// <summary>
        /// Set before the form is shown; OnShown opens it when it is not empty.
        /// </summary>
        public string StartupFile;
        /// <summary>
        /// HideSelection is off so the selected node stays highlighted while focus is elsewhere,
        /// since the drawer menu's commands act on SelectedNode. Node tooltips are off because
        /// fileDrawer_MouseMove shows its own.
        /// </summary>
        public RadTreeView fileDrawer = new RadTreeView { Dock = DockStyle.Fill, HideSelection = false, ShowNodeToolTips = false };
        /// <summary>
        /// Each TabPage's Tag holds its DocumentView; OpenViews, ActiveDocView and the tab event
        /// handlers cast Tag, so every page added here must carry one.
        /// </summary>
        public TabControl docTabs = new TabControl { Dock = DockStyle.Fill };
        /// <summary>
        /// Emptied and refilled by BuildDrawerMenu each time it opens, so its entries always fit
        /// the node selected at that moment.
        /// </summary>
        public RadContextMenu drawerMenu = new RadContextMenu();
        private readonly MenuStrip mMenu = new MenuStrip();
        /// <summary>
        /// Panel1 holds the drawer and the search results and keeps its width when the window is
        /// resized; Panel2 holds the document tabs.
        /// </summary>
        private readonly SplitContainer mSplit = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
        private readonly StatusStrip mStatus = new StatusStrip();
        public ToolStripStatusLabel lblProjectWords = new ToolStripStatusLabel();
        public ToolStripStatusLabel lblStoryWords = new ToolStripStatusLabel();
        public ToolStripStatusLabel lblDailyWords = new ToolStripStatusLabel();
        public ToolStripStatusLabel lblSessionWords = new ToolStripStatusLabel();
        public ToolStripProgressBar pbDailyGoal = new ToolStripProgressBar { ToolTipText = "Daily goal" };
        public ToolStripProgressBar pbStoryDailyGoal = new ToolStripProgressBar { ToolTipText = "Story daily goal" };
        /// <summary>
        /// Its item indexes line up with positions in Program.Project.StatusList. It is enabled
        /// only while a document tab is active.
        /// </summary>
        public ToolStripComboBox cboStatus = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, ToolTipText = "Status", Enabled = false };
        /// <summary>
        /// True while UpdateStatusCombo refills the combo, so the SelectedIndexChanged events
        /// raised by that refill are not saved as the user's choice.
        /// </summary>
        private bool mFillingStatus;
        /// <summary>
        /// The tasks and outline windows that are open; CloseProject closes them all, and each one
        /// removes itself here when it closes.
        /// </summary>
        private readonly List<Form> mToolWindows = new List<Form>();
        private readonly ToolStripMenuItem mCloseItem = new ToolStripMenuItem("&Close");
        private readonly ToolStripMenuItem mProjectMenu = new ToolStripMenuItem("&Project");
        public ToolStripDropDownButton btnTimer = new ToolStripDropDownButton("Timer");
        public ToolStripStatusLabel lblTimer = new ToolStripStatusLabel();
        /// <summary>
        /// Ticks once a second while the countdown runs. The remaining time is worked out from
        /// mTimerEnd rather than by counting ticks, so late ticks do not make the clock drift.
        /// </summary>
        private readonly Timer mTimer = new Timer { Interval = 1000 };
        /// <summary>
        /// Polls the pointer position every 300 ms, only while full screen is on, to decide when to
        /// show the tool bar.
        /// </summary>
        private readonly Timer mToolBarWatch = new Timer { Interval = 300 };
        /// <summary>
        /// mTimerLength is the sprint length, 15 minutes by default. mTimeLeft holds the remaining
        /// time whenever the countdown is not running (before a start, or while paused).
        /// </summary>
        private TimeSpan mTimerLength = TimeSpan.FromMinutes(15), mTimeLeft;
        /// <summary>
        /// The clock time at which the countdown reaches zero; it is read only while mTimer is
        /// enabled.
        /// </summary>
        private DateTime mTimerEnd;
        public TextBox txtSearch = new TextBox { Width = 180 };
        public ComboBox cboSearchScope = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 110 };
        public CheckBox chkMatchCase = new CheckBox { Text = "Match case", AutoSize = true };
        public CheckBox chkWholeWord = new CheckBox { Text = "Whole word", AutoSize = true };
        public CheckBox chkShowReplace = new CheckBox { Text = "Replace with:", AutoSize = true };
        public TextBox txtReplace = new TextBox { Width = 150 };
        /// <summary>
        /// Bound to a list of SBDocuments; each row shows a Title and carries an ID.
        /// </summary>
        public ListBox lstSearchResults = new ListBox { Dock = DockStyle.Bottom, Height = 150, Visible = false, DisplayMember = "Title", ValueMember = "ID" };
        private readonly FlowLayoutPanel mSearchBar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = false };
        /// <summary>
        /// The last term searched. It is handed to the find bar of a result opened from the list.
        /// </summary>
        private string mSearchTerm = "";
        /// <summary>
        /// Together with mWindowBounds, this holds the window as it was before full screen, so
        /// leaving full screen can put it back.
        /// </summary>
        private FormWindowState mWindowState;
        private Rectangle mWindowBounds;
        private bool mFullScreen;

        /// <summary>
        /// Later controls in the Controls collection are docked first, so the menu takes the top
        /// edge, the search bar sits just below it, the status strip takes the bottom, and the
        /// split fills what is left.
        /// </summary>
        public mainForm()
        {
            Text = "StoryBox";
            Size = new Size(1000, 700);
            ThemeName = "Default";
            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&New...", null, (s, e) => NewProject());
            file.DropDownItems.Add("&Open...", null, (s, e) => OpenProject());
            mCloseItem.Click += (s, e) => CloseProject();
            file.DropDownItems.Add(mCloseItem);
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add("E&xit", null, (s, e) => Close());
            mMenu.Items.Add(file);
            mProjectMenu.DropDownItems.Add("S&ettings...", null, (s, e) => ShowProjectSettings());
            mProjectMenu.DropDownItems.Add(new ToolStripSeparator());
            mProjectMenu.DropDownItems.Add("Save &Version...", null, (s, e) => SaveVersion());
            mProjectMenu.DropDownItems.Add("V&ersions...", null, (s, e) => ShowVersions());
            mProjectMenu.DropDownItems.Add(new ToolStripSeparator());
            mProjectMenu.DropDownItems.Add("&Statistics", null, (s, e) => ShowPage("statistics", () => Program.Project.GetStatisticsPage()));
            // Word usage is reported for the selected document, or for the Story folder when
            // nothing in the drawer is selected.
            mProjectMenu.DropDownItems.Add("&Word Usage", null, (s, e) => ShowPage("wordusage", () => Program.Project.GetWordUsagePage((SelectedDocument ?? Program.Project.OpenDocument((int)SBProject.Folders.Story)).ID)));
            mMenu.Items.Add(mProjectMenu);
            var tools = new ToolStripMenuItem("&Tools");
            tools.DropDownItems.Add("&Preferences...", null, (s, e) => ShowPreferences());
            mMenu.Items.Add(tools);
            var view = new ToolStripMenuItem("&View");
            // Mono's constructor that takes the keys drops the shortcut.
            view.DropDownItems.Add(new ToolStripMenuItem("&Full Screen", null, (s, e) => ShowFullScreen()) { ShortcutKeys = Keys.F11 });
            view.DropDownItems.Add("&Tasks", null, (s, e) => ShowTasks());
            view.DropDownItems.Add("&Outline Builder", null, (s, e) => ShowOutlineBuilder());
            mMenu.Items.Add(view);

            // The order of this array is the left-to-right order of the items on the status bar.
            mStatus.Items.AddRange(new ToolStripItem[] { lblProjectWords, lblStoryWords, lblDailyWords, pbDailyGoal, pbStoryDailyGoal, lblSessionWords, cboStatus, btnTimer, lblTimer });
            cboStatus.SelectedIndexChanged += (s, e) => SetActiveStatus();
            btnTimer.DropDownItems.Add("Set Time...", null, (s, e) => SetTimer());
            btnTimer.DropDownItems.Add("Start", null, (s, e) => StartTimer());
            btnTimer.DropDownItems.Add("Pause", null, (s, e) => PauseTimer());
            btnTimer.DropDownItems.Add("Resume", null, (s, e) => ResumeTimer());
            btnTimer.DropDownItems.Add("End", null, (s, e) => EndTimer());
            mToolBarWatch.Tick += ToolBarWatch_Tick;
            // Each tick checks the time left from mTimerEnd: at or below zero it ends the sprint,
            // otherwise it refreshes the label.
            mTimer.Tick += (s, e) => { if (TimeLeft <= TimeSpan.Zero) EndTimer(); else ShowTimeLeft(); };
            // Gives the Telerik grids in the tool windows their localized strings.
            RadGridLocalizationProvider.CurrentProvider = new MyRadGridLocalizationProvider();
            mSplit.Panel1.Controls.Add(fileDrawer);
            // Both controls sit in Panel1: the results list is docked to the bottom and starts
            // hidden, and the drawer fills the rest.
            mSplit.Panel1.Controls.Add(lstSearchResults);
            BuildSearchBar();
            mSplit.Panel2.Controls.Add(docTabs);
            Controls.Add(mSplit);
            Controls.Add(mStatus);
            Controls.Add(mSearchBar);
            Controls.Add(mMenu);
            MainMenuStrip = mMenu;

            fileDrawer.ContextMenuStrip = drawerMenu.Strip;
            drawerMenu.DropDownOpening += (s, e) => BuildDrawerMenu();
            // A node's Name is its document ID as text, so a double click opens that document's
            // tab.
            fileDrawer.NodeMouseDoubleClick += (s, e) => OpenDocument(Convert.ToInt32(e.Node.Name));
            // A right click first selects the node under the pointer, so that BuildDrawerMenu,
            // which reads SelectedDocument, builds the menu for the node that was clicked.
            fileDrawer.MouseDown += (s, e) =>
            {
                var node = fileDrawer.GetNodeAt(e.Location) as RadTreeNode;
                if (e.Button == MouseButtons.Right && node != null) fileDrawer.SelectedNode = node;
            };
            // Top-level nodes have no parent and cannot be renamed, which matches RenameSelected
            // and the drawer menu.
            fileDrawer.BeforeLabelEdit += (s, e) => { if (e.Node.Parent == null) e.CancelEdit = true; };
            fileDrawer.AfterLabelEdit += fileDrawer_AfterLabelEdit;
            // The dragged item goes into the data object; fileDrawer_DragDrop reads it back as a
            // RadTreeNode.
            fileDrawer.ItemDrag += (s, e) => DoDragDrop(e.Item, DragDropEffects.Move);
            fileDrawer.AllowDrop = true;
            fileDrawer.DragOver += (s, e) => e.Effect = DragDropEffects.Move;
            fileDrawer.DragDrop += fileDrawer_DragDrop;
            fileDrawer.MouseMove += fileDrawer_MouseMove;
            fileDrawer.MouseLeave += (s, e) => { mTipNode = null; mDrawerTip.Hide(fileDrawer); };
            // The totals read the stored counts of the documents not in the active tab.
            docTabs.Deselecting += (s, e) => { if (e.TabPage != null) ((DocumentView)e.TabPage.Tag).SaveDocument(); };
            // After a switch, the counts and the status combo follow the newly active document.
            docTabs.SelectedIndexChanged += (s, e) => { UpdateWordCounts(); UpdateStatusCombo(); };
            // The form starts with no project: Close and Project are disabled and the split is
            // hidden.
            UpdateProjectMenus();
        }

        /// <summary>
        /// The drawer width is set once the window is shown, and then any file named at startup is
        /// opened.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            mSplit.SplitterDistance = 220;
            if (!string.IsNullOrEmpty(StartupFile))
                OpenProject(StartupFile);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing the window saves the list of open documents and closes the project before
            // the form goes away.
            CloseProject();
            base.OnFormClosing(e);
        }

        public DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons)
        {
            return ShowMessageBox(this, text, caption, buttons);
        }

        /// <summary>
        /// A null owner means this form. If the owner is a Control that is not visible, the box is
        /// shown without an owner.
        /// </summary>
        public DialogResult ShowMessageBox(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
        {
            var control = (owner ?? this) as Control;
            // Mono's message box fails on an owner that is not on screen yet.
            if (control != null && !control.Visible)
                return MessageBox.Show(text, caption, buttons);
            return MessageBox.Show(owner ?? this, text, caption, buttons);
        }

        // ---- project ----

        private void NewProject()
        {
            using (var dlg = new SaveFileDialog { Filter = "StoryBox projects (*.sbx)|*.sbx|All files|*.*", DefaultExt = "sbx" })
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    NewProject(dlg.FileName);
        }

        /// <summary>Makes a new project file and opens it.</summary>
        public bool NewProject(string fileName)
        {
            // The current project is closed first, so its open-document list is saved. If Create
            // or Load fails, the half-made project is closed and Program.Project is set back to
            // null, and the method returns false.
            CloseProject();
            var project = new SBProject();
            Program.Project = project;
            Program.CurrentProjectFileName = fileName;
            if (!project.Create(fileName, false) || !project.Load())
            {
                project.CloseAbortedLoad();
                Program.Project = null;
                return false;
            }
            ShowProject();
            return true;
        }

        private void OpenProject()
        {
            using (var dlg = new OpenFileDialog { Filter = "StoryBox projects (*.sbx)|*.sbx|All files|*.*" })
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    OpenProject(dlg.FileName);
        }

        /// <summary>Opens a project file: its tree, its counters and the documents that were open last time.</summary>
        public bool OpenProject(string fileName)
        {
            // A missing file is reported and false is returned before CloseProject runs, so the
            // current project stays open.
            if (!File.Exists(fileName))
            {
                ShowMessageBox("The project file " + fileName + " can't be found.", "Open", MessageBoxButtons.OK);
                return false;
            }
            CloseProject();
            var project = new SBProject();
            Program.Project = project;
            Program.CurrentProjectFileName = fileName;
            // The project's SQLite connection is opened on the file directly, before Load reads
            // it.
            project.Connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + fileName);
            project.Connection.Open();
            if (!project.Load())
            {
                project.CloseAbortedLoad();
                Program.Project = null;
                Program.CurrentProjectFileName = "";
                return false;
            }
            ShowProject();
            // The first loop reopens every saved document in the saved order, and each new tab
            // becomes selected. The second loop opens again only the ones flagged active; because
            // OpenDocument only brings an open tab forward, this leaves the last active document's
            // tab selected.
            foreach (SBProject.SavedDocument d in project.GetSavedOpenDocuments())
                OpenDocument(d.id);
            foreach (SBProject.SavedDocument d in project.GetSavedOpenDocuments())
                if (d.active) OpenDocument(d.id);
            return true;
        }

        private void ShowProject()
        {
            Program.ResetSpeller();
            Text = "StoryBox - " + Program.Project.Title + " (" + Path.GetFileName(Program.CurrentProjectFileName) + ")";
            LoadFileDrawer();
            UpdateProjectMenus();
            UpdateWordCounts();
        }

        /// <summary>Saves the open documents' list and closes the project.</summary>
        public void CloseProject()
        {
            // With no project open it returns at once, so a second call (for example the Exit item
            // followed by OnFormClosing) does nothing.
            SBProject project = Program.Project;
            if (project == null) return;
            // The open list is written while the tabs still exist, so each view can be compared
            // with ActiveDocView. Only after that are the views unloaded and the tabs cleared.
            project.ClearOpenDocuments();
            foreach (DocumentView view in OpenViews)
                project.AddOpenDocument(view.BaseDocument.ID, view == ActiveDocView);
            foreach (DocumentView view in OpenViews)
                view.Unload();
            docTabs.TabPages.Clear();
            project.Close();
            Program.Project = null;
            Program.CurrentProjectFileName = "";
            Program.ResetSpeller();
            fileDrawer.Nodes.Clear();
            // Works on a copy, because each window's FormClosed handler removes it from
            // mToolWindows during this loop.
            foreach (Form window in mToolWindows.ToList()) window.Close();
            lblProjectWords.Text = lblStoryWords.Text = lblDailyWords.Text = lblSessionWords.Text = "";
            pbDailyGoal.Visible = pbStoryDailyGoal.Visible = false;
            UpdateStatusCombo();
            lstSearchResults.DataSource = null;
            lstSearchResults.Visible = false;
            Text = "StoryBox";
            UpdateProjectMenus();
        }

        private void UpdateProjectMenus()
        {
            // Close, the Project menu and the whole drawer-and-tabs area are available only while
            // a project is open.
            mCloseItem.Enabled = Program.Project != null;
            mProjectMenu.Enabled = Program.Project != null;
            mSplit.Visible = Program.Project != null;
        }

        // ---- file drawer ----

        public void LoadFileDrawer()
        {
            // The children of 0 are the top-level roots. Each one is built with its whole subtree
            // by MakeNode inside Begin/EndUpdate so the tree redraws once, and the first root is
            // expanded.
            fileDrawer.BeginUpdate();
            fileDrawer.Nodes.Clear();
            foreach (int id in Program.Project.GetChildrenOf(0))
                fileDrawer.Nodes.Add(MakeNode(id));
            if (fileDrawer.Nodes.Count > 0) fileDrawer.Nodes[0].Expand();
            fileDrawer.EndUpdate();
        }

        private RadTreeNode MakeNode(int id)
        {
            // Builds the node for a document and, by recursion, the nodes for all of its
            // descendants. Removing TitleChanged before adding it means a document object that
            // already had the handler ends up with one subscription, not two, when the tree is
            // rebuilt.
            SBDocument doc = Program.Project.OpenDocument(id);
            var node = new RadTreeNode(doc.Title) { Name = id.ToString() };
            doc.TitleChanged -= Document_TitleChanged;
            doc.TitleChanged += Document_TitleChanged;
            foreach (int child in Program.Project.GetChildrenOf(id))
                node.Nodes.Add(MakeNode(child));
            return node;
        }

        /// <summary>A title changed elsewhere (the outline, a card) shows in the tree and on the tab.</summary>
        private void Document_TitleChanged(SBDocument doc)
        {
            // Tabs are matched by reference to the same SBDocument object, not by ID.
            RadTreeNode node = FindDocNode(doc.ID);
            if (node != null) node.Text = doc.Title;
            foreach (TabPage page in docTabs.TabPages)
                if (((DocumentView)page.Tag).BaseDocument == doc) page.Text = doc.Title;
        }

        public RadTreeNode FindDocNode(int id)
        {
            // Find with searchAllChildren set searches the whole tree by Name; the first match is
            // returned, or null when there is none.
            TreeNode[] found = fileDrawer.Nodes.Find(id.ToString(), true);
            return found.Length > 0 ? (RadTreeNode)found[0] : null;
        }

        public bool DocumentHasChildren(int id)
        {
            RadTreeNode node = FindDocNode(id);
            // Uses the tree when the document has a node, and asks the project when it does not.
            return node != null ? node.Nodes.Count > 0 : Program.Project.GetChildrenOf(id).Count > 0;
        }

        public bool IsFileDrawerInEditMode()
        {
            return mEditingLabel;
        }
        /// <summary>
        /// True from RenameSelected until AfterLabelEdit; LabelEdit is switched on only for that
        /// span.
        /// </summary>
        private bool mEditingLabel;

        public void EndFileDrawerEdit()
        {
            if (mEditingLabel && fileDrawer.SelectedNode != null)
                fileDrawer.SelectedNode.EndEdit(false);
        }

        private void fileDrawer_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Editing is switched off again whatever the outcome. A null label (the edit ended
            // with no change) or a blank one cancels the edit and keeps the old title; any other
            // label is saved as the document's title.
            mEditingLabel = false;
            fileDrawer.LabelEdit = false;
            if (e.Label == null || e.Label.Trim().Length == 0) { e.CancelEdit = true; return; }
            SBDocument doc = Program.Project.OpenDocument(Convert.ToInt32(e.Node.Name));
            doc.Title = e.Label;
            doc.SaveDocument();
        }

        /// <summary>Starts editing the selected node's label.</summary>
        public void RenameSelected()
        {
            if (fileDrawer.SelectedNode == null || fileDrawer.SelectedNode.Parent == null) return;
            mEditingLabel = true;
            fileDrawer.LabelEdit = true;
            fileDrawer.SelectedNode.BeginEdit();
        }

        /// <summary>Stores the children's order as it stands in the tree.</summary>
        public void UpdatePrecedence(int parentId)
        {
            // Each child's Precedence becomes its index under the parent, and only children whose
            // index or parent differs are saved. For example, after C moves to the front of A,B,C
            // the order becomes C0, A1, B2 and all three are saved.
            RadTreeNode parent = FindDocNode(parentId);
            if (parent == null) return;
            for (int i = 0; i < parent.Nodes.Count; i++)
            {
                SBDocument doc = Program.Project.OpenDocument(Convert.ToInt32(parent.Nodes[i].Name));
                if (doc.Precedence != i || doc.Parent != parentId)
                {
                    doc.Precedence = i;
                    doc.Parent = parentId;
                    doc.SaveSettings();
                }
            }
        }

        /// <summary>Moves a document beside another: before it (-1) or after it (1), under the other's parent.</summary>
        public void ChangeNodePrecedence(int movedId, int targetId, int direction)
        {
            // Guards: both nodes must exist and differ, the target must not be a root (a root has
            // no parent to insert into), and the walk up from the target must not meet the moved
            // node, or the node would be put inside its own subtree.
            RadTreeNode moved = FindDocNode(movedId), target = FindDocNode(targetId);
            if (moved == null || target == null || moved == target || target.Parent == null) return;
            for (TreeNode n = target; n != null; n = n.Parent) if (n == moved) return;
            int oldParent = Convert.ToInt32(moved.Parent.Name);
            // The node is removed before target.Index is read, so the index already reflects the
            // removal. For example, with siblings A0 B1 C2, moving A after C (direction 1) leaves
            // B0 C1, and A is inserted at 1+1=2, giving B C A.
            moved.Remove();
            TreeNode parent = target.Parent;
            parent.Nodes.Insert(target.Index + (direction > 0 ? 1 : 0), moved);
            int newParent = Convert.ToInt32(parent.Name);
            SBDocument doc = Program.Project.OpenDocument(movedId);
            doc.Parent = newParent;
            doc.SaveSettings();
            // The old parent is renumbered only when it differs from the new one. After that, the
            // story IDs follow the new place, and the open views of both parents refresh their
            // outlines.
            if (oldParent != newParent) UpdatePrecedence(oldParent);
            UpdatePrecedence(newParent);
            SetStoryIds(moved);
            fileDrawer.SelectedNode = moved;
            Program.Project.UpdateTrashList();
            foreach (DocumentView view in OpenViews)
                if (view.BaseDocument.ID == oldParent || view.BaseDocument.ID == newParent) view.UpdateViews();
        }

        /// <summary>A moved subtree takes the story of its new place.</summary>
        private void SetStoryIds(RadTreeNode node)
        {
            // Uses the document at the node's new place in the tree, so its whole subtree takes
            // that parent's story.
            SBDocument parent = Program.Project.OpenDocument(Convert.ToInt32(node.Parent.Name));
            Program.Project.UpdateStoryIDForChildrenOf(parent);
        }

        private void MoveSelected(int direction)
        {
            // -1 moves before the previous sibling and 1 moves after the next one; at either end
            // of the list nothing happens, and roots never move.
            RadTreeNode node = fileDrawer.SelectedNode;
            if (node == null || node.Parent == null) return;
            TreeNode sibling = direction < 0 ? node.PrevNode : node.NextNode;
            if (sibling != null) ChangeNodePrecedence(Convert.ToInt32(node.Name), Convert.ToInt32(sibling.Name), direction);
        }

        private void fileDrawer_DragDrop(object sender, DragEventArgs e)
        {
            var moved = e.Data.GetData(typeof(RadTreeNode)) as RadTreeNode;
            // The drop position arrives in screen coordinates and is converted to the drawer's
            // client coordinates. The dropped node is placed before the target.
            var target = fileDrawer.GetNodeAt(fileDrawer.PointToClient(new Point(e.X, e.Y))) as RadTreeNode;
            if (moved != null && target != null)
                ChangeNodePrecedence(Convert.ToInt32(moved.Name), Convert.ToInt32(target.Name), -1);
        }

        /// <summary>
        /// The node the tooltip was last shown for; moves within the same node return early, so the
        /// tip is not shown again on every pixel.
        /// </summary>
        private RadTreeNode mTipNode;
        private readonly ToolTip mDrawerTip = new ToolTip();

        /// <summary>The form shows the drawer's tooltip itself: Mono's TreeView shows a node's own before this sets it.</summary>
        private void fileDrawer_MouseMove(object sender, MouseEventArgs e)
        {
            var node = fileDrawer.GetNodeAt(e.Location) as RadTreeNode;
            if (node == mTipNode || Program.Project == null) return;
            mTipNode = node;
            if (node == null) { mDrawerTip.Hide(fileDrawer); return; }
            // The stats string is fetched each time the pointer enters a new node, so it reflects
            // the counts at that moment.
            node.ToolTipText = Program.Project.GetDocumentStatsString(node.Name);
            mDrawerTip.Show(node.ToolTipText, fileDrawer, e.X + 12, e.Y + 18);
        }

        /// <summary>A menu entry that makes a document of the type (Tag: the type, or "dated" for a note titled with today's date).</summary>
        public RadMenuItem GetNewDocumentMenuItem(SBDocument.DocumentTypes docType, EventHandler handler)
        {
            // The plain Document type is labelled "Note"; other types use their type name.
            string name = docType == SBDocument.DocumentTypes.Document ? "Note" : SBDocument.GetDocumentTypeName(docType);
            var item = new RadMenuItem("New " + name, docType);
            item.Click += handler;
            return item;
        }

        public RadMenuItem GetNewDatedDocumentMenuItem(EventHandler handler)
        {
            var item = new RadMenuItem("New Dated Note", "dated");
            item.Click += handler;
            return item;
        }

        private SBDocument SelectedDocument
        {
            // Null when nothing is selected; otherwise the document named by the selected node.
            get { return fileDrawer.SelectedNode == null ? null : Program.Project.OpenDocument(Convert.ToInt32(fileDrawer.SelectedNode.Name)); }
        }

        /// <summary>The file drawer's menu for the selected node: the new-document entries that fit under it, then the node commands.</summary>
        private void BuildDrawerMenu()
        {
            // Story offers Act, Chapter and Scene; Act offers Chapter and Scene; Chapter and Scene
            // offer Scene; each character, location and item root or entry offers its own type.
            // Every type except Trash also gets Note, Picture and a dated note, and New Story is
            // always present.
            drawerMenu.Items.Clear();
            SBDocument doc = SelectedDocument;
            if (doc == null) return;
            var types = new List<SBDocument.DocumentTypes>();
            switch (doc.RealDocType)
            {
                case SBDocument.DocumentTypes.Story: types.AddRange(new[] { SBDocument.DocumentTypes.Act, SBDocument.DocumentTypes.Chapter, SBDocument.DocumentTypes.Scene }); break;
                case SBDocument.DocumentTypes.Act: types.AddRange(new[] { SBDocument.DocumentTypes.Chapter, SBDocument.DocumentTypes.Scene }); break;
                case SBDocument.DocumentTypes.Chapter: case SBDocument.DocumentTypes.Scene: types.Add(SBDocument.DocumentTypes.Scene); break;
                case SBDocument.DocumentTypes.CharacterRoot: case SBDocument.DocumentTypes.Character: types.Add(SBDocument.DocumentTypes.Character); break;
                case SBDocument.DocumentTypes.LocationRoot: case SBDocument.DocumentTypes.Location: types.Add(SBDocument.DocumentTypes.Location); break;
                case SBDocument.DocumentTypes.ItemRoot: case SBDocument.DocumentTypes.Item: types.Add(SBDocument.DocumentTypes.Item); break;
            }
            if (doc.RealDocType != SBDocument.DocumentTypes.Trash)
                types.AddRange(new[] { SBDocument.DocumentTypes.Document, SBDocument.DocumentTypes.Picture });
            foreach (var t in types)
                drawerMenu.Items.Add(GetNewDocumentMenuItem(t, OnNewDocumentFromDrawer));
            if (doc.RealDocType != SBDocument.DocumentTypes.Trash)
                drawerMenu.Items.Add(GetNewDatedDocumentMenuItem(OnNewDocumentFromDrawer));
            drawerMenu.Items.Add(new RadMenuItem("New Story", SBDocument.DocumentTypes.Story));
            drawerMenu.Items[drawerMenu.Items.Count - 1].Click += OnNewDocumentFromDrawer;
            drawerMenu.Items.Add(new RadMenuSeparatorItem());
            AddDrawerCommand("Open", (s, e) => OpenDocument(doc.ID));
            // Parent 0 marks a top-level root, as in LoadFileDrawer. Roots get only Open plus
            // Export and Print, or Empty Trash for the Trash root. Delete is left out for
            // documents already in the trash.
            bool isRoot = doc.Parent == 0;
            if (!isRoot)
            {
                AddDrawerCommand("Rename", (s, e) => RenameSelected());
                AddDrawerCommand("Move Up", (s, e) => MoveSelected(-1));
                AddDrawerCommand("Move Down", (s, e) => MoveSelected(1));
                AddDrawerCommand("Duplicate", (s, e) => DuplicateSelected());
                if (!Program.Project.IsInTrash(doc.ID))
                    AddDrawerCommand("Delete", (s, e) => DeleteSelected());
            }
            if (doc.RealDocType == SBDocument.DocumentTypes.Trash)
                AddDrawerCommand("Empty Trash", emptyTrashItem_Click);
            else
            {
                drawerMenu.Items.Add(new RadMenuSeparatorItem());
                AddDrawerCommand("Export...", (s, e) => ShowExport(doc.ID, Export.ExportType.ExportTypeExport));
                AddDrawerCommand("Print...", (s, e) => ShowExport(doc.ID, Export.ExportType.ExportTypePrint));
            }
        }

        /// <summary>The Export dialog for the document and its children, exporting or printing.</summary>
        public void ShowExport(int rootId, Export.ExportType exportTo)
        {
            // Every open view is saved first, so the export or print reads the current text.
            foreach (DocumentView view in OpenViews) view.SaveDocument();
            using (var dialog = new Export { RootID = rootId, ExportTo = exportTo })
                dialog.ShowDialog(this);
        }

        private void AddDrawerCommand(string text, EventHandler handler)
        {
            var item = new RadMenuItem(text);
            item.Click += handler;
            drawerMenu.Items.Add(item);
        }

        private void OnNewDocumentFromDrawer(object sender, EventArgs e)
        {
            // The Tag is either the string "dated" or a DocumentTypes value. The string is checked
            // first because casting "dated" to the enum would throw. New Story always goes under
            // the Story folder, whatever node is selected.
            object tag = ((RadItem)sender).Tag;
            SBDocument parent = SelectedDocument;
            if (tag.ToString() == "dated")
                AddNewDocumentToParent(DateTime.Now.Date.ToShortDateString(), SBDocument.DocumentTypes.Document, parent);
            else if ((SBDocument.DocumentTypes)tag == SBDocument.DocumentTypes.Story)
                AddNewDocumentToParent("", SBDocument.DocumentTypes.Story, Program.Project.OpenDocument((int)SBProject.Folders.Story));
            else
                AddNewDocumentToParent("", (SBDocument.DocumentTypes)tag, parent);
        }

        /// <summary>Makes a document as the last child of parent ("" gives "New &lt;type&gt;") and shows it in the tree.</summary>
        public SBDocument AddNewDocumentToParent(string title, SBDocument.DocumentTypes docType, SBDocument parent)
        {
            // A Story is placed under the Story folder with story ID 0; every other type goes
            // under parent and takes its StoryID. The result is null when parent is null or
            // creation fails. A node is added only when the parent's node exists, and then it is
            // selected and its parent expanded.
            if (parent == null) return null;
            if (title == "") title = "New " + (docType == SBDocument.DocumentTypes.Document ? "Note" : SBDocument.GetDocumentTypeName(docType));
            int parentId = docType == SBDocument.DocumentTypes.Story ? (int)SBProject.Folders.Story : parent.ID;
            int storyId = docType == SBDocument.DocumentTypes.Story ? 0 : parent.StoryID;
            SBDocument doc = Program.Project.NewDocument(parentId, -1, title, docType, storyId);
            if (doc == null) return null;
            RadTreeNode parentNode = FindDocNode(parentId);
            if (parentNode != null)
            {
                var node = new RadTreeNode(doc.Title) { Name = doc.ID.ToString() };
                doc.TitleChanged += Document_TitleChanged;
                parentNode.Nodes.Add(node);
                parentNode.Expand();
                fileDrawer.SelectedNode = node;
            }
            return doc;
        }

        private void DuplicateSelected()
        {
            // Roots cannot be duplicated, and a non-positive ID means the copy failed. The copy's
            // node, built with its subtree, goes right after the original, and the siblings are
            // renumbered.
            RadTreeNode node = fileDrawer.SelectedNode;
            if (node == null || node.Parent == null) return;
            int newId = Program.Project.DuplicateDocument(Convert.ToInt32(node.Name));
            if (newId <= 0) return;
            RadTreeNode copy = MakeNode(newId);
            node.Parent.Nodes.Insert(node.Index + 1, copy);
            UpdatePrecedence(Convert.ToInt32(node.Parent.Name));
            fileDrawer.SelectedNode = copy;
        }

        /// <summary>Moves the selected subtree under Trash.</summary>
        public void DeleteSelected()
        {
            // Nothing happens for roots, when there is no Trash node, or for documents already in
            // the trash. The tabs of the node and all of its descendants are closed first; then
            // only the top of the subtree is reparented under Trash, at the end of its children,
            // and its descendants move with it.
            RadTreeNode node = fileDrawer.SelectedNode;
            RadTreeNode trash = FindDocNode((int)SBProject.Folders.Trash);
            if (node == null || node.Parent == null || trash == null || Program.Project.IsInTrash(Convert.ToInt32(node.Name))) return;
            int oldParent = Convert.ToInt32(node.Parent.Name);
            CloseViewsOf(node);
            node.Remove();
            trash.Nodes.Add(node);
            SBDocument doc = Program.Project.OpenDocument(Convert.ToInt32(node.Name));
            doc.Parent = (int)SBProject.Folders.Trash;
            doc.SaveSettings();
            UpdatePrecedence(oldParent);
            UpdatePrecedence((int)SBProject.Folders.Trash);
            Program.Project.UpdateTrashList();
            foreach (DocumentView view in OpenViews) view.UpdateViews();
            UpdateWordCounts();
        }

        /// <summary>Deletes the trash's contents for good, once the user agrees.</summary>
        public void emptyTrashItem_Click(object sender, EventArgs e)
        {
            RadTreeNode trash = FindDocNode((int)SBProject.Folders.Trash);
            if (trash == null || trash.Nodes.Count == 0) return;
            // Nothing is deleted unless the user answers Yes.
            if (ShowMessageBox("Permanently delete everything in the Trash?", "Empty Trash", MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;
            // Each top-level trash entry has its tabs and its descendants' tabs closed before the
            // project deletes it. The Trash node's children are then cleared in one go, and any
            // open Trash view reloads its outline.
            foreach (RadTreeNode node in trash.Nodes.Cast<TreeNode>().ToList())
            {
                CloseViewsOf(node);
                Program.Project.DeleteDocument(Convert.ToInt32(node.Name));
            }
            trash.Nodes.Clear();
            Program.Project.UpdateTrashList();
            foreach (DocumentView view in OpenViews)
                if (view.BaseDocument.RealDocType == SBDocument.DocumentTypes.Trash) view.LoadOutline();
        }

        private void CloseViewsOf(TreeNode node)
        {
            // Closes the tab of the node and of each descendant, by recursion; documents with no
            // tab are passed over by CloseDocument.
            CloseDocument(Convert.ToInt32(node.Name));
            foreach (TreeNode child in node.Nodes) CloseViewsOf(child);
        }

        // ---- documents ----

        public IEnumerable<DocumentView> OpenViews
        {
            get
            {
                // A new list on each call, in tab order, so callers can unload views or clear tabs
                // while iterating over it.
                var views = new List<DocumentView>();
                foreach (TabPage page in docTabs.TabPages) views.Add((DocumentView)page.Tag);
                return views;
            }
        }

        public DocumentView ActiveDocView
        {
            get { return docTabs.SelectedTab == null ? null : (DocumentView)docTabs.SelectedTab.Tag; }
        }

        /// <summary>Shows the document in its own tab (or brings its tab forward).</summary>
        public DocumentView OpenDocument(int id)
        {
            // A document that already has a tab gets that tab brought forward, not a second view.
            foreach (TabPage page in docTabs.TabPages)
                if (((DocumentView)page.Tag).BaseDocument.ID == id)
                {
                    docTabs.SelectedTab = page;
                    return (DocumentView)page.Tag;
                }
            SBDocument doc = Program.Project.OpenDocument(id);
            // Returns null when the project has no such document.
            if (doc == null) return null;
            // The view is put into its tab before SetDocument runs, and the tab is selected before
            // the scroll position is set.
            var view = new DocumentView { Dock = DockStyle.Fill };
            var tab = new TabPage(doc.Title) { Tag = view };
            tab.Controls.Add(view);
            view.SetDocument(doc);
            docTabs.TabPages.Add(tab);
            docTabs.SelectedTab = tab;
            // Mono scrolls to the caret once the tab shows.
            view.UpdateDocumentScrollPosition();
            UpdateWordCounts();
            UpdateStatusCombo();
            return view;
        }

        public void CloseDocument(int id)
        {
            foreach (TabPage page in docTabs.TabPages)
            {
                var view = (DocumentView)page.Tag;
                if (view.BaseDocument.ID == id)
                {
                    // The view is unloaded before its page is removed and disposed. Returning at
                    // once ends the loop before it goes on over the changed collection.
                    view.Unload();
                    docTabs.TabPages.Remove(page);
                    page.Dispose();
                    return;
                }
            }
        }

        // ---- word counts ----

        private int ActiveId { get { return ActiveDocView == null || ActiveDocView.BaseDocument == null ? 0 : ActiveDocView.BaseDocument.ID; } }

        private void UpdateWordCounts()
        {
            if (Program.Project == null) return;
            // The live count of the active document is added only when its Include flag is set.
            // For example, 12,000 stored words in other documents plus 850 live, included words
            // gives a project total of 12,850.
            int wc = ActiveId != 0 && ActiveDocView.BaseDocument.Include ? ActiveDocView.WordCount : 0;
            UpdateProjectWordCountWithActiveWC(wc);
            UpdateStoryWordCountWithActiveWC(wc);
            UpdateDailyWordCountBar();
            UpdateStoryDailyWordCountBar();
        }

        /// <summary>The project's total: the stored counts of the other documents plus the active one's live count.</summary>
        public void UpdateProjectWordCountWithActiveWC(int activeWords)
        {
            SBProject p = Program.Project;
            if (p == null) return;
            p.TotalWordCount = p.GetWordCountForNonActiveDocuments(ActiveId) + activeWords;
            // With a goal set the label reads, for example, "Project: 12850 / 50000"; with no goal
            // the slash part is left out.
            lblProjectWords.Text = "Project: " + p.TotalWordCount + (p.WordCountGoal > 0 ? " / " + p.WordCountGoal : "");
            lblSessionWords.Text = "Session: " + p.SessionWordCount;
        }

        public void UpdateStoryWordCountWithActiveWC(int activeWords)
        {
            Story story = ActiveStory;
            if (story == null) { lblStoryWords.Text = ""; return; }
            // The story total is computed the same way: the story's other documents' stored counts
            // plus the active document's live count.
            story.TotalWordCount = story.GetWordcountForNonActiveDocuments(ActiveId, true) + activeWords;
            lblStoryWords.Text = "Story: " + story.TotalWordCount + (story.WordCountGoal > 0 ? " / " + story.WordCountGoal : "");
        }

        private Story ActiveStory
        {
            get
            {
                if (Program.Project == null) return null;
                // Uses the active document's story, or the project's LastStoryID when no tab is
                // active, and looks it up in Stories by that ID.
                int storyId = ActiveId != 0 ? ActiveDocView.BaseDocument.StoryID : Program.Project.LastStoryID;
                return Program.Project.Stories[storyId];
            }
        }

        public void UpdateDailyWordCountBar()
        {
            SBProject p = Program.Project;
            if (p == null) return;
            lblDailyWords.Text = "Today: " + p.DailyWordCount + (p.DailyWordCountGoal > 0 ? " / " + p.DailyWordCountGoal : "");
            SetBar(pbDailyGoal, p.DailyWordCount, p.DailyWordCountGoal);
        }

        public void UpdateStoryDailyWordCountBar()
        {
            Story story = ActiveStory;
            if (story == null) return;
            SetBar(pbStoryDailyGoal, story.DailyWordCount, story.DailyWordCountGoal);
        }

        private static void SetBar(ToolStripProgressBar bar, int value, int goal)
        {
            // The bar is hidden when there is no goal. Its maximum is at least 1, and the value is
            // clamped into 0..maximum. For example, a goal of 500 with 620 words gives maximum 500
            // and value 500; a goal of 0 hides the bar and sets the maximum to 1.
            bar.Visible = goal > 0;
            bar.Maximum = Math.Max(1, goal);
            bar.Value = Math.Max(0, Math.Min(value, bar.Maximum));
        }

        /// <summary>Lists the project's statuses and shows the active document's.</summary>
        public void UpdateStatusCombo()
        {
            // The combo is refilled from StatusList under the mFillingStatus guard. FindIndex
            // gives -1 when the document's status is not in the list, which leaves nothing
            // selected.
            mFillingStatus = true;
            cboStatus.Items.Clear();
            if (Program.Project != null)
                cboStatus.Items.AddRange(Program.Project.StatusList.Select(st => (object)st.text).ToArray());
            cboStatus.Enabled = ActiveId != 0;
            if (ActiveId != 0)
                cboStatus.SelectedIndex = Program.Project.StatusList.FindIndex(st => st.id == ActiveDocView.BaseDocument.Status);
            mFillingStatus = false;
        }

        /// <summary>Gives the active document the status picked in the combo; the outlines show it.</summary>
        private void SetActiveStatus()
        {
            // Ignored while the combo is being refilled, when no document is active, or when
            // nothing is selected. The list index maps back to a status id through StatusList.
            if (mFillingStatus || ActiveId == 0 || cboStatus.SelectedIndex < 0) return;
            SBDocument doc = ActiveDocView.BaseDocument;
            doc.Status = Program.Project.StatusList[cboStatus.SelectedIndex].id;
            doc.SaveSettings();
            foreach (DocumentView view in OpenViews) view.UpdateViews();
        }

        // ---- icons, templates ----

        /// <summary>The folder of the theme's icons of the size, ending in a separator.</summary>
        public string IconPath(string theme, int size)
        {
            // Gives <startup folder>/icons/<size>/ with a trailing separator, so a file name can
            // be appended directly.
            return Path.Combine(Application.StartupPath, "icons", size.ToString()) + Path.DirectorySeparatorChar;
        }

        /// <summary>The icon at path, or a blank placeholder where the file is missing.</summary>
        public Image LoadIcon(string path)
        {
            return LoadIcon(path, null);
        }

        public Image LoadIcon(string path, Image fallback)
        {
            if (File.Exists(path))
                using (var img = Image.FromFile(path)) return new Bitmap(img);
            return fallback ?? new Bitmap(16, 16);
        }

        /// <summary>Lists the .rtf templates of folder in menu; a click inserts the template into the active document.</summary>
        public void BuildTemplateMenu(RadMenuItem menu, string folder, bool newDocuments)
        {
            // A missing folder adds no items. Each item's Tag is the template's full path. A click
            // inserts the file's RTF at the selection of the text box that last had focus, and
            // does nothing if that box is not a RichTextBoxEx.
            if (!Directory.Exists(folder)) return;
            foreach (string file in Directory.GetFiles(folder, "*.rtf"))
            {
                var item = new RadMenuItem(Path.GetFileNameWithoutExtension(file), file);
                item.Click += (s, e) =>
                {
                    var box = Program.LastTextFocus as RichTextBoxEx;
                    if (box != null) box.SelectedRtf = File.ReadAllText((string)((RadItem)s).Tag);
                };
                menu.Items.Add(item);
            }
        }

        // ---- settings ----

        /// <summary>Edits the project's properties; OK commits them and the title and goals follow.</summary>
        public void ShowProjectSettings()
        {
            var settings = new ProjectSettings(Program.Project, ActiveStory);
            // Cancelling leaves the project and the story unchanged. OK applies the settings, then
            // refreshes the caption and the counts.
            if (!Preferences.Edit(this, "Project Settings", settings)) return;
            settings.Apply(Program.Project, ActiveStory);
            Text = "StoryBox - " + Program.Project.Title + " (" + Path.GetFileName(Program.CurrentProjectFileName) + ")";
            UpdateWordCounts();
        }

        /// <summary>Edits the program settings; a new document font is put on the open documents at once.</summary>
        public void ShowPreferences()
        {
            var preferences = new Preferences();
            if (!Preferences.Edit(this, "Preferences", preferences)) return;
            // When Apply reports a change, each view is saved and then given the same document
            // again, so it is rebuilt with the new settings without losing unsaved text.
            if (preferences.Apply())
                foreach (DocumentView view in OpenViews)
                {
                    view.SaveDocument();
                    view.SetDocument(view.BaseDocument);
                }
        }

        // ---- timer ----

        private TimeSpan TimeLeft { get { return mTimer.Enabled ? mTimerEnd - DateTime.Now : mTimeLeft; } }

        /// <summary>Asks the sprint's length ("HH:MM:SS") with TimerConfig.</summary>
        public void SetTimer()
        {
            // The dialog starts from the current length, "00:15:00" by default. Its answer is
            // split on ':' into hours, minutes and seconds, so "00:25:00" gives 25 minutes; a zero
            // result keeps the old length.
            using (var config = new TimerConfig { Time = mTimerLength.ToString(@"hh\:mm\:ss") })
                if (config.ShowDialog(this) == DialogResult.OK)
                {
                    string[] parts = config.Time.Split(':');
                    var length = new TimeSpan(Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[2]));
                    if (length > TimeSpan.Zero) mTimerLength = length;
                }
        }

        /// <summary>Starts the countdown and the project's timed word count.</summary>
        public void StartTimer()
        {
            // Always starts again from the full length, even if a countdown was already running.
            if (Program.Project == null) return;
            Program.Project.StartTimedWordCount();
            mTimeLeft = mTimerLength;
            ResumeCountdown();
        }

        public void PauseTimer()
        {
            if (!mTimer.Enabled) return;
            // The remaining time is stored before the timer stops, because TimeLeft reads
            // mTimerEnd only while the timer is enabled.
            mTimeLeft = TimeLeft;
            mTimer.Stop();
            Program.Project.PauseTimedWordCount();
            ShowTimeLeft();
        }

        public void ResumeTimer()
        {
            // Does nothing while the countdown runs, when no time is left, or with no project
            // open.
            if (mTimer.Enabled || mTimeLeft <= TimeSpan.Zero || Program.Project == null) return;
            Program.Project.ResumeTimedWordCount();
            ResumeCountdown();
        }

        private void ResumeCountdown()
        {
            // For example, with 4:30 left, resuming at 10:00:00 sets the end to 10:04:30.
            mTimerEnd = DateTime.Now + mTimeLeft;
            mTimer.Start();
            ShowTimeLeft();
        }

        /// <summary>Stops the countdown; the status bar shows the words written in the sprint.</summary>
        public void EndTimer()
        {
            mTimer.Stop();
            mTimeLeft = TimeSpan.Zero;
            if (Program.Project == null) return;
            // The sprint's count is read before EndTimedWordCount, and the label then shows it.
            int words = Program.Project.TimedWordCount;
            Program.Project.EndTimedWordCount();
            lblTimer.Text = "Sprint: " + words + " words";
        }

        private void ShowTimeLeft()
        {
            // Rounds up to whole seconds, with 0 as the floor: 899.2 seconds left shows as
            // 00:15:00. "(paused)" is added whenever the timer is stopped.
            TimeSpan left = TimeSpan.FromSeconds(Math.Max(0, Math.Ceiling(TimeLeft.TotalSeconds)));
            lblTimer.Text = left.ToString(@"hh\:mm\:ss") + (mTimer.Enabled ? "" : " (paused)");
        }

        // ---- tasks and outline builder ----

        /// <summary>A tool window holding a grid whose last line adds a row, with the given buttons under it.</summary>
        private Form ToolWindow(string title, RadGridView grid, params Button[] buttons)
        {
            // The window is registered in mToolWindows until it closes, so CloseProject can close
            // it. The grid fills the window, its last row adds entries, and the buttons sit along
            // the bottom.
            var form = new Form { Text = title, Size = new Size(420, 360), ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent };
            mToolWindows.Add(form);
            form.FormClosed += (s, e) => mToolWindows.Remove(form);
            grid.Dock = DockStyle.Fill;
            grid.AllowAddNewRow = true;
            grid.MasterTemplate.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            panel.Controls.AddRange(buttons);
            form.Controls.Add(grid);
            form.Controls.Add(panel);
            return form;
        }

        /// <summary>The project's tasks: type on the last line to add one, tick it done, Delete removes it.</summary>
        public Form ShowTasks()
        {
            if (Program.Project == null) return null;
            var grid = new RadGridView { Name = "gvTasks" };
            grid.Columns.AddRange(new GridViewCheckBoxColumn { Name = "colDone", HeaderText = "Done", Width = 40 },
                new GridViewTextBoxColumn { Name = "colTask", HeaderText = "Task", Width = 240 },
                new GridViewTextBoxColumn { Name = "colDate", HeaderText = "Completed", ReadOnly = true, Width = 90 });
            var delete = new Button { Text = "Delete" };
            Form form = ToolWindow("Tasks", grid, delete);
            // Rebuilds every row from Tasks.Items, with each row's Tag set to its entry;
            // CellValueChanged ignores rows that have no entry in their Tag.
            Action fill = () =>
            {
                grid.Rows.Clear();
                foreach (TaskListEntry t in Program.Project.Tasks.Items)
                    grid.Rows[grid.Rows.Add(t.Completed, t.Text, t.DateCompleted.HasValue ? t.DateCompleted.Value.ToShortDateString() : "")].Tag = t;
            };
            fill();
            // The typed text becomes a new task, and the grid is rebuilt so the new row carries
            // its entry.
            grid.UserAddedRow += (s, e) => { Program.Project.Tasks.AddTask(Convert.ToString(e.Row.Cells["colTask"].Value)); fill(); };
            grid.CellValueChanged += (s, e) =>
            {
                var task = e.Row.Tag as TaskListEntry;
                if (task == null) return;
                // Ticking Done rebuilds the grid so the completion date appears; a text edit is
                // saved without a rebuild.
                if (e.Column.Name == "colDone") { task.Completed = Convert.ToBoolean(e.Value); fill(); }
                else if (e.Column.Name == "colTask") task.Text = Convert.ToString(e.Value);
                task.Save();
            };
            delete.Click += (s, e) =>
            {
                foreach (GridViewRowInfo row in grid.SelectedRows)
                    if (row.Tag is TaskListEntry) Program.Project.Tasks.DeleteTask((TaskListEntry)row.Tag);
                fill();
            };
            form.Show(this);
            return form;
        }

        /// <summary>The project's outline entries in order: add on the last line, edit, mark used, move, delete.</summary>
        public Form ShowOutlineBuilder()
        {
            if (Program.Project == null) return null;
            OutlineBuilder outline = Program.Project.Outline;
            var grid = new RadGridView { Name = "gvOutlineBuilder" };
            grid.Columns.AddRange(new GridViewCheckBoxColumn { Name = "colUsed", HeaderText = "Used", Width = 40 },
                new GridViewTextBoxColumn { Name = "colText", HeaderText = "Entry", Width = 330 });
            Button up = new Button { Text = "Move Up" }, down = new Button { Text = "Move Down" }, delete = new Button { Text = "Delete" };
            Form form = ToolWindow("Outline Builder", grid, up, down, delete);
            Action<OutlineBuilderEntry> fill = selected =>
            {
                // Sorts the entries, rebuilds the rows with each Tag set to its entry, and makes
                // the given entry current and selected; null selects nothing.
                outline.Sort();
                grid.Rows.Clear();
                foreach (OutlineBuilderEntry entry in outline.Items)
                    grid.Rows[grid.Rows.Add(entry.Used, entry.Text)].Tag = entry;
                // Once the rows are all in, the moved entry is the current, selected row.
                GridViewRowInfo chosen = grid.Rows.FirstOrDefault(r => r.Tag == selected);
                if (chosen != null) { grid.CurrentRow = chosen; chosen.IsSelected = true; }
            };
            fill(null);
            grid.UserAddedRow += (s, e) =>
            {
                // A new entry gets the highest Order plus one, or 0 when the list is empty; for
                // example, orders 0, 1 and 4 give the new entry 5.
                outline.AddEntry(Convert.ToString(e.Row.Cells["colText"].Value), outline.Items.Count == 0 ? 0 : outline.Items.Max(i => i.Order) + 1);
                fill(null);
            };
            grid.CellValueChanged += (s, e) =>
            {
                var entry = e.Row.Tag as OutlineBuilderEntry;
                if (entry == null) return;
                if (e.Column.Name == "colUsed") entry.Used = Convert.ToBoolean(e.Value);
                else entry.Text = Convert.ToString(e.Value);
                entry.Save();
            };
            Action<int> move = step =>
            {
                // Acts on the first selected row that holds an entry. For example, moving the
                // entry at index 3 down swaps it with index 4; a move past either end, or no
                // entry, does nothing.
                var entry = grid.SelectedRows.Select(r => r.Tag).OfType<OutlineBuilderEntry>().FirstOrDefault();
                int index = outline.Items.IndexOf(entry) + step;
                if (entry == null || index < 0 || index >= outline.Items.Count) return;
                outline.Swap(entry, outline.Items[index]);
                // The swapped order is saved, and the grid is rebuilt with the moved entry still
                // selected.
                outline.Save();
                fill(entry);
            };
            up.Click += (s, e) => move(-1);
            down.Click += (s, e) => move(1);
            delete.Click += (s, e) =>
            {
                foreach (GridViewRowInfo row in grid.SelectedRows)
                    if (row.Tag is OutlineBuilderEntry) outline.DeleteEntry(((OutlineBuilderEntry)row.Tag).ID);
                fill(null);
            };
            form.Show(this);
            return form;
        }

        // ---- versions and statistics ----

        /// <summary>Saves the open documents and a version of the project under the name the dialog gives.</summary>
        public void SaveVersion()
        {
            // The open views are saved first, so the version holds their current text.
            foreach (DocumentView view in OpenViews) view.SaveDocument();
            using (var dialog = new SaveVersion())
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    Program.Project.SaveVersion(dialog.VersionName, dialog.VersionComment, dialog.Retain);
        }

        /// <summary>The project's versions (date, name, comment) with Restore and Delete.</summary>
        public void ShowVersions()
        {
            using (var form = new Form { Text = "Versions", Size = new Size(520, 360), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                // Each item's Tag is the version's ID. Restore closes the dialog after it runs;
                // Delete only refreshes the list. Close is the cancel button, so Esc also closes
                // the dialog.
                var list = new ListView { Name = "lstVersions", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
                list.Columns.Add("Date", 140);
                list.Columns.Add("Name", 140);
                list.Columns.Add("Comment", 210);
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
                var close = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
                var delete = new Button { Text = "Delete" };
                var restore = new Button { Text = "Restore" };
                buttons.Controls.AddRange(new Control[] { close, delete, restore });
                form.Controls.Add(list);
                form.Controls.Add(buttons);
                form.CancelButton = close;
                Action fill = () =>
                {
                    list.Items.Clear();
                    foreach (SBProject.DocumentVersion v in Program.Project.GetVersions())
                        list.Items.Add(new ListViewItem(new[] { v.Date.ToString("g"), v.Name, v.Comment }) { Tag = v.ID });
                };
                fill();
                restore.Click += (s, e) => { if (list.SelectedItems.Count > 0) { RestoreVersion((int)list.SelectedItems[0].Tag); form.Close(); } };
                delete.Click += (s, e) => { if (list.SelectedItems.Count > 0) { Program.Project.DeleteVersion((int)list.SelectedItems[0].Tag); fill(); } };
                form.ShowDialog(this);
            }
        }

        /// <summary>Brings a version's documents back; the drawer and the documents that were open show them.</summary>
        public void RestoreVersion(int versionId)
        {
            // The open IDs and the active one are remembered before the views are unloaded and the
            // tabs cleared. After the restore the tree is reloaded, and only documents that still
            // have a node are reopened. The active ID comes last, so its tab ends up selected.
            List<int> open = OpenViews.Select(v => v.BaseDocument.ID).ToList();
            int active = ActiveId;
            foreach (DocumentView view in OpenViews) view.Unload();
            docTabs.TabPages.Clear();
            Program.Project.RestoreVersion(versionId);
            LoadFileDrawer();
            foreach (int id in open.Concat(new[] { active }))
                if (FindDocNode(id) != null) OpenDocument(id);
            UpdateWordCounts();
        }

        /// <summary>Hands an HTML page the project makes from the saved documents to the browser, written to a file.</summary>
        private void ShowPage(string name, Func<string> page)
        {
            foreach (DocumentView view in OpenViews) view.SaveDocument();
            // The page is written to <data folder>/<name>.htm, replacing any earlier one, and the
            // page text is produced only after the views are saved.
            string file = Path.Combine(Program.DataFolder, name + ".htm");
            File.WriteAllText(file, page());
            ShowBrowser(file, true);
        }

        // ---- browser ----

        /// <summary>Hands the address to the system's web browser.</summary>
        public void ShowBrowser(string url)
        {
            ShowBrowser(url, false);
        }

        public void ShowBrowser(string url, bool external)
        {
            try
            {
                // Under Mono, Process.Start of a URL or file never reaches the desktop's opener.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    Process.Start(new ProcessStartInfo(Program.FindExePath("xdg-open"), "\"" + url.Replace("\"", "\\\"") + "\"") { UseShellExecute = false });
                else
                    Process.Start(url);
            }
            catch (Exception ex) { Program.HandleException(ex, "Opening " + url); }
        }

        // ---- search ----

        public RichTextBoxFinds SearchOptions { get; set; } = RichTextBoxFinds.None;
        /// <summary>
        /// Follows txtReplace as it is typed; the find bars read it through GetReplaceText.
        /// </summary>
        public string ReplaceText { get; set; } = "";
        public string GetReplaceText() { return ReplaceText; }

        /// <summary>The search box, its scope and match options, and the replace text the find bars use.</summary>
        private void BuildSearchBar()
        {
            cboSearchScope.Items.AddRange(new object[] { "Current Story", "Everything" });
            cboSearchScope.SelectedIndex = 0;
            var go = new Button { Text = "Search", AutoSize = true };
            go.Click += (s, e) => Search(txtSearch.Text, (SearchType)cboSearchScope.SelectedIndex, false);
            // Enter in the search box presses Search and suppresses the key so no beep sounds.
            txtSearch.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { go.PerformClick(); e.SuppressKeyPress = true; } };
            // Rebuilds SearchOptions from both check boxes whenever either one changes.
            EventHandler options = (s, e) => SearchOptions = (chkMatchCase.Checked ? RichTextBoxFinds.MatchCase : 0) | (chkWholeWord.Checked ? RichTextBoxFinds.WholeWord : 0);
            chkMatchCase.CheckedChanged += options;
            chkWholeWord.CheckedChanged += options;
            txtReplace.TextChanged += (s, e) => ReplaceText = txtReplace.Text;
            // The replace box starts as shown or hidden according to Program.ShowReplace. Toggling
            // it saves the choice back there and updates the replace menus of the open views.
            chkShowReplace.Checked = txtReplace.Visible = Program.ShowReplace;
            chkShowReplace.CheckedChanged += (s, e) =>
            {
                Program.ShowReplace = txtReplace.Visible = chkShowReplace.Checked;
                foreach (DocumentView view in OpenViews) view.UpdateReplaceMenuItems();
            };
            mSearchBar.Controls.AddRange(new Control[] { txtSearch, cboSearchScope, chkMatchCase, chkWholeWord, go, chkShowReplace, txtReplace });
            lstSearchResults.DoubleClick += (s, e) => OpenSearchResult();
            lstSearchResults.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) OpenSearchResult(); };
        }

        /// <summary>Opens the chosen result and shows the term in its find bar.</summary>
        private void OpenSearchResult()
        {
            // Opens the chosen document and starts its find bar on the last search term.
            var doc = lstSearchResults.SelectedItem as SBDocument;
            if (doc == null) return;
            DocumentView view = OpenDocument(doc.ID);
            if (view != null) view.StartSearch(mSearchTerm);
        }

        /// <summary>The documents whose text holds the term: in the active story or the whole project.</summary>
        public List<int> Search(string text, SearchType scope, bool openFirst)
        {
            var found = new List<int>();
            if (Program.Project == null || text.Length == 0) return found;
            // The open views are saved first, so the stored bodies being searched are current.
            foreach (DocumentView view in OpenViews) view.SaveDocument();
            var docs = new List<SBDocument>();
            // With Current Story and an active view, the search covers the story document and its
            // descendants; otherwise, including when no tab is open, it covers the whole tree from
            // 0.
            if (scope == SearchType.CurrentStory && ActiveDocView != null)
            {
                int storyId = ActiveDocView.BaseDocument.StoryID;
                SBDocument story = Program.Project.OpenDocument(storyId);
                if (story != null) { docs.Add(story); Program.Project.BuildDocummentArrayFromRoot(storyId, docs, true); }
            }
            else
                Program.Project.BuildDocummentArrayFromRoot(0, docs, true);
            bool whole = (SearchOptions & RichTextBoxFinds.WholeWord) != 0;
            // The text is escaped, so it is matched literally. Whole word adds lookarounds that
            // forbid a word character on either side, so "cat" matches "cat." but not "cats". The
            // search ignores case unless Match case is on.
            var term = new Regex((whole ? @"(?<!\w)" : "") + Regex.Escape(text) + (whole ? @"(?!\w)" : ""),
                (SearchOptions & RichTextBoxFinds.MatchCase) != 0 ? RegexOptions.None : RegexOptions.IgnoreCase);
            foreach (SBDocument doc in docs)
            {
                // Documents in the trash are never listed as results.
                if (Program.Project.IsInTrash(doc.ID)) continue;
                string body;
                using (var rtb = new RichTextBoxEx())
                {
                    // The RTF body is turned into plain text through a hidden box; a body that
                    // SetRTF rejects with ArgumentException is searched as raw text. The title is
                    // matched too.
                    try { rtb.SetRTF(doc.Body); } catch (ArgumentException) { rtb.Text = doc.Body; }
                    body = rtb.Text;
                }
                if (term.IsMatch(body) || term.IsMatch(doc.Title))
                    found.Add(doc.ID);
            }
            mSearchTerm = txtSearch.Text = text;
            lstSearchResults.DataSource = found.Select(id => Program.Project.OpenDocument(id)).ToList();
            lstSearchResults.Visible = true;
            // With openFirst set, the first result is opened and its find bar started on the term.
            if (openFirst && found.Count > 0)
            {
                DocumentView view = OpenDocument(found[0]);
                if (view != null) view.StartSearch(text);
            }
            return found;
        }

        // ---- split ----

        /// <summary>Makes the document that holds the text split off from source, right after it in the tree.</summary>
        public SBDocument AddNewDocumentFromSplit(string title, string rtf, SBDocument source)
        {
            // The new document has the source's type and parent. Its word count is taken from the
            // RTF, and it is then moved to just after the source, so a source at index 2 gets the
            // new document at index 3.
            SBDocument parent = Program.Project.OpenDocument(source.Parent);
            SBDocument doc = AddNewDocumentToParent(title, source.RealDocType, parent);
            if (doc == null) return null;
            doc.Body = rtf;
            using (var box = new RichTextBoxEx())
            {
                box.SetRTF(rtf);
                doc.WordCount = box.CountWords();
            }
            doc.SaveDocument();
            RadTreeNode node = FindDocNode(doc.ID), sourceNode = FindDocNode(source.ID);
            if (node != null && sourceNode != null) ChangeNodePrecedence(doc.ID, source.ID, 1);
            UpdateWordCounts();
            return doc;
        }

        // ---- tags and filing ----

        public void AddTag(string tag)
        {
            if (tag.Length == 0 || ActiveDocView == null) return;
            SBDocument doc = ActiveDocView.BaseDocument;
            // Tags are kept as one '|'-separated string with empty pieces dropped. For example,
            // "a||b" plus "c" becomes "a|b|c". A tag already present is not added twice, but it is
            // always passed to the global tag list.
            var tags = new List<string>(doc.Tags.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
            if (!tags.Contains(tag)) { tags.Add(tag); doc.Tags = string.Join("|", tags); doc.SaveDocument(); }
            Program.Project.AddGlobalTag(tag);
        }

        public SBDocument AddCharacter(string name) { return AddToRoot(name, SBDocument.DocumentTypes.Character, SBProject.Folders.Characters); }
        public SBDocument AddLocation(string name) { return AddToRoot(name, SBDocument.DocumentTypes.Location, SBProject.Folders.Locations); }
        public SBDocument AddItem(string name) { return AddToRoot(name, SBDocument.DocumentTypes.Item, SBProject.Folders.Items); }

        private SBDocument AddToRoot(string name, SBDocument.DocumentTypes type, SBProject.Folders root)
        {
            // An empty name creates nothing and returns null; otherwise the document is made under
            // the given root folder.
            if (name.Length == 0) return null;
            return AddNewDocumentToParent(name, type, Program.Project.OpenDocument((int)root));
        }

        // ---- full screen and views ----

        public bool IsInFullScreen { get { return mFullScreen; } }

        /// <summary>Switches between the normal window and full screen, where only the active document shows.</summary>
        public void ShowFullScreen()
        {
            // Entering full screen needs an active document; leaving is always allowed.
            if (ActiveDocView == null && !mFullScreen) return;
            mFullScreen = !mFullScreen;
            SuspendLayout();
            if (mFullScreen)
            {
                // The window's state and bounds are saved, the bars and the drawer are hidden, and
                // the window becomes a borderless Normal window covering its screen. The tab
                // headers shrink to 1 pixel high at a fixed size.
                mWindowState = WindowState;
                mWindowBounds = Bounds;
                mMenu.Visible = mStatus.Visible = mSearchBar.Visible = false;
                mSplit.Panel1Collapsed = true;
                FormBorderStyle = FormBorderStyle.None;
                WindowState = FormWindowState.Normal;
                Bounds = Screen.FromControl(this).Bounds;
                docTabs.Appearance = TabAppearance.FlatButtons;
                docTabs.ItemSize = new Size(0, 1);
                docTabs.SizeMode = TabSizeMode.Fixed;
            }
            else
            {
                mMenu.Visible = mStatus.Visible = mSearchBar.Visible = true;
                if (mToolBar != null) mToolBar.Hide();
                mSplit.Panel1Collapsed = false;
                FormBorderStyle = FormBorderStyle.Sizable;
                // The bounds are put back before the window state, so the saved rectangle is in
                // place when a maximized state is restored.
                Bounds = mWindowBounds;
                WindowState = mWindowState;
                docTabs.Appearance = TabAppearance.Normal;
                docTabs.SizeMode = TabSizeMode.Normal;
                docTabs.ItemSize = new Size(0, 18);
            }
            ResumeLayout();
            // The pointer watch runs only in full screen. Afterwards every view updates its
            // full-screen layout, colours and zoom.
            mToolBarWatch.Enabled = mFullScreen;
            foreach (DocumentView view in OpenViews)
            {
                view.UpdateFullScreen();
                view.UpdateDocumentColors();
                view.UpdateZoom();
            }
        }

        /// <summary>The main commands for full screen, shown when the pointer reaches the bottom of the screen.</summary>
        public ToolBarPopup ToolBar
        {
            get
            {
                // Built once, on first use. Each button hides the bar after running its own
                // action.
                if (mToolBar == null)
                {
                    mToolBar = new ToolBarPopup { StartPosition = FormStartPosition.Manual };
                    AddToolBarButton("Leave Full Screen", (s, e) => ShowFullScreen());
                    AddToolBarButton("Save", (s, e) => { foreach (DocumentView view in OpenViews) view.SaveDocument(); });
                    AddToolBarButton("Timer Start", (s, e) => StartTimer());
                    AddToolBarButton("Timer End", (s, e) => { EndTimer(); ShowMessageBox(lblTimer.Text, "Timer", MessageBoxButtons.OK); });
                }
                return mToolBar;
            }
        }
        private ToolBarPopup mToolBar;

        private void AddToolBarButton(string text, EventHandler click)
        {
            var button = new CommandBarButton { Text = text };
            button.Click += click;
            button.Click += (s, e) => mToolBar.Hide();
            mToolBar.AddButton(button);
        }

        /// <summary>Shows the tool bar centred above the point (its bottom centre).</summary>
        public void ShowToolBar(Point bottomCentre)
        {
            // Does nothing while the bar is visible, so the 300 ms watch does not move it on every
            // tick.
            if (ToolBar.Visible) return;
            ToolBar.Location = bottomCentre;
            ToolBar.Show(this);
        }

        private void ToolBarWatch_Tick(object sender, EventArgs e)
        {
            Rectangle screen = Screen.FromControl(this).Bounds;
            // Fires when the pointer is within 2 pixels of the bottom of this form's screen; for a
            // screen from 0 to 1080 that means Y is at least 1078. The point passed is the middle
            // of that bottom edge.
            if (Cursor.Position.Y >= screen.Bottom - 2)
                ShowToolBar(new Point(screen.Left + screen.Width / 2, screen.Bottom));
        }

        /// <summary>Shows the chosen picture behind full screen, in the chosen layout; newImage when the picture itself was changed.</summary>
        public void SetFullScreenBackground(bool newImage)
        {
            Program.FullScreenBackGroundState = 2;
            // Sets the program-wide background state, then each open view applies its background
            // again.
            foreach (DocumentView view in OpenViews) view.UpdateBackground();
        }

        public void SetFullScreenBackgroundColor()
        {
            Program.FullScreenBackGroundState = 1;
            foreach (DocumentView view in OpenViews) view.UpdateBackground();
        }

        public void UpdateDocumentColors()
        {
            foreach (DocumentView view in OpenViews) view.UpdateDocumentColors();
        }

        public void UpdateZoom()
        {
            foreach (DocumentView view in OpenViews) view.UpdateZoom();
        }

        /// <summary>Plays the key sound the settings name; none by default.</summary>
        public void PlayKeyPressSound()
        {
            // The "keysound" setting defaults to "", so by default nothing plays; a named file
            // that does not exist plays nothing either.
            string file = Program.ReadSetting("keysound", "");
            if (file.Length > 0 && File.Exists(file))
                using (var player = new System.Media.SoundPlayer(file)) player.Play();
        }

        public Point TimerConfigStartLocation
        {
            // A screen point 10 pixels in from the left, at the top edge of the status strip.
            get { return PointToScreen(new Point(10, ClientSize.Height - mStatus.Height)); }
        }
    }
}
