/*
 * Holds the program's shared state as static members and runs the main form's message loop. Most
 * settings are properties over ReadSetting and WriteSetting. These keep name and value text in a
 * SQLite table under DataFolder, with a dictionary cache in front, so a name is queried at most
 * once while the connection stays open. Some setters also raise static events that views subscribe
 * to. The speller, thesaurus, default document properties and background images are built on first
 * use. The speller and the full-screen image are dropped when the setting they come from changes.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NHunspell;

namespace storybox
{
    /// <summary>
    /// The start of the program and what it holds for every part: the main form, the open
    /// project, the program settings (kept in a settings database of their own), logging, the
    /// spelling dictionary and thesaurus, and the trial.
    /// </summary>
    public static class Program
    {
        public static mainForm appForm;
        public static SBProject Project;
        public static string CurrentProjectFileName = "";

        /// <summary>The folder of the program's own files: settings database, log, dictionaries made here.</summary>
        public static string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "storybox");

        public delegate void DatabaseResetHandler();
        public static event DatabaseResetHandler DatabaseReset;
        public delegate void StoryBoardBackgroundImageHandler(Image newImage);
        public static event StoryBoardBackgroundImageHandler StoryBoardBackgroundImageChanged;
        public delegate void DefaultIndentChangedHandler(int value);
        public static event DefaultIndentChangedHandler DefaultIndentChanged;
        public delegate void DefaultLineSpacingChangedHandler(RichTextBoxEx.LineSpacingRule value);
        public static event DefaultLineSpacingChangedHandler DefaultLineSpacingChanged;
        public delegate void DefaultParagraphSpacingChangedHandler();
        public static event DefaultParagraphSpacingChangedHandler DefaultParagraphSpacingChanged;
        public delegate void OutlineViewChapterPropertiesChangedHandler();
        public static event OutlineViewChapterPropertiesChangedHandler OutlineViewChapterPropertiesChanged;

        public enum CenterTyping { None, Windowed, Fullscreen, Both }

        private const int TrialDays = 30;
        private static SQLiteConnection mSettings;
        private static readonly Dictionary<string, string> mSettingCache = new Dictionary<string, string>();
        private static DefaultDocPropLoader mDefaultDocProps;
        private static List<Macro> mMacros;
        private static Hunspell mSpeller;
        private static Thesaurus mThesaurus;
        private static bool mThesaurusTried;

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Exceptions thrown on the UI thread are only logged, so the message loop keeps
            // running after them.
            Application.ThreadException += (s, e) => HandleException(e.Exception, "Unhandled");
            appForm = new mainForm();
            // The first command-line argument is taken as a file to open at startup; any further
            // arguments are ignored.
            if (args.Length > 0)
                appForm.StartupFile = args[0];
            Application.Run(appForm);
            // This runs once Application.Run returns, when the main form has closed.
            CloseSettings();
        }

        // ---- settings database ----

        private static SQLiteConnection Settings
        {
            get
            {
                // The connection opens on first use. The data folder and the settings table are
                // created if missing, so a first start works with an empty table.
                if (mSettings == null)
                {
                    Directory.CreateDirectory(DataFolder);
                    mSettings = new SQLiteConnection("Data Source=" + Path.Combine(DataFolder, "settings.db"));
                    mSettings.Open();
                    var cmd = mSettings.CreateCommand();
                    cmd.CommandText = "CREATE TABLE IF NOT EXISTS settings (name TEXT NOT NULL PRIMARY KEY, value TEXT)";
                    cmd.ExecuteNonQuery();
                }
                return mSettings;
            }
        }

        public static void CloseSettings()
        {
            if (mSettings != null) mSettings.Close();
            mSettings = null;
            // The cache is cleared with the connection, so the next read queries the database
            // afresh.
            mSettingCache.Clear();
        }

        /// <summary>The stored value as text, or the default's text when the setting was never written.</summary>
        public static string ReadSetting(string name, object defaultValue)
        {
            string value;
            // A cache hit returns at once, including for a name never written whose default was
            // cached on an earlier read.
            if (mSettingCache.TryGetValue(name, out value))
                return value;
            var cmd = Settings.CreateCommand();
            cmd.CommandText = "select value from settings where name = @name";
            cmd.Parameters.Add(new SQLiteParameter("@name", name));
            object res = cmd.ExecuteScalar();
            // A missing row or a NULL value gives the default as invariant-culture text. That text
            // is cached, so a later read of the same name with a different default still gets the
            // first default. For example, ReadSetting("x", 1.5f) gives "1.5" in any locale.
            value = (res == null || res is DBNull) ? Convert.ToString(defaultValue, CultureInfo.InvariantCulture) : (string)res;
            mSettingCache[name] = value;
            return value;
        }

        public static void WriteSetting(string name, object value)
        {
            // Values are stored as invariant-culture text to match the typed readers, so 12.5f is
            // stored as "12.5" even where a comma is the decimal separator. Because name is the
            // primary key, "insert or replace" overwrites an existing row.
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            var cmd = Settings.CreateCommand();
            cmd.CommandText = "insert or replace into settings (name, value) values (@name, @value)";
            cmd.Parameters.Add(new SQLiteParameter("@name", name));
            cmd.Parameters.Add(new SQLiteParameter("@value", text));
            cmd.ExecuteNonQuery();
            mSettingCache[name] = text;
        }

        /// <summary>
        /// Each typed reader formats its default through ReadSetting and parses the text back.
        /// Stored text that does not parse makes the Convert call throw FormatException.
        /// </summary>
        private static int ReadInt(string name, int def) { return Convert.ToInt32(ReadSetting(name, def), CultureInfo.InvariantCulture); }
        /// <summary>
        /// Booleans are stored as "True" or "False" by Convert.ToString, and Convert.ToBoolean
        /// reads them case-insensitively.
        /// </summary>
        private static bool ReadBool(string name, bool def) { return Convert.ToBoolean(ReadSetting(name, def)); }
        private static float ReadFloat(string name, float def) { return Convert.ToSingle(ReadSetting(name, def), CultureInfo.InvariantCulture); }
        /// <summary>
        /// Colours are stored as their ARGB int; for example, Color.White's 0xFFFFFFFF is stored as
        /// -1.
        /// </summary>
        private static Color ReadColor(string name, Color def) { return Color.FromArgb(ReadInt(name, def.ToArgb())); }

        // ---- logging ----

        public static void HandleException(Exception ex, string context)
        {
            WriteLog("Error: " + context + Environment.NewLine + ex);
        }

        public static void WriteException(Exception ex)
        {
            WriteLog("Error: " + ex);
        }

        public static void WriteDebug(string text)
        {
            System.Diagnostics.Debug.WriteLine(text);
        }

        private static void WriteLog(string text)
        {
            try
            {
                Directory.CreateDirectory(DataFolder);
                // Each entry is stamped in the sortable "s" format, yyyy-MM-ddTHH:mm:ss, in local
                // time.
                File.AppendAllText(Path.Combine(DataFolder, "storybox.log"), DateTime.Now.ToString("s") + " " + text + Environment.NewLine);
            }
            catch (IOException) { }
            Console.Error.WriteLine(text);
        }

        /// <summary>Drops the commands cached on the old connection everywhere.</summary>
        public static void ResetCommands()
        {
            // Subscribers are told that commands they prepared on the old connection must be
            // rebuilt.
            if (DatabaseReset != null) DatabaseReset();
        }

        public static bool TableExists(string table, SQLiteConnection connection)
        {
            var cmd = connection.CreateCommand();
            cmd.CommandText = "select count(*) from sqlite_master where type = 'table' and name = @name";
            cmd.Parameters.Add(new SQLiteParameter("@name", table));
            // The count is of sqlite_master rows of type 'table' with this exact name, so any
            // count above 0 means the table exists.
            return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
        }

        // ---- new projects and documents ----

        public static bool MultiDocumentDefault { get { return ReadBool("multidocumentdefault", true); } set { WriteSetting("multidocumentdefault", value); } }
        public static bool AutoCreateScene { get { return ReadBool("autocreatescene", true); } set { WriteSetting("autocreatescene", value); } }
        public static string TemplatePath
        {
            get { return ReadSetting("templatepath", Path.Combine(DataFolder, "templates")); }
            set { WriteSetting("templatepath", value); }
        }

        /// <summary>The text of the template named for the document type (e.g. Scene.rtf) in the template folder, or "".</summary>
        public static string GetDefaultTemplate(SBDocument.DocumentTypes docType)
        {
            string file = Path.Combine(TemplatePath, SBDocument.GetDocumentTypeName(docType) + ".rtf");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        public static DefaultDocPropLoader DefaultDocumentProps
        {
            get
            {
                // The defaults are loaded from the program database once. Later calls return the
                // same loader, which Preferences edits and writes back.
                if (mDefaultDocProps == null)
                {
                    mDefaultDocProps = new DefaultDocPropLoader();
                    mDefaultDocProps.LoadFromProgramDB();
                }
                return mDefaultDocProps;
            }
        }

        // ---- the editor ----

        public static Font DocumentFont
        {
            get
            {
                // Each read builds a new Font from the stored family and size, 12-point Georgia by
                // default. Only family and size are kept, so a chosen style is not stored.
                string family = ReadSetting("documentfontfamily", "Georgia");
                return new Font(family, ReadFloat("documentfontsize", 12f));
            }
            set
            {
                WriteSetting("documentfontfamily", value.FontFamily.Name);
                WriteSetting("documentfontsize", value.Size);
            }
        }
        public static int FirstLineIndent
        {
            get { return ReadInt("firstlineindent", 20); }
            // The new value is stored before DefaultIndentChanged is raised, so handlers that read
            // FirstLineIndent get the new value.
            set { WriteSetting("firstlineindent", value); if (DefaultIndentChanged != null) DefaultIndentChanged(value); }
        }
        public static bool AutoCapitalize { get { return ReadBool("autocapitalize", false); } set { WriteSetting("autocapitalize", value); } }
        /// <summary>The autosave interval, in milliseconds.</summary>
        public static int SaveInterval { get { return ReadInt("saveinterval", 30000); } set { WriteSetting("saveinterval", value); } }
        public static RichTextBoxEx.LineSpacingRule DefaultLineSpacingRule
        {
            get { return (RichTextBoxEx.LineSpacingRule)ReadInt("linespacingrule", 0); }
            set { WriteSetting("linespacingrule", (int)value); if (DefaultLineSpacingChanged != null) DefaultLineSpacingChanged(value); }
        }
        public static int DefaultLineSpacingY { get { return ReadInt("linespacingy", 0); } set { WriteSetting("linespacingy", value); } }
        /// <summary>
        /// These two have no setters; SetDefaultParagraphSpacing writes both and raises its event
        /// once.
        /// </summary>
        public static int DefaultParagraphSpacingBefore { get { return ReadInt("paragraphspacingbefore", 0); } }
        public static int DefaultParagraphSpacingAfter { get { return ReadInt("paragraphspacingafter", 0); } }
        public static void SetDefaultParagraphSpacing(int before, int after)
        {
            WriteSetting("paragraphspacingbefore", before);
            WriteSetting("paragraphspacingafter", after);
            if (DefaultParagraphSpacingChanged != null) DefaultParagraphSpacingChanged();
        }
        public static float windowedZoom { get { return ReadFloat("windowedzoom", 1f); } set { WriteSetting("windowedzoom", value); } }
        public static float fullScreenZoom { get { return ReadFloat("fullscreenzoom", 1f); } set { WriteSetting("fullscreenzoom", value); } }
        public static Control LastTextFocus;
        public static bool ShowReplace { get { return ReadBool("showreplace", false); } set { WriteSetting("showreplace", value); } }

        /// <summary>Rewrites the RTF so all its text is in textColor and its background is backColor (transparent removes it).</summary>
        public static string ChangeRTFColorsTo(string rtf, Color textColor, Color backColor)
        {
            // Null and non-RTF text are returned unchanged, as is RTF without a colour table.
            if (rtf == null || !rtf.StartsWith("{\\rtf")) return rtf;
            try
            {
                var doc = new RTFDocument();
                doc.Load(rtf);
                if (doc.ColorTable == null) return rtf;
                RTFColorTable table = doc.ColorTable;
                // Every colour index in the table is mapped to the text colour's index. ColorIndex
                // may first append that colour to the table.
                int text = ColorIndex(table, textColor);
                for (int i = 0; i < table.Count; i++)
                    doc.Root.ChangeForgroundColor(i, text);
                // A backColor with zero alpha passes -1 instead of a table index for the
                // background and highlight.
                int back = backColor.A == 0 ? -1 : ColorIndex(table, backColor);
                for (int i = 0; i < table.Count; i++)
                {
                    doc.Root.ChangeBackgroundColor(i, back);
                    doc.Root.ChangeHighlightColor(i, back);
                }
                // The table is assigned back so any colours ColorIndex appended are written into
                // the RTF.
                doc.ColorTable = table;
                return doc.RTF;
            }
            catch (Exception ex)
            {
                // Any failure while parsing or rewriting is logged, and the original RTF is
                // returned.
                HandleException(ex, "Changing RTF colours");
                return rtf;
            }
        }
        private static int ColorIndex(RTFColorTable table, Color color)
        {
            // The search starts at 1 because RTF's first colour-table entry stands for the
            // automatic colour. A colour not found is appended. For example, a table of 3 entries
            // grows to 4 and the call returns 3.
            for (int i = 1; i < table.Count; i++)
                if (table.Entry(i).ToArgb() == color.ToArgb()) return i;
            table.AddColor(color);
            return table.Count - 1;
        }

        /// <summary>The user's macros, kept as name=value lines in the "macros" setting.</summary>
        public static List<Macro> SBMacros
        {
            set
            {
                mMacros = value;
                // The list is kept in memory and also stored as one "name=value" line per macro.
                WriteSetting("macros", string.Join("\n", value.Select(m => m.Name + "=" + m.Value)));
            }
            get
            {
                if (mMacros == null)
                {
                    mMacros = new List<Macro>();
                    // The stored text is parsed once and then cached. Lines with no '=' or with
                    // '=' first are skipped, and a value may itself hold '=', since only the first
                    // '=' splits.
                    foreach (string line in ReadSetting("macros", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) mMacros.Add(new Macro(line.Substring(0, eq), line.Substring(eq + 1)));
                    }
                }
                return mMacros;
            }
        }

        // ---- views ----

        /// <summary>The page a document of this type opens on: 0 text, 1 storyboard, 2 outline.</summary>
        public static int DefaultDocumentView(SBDocument.DocumentTypes docType)
        {
            // The key is "defaultview" followed by the document type's int value, so each type has
            // its own setting, with 0 (text) as the default.
            return ReadInt("defaultview" + (int)docType, 0);
        }
        public static void SetDefaultDocumentView(SBDocument.DocumentTypes docType, int view)
        {
            WriteSetting("defaultview" + (int)docType, view);
        }
        public static bool OutlineGridLines { get { return ReadBool("outlinegridlines", true); } set { WriteSetting("outlinegridlines", value); } }
        public static bool OutlineChapterTitleBold
        {
            get { return ReadBool("outlinechapterbold", true); }
            set { WriteSetting("outlinechapterbold", value); if (OutlineViewChapterPropertiesChanged != null) OutlineViewChapterPropertiesChanged(); }
        }
        public static float OutlineViewChapterTitleSize
        {
            get { return ReadFloat("outlinechaptersize", 10f); }
            set { WriteSetting("outlinechaptersize", value); if (OutlineViewChapterPropertiesChanged != null) OutlineViewChapterPropertiesChanged(); }
        }
        public static int IndexCardSize { get { return ReadInt("indexcardsize", 250); } set { WriteSetting("indexcardsize", value); } }
        public static bool StoryBoardDefaultThemeImage
        {
            get { return ReadBool("storyboarddefaultimage", false); }
            set { WriteSetting("storyboarddefaultimage", value); RaiseStoryBoardImageChanged(); }
        }
        public static string StoryBoardBackgroundImage
        {
            get { return ReadSetting("storyboardimage", ""); }
            set { WriteSetting("storyboardimage", value); RaiseStoryBoardImageChanged(); }
        }
        private static void RaiseStoryBoardImageChanged()
        {
            if (StoryBoardBackgroundImageChanged != null) StoryBoardBackgroundImageChanged(GetStoryBoardBackgroundImage());
        }
        /// <summary>The storyboard's background: the chosen picture, or none (the theme gives no picture here).</summary>
        public static Image GetStoryBoardBackgroundImage()
        {
            string file = StoryBoardBackgroundImage;
            // No picture is given when the theme image is chosen, no file is named, or the file is
            // gone.
            if (StoryBoardDefaultThemeImage || file.Length == 0 || !File.Exists(file))
                return null;
            // The picture is copied into a new Bitmap and the loaded image is disposed.
            // Image.FromFile keeps its file locked until disposed, so the copy leaves the file
            // free.
            using (var img = Image.FromFile(file))
                return new Bitmap(img);
        }

        // ---- full screen ----

        public static float fullScreenTextWidthPct { get { return ReadFloat("fullscreenwidth", 0.5f); } set { WriteSetting("fullscreenwidth", value); } }
        /// <summary>0 centre, 1 left, 2 right.</summary>
        public static int FullScreenTextBoxAlign { get { return ReadInt("fullscreenalign", 0); } set { WriteSetting("fullscreenalign", value); } }
        public static Color FullScreenPaperColor { get { return ReadColor("fullscreenpaper", Color.White); } set { WriteSetting("fullscreenpaper", value.ToArgb()); } }
        public static Color FullScreenForeColor { get { return ReadColor("fullscreenfore", Color.Black); } set { WriteSetting("fullscreenfore", value.ToArgb()); } }
        public static Color FullSCreenBackColor { get { return ReadColor("fullscreenback", Color.DimGray); } set { WriteSetting("fullscreenback", value.ToArgb()); } }
        /// <summary>0 theme, 1 colour, 2 picture.</summary>
        public static int FullScreenBackGroundState { get { return ReadInt("fullscreenbackstate", 0); } set { WriteSetting("fullscreenbackstate", value); } }
        public static string FullScreenBackgroundImageName
        {
            get { return ReadSetting("fullscreenimage", ""); }
            // Clearing the cached image makes the next read load the newly named file.
            set { WriteSetting("fullscreenimage", value); mFullScreenImage = null; }
        }
        private static Image mFullScreenImage;
        public static Image FullScreenBackgroundImage
        {
            get
            {
                string file = FullScreenBackgroundImageName;
                // The image is loaded once and cached. While the named file is missing the getter
                // returns null and tries again on each read.
                if (mFullScreenImage == null && file.Length > 0 && File.Exists(file))
                    using (var img = Image.FromFile(file)) mFullScreenImage = new Bitmap(img);
                return mFullScreenImage;
            }
        }
        public static ImageLayout FullScreenBackgroundArrangement
        {
            get { return (ImageLayout)ReadInt("fullscreenlayout", (int)ImageLayout.Stretch); }
            set { WriteSetting("fullscreenlayout", (int)value); }
        }
        public static string LastImageDirectory { get { return ReadSetting("lastimagedir", ""); } set { WriteSetting("lastimagedir", value); } }
        public static CenterTyping CenterTypingState { get { return (CenterTyping)ReadInt("centertyping", 0); } set { WriteSetting("centertyping", (int)value); } }

        // ---- export and print ----

        public static string KindleGenPath { get { return ReadSetting("kindlegenpath", ""); } set { WriteSetting("kindlegenpath", value); } }
        public static int LastExportFileFormat { get { return ReadInt("lastexportformat", 0); } set { WriteSetting("lastexportformat", value); } }
        public static string LastSceneSeparator { get { return ReadSetting("lastsceneseparator", ""); } set { WriteSetting("lastsceneseparator", value); } }
        public static PageSettings DefPageSettings = new PageSettings();

        /// <summary>The full path of a program on the PATH, or "" (here the name is found with or without .exe).</summary>
        public static string FindExePath(string exe)
        {
            // The name is tried as given and without ".exe" in each PATH folder, in PATH order,
            // and the first file found wins. For example, "kindlegen.exe" is looked for as
            // "kindlegen.exe" and then as "kindlegen" in each folder.
            string bare = exe.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? exe.Substring(0, exe.Length - 4) : exe;
            foreach (string dir in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator))
            {
                foreach (string name in new[] { exe, bare })
                {
                    string full = Path.Combine(dir, name);
                    if (dir.Length > 0 && File.Exists(full)) return full;
                }
            }
            return "";
        }

        /// <summary>Replaces the characters a file name can't hold with '_'.</summary>
        public static string FixFileName(string fileName)
        {
            // The platform's invalid characters and the Windows set are both replaced, so a name
            // is safe on either system. For example, "Act 1: Start?" becomes "Act 1_ Start_".
            foreach (char c in Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }))
                fileName = fileName.Replace(c, '_');
            return fileName;
        }

        // ---- spelling and thesaurus ----

        public static string DictionaryFolder { get { return ReadSetting("dictionaryfolder", "/usr/share/hunspell"); } set { WriteSetting("dictionaryfolder", value); mSpeller = null; } }
        public static string ThesaurusFile { get { return ReadSetting("thesaurusfile", "/usr/share/mythes/th_en_US_v2.dat"); } set { WriteSetting("thesaurusfile", value); } }

        /// <summary>The en_US speller with the global and the project's added words; null when the dictionary can't be had.</summary>
        public static Hunspell Speller
        {
            get
            {
                if (mSpeller == null)
                {
                    string aff = Path.Combine(DictionaryFolder, "en_US.aff"), dic = Path.Combine(DictionaryFolder, "en_US.dic");
                    // Missing dictionary files give null without caching anything, so a later call
                    // tries again.
                    if (!File.Exists(aff) || !File.Exists(dic)) return null;
                    mSpeller = new Hunspell(aff, dic);
                    // The speller is built with the global added words, then the open project's
                    // words when the project has a connection.
                    foreach (string w in ReadSetting("globaldictionary", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        mSpeller.Add(w);
                    if (Project != null && Project.Connection != null)
                        foreach (string w in Project.LoadValue("projectdictionary", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                            mSpeller.Add(w);
                }
                return mSpeller;
            }
        }
        /// <summary>Reloads the speller so the next check takes the words of the project now open.</summary>
        public static void ResetSpeller() { mSpeller = null; }

        public static bool CheckSpelling(string word)
        {
            Hunspell h = Speller;
            // The curly apostrophe is made straight before checking, so "don’t" is checked as
            // "don't". With no speller every word counts as correctly spelled.
            return h == null || h.Spell(word.Replace('\u2019', '\''));
        }

        public static List<string> SpellingSuggestions(string word)
        {
            Hunspell h = Speller;
            // With no speller, or a null result from Suggest, the caller gets an empty list.
            return h == null ? new List<string>() : h.Suggest(word.Replace('\u2019', '\'')) ?? new List<string>();
        }

        public static void AddWordToProjectDictionary(string word)
        {
            if (Project != null)
            {
                string words = Project.LoadValue("projectdictionary", "");
                // The word is appended as a new line to the project's stored list, which Speller
                // reads when it is next built.
                Project.SetPropertyValue("projectdictionary", words + word + "\n");
            }
            // The word is also added to the live speller so it is accepted at once, without a
            // reset.
            if (Speller != null) Speller.Add(word);
        }

        public static void AddWordToGlobalDictionary(string word)
        {
            // The word is appended as a new line to the global list that Speller reads when it is
            // built.
            WriteSetting("globaldictionary", ReadSetting("globaldictionary", "") + word + "\n");
            if (Speller != null) Speller.Add(word);
        }

        public static string ConvertWordToSmartApostrophe(string word)
        {
            return word.Replace('\'', '\u2019');
        }

        /// <summary>True once the thesaurus database is open; the first call converts the MyThes file once.</summary>
        public static bool ThesaurusLoaded
        {
            get
            {
                // mThesaurusTried limits loading to one attempt per run; after a failure the
                // thesaurus stays unloaded.
                if (mThesaurus == null && !mThesaurusTried)
                {
                    mThesaurusTried = true;
                    var t = new Thesaurus();
                    // The database name is the source file's name with ".dat" replaced by ".thes".
                    // An existing database is loaded first; otherwise the MyThes file is converted
                    // and the result is loaded.
                    string name = Path.GetFileName(ThesaurusFile).Replace(".dat", ".thes");
                    if (t.Load(name) || (File.Exists(ThesaurusFile) && t.Convert(ThesaurusFile) && t.Load(name)))
                        mThesaurus = t;
                }
                return mThesaurus != null;
            }
        }

        public static ThesResult GetSynonyms(string word)
        {
            if (!ThesaurusLoaded) return null;
            Hunspell h = Speller;
            // The speller is passed to Lookup when there is one; otherwise the word is looked up
            // alone.
            return h == null ? mThesaurus.Lookup(word) : mThesaurus.Lookup(word, h);
        }

        // ---- trial ----

        /// <summary>Nothing registers this copy.</summary>
        public static bool IsRegistered()
        {
            return false;
        }

        /// <summary>Days of the trial left, counted from the first start kept in the settings database.</summary>
        public static int DaysLeft
        {
            get
            {
                string first = ReadSetting("firststart", "");
                DateTime start;
                // On the first start, or if the stored value doesn't parse, today becomes the
                // start and is stored as yyyy-MM-dd.
                if (!DateTime.TryParse(first, CultureInfo.InvariantCulture, DateTimeStyles.None, out start))
                {
                    start = DateTime.Today;
                    WriteSetting("firststart", start.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                }
                // Only whole days count. A start 10 days ago gives 30 - 10 = 20, and the result
                // goes below 0 once the trial is over.
                return TrialDays - (int)(DateTime.Today - start.Date).TotalDays;
            }
        }
    }
}
