/*
 * Holds two settings objects that a PropertyGrid edits. ProjectSettings copies an SBProject's and
 * an optional Story's values in its constructor, and its Apply writes them back and commits.
 * Preferences does the same for program-wide settings read from and written to Program. The
 * property attributes give the grid its categories, labels and help text. Edit builds the dialog
 * around any such object and reports whether OK was clicked. The plain values stay in the object
 * until Apply writes them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace storybox
{
    /// <summary>The open project's properties as Project > Settings shows them; Apply writes them and commits.</summary>
    public class ProjectSettings
    {
        public ProjectSettings(SBProject project, Story story)
        {
            // With no current story, the story goals show as 0, and Apply leaves the story out.
            StoryWordCountGoal = story == null ? 0 : story.WordCountGoal;
            StoryDailyWordCountGoal = story == null ? 0 : story.DailyWordCountGoal;
            Title = project.Title;
            Author = project.Author;
            Publisher = project.Publisher;
            WordCountGoal = project.WordCountGoal;
            DailyWordCountGoal = project.DailyWordCountGoal;
            CalculateGoals = project.CalculateGoals;
            SmartQuotes = project.SmartQuotes;
            RememberLastView = project.RememberLastView;
            MultiDoc = project.MultiDoc;
        }

        [Category("Project")] public string Title { get; set; }
        [Category("Project")] public string Author { get; set; }
        [Category("Project")] public string Publisher { get; set; }
        [Category("Goals"), DisplayName("Word Count Goal")] public int WordCountGoal { get; set; }
        [Category("Goals"), DisplayName("Daily Word Count Goal")] public int DailyWordCountGoal { get; set; }
        [Category("Goals"), DisplayName("Story Word Count Goal"), Description("The goal of the current story; with Calculate Goals the project's goals are the sums of the stories' goals.")]
        public int StoryWordCountGoal { get; set; }
        [Category("Goals"), DisplayName("Story Daily Word Count Goal")] public int StoryDailyWordCountGoal { get; set; }
        [Category("Goals"), DisplayName("Calculate Goals")] public bool CalculateGoals { get; set; }
        [Category("Editing"), DisplayName("Smart Quotes")] public bool SmartQuotes { get; set; }
        [Category("Editing"), DisplayName("Remember Last View")] public bool RememberLastView { get; set; }
        [Category("Editing"), DisplayName("Several Documents Open")] public bool MultiDoc { get; set; }

        public void Apply(SBProject project, Story story)
        {
            if (story != null)
            {
                story.WordCountGoal = StoryWordCountGoal;
                story.DailyWordCountGoal = StoryDailyWordCountGoal;
                // The story is committed on its own, before the project's fields are written and
                // committed.
                story.Commit();
            }
            project.Title = Title;
            project.Author = Author;
            project.Publisher = Publisher;
            project.CalculateGoals = CalculateGoals;
            project.WordCountGoal = WordCountGoal;
            project.DailyWordCountGoal = DailyWordCountGoal;
            // SmartQuotes is assigned only when it differs, so its setter runs only on a real
            // change.
            if (project.SmartQuotes != SmartQuotes) project.SmartQuotes = SmartQuotes;
            project.RememberLastView = RememberLastView;
            project.MultiDoc = MultiDoc;
            project.Commit();
        }
    }

    /// <summary>
    /// The program settings as Tools > Preferences shows them. Apply writes the changed ones to
    /// the settings database through Program, whose setters raise the change events the open
    /// views follow; it returns true when the document font changed.
    /// </summary>
    public class Preferences
    {
        /// <summary>
        /// The enum values are cast to and from the ints Program stores. OpensOn must keep the
        /// order 0 text, 1 storyboard, 2 outline. ColumnAlign must keep the order 0 centre, 1 left,
        /// 2 right, as FullScreenTextBoxAlign reads them.
        /// </summary>
        public enum OpensOn { Text, Storyboard, Outline }
        public enum ColumnAlign { Centre, Left, Right }

        public Preferences()
        {
            DocumentFont = Program.DocumentFont;
            FirstLineIndent = Program.FirstLineIndent;
            LineSpacing = Program.DefaultLineSpacingRule;
            LineSpacingY = Program.DefaultLineSpacingY;
            ParagraphSpacingBefore = Program.DefaultParagraphSpacingBefore;
            ParagraphSpacingAfter = Program.DefaultParagraphSpacingAfter;
            // SaveInterval is kept in milliseconds, so 30000 shows here as 30 seconds.
            AutoSaveSeconds = Program.SaveInterval / 1000;
            AutoCapitalize = Program.AutoCapitalize;
            OutlineChapterTitleSize = Program.OutlineViewChapterTitleSize;
            OutlineChapterTitleBold = Program.OutlineChapterTitleBold;
            IndexCardSize = Program.IndexCardSize;
            StoryView = (OpensOn)Program.DefaultDocumentView(SBDocument.DocumentTypes.Story);
            ActView = (OpensOn)Program.DefaultDocumentView(SBDocument.DocumentTypes.Act);
            ChapterView = (OpensOn)Program.DefaultDocumentView(SBDocument.DocumentTypes.Chapter);
            KindleGenPath = Program.KindleGenPath;
            DictionaryFolder = Program.DictionaryFolder;
            ThesaurusFile = Program.ThesaurusFile;
            TemplateFolder = Program.TemplatePath;
            FullScreenAlign = (ColumnAlign)Program.FullScreenTextBoxAlign;
            CenterTyping = Program.CenterTypingState;
            // Only user macros are listed, as "name=value; name=value". Apply parses this text
            // back into the macro list.
            Macros = string.Join("; ", Program.SBMacros.Where(m => m.User).Select(m => m.Name + "=" + m.Value));
        }

        [Category("Editor"), DisplayName("Document Font")] public Font DocumentFont { get; set; }
        [Category("Editor"), DisplayName("First Line Indent")] public int FirstLineIndent { get; set; }
        [Category("Editor"), DisplayName("Line Spacing")] public RichTextBoxEx.LineSpacingRule LineSpacing { get; set; }
        [Category("Editor"), DisplayName("Line Spacing Value")] public int LineSpacingY { get; set; }
        [Category("Editor"), DisplayName("Space Before Paragraph")] public int ParagraphSpacingBefore { get; set; }
        [Category("Editor"), DisplayName("Space After Paragraph")] public int ParagraphSpacingAfter { get; set; }
        [Category("Editor"), DisplayName("Autosave (seconds)")] public int AutoSaveSeconds { get; set; }
        [Category("Editor"), DisplayName("Auto Capitalize")] public bool AutoCapitalize { get; set; }
        [Category("Editor"), Description("User macros for Insert > Macro, as name=value separated by ';'.")] public string Macros { get; set; }
        [Category("Views"), DisplayName("Outline Chapter Title Size")] public float OutlineChapterTitleSize { get; set; }
        [Category("Views"), DisplayName("Outline Chapter Title Bold")] public bool OutlineChapterTitleBold { get; set; }
        [Category("Views"), DisplayName("Index Card Size")] public int IndexCardSize { get; set; }
        [Category("Views"), DisplayName("Story Opens On")] public OpensOn StoryView { get; set; }
        [Category("Views"), DisplayName("Act Opens On")] public OpensOn ActView { get; set; }
        [Category("Views"), DisplayName("Chapter Opens On")] public OpensOn ChapterView { get; set; }
        [Category("Full Screen"), DisplayName("Text Column")] public ColumnAlign FullScreenAlign { get; set; }
        [Category("Full Screen"), DisplayName("Typewriter Typing"), Description("Keeps the line being typed in the middle of the editor.")]
        public Program.CenterTyping CenterTyping { get; set; }
        [Category("Files"), DisplayName("KindleGen Path")] public string KindleGenPath { get; set; }
        [Category("Files"), DisplayName("Dictionary Folder")] public string DictionaryFolder { get; set; }
        [Category("Files"), DisplayName("Thesaurus File")] public string ThesaurusFile { get; set; }
        [Category("Files"), DisplayName("Template Folder")] public string TemplateFolder { get; set; }
        [Category("New Documents"), TypeConverter(typeof(ExpandableObjectConverter))]
        public DefaultDocProperties Chapter { get { return Program.DefaultDocumentProps.ForDocType(SBDocument.DocumentTypes.Chapter); } }
        [Category("New Documents"), TypeConverter(typeof(ExpandableObjectConverter))]
        public DefaultDocProperties Scene { get { return Program.DefaultDocumentProps.ForDocType(SBDocument.DocumentTypes.Scene); } }
        [Category("New Documents"), TypeConverter(typeof(ExpandableObjectConverter))]
        public DefaultDocProperties Note { get { return Program.DefaultDocumentProps.ForDocType(SBDocument.DocumentTypes.Document); } }

        public bool Apply()
        {
            // The comparison is made before anything is written, so the result tells the caller
            // whether the font changed.
            bool fontChanged = !DocumentFont.Equals(Program.DocumentFont);
            if (fontChanged) Program.DocumentFont = DocumentFont;
            // Several values are written only when they differ, because their setters in Program
            // raise change events. Unchanged values then notify no open view.
            if (FirstLineIndent != Program.FirstLineIndent) Program.FirstLineIndent = FirstLineIndent;
            if (LineSpacing != Program.DefaultLineSpacingRule || LineSpacingY != Program.DefaultLineSpacingY)
            {
                // The value is written before the rule because the rule's setter raises
                // DefaultLineSpacingChanged. Handlers that read DefaultLineSpacingY then already
                // see the new value.
                Program.DefaultLineSpacingY = LineSpacingY;
                Program.DefaultLineSpacingRule = LineSpacing;
            }
            if (ParagraphSpacingBefore != Program.DefaultParagraphSpacingBefore || ParagraphSpacingAfter != Program.DefaultParagraphSpacingAfter)
                Program.SetDefaultParagraphSpacing(ParagraphSpacingBefore, ParagraphSpacingAfter);
            // Seconds become milliseconds with a floor of one second. For example, 45 gives 45000,
            // and 0 or a negative number gives 1000.
            Program.SaveInterval = Math.Max(1, AutoSaveSeconds) * 1000;
            Program.AutoCapitalize = AutoCapitalize;
            if (OutlineChapterTitleSize != Program.OutlineViewChapterTitleSize) Program.OutlineViewChapterTitleSize = OutlineChapterTitleSize;
            if (OutlineChapterTitleBold != Program.OutlineChapterTitleBold) Program.OutlineChapterTitleBold = OutlineChapterTitleBold;
            Program.IndexCardSize = IndexCardSize;
            Program.SetDefaultDocumentView(SBDocument.DocumentTypes.Story, (int)StoryView);
            Program.SetDefaultDocumentView(SBDocument.DocumentTypes.Act, (int)ActView);
            Program.SetDefaultDocumentView(SBDocument.DocumentTypes.Chapter, (int)ChapterView);
            Program.FullScreenTextBoxAlign = (int)FullScreenAlign;
            Program.CenterTypingState = CenterTyping;
            Program.KindleGenPath = KindleGenPath;
            // A new dictionary folder drops the speller, so the next spelling check builds it from
            // the new folder.
            if (DictionaryFolder != Program.DictionaryFolder) { Program.DictionaryFolder = DictionaryFolder; Program.ResetSpeller(); }
            Program.ThesaurusFile = ThesaurusFile;
            Program.TemplatePath = TemplateFolder;
            // The text is split on ';' and each entry is trimmed. An entry is kept only if it has
            // '=' after at least one character, and it is cut at its first '='. For example, "sig
            // = Jo; bad; =x; url=a=b" gives sig→Jo and url→a=b, and drops "bad" and "=x". The
            // result replaces the stored macro list as a whole.
            Program.SBMacros = (Macros ?? "").Split(';').Select(m => m.Trim()).Where(m => m.IndexOf('=') > 0)
                .Select(m => new Macro(m.Substring(0, m.IndexOf('=')).Trim(), m.Substring(m.IndexOf('=') + 1).Trim())).ToList();
            // The New Documents defaults are stored in both the program's and the project's
            // database.
            Program.DefaultDocumentProps.WriteToProgramDB();
            Program.DefaultDocumentProps.WriteToProjectDB();
            return fontChanged;
        }

        /// <summary>Shows a property grid over the settings object; true when the user clicks OK.</summary>
        public static bool Edit(IWin32Window owner, string title, object settings)
        {
            // The using block disposes the form and its controls after ShowDialog returns; the
            // result is read before that.
            using (var form = new Form { Text = title, Size = new Size(460, 560), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = settings, ToolbarVisible = false };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                // With right-to-left flow the first control added sits rightmost, so Cancel ends
                // up at the right edge with OK to its left.
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                form.Controls.Add(grid);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // Only OK gives true. Escape, through CancelButton, or closing the window gives
                // Cancel.
                return form.ShowDialog(owner) == DialogResult.OK;
            }
        }
    }
}
