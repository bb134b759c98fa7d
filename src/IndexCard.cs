/*
 * Shows one SBDocument as a storyboard card and keeps the two in step. The card follows the
 * document's TitleChanged and SynopsisChanged events, and it writes edited synopsis text back to
 * the document. Mouse handlers on the card and its title turn a press and release into one of two
 * things: a selection toggle, or a drop point handed to the owning DocumentView. Wheel events over
 * the card are passed to that view so the storyboard still scrolls. The card's place comes from
 * CardLocationY less the storyboard's scroll offset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace storybox
{
    /// <summary>
    /// A storyboard card for one child document: its title and an editable synopsis. A click
    /// selects it, a double click or the open button opens the document, and dragging it onto
    /// another card moves the document there.
    /// </summary>
    public class IndexCard : UserControl
    {
        private readonly Label mTitle = new Label { Dock = DockStyle.Top, Height = 22, Font = new Font(FontFamily.GenericSansSerif, 9.75f, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft, BackColor = Color.FromArgb(255, 250, 205) };
        private readonly TextBox mSynopsis = new TextBox { Dock = DockStyle.Fill, Multiline = true, BorderStyle = BorderStyle.None, BackColor = Color.White, WordWrap = true };
        private readonly Button mOpen = new Button { Text = "Open", Width = 48, Height = 20, FlatStyle = FlatStyle.Flat, Visible = false };
        private SBDocument mDocument;
        private Point mDragStart;
        private bool mDragging;

        public IndexCard()
        {
            BorderStyle = BorderStyle.FixedSingle;
            BackColor = Color.White;
            Controls.Add(mSynopsis);
            Controls.Add(mTitle);
            // The open button is a child of the title label, so it sits on the title strip. The
            // Resize handler below keeps it 2 pixels from the strip's right edge.
            mTitle.Controls.Add(mOpen);
            mOpen.Click += (s, e) => OpenDocument();
            // Leave is where typed synopsis text reaches the document; nothing is written while
            // the user is still typing.
            mSynopsis.Leave += (s, e) => { if (mDocument != null) mDocument.Synopsis = mSynopsis.Text; };
            // Only the card and its title get the drag and click handlers. Pressing inside the
            // synopsis box edits text and never starts a drag.
            foreach (Control c in new Control[] { this, mTitle })
            {
                c.MouseDown += Card_MouseDown;
                c.MouseMove += Card_MouseMove;
                c.MouseUp += Card_MouseUp;
                c.DoubleClick += (s, e) => OpenDocument();
            }
            mSynopsis.MouseWheel += (s, e) => { if (ParentDocView != null) ParentDocView.pnlStoryboard_MouseWheel(s, e); };
            MouseWheel += (s, e) => { if (ParentDocView != null) ParentDocView.pnlStoryboard_MouseWheel(s, e); };
            Resize += (s, e) => mOpen.Left = mTitle.Width - mOpen.Width - 2;
        }

        public DocumentView ParentDocView { get; set; }

        /// <summary>The card's place on the storyboard before scrolling.</summary>
        public int CardLocationY { get; set; }

        public bool IsSelected { get; set; }

        public SBDocument Document
        {
            get { return mDocument; }
            set
            {
                // The old document is unhooked first, so a card that is given another document
                // stops following the one it showed before.
                if (mDocument != null)
                {
                    mDocument.TitleChanged -= Document_Changed;
                    mDocument.SynopsisChanged -= Document_Changed;
                }
                mDocument = value;
                if (mDocument != null)
                {
                    mDocument.TitleChanged += Document_Changed;
                    mDocument.SynopsisChanged += Document_Changed;
                }
                // Refreshing even when the value is null blanks the title. The synopsis box keeps
                // its last text, because the refresh leaves the synopsis alone for null.
                Document_Changed(mDocument);
            }
        }

        private void Document_Changed(SBDocument doc)
        {
            mTitle.Text = doc == null ? "" : doc.Title;
            // The text box is set only when the text differs. When the document reports back the
            // synopsis this card just wrote, the box is left alone and its caret and selection
            // stay put.
            if (doc != null && mSynopsis.Text != doc.Synopsis) mSynopsis.Text = doc.Synopsis;
        }

        public void ScrollTo(int offset)
        {
            // For example, a card placed at CardLocationY 600 with the storyboard scrolled by 250
            // gets Top 350.
            Top = CardLocationY - offset;
        }

        public void HideButtons()
        {
            mOpen.Visible = false;
        }

        /// <summary>Shows the card's buttons in the colours of the main window's theme.</summary>
        public void UpdateButtons()
        {
            mOpen.BackColor = mTitle.BackColor;
            // The button shows only while the pointer is over the card. The cursor's screen
            // position is converted to card coordinates and tested against the client area.
            mOpen.Visible = ClientRectangle.Contains(PointToClient(Cursor.Position));
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            UpdateButtons();
        }

        private void OpenDocument()
        {
            if (mDocument == null) return;
            // While the synopsis still has focus its Leave has not run, so the typed text is saved
            // here before the document opens.
            if (mSynopsis.Focused) mDocument.Synopsis = mSynopsis.Text;
            Program.appForm.OpenDocument(mDocument.ID);
        }

        private void Card_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            // The press point is taken from the sender's coordinates through the screen into the
            // card's own. A press on the title and a press on the card body therefore give
            // comparable points.
            mDragStart = PointToClient(((Control)sender).PointToScreen(e.Location));
            mDragging = true;
        }

        private void Card_MouseMove(object sender, MouseEventArgs e)
        {
            UpdateButtons();
            if (mDragging) Cursor = Cursors.SizeAll;
        }

        /// <summary>A click selects the card; a drop elsewhere hands the drop point to the storyboard.</summary>
        private void Card_MouseUp(object sender, MouseEventArgs e)
        {
            if (!mDragging) return;
            mDragging = false;
            Cursor = Cursors.Default;
            // Mono reports a captured pointer's place off by the title's height, so the drop point comes from the screen.
            Point p = PointToClient(MousePosition);
            // A move of under 4 pixels on both axes counts as a click. For example, a press at
            // (10,10) and a release at (12,13) toggles selection, while a release at (10,40) sends
            // (10,40) to UpdateIndexCards as a drop.
            if (Math.Abs(p.X - mDragStart.X) < 4 && Math.Abs(p.Y - mDragStart.Y) < 4)
            {
                IsSelected = !IsSelected;
                // The parent is repainted so the change of selection shows on the storyboard.
                if (Parent != null) Parent.Invalidate();
                if (ParentDocView != null) ParentDocView.ScrollIndexCardIntoView(this);
            }
            else if (ParentDocView != null)
                ParentDocView.UpdateIndexCards(this, p.X, p.Y);
        }
    }
}
