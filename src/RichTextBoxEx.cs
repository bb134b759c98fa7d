using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace storybox
{
    /// <summary>
    /// The editor: a RichTextBox with word counting, toggled font styles, paragraph spacing,
    /// bullets, auto capitalization, smart quotes, centred (typewriter) input, a custom scroll
    /// bar, printing and a spelling cursor that walks the words of the text.
    /// </summary>
    public class RichTextBoxEx : RichTextBox
    {
        public enum LineSpacingRule { SingleSpace, OneAndAHalfSpace, DoubleSpace, AtLeast, Exactly, Multiple }
        public enum AdvRichTextBulletType { None, Normal, Number }
        public enum AdvRichTextBulletStyle { RightParenthesis, DoubleParenthesis, Period, Plain, NoNumber }

        public delegate void UserChangedZoomHandler(RichTextBoxEx sender, float newValue);
        public event UserChangedZoomHandler UserChangedZoom;

        private RadVScrollBar mScrollBar;
        private PrintDocument mPrintDocument;
        private bool mSmartQuotes;
        private bool mRedraw = true;
        private AdvRichTextBulletType mBulletType = AdvRichTextBulletType.None;
        private int mSpellingPos;
        private int mSpellingStart = -1;
        private string mSpellingWord = "";
        private List<PrintToken> mPrintTokens = new List<PrintToken>();
        private int mPrintToken;
        private int mTextChanges;

        public bool AutoCapitalization { get; set; }
        public bool CenterInput { get; set; }
        public int InsertPointOffset { get; set; }
        public bool PasteRTFAsPlainText { get; set; }
        public bool SuppressTextChangeEvents { get; set; }
        public bool CustomScrollBarVisible { get; set; } = true;
        public int CustomScrollBarXOffset { get; set; }
        public AdvRichTextBulletStyle BulletStyle { get; set; } = AdvRichTextBulletStyle.Period;
        public bool IsSmartQuotesOn { get { return mSmartQuotes; } }
        public int SpellingWordStart { get { return mSpellingStart; } }

        /// <summary>The scroll bar that stands in for the box's own; it follows the text and scrolls it.</summary>
        public RadVScrollBar CustomScrollBar
        {
            get { return mScrollBar; }
            set
            {
                if (mScrollBar != null) mScrollBar.Scroll -= ScrollBar_Scroll;
                mScrollBar = value;
                if (mScrollBar != null) mScrollBar.Scroll += ScrollBar_Scroll;
            }
        }

        public AdvRichTextBulletType BulletType
        {
            get { return mBulletType; }
            set
            {
                mBulletType = value;
                SelectionBullet = value != AdvRichTextBulletType.None;
            }
        }

        /// <summary>Prints the box's text, page by page, on this document.</summary>
        public PrintDocument PrintDocument
        {
            get { return mPrintDocument; }
            set
            {
                if (mPrintDocument != null)
                {
                    mPrintDocument.BeginPrint -= Print_BeginPrint;
                    mPrintDocument.PrintPage -= Print_PrintPage;
                }
                mPrintDocument = value;
                if (mPrintDocument != null)
                {
                    mPrintDocument.BeginPrint += Print_BeginPrint;
                    mPrintDocument.PrintPage += Print_PrintPage;
                }
            }
        }

        /// <summary>The box's RTF, with each character above U+00FF written as \uN? (Mono writes \'XXXX, which reads back as \'XX and letters).</summary>
        public new string Rtf
        {
            get { return WriteWideCharacters(base.Rtf, Text); }
            set { base.Rtf = value; }
        }

        public new string SelectedRtf
        {
            get { return WriteWideCharacters(base.SelectedRtf, SelectedText); }
            set { base.SelectedRtf = value; }
        }

        /// <summary>Each \' escape stands for the next character of text above U+007F, in order; those above U+00FF become \uN?.</summary>
        private static string WriteWideCharacters(string rtf, string text)
        {
            var wide = new Queue<char>(text.Where(c => c > '\x7F'));
            return Regex.Replace(rtf, @"\\'([0-9A-F]+)", m =>
            {
                if (wide.Count == 0) return m.Value;
                char c = wide.Dequeue();
                string hex = ((int)c).ToString("X2");
                if (c <= '\xFF' || !m.Groups[1].Value.StartsWith(hex)) return m.Value;
                return "\\u" + (short)c + "?" + m.Groups[1].Value.Substring(hex.Length);
            });
        }

        /// <summary>Mono counts each line break in the selection twice; the selected text has the right length.</summary>
        public override int SelectionLength
        {
            get { return SelectedText.Length; }
            set { base.SelectionLength = value; }
        }

        /// <summary>Selects the whole text; Mono's SelectAll selects nothing right after RTF is loaded.</summary>
        public new void SelectAll()
        {
            Select(0, TextLength);
        }

        /// <summary>Mono re-fonts the whole text when ForeColor changes: each run keeps its font and style.</summary>
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                if (TextLength == 0 || !IsHandleCreated) { base.ForeColor = value; return; }
                string rtf = Rtf;
                int start = SelectionStart, length = SelectionLength;
                bool suppress = SuppressTextChangeEvents;
                SuppressTextChangeEvents = true;
                try
                {
                    base.ForeColor = value;
                    SetRTF(rtf);
                    Select(start, length);
                }
                finally { SuppressTextChangeEvents = suppress; }
            }
        }

        /// <summary>Finds the text and selects it, as Windows does; Mono's box only gives the place.</summary>
        public new int Find(string str, int start, int end, RichTextBoxFinds options)
        {
            return SelectFound(base.Find(str, start, end, options), str);
        }

        public new int Find(string str, int start, RichTextBoxFinds options)
        {
            return SelectFound(base.Find(str, start, options), str);
        }

        private int SelectFound(int index, string str)
        {
            if (index >= 0) Select(index, str.Length);
            return index;
        }

        /// <summary>Loads RTF, or plain text; "" clears the box. Text that claims to be RTF but is broken throws.</summary>
        public void SetRTF(string text)
        {
            if (string.IsNullOrEmpty(text))
                Clear();
            else if (text.TrimStart().StartsWith("{\\rtf"))
            {
                int depth = 0;
                foreach (char c in text)
                {
                    if (c == '{') depth++;
                    else if (c == '}') depth--;
                }
                if (depth != 0)
                    throw new ArgumentException("The text is not valid RTF.");
                // Loading RTF is a text change, as it is on Windows; Mono's box doesn't always say so.
                int changes = mTextChanges;
                Rtf = text;
                // Mono writes a \par after the last line too and reads it back as one more line.
                if (text.Contains("{\\*\\generator Mono RichTextBox;}") && TextLength > 0 && Text[TextLength - 1] == '\n')
                {
                    Select(TextLength - 1, 1);
                    SelectedText = "";
                }
                if (changes == mTextChanges) OnTextChanged(EventArgs.Empty);
            }
            else
                Text = text;
        }

        public void SafeClear()
        {
            bool suppress = SuppressTextChangeEvents;
            SuppressTextChangeEvents = true;
            try { Clear(); }
            finally { SuppressTextChangeEvents = suppress; }
        }

        public void SetRedraw(bool redraw)
        {
            if (redraw == mRedraw) return;
            mRedraw = redraw;
            if (redraw) { ResumeLayout(); Invalidate(); }
            else SuspendLayout();
        }

        /// <summary>Counts words by the rule SBDocument.GetWords uses.</summary>
        public int CountWords()
        {
            return new SBDocument(null).GetWords(Text).Count;
        }

        public void FixedPaste()
        {
            if (PasteRTFAsPlainText)
            {
                if (Clipboard.ContainsText()) SelectedText = Clipboard.GetText();
            }
            else
                Paste();
        }

        /// <summary>Turns the style on over the whole selection, or off where every character already has it.</summary>
        public void SetFontStyle(FontStyle style)
        {
            bool allSet = true;
            ForEachCharacter(f => { if ((f.Style & style) == 0) allSet = false; return null; });
            ForEachCharacter(f => new Font(f, allSet ? f.Style & ~style : f.Style | style));
        }

        public void SetSelectionFont(string family)
        {
            ForEachCharacter(f => new Font(family, f.Size, f.Style));
        }

        public void SetSelectionFont(Font font)
        {
            ForEachCharacter(f => new Font(font.FontFamily, font.Size, f.Style));
        }

        public void SetSelectionFontSize(float size)
        {
            ForEachCharacter(f => new Font(f.FontFamily, size, f.Style));
        }

        /// <summary>
        /// Runs change over each stretch of the selection that has one font, or over the caret
        /// position; a null result leaves the stretch as it is.
        /// </summary>
        private void ForEachCharacter(Func<Font, Font> change)
        {
            int start = SelectionStart, length = SelectionLength;
            // Mono gives the first character's font for a mixed selection, so only the caret skips the scan.
            if (length == 0)
            {
                Font result = change(SelectionFont ?? Font);
                if (result != null) SelectionFont = result;
                return;
            }
            bool suppress = SuppressTextChangeEvents;
            SuppressTextChangeEvents = true;
            try
            {
                // A run that holds a line break restyles the next line's first letter under Mono: breaks are left out.
                string text = Text;
                int runStart = start;
                while (runStart < start + length)
                {
                    if (text[runStart] == '\n') { runStart++; continue; }
                    Select(runStart, 1);
                    Font font = SelectionFont ?? Font;
                    int runEnd = runStart + 1;
                    while (runEnd < start + length && text[runEnd] != '\n')
                    {
                        Select(runEnd, 1);
                        if (!font.Equals(SelectionFont)) break;
                        runEnd++;
                    }
                    Select(runStart, runEnd - runStart);
                    Font result = change(font);
                    if (result != null) SelectionFont = result;
                    runStart = runEnd;
                }
            }
            finally
            {
                Select(start, length);
                SuppressTextChangeEvents = suppress;
            }
        }

        /// <summary>Sets the line spacing of the selected paragraphs (RTF \sl; value is in twips for AtLeast and Exactly).</summary>
        public void LineSpacing(LineSpacingRule rule, int value)
        {
            int twips;
            switch (rule)
            {
                case LineSpacingRule.OneAndAHalfSpace: twips = 360; break;
                case LineSpacingRule.DoubleSpace: twips = 480; break;
                case LineSpacingRule.AtLeast: twips = value; break;
                case LineSpacingRule.Exactly: twips = -value; break;
                case LineSpacingRule.Multiple: twips = value * 12; break;
                default: twips = 240; break;
            }
            SetParagraphControl("\\sl" + twips + "\\slmult" + (rule == LineSpacingRule.Exactly || rule == LineSpacingRule.AtLeast ? 0 : 1));
        }

        /// <summary>Sets the space before and after the selected paragraphs, in points.</summary>
        public void ParagraphSpacing(int before, int after)
        {
            SetParagraphControl("\\sb" + (before * 20) + "\\sa" + (after * 20));
        }

        private void SetParagraphControl(string control)
        {
            if (TextLength == 0) return;
            string rtf = SelectedRtf;
            int body = rtf.IndexOf("\\pard");
            if (body < 0) return;
            int start = SelectionStart, length = SelectionLength;
            bool suppress = SuppressTextChangeEvents;
            SuppressTextChangeEvents = true;
            try
            {
                SelectedRtf = rtf.Replace("\\pard", "\\pard" + control);
                Select(start, length);
            }
            finally { SuppressTextChangeEvents = suppress; }
        }

        public void SmartQuotes(bool on)
        {
            mSmartQuotes = on;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!ReadOnly)
            {
                char before = SelectionStart > 0 ? Text[SelectionStart - 1] : ' ';
                if (mSmartQuotes && (e.KeyChar == '"' || e.KeyChar == '\''))
                {
                    bool opening = char.IsWhiteSpace(before) || before == '(' || before == '[' || before == '\u2014' || SelectionStart == 0;
                    if (e.KeyChar == '"') e.KeyChar = opening ? '\u201C' : '\u201D';
                    else e.KeyChar = opening ? '\u2018' : '\u2019';
                }
                else if (AutoCapitalization && char.IsLower(e.KeyChar) && StartsSentence(SelectionStart))
                    e.KeyChar = char.ToUpper(e.KeyChar);
            }
            base.OnKeyPress(e);
        }

        /// <summary>True at the start of the text or after a sentence's end and white space.</summary>
        private bool StartsSentence(int pos)
        {
            int i = pos - 1;
            if (i < 0) return true;
            if (!char.IsWhiteSpace(Text[i])) return false;
            while (i >= 0 && char.IsWhiteSpace(Text[i]))
            {
                if (Text[i] == '\n') return true;
                i--;
            }
            if (i < 0) return true;
            while (i >= 0 && (Text[i] == '"' || Text[i] == '\u201D' || Text[i] == '\'' || Text[i] == '\u2019' || Text[i] == ')')) i--;
            return i >= 0 && (Text[i] == '.' || Text[i] == '!' || Text[i] == '?');
        }

        protected override void OnTextChanged(EventArgs e)
        {
            mTextChanges++;
            if (SuppressTextChangeEvents) return;
            base.OnTextChanged(e);
            if (CenterInput) CenterCaret();
            UpdateScrollBarPosition();
        }

        /// <summary>Typewriter scrolling: keeps the caret's line in the middle of the box.</summary>
        private void CenterCaret()
        {
            Point caret = GetPositionFromCharIndex(SelectionStart);
            int target = ClientSize.Height / 2 + InsertPointOffset;
            int top = GetCharIndexFromPosition(new Point(1, caret.Y - target));
            if (caret.Y > target) ScrollToChar(top);
        }

        /// <summary>A right-click outside the selection puts the caret at the clicked character, so the menu works on the word under the pointer.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                int index = GetCharIndexFromPosition(e.Location);
                if (index < SelectionStart || index >= SelectionStart + SelectionLength) Select(index, 0);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                float zoom = Math.Max(0.5f, Math.Min(5f, ZoomFactor + (e.Delta > 0 ? 0.1f : -0.1f)));
                zoom = (float)Math.Round(zoom, 1);
                if (zoom != ZoomFactor)
                {
                    ZoomFactor = zoom;
                    if (UserChangedZoom != null) UserChangedZoom(this, zoom);
                }
                return;
            }
            base.OnMouseWheel(e);
            UpdateScrollBarPosition();
        }

        protected override void OnVScroll(EventArgs e)
        {
            base.OnVScroll(e);
            UpdateScrollBarPosition();
        }

        /// <summary>Brings the custom scroll bar in line with the first line shown.</summary>
        public void UpdateScrollBarPosition()
        {
            if (mScrollBar == null) return;
            int lines = Math.Max(1, GetLineFromCharIndex(TextLength) + 1);
            int first = GetLineFromCharIndex(GetCharIndexFromPosition(new Point(1, 1)));
            mScrollBar.Minimum = 0;
            mScrollBar.Maximum = lines - 1;
            mScrollBar.LargeChange = 1;
            mScrollBar.Value = Math.Max(0, Math.Min(first, mScrollBar.Maximum));
            mScrollBar.Visible = CustomScrollBarVisible;
        }

        private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollToChar(GetFirstCharIndexFromLine(Math.Max(0, e.NewValue)));
        }

        /// <summary>Scrolls so that the character at index is on the first line shown; the selection is kept.</summary>
        public void ScrollToChar(int index)
        {
            if (index < 0 || index > TextLength) return;
            int start = SelectionStart, length = SelectionLength;
            bool suppress = SuppressTextChangeEvents;
            SuppressTextChangeEvents = true;
            try
            {
                Select(TextLength, 0);
                ScrollToCaret();
                Select(index, 0);
                ScrollToCaret();
                Select(start, length);
            }
            finally { SuppressTextChangeEvents = suppress; }
        }

        // ---- spelling cursor ----

        private static bool IsWordChar(string text, int i)
        {
            char c = text[i];
            if (char.IsLetter(c)) return true;
            // An apostrophe counts inside a word, as in "don't".
            return (c == '\'' || c == '\u2019') && i > 0 && i + 1 < text.Length && char.IsLetter(text[i - 1]) && char.IsLetter(text[i + 1]);
        }

        public void ResetSpellingWordSearch(int start)
        {
            mSpellingPos = Math.Max(0, start);
            mSpellingStart = -1;
            mSpellingWord = "";
        }

        /// <summary>The next word from the spelling position, which moves past it; "" at the end of the text.</summary>
        public string GetNextSpellingWord()
        {
            string text = Text;
            int i = mSpellingPos;
            while (i < text.Length && !IsWordChar(text, i)) i++;
            if (i >= text.Length)
            {
                mSpellingPos = text.Length;
                mSpellingWord = "";
                return "";
            }
            int end = i;
            while (end < text.Length && (IsWordChar(text, end) || char.IsDigit(text[end]))) end++;
            mSpellingStart = i;
            mSpellingWord = text.Substring(i, end - i);
            mSpellingPos = end;
            return mSpellingWord;
        }

        /// <summary>The word at the caret, which also becomes the spelling cursor's word.</summary>
        public string GetWordUnderCursor()
        {
            string text = Text;
            int pos = Math.Min(SelectionStart, text.Length);
            int start = pos, end = pos;
            while (start > 0 && IsWordChar(text, start - 1)) start--;
            while (end < text.Length && IsWordChar(text, end)) end++;
            mSpellingStart = start;
            mSpellingWord = text.Substring(start, end - start);
            mSpellingPos = end;
            return mSpellingWord;
        }

        public void SelectSpellingWord()
        {
            if (mSpellingStart >= 0) Select(mSpellingStart, mSpellingWord.Length);
        }

        /// <summary>Puts word in place of the current spelling word; the scan goes on after it.</summary>
        public void ReplaceSpellingWord(string word)
        {
            if (mSpellingStart < 0) return;
            Select(mSpellingStart, mSpellingWord.Length);
            SelectedText = word;
            mSpellingPos = mSpellingStart + word.Length;
            mSpellingWord = word;
        }

        // ---- printing ----

        /// <summary>A word, a stretch of spaces or a paragraph's end ("\n"), with its font and its paragraph's alignment.</summary>
        private class PrintToken
        {
            public string Text;
            public Font Font;
            public HorizontalAlignment Align;
        }

        /// <summary>Cuts the text into tokens of one font each, as the box holds them.</summary>
        private void Print_BeginPrint(object sender, PrintEventArgs e)
        {
            mPrintTokens = new List<PrintToken>();
            mPrintToken = 0;
            string text = Text;
            int start = SelectionStart, length = SelectionLength;
            HorizontalAlignment align = HorizontalAlignment.Left;
            for (int i = 0, end; i < text.Length; i = end)
            {
                // A word, a stretch of spaces or a line break; a word whose ends share a font is taken whole.
                end = i + 1;
                if (text[i] != '\n')
                    while (end < text.Length && text[end] != '\n' && char.IsWhiteSpace(text[end]) == char.IsWhiteSpace(text[i])) end++;
                Select(i, 1);
                if (i == 0 || text[i - 1] == '\n') align = SelectionAlignment;
                Font font = SelectionFont ?? Font;
                Select(end - 1, 1);
                if (font.Equals(SelectionFont ?? Font))
                    mPrintTokens.Add(new PrintToken { Text = text.Substring(i, end - i), Font = font, Align = align });
                else
                    for (int j = i; j < end; j++)
                    {
                        Select(j, 1);
                        mPrintTokens.Add(new PrintToken { Text = text[j].ToString(), Font = SelectionFont ?? Font, Align = align });
                    }
            }
            Select(start, length);
        }

        /// <summary>
        /// Lays out a page: each paragraph's tokens wrap at the margin, each drawn in its own font,
        /// each line placed by its paragraph's alignment.
        /// </summary>
        private void Print_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Mono draws text on a print surface in points whatever the page unit, and measures it in
            // points: the page is laid out in points, the margins turned from hundredths of an inch.
            e.Graphics.PageUnit = GraphicsUnit.Point;
            Rectangle margins = e.MarginBounds;
            var area = new RectangleF(margins.X * 0.72f, margins.Y * 0.72f, margins.Width * 0.72f, margins.Height * 0.72f);
            using (var format = (StringFormat)StringFormat.GenericTypographic.Clone())
            {
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                float y = area.Top;
                while (mPrintToken < mPrintTokens.Count)
                {
                    // One line: the tokens that fit, at least one.
                    var line = new List<PrintToken>();
                    float width = 0, inked = 0, height = 0;
                    int next = mPrintToken;
                    while (next < mPrintTokens.Count)
                    {
                        PrintToken token = mPrintTokens[next];
                        bool end = token.Text == "\n", space = char.IsWhiteSpace(token.Text[0]);
                        float w = end ? 0 : e.Graphics.MeasureString(token.Text, token.Font, PointF.Empty, format).Width;
                        if (!space && line.Count > 0 && width + w > area.Width) break;
                        height = Math.Max(height, token.Font.GetHeight(e.Graphics));
                        if (end) { next++; break; }
                        line.Add(token);
                        width += w;
                        if (!space) inked = width;
                        next++;
                    }
                    if (y + height > area.Bottom && y > area.Top) break;
                    HorizontalAlignment align = mPrintTokens[mPrintToken].Align;
                    float x = align == HorizontalAlignment.Center ? area.Left + (area.Width - inked) / 2
                        : align == HorizontalAlignment.Right ? area.Right - inked : area.Left;
                    foreach (PrintToken token in line)
                    {
                        float w = e.Graphics.MeasureString(token.Text, token.Font, PointF.Empty, format).Width;
                        e.Graphics.DrawString(token.Text, token.Font, Brushes.Black, x, y + height - token.Font.GetHeight(e.Graphics), format);
                        x += w;
                    }
                    y += height;
                    mPrintToken = next;
                }
            }
            e.HasMorePages = mPrintToken < mPrintTokens.Count;
        }
    }
}
