/*
 * Drives a dialog that exports or prints the documents under one root document. Export_Load fills
 * the property grid with the single shared ExportSettings instance. It fills gridDocs with the
 * root and its descendants, read from the project database, and then lists the saved profiles for
 * that root. Choosing a profile overwrites the settings and the Include checkboxes; saving one
 * serializes both back into strings. btnExport_Click copies the settings into a DocCompiler and
 * writes text, RTF or ePub files, or prints RTF through a RichTextBoxEx. RootID and ExportTo must
 * be set before the form loads, because Export_Load and the SelectedObjectChanged handler it
 * triggers both read them.
 */
namespace storybox
{
    using Ionic.Zip;
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Drawing.Printing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    using Telerik.WinControls.UI;
    using Telerik.WinControls.Primitives;
    using System.Reflection;

    public partial class Export : RadForm
    {
        /// <summary>
        /// Settings object bound to radPropertyGrid1; its DisplayName strings double as the labels
        /// that FindPropertyGridItemByLabel matches. Renaming a DisplayName therefore silently
        /// breaks every visibility and value update that looks the item up by that text.
        /// </summary>
        public class ExportSettings
        {
            #region Private variables

            #endregion

            #region Constructor

            /// <summary>
            /// Only these two flags start true here; every other bool starts false until the Export
            /// constructor or Export_Load assigns it.
            /// </summary>
            public ExportSettings()
            {
                ConvertToEllipses = true;
                ConvertToEmdash = true;
            }

            #endregion

            #region General Settings



            /// <summary>
            /// Stored as its int value, and it decides which other grid rows are visible as well as
            /// the Save dialog's extension and filter.
            /// </summary>
            [DisplayName("Output Format")]
            [Description("Determines the output format")]
            [Category("Export Format")]
            public ExportFileFormats OutputFormat { get; set; }

            /// <summary>
            /// Only the Text and Rtf branches of btnExport_Click read this flag, and the grid shows
            /// it only for those two formats.
            /// </summary>
            [DisplayName("Export Chapters To Separate Files")]
            [Description("Exports each chapter to a separate file")]
            [Category("Export Format")]
            public bool ExportChaptersToSeparateFiles { get; set; }

            /// <summary>
            /// Only matters for ePub output, where it becomes compiler.KindleFix; mobi always sets
            /// KindleFix to true, so the row is hidden for mobi.
            /// </summary>
            [DisplayName("Prepare For Kindle Conversion")]
            [Description("Creates an ePub designed for uploading to Amazon. If Kindlegen is installed, it will create a .mobi file.")]
            [Category("Export Format")]
            public bool PrepareForKindleConversion { get; set; }

            /// <summary>
            /// Passed to the compiler as InlineCSS; hidden for Text and Rtf output.
            /// </summary>
            [Category("Export Format")]
            [DisplayName("Inline Styles")]
            [Description("Puts the style information inline with the text instead of in an external css file. (For Kobo Writing Life)")]
            public bool InlineStyles { get; set; }

            /// <summary>
            /// The converter makes the grid's drop-down show each member's Description (for example
            /// "* * *") rather than its name, and map the chosen text back.
            /// </summary>
            [DisplayName("Scene Separator")]
            [Description("Choose the scene separator type")]
            [Category("Export Format")]
            [TypeConverter(typeof(SceneSeparatorConverter))]
            public SceneSeparators SceneSeparator { get; set; }

            /// <summary>
            /// This text, not the SceneSeparator enum, is what reaches DocCompiler.SceneSeparator;
            /// a null value is replaced by an empty string before export.
            /// </summary>
            [Category("Export Format")]
            [DisplayName("Scene Separator Text")]
            [Description("The Scene Separator value")]
            public string SceneSeparatorText { get; set; }




            /// <summary>
            /// Filled from the story's UID on load when the root belongs to a story, then replaced
            /// by a profile's stored ISBN whenever a profile is selected.
            /// </summary>
            [DisplayName("ISBN/UID")]
            [Description("The ISBN/UID to be included in your eBook")]
            [Category("Export Format")]
            public string ISBN { get; set; }

            /// <summary>
            /// Sent as compiler.OpenToFirstText; the grid shows it only for ePub and mobi.
            /// </summary>
            [Category("Export Format")]
            [DisplayName("Open To First Text")]
            [Description("Sets the start point of the eBook to the begging of your text (will be the first Act, Chapter, or Scene document")]
            public bool OpenToText { get; set; }

            /// <summary>
            /// The constructor assigns the detected converter: KindleGen when both are found,
            /// Calibre when only ebook-convert.exe is found, otherwise None.
            /// </summary>
            [Category("Export Format")]
            [DisplayName("mobi Converter")]
            [Description("Sets which converter to use when making a mobi file")]
            public EbookFormatConverters MobiConverter { get; set; }

            #endregion

            #region Include Documents
            /// <summary>
            /// When false, GenerateExportList exports only the first grid row, which is the root
            /// document.
            /// </summary>
            [DisplayName("Include Children")]
            [Description("Determines whether the children of the document are included in the export")]
            [Category("Include Documents")]
            public bool IncludeChildren { get; set; }

            /// <summary>
            /// When true, every row is exported regardless of its Include checkbox.
            /// </summary>
            [DisplayName("Include Unmarked Documents")]
            [Description("Selecting this will include every child document, whether it is marked for inclusion or not.")]
            [Category("Include Documents")]
            public bool IncludeUnmarkedDocuments { get; set; }

            #endregion

            #region Modifications
            /// <summary>
            /// The Export constructor turns this on, so it is enabled by default.
            /// </summary>
            [DisplayName("Convert To Typographer's Quotes")]
            [Description("Convert straight quotes to typographer's (curly) quotes")]
            [Category("Modifications")]
            public bool ConvertToTypograhpersQuotes { get; set; }

            /// <summary>
            /// Defaults to true, both from the constructor and when an OptionString has too few
            /// fields to carry it.
            /// </summary>
            [DisplayName("Convert -- To Em-dash")]
            [Description("Convert a double hyphen to an Em-dash")]
            [Category("Modifications")]
            public bool ConvertToEmdash { get; set; }

            /// <summary>
            /// Defaults to true in the same two places as ConvertToEmdash.
            /// </summary>
            [DisplayName("Convert ... To Ellipses")]
            [Description("Convert three dots \"...\" to the ellipses character")]
            [Category("Modifications")]
            public bool ConvertToEllipses { get; set; }

            /// <summary>
            /// Export_Load forces this to true on every open; a selected profile can still turn it
            /// off. It is sent to the compiler as ExcludeStrikeoutText.
            /// </summary>
            [Category("Modifications")]
            [DisplayName("Remove Strikeout Text")]
            [Description("Removes text that has been struck out")]
            public bool RemoveStruckText { get; set; }


            /// <summary>
            /// Passed to the compiler as NoFirstParagraphIndent.
            /// </summary>
            [DisplayName("No First Paragraph Indents For Scenes")]
            [Description("Removes indents from the first paragraph of scenes in ePub and mobi exports")]
            [Category("Modifications")]
            public bool NoFirstParagraphIndents { get; set; }

            /// <summary>
            /// Passed unchanged as compiler.CapsFirstWords; nothing here checks its range.
            /// </summary>
            [DisplayName("Capitalize First Words of Scene")]
            [Description("Capitalizes the first words of every scene document. Setting this to 0 turns off the setting, otherwise, it's the number of words to capitalize.")]
            [Category("Modifications")]
            public int FirstWordCaps { get; set; }

            /// <summary>
            /// Passed unchanged as compiler.RaisedInitial.
            /// </summary>
            [DisplayName("Raised Initial")]
            [Description("Causes the first character (or two if there is opening punctuation) of the first scene in a chapter to be raised and bolded")]
            [Category("Modifications")]
            public bool RaisedInitial { get; set; }

            

            #endregion

            #region Include Document Parts
            /// <summary>
            /// Passed unchanged as compiler.IncludeSynopsis.
            /// </summary>
            [Category("Include Document Parts")]
            [DisplayName("Include Synopsis")]
            [Description("Includes the synopsis in the output file")]
            public bool IncludeSynopsis { get; set; }

            /// <summary>
            /// Passed unchanged as compiler.IncludeNotes.
            /// </summary>
            [Category("Include Document Parts")]
            [DisplayName("Include Notes")]
            [Description("Includes the document notes in the output file")]
            public bool IncludeNotes { get; set; }

            /// <summary>
            /// The Export constructor sets this to true.
            /// </summary>
            [Category("Include Document Parts")]
            [DisplayName("Include Body")]
            [Description("Includes the body of the document in the output file")]
            public bool IncludeBody { get; set; }

            #endregion

            #region Other Properties

            /// <summary>
            /// Hidden from the grid and used only to store settings in a profile. It holds twenty
            /// tab-separated fields in a fixed order that the setter reads back by index, so new
            /// fields must go at the end.
            /// </summary>
            [Browsable(false)]
            public String OptionString
            {
                get
                {
                    StringBuilder sb = new StringBuilder();

                    // Enums are stored by their int value, so reordering members of
                    // ExportFileFormats, SceneSeparators or EbookFormatConverters changes the
                    // meaning of saved profiles.
                    sb.Append(Convert.ToInt32(this.OutputFormat) + "\t");
                    sb.Append(BoolToInteger(this.ExportChaptersToSeparateFiles) + "\t");
                    sb.Append(BoolToInteger(this.PrepareForKindleConversion) + "\t");
                    // Example: TripleStar, the fifth member, is written as 4; the text field after
                    // it holds the separator itself, such as "* * *".
                    sb.Append(Convert.ToInt32(this.SceneSeparator) + "\t");
                    sb.Append(this.SceneSeparatorText + "\t");
                    sb.Append(BoolToInteger(this.IncludeChildren) + "\t");
                    sb.Append(BoolToInteger(this.IncludeUnmarkedDocuments) + "\t");
                    sb.Append(BoolToInteger(this.ConvertToTypograhpersQuotes) + "\t");
                    sb.Append(BoolToInteger(this.RemoveStruckText) + "\t");
                    sb.Append(BoolToInteger(this.IncludeSynopsis) + "\t");
                    sb.Append(BoolToInteger(this.IncludeNotes) + "\t");
                    sb.Append(BoolToInteger(this.IncludeBody) + "\t");
                    sb.Append(BoolToInteger(this.OpenToText) + "\t");
                    sb.Append(Convert.ToInt32(this.MobiConverter) + "\t");
                    sb.Append(BoolToInteger(this.NoFirstParagraphIndents) + "\t");
                    sb.Append(Convert.ToInt32(this.FirstWordCaps) + "\t");
                    sb.Append(BoolToInteger(this.RaisedInitial) + "\t");
                    sb.Append(BoolToInteger(this.ConvertToEmdash) + "\t");
                    sb.Append(BoolToInteger(this.ConvertToEllipses) + "\t");
                    // The last field has no trailing tab, so a full string splits into exactly
                    // twenty items.
                    sb.Append(BoolToInteger(this.InlineStyles));

                    return sb.ToString();
                }
                // Fields 0 to 11 are required: a string with fewer than twelve fields throws
                // IndexOutOfRangeException. Each later field is read only if the string is long
                // enough, and otherwise gets a default.
                set
                {
                    // Booleans below are true only for the exact text "Y"; any other value,
                    // including lowercase "y", reads as false.
                    String[] items = value.Split('\t');

                    // Convert.ToInt32 throws on non-numeric text; an out-of-range number is still
                    // cast to the enum without error.
                    this.OutputFormat = (ExportFileFormats)Convert.ToInt32(items[0]);
                    this.ExportChaptersToSeparateFiles = items[1] == "Y";
                    this.PrepareForKindleConversion = items[2] == "Y";
                    this.SceneSeparator = (SceneSeparators)Convert.ToInt32(items[3]);
                    this.SceneSeparatorText = items[4];
                    this.IncludeChildren = items[5] == "Y";
                    this.IncludeUnmarkedDocuments = items[6] == "Y";
                    this.ConvertToTypograhpersQuotes = items[7] == "Y";
                    this.RemoveStruckText = items[8] == "Y";
                    this.IncludeSynopsis = items[9] == "Y";
                    this.IncludeNotes = items[10] == "Y";
                    this.IncludeBody = items[11] == "Y";
                    if (items.Length >= 13)
                    {
                        // Example: a 12-field string lacks index 12, so OpenToText falls back to
                        // false.
                        this.OpenToText = items[12] == "Y";
                    }
                    else
                    {
                        this.OpenToText = false;
                    }
                    if (items.Length >= 14)
                    {
                        // Unlike the other optional fields, a string without this field leaves
                        // MobiConverter untouched, so the converter detected by the constructor
                        // stays in place.
                        this.MobiConverter = (EbookFormatConverters)Convert.ToInt32(items[13]);
                    }

                    if (items.Length >= 15)
                    {
                        this.NoFirstParagraphIndents = items[14] == "Y";
                    }
                    else
                    {
                        this.NoFirstParagraphIndents = false;
                    }

                    if (items.Length >= 16)
                    {
                        // A 16th field that isn't numeric throws here; a missing one means no
                        // capitalization.
                        this.FirstWordCaps = Convert.ToInt32(items[15]);
                    }
                    else
                    {
                        this.FirstWordCaps = 0;
                    }

                    if (items.Length >= 17)
                    {
                        this.RaisedInitial = items[16] == "Y";
                    }
                    else
                    {
                        this.RaisedInitial = false;
                    }

                    if (items.Length >= 18)
                    {
                        // A missing field defaults to true, matching the constructor, instead of
                        // false.
                        ConvertToEmdash = items[17] == "Y";
                    }
                    else
                    {
                        ConvertToEmdash = true;
                    }

                    if (items.Length >= 19)
                    {
                        ConvertToEllipses = items[18] == "Y";
                    }
                    else
                    {
                        ConvertToEllipses = true;
                    }

                    if (items.Length >= 20)
                    {
                        // Index 19 is the last field written by the getter.
                        InlineStyles = items[19] == "Y";
                    }
                    else
                    {
                        InlineStyles = false;
                    }
                }
            }

            /// <summary>
            /// Returns "Y" or "N", the exact letters the OptionString setter compares against.
            /// </summary>
            private string BoolToInteger(bool val)
            {
                if (val) return "Y";
                else return "N";
            }

            #endregion
        }

        #region Private Member Variables

        /// <summary>
        /// Id of the document whose subtree is exported. Export_Load, BuildDocumentArray,
        /// LoadProfiles and profile deletion all read it.
        /// </summary>
        private int m_rootId;
        /// <summary>
        /// Defaults to ExportTypeExport, the enum's first member, until ExportTo is assigned.
        /// </summary>
        private ExportType m_exportType;

        /// <summary>
        /// The one settings instance shared by the grid, the profiles and the export. Selecting a
        /// profile overwrites its fields in place rather than replacing it.
        /// </summary>
        ExportSettings mExportSettings =  new ExportSettings ();

        private string[] keywords = new string[] { "[chnum]", "[pgnum]", "[author]", "[title]", "[sbnewpage]", "[sbscene]", "[doctitle]" };

        /// <summary>
        /// Set only by the constructor. UpdatePropertyGridItemVisibilityByFormat reads it together
        /// with CalibreInstalled to enable the mobi Converter row.
        /// </summary>
        bool KindleGenInstalled { get; set; }
        bool CalibreInstalled { get; set; }
        /// <summary>
        /// Starts true and is cleared only when neither converter is found. When false, the mobi
        /// Converter row is hidden.
        /// </summary>
        public bool EBookFormatConverterInstalled { get; set; }
        #endregion

        #region Constructor & Overrides

        /// <summary>
        /// Lets the property grid display and parse SceneSeparators by their Description attribute,
        /// falling back to the member name.
        /// </summary>
        private class SceneSeparatorConverter : EnumConverter
        {
            /// <summary>
            /// The enum type given by the TypeConverter attribute, kept so the conversions can
            /// reflect over its fields.
            /// </summary>
            private Type _enumType;
            public SceneSeparatorConverter(Type type)
                : base(type)
            {
                this._enumType = type;
            }

            /// <summary>
            /// Returns whether this converter can convert an object of this converter's
            /// type to the given type.
            /// </summary>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
            {
                // Only conversion to string is offered, which is what the grid's display text
                // needs.
                return destType == typeof(string);
            }

            /// <summary>
            /// Converts the given enum value to its description, or to its name
            /// if it has no description.
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
            {
                // Reflects from the value to its field. Example: TripleStar finds the field whose
                // Description is "* * *", and that text is returned.
                FieldInfo fi = _enumType.GetField(Enum.GetName(_enumType, value));
                DescriptionAttribute dna =
                    (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

                // Members without a Description attribute display as their name.
                if (dna != null)
                    return dna.Description;
                else
                    return value.ToString();
            }

            /// <summary>
            /// Returns whether this converter can convert an object of the given type
            /// to the type of this converter.
            /// </summary>
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
            {
                // Only strings are accepted, matching the text coming back from the grid editor.
                if (srcType == typeof(string))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Converts the given object to the converter's type.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                // Scans every field for a Description equal to the text. Example: "# # #" matches
                // TripleHash, which is returned.
                foreach (FieldInfo fi in _enumType.GetFields())
                {
                    DescriptionAttribute dna =
                        (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

                    if ((dna != null) && ((string)value == dna.Description))
                        return Enum.Parse(_enumType, fi.Name);
                }

                // Falls back to the member name; Enum.Parse is case-sensitive here and throws
                // ArgumentException when neither a description nor a name matches.
                return Enum.Parse(_enumType, (string) value);
            }
        }

        /// <summary>
        /// Sets the defaults that differ from ExportSettings' own, then picks the mobi converter
        /// from what is installed. Format and separator are restored later, in Export_Load.
        /// </summary>
        public Export()
        {
            InitializeComponent();
            mExportSettings.IncludeBody = true;
            mExportSettings.ConvertToTypograhpersQuotes = true;
            mExportSettings.IncludeChildren = true;
            mExportSettings.OpenToText = true;
            // Restores the last choice stored by btnExport_Click, defaulting to false when no
            // setting exists.
            mExportSettings.ExportChaptersToSeparateFiles = Convert.ToBoolean(Program.ReadSetting("exportseparatechapters", false));

            EBookFormatConverterInstalled = true;
            KindleGenInstalled = false;
            CalibreInstalled = false;
            
            // See which one is installed

            if (Program.FindExePath("ebook-convert.exe").Length > 0)
            {
                // A non-empty path from FindExePath counts as ebook-convert.exe being found.
                mExportSettings.MobiConverter = EbookFormatConverters.Calibre;
 
                CalibreInstalled = true;
            }


            // Checked after the ebook-convert.exe test so that KindleGen wins when both converters
            // are present.
            if (Program.KindleGenPath != null && Program.KindleGenPath.Length > 0
                && File.Exists(Program.KindleGenPath))
            {
                mExportSettings.MobiConverter = EbookFormatConverters.KindleGen;
                KindleGenInstalled = true;
            }


            // With no converter, MobiConverter is None and the grid hides the mobi Converter row.
            if (!CalibreInstalled && !KindleGenInstalled)
            {
                mExportSettings.MobiConverter = EbookFormatConverters.None;
 
                EBookFormatConverterInstalled = false;
            }
        }

        #endregion

        #region Additional Properties

        /// <summary>
        /// Must be assigned before the form loads; Export_Load builds the document grid and profile
        /// list from it.
        /// </summary>
        public int RootID
        {
            get
            {
                return m_rootId;
            }
            set
            {
                m_rootId = value;
            }
        }

        /// <summary>
        /// Pass-through to the shared settings object, so a caller's value shows up in the grid
        /// once it is bound.
        /// </summary>
        public bool IncludeChildren
        {
            get
            {
                return this.mExportSettings.IncludeChildren;
            }
            set
            {
                this.mExportSettings.IncludeChildren = value;
            }
        }

        /// <summary>
        /// Same pass-through for IncludeUnmarkedDocuments.
        /// </summary>
        public bool IncludeUnmarked
        {
            get
            {
                return this.mExportSettings.IncludeUnmarkedDocuments;
            }
            set
            {
                this.mExportSettings.IncludeUnmarkedDocuments = value;
            }
        }

        /// <summary>
        /// Besides storing the mode, the setter retitles the form and the action button. Set it
        /// before the form loads so the print-only hiding in radPropertyGrid1_SelectedObjectChanged
        /// takes effect.
        /// </summary>
        public ExportType ExportTo
        {
            get
            {
                return m_exportType;
            }
            set
            {
                m_exportType = value;

                // Only the two declared members are handled; any other value leaves the captions
                // unchanged.
                switch (m_exportType)
                {
                    case ExportType.ExportTypePrint:
                        this.Text = "Print";
                        this.btnExport.Text = "Print";
                        break;
                    case ExportType.ExportTypeExport:
                        this.Text = "Export";
                        this.btnExport.Text = "Export";
                        break;
                }
            }
        }

        #endregion

        #region Other Enums

        /// <summary>
        /// Stored by int value in settings and profiles, so member order must not change.
        /// Descriptions are what the grid shows; UpdateSceneSeparatorText writes the matching
        /// literal for each preset, and "[picture]" for Picture.
        /// </summary>
        public enum SceneSeparators
        {
            [Description("Custom")]
            Custom,
            [Description("Empty Line")]
            EmptyLine,
            [Description("#")]
            SingleHash,
            [Description("# # #")]
            TripleHash,
            [Description("* * *")]
            TripleStar,
            [Description("Picture")]
            Picture
        };

        /// <summary>
        /// The int value is saved to Program.LastExportFileFormat and to profile option strings.
        /// </summary>
        public enum ExportFileFormats
        {
            Text,
            Rtf,
            ePub,
            mobi
        };

        /// <summary>
        /// Chooses between the Save dialog path and the print path in btnExport_Click, and which
        /// grid rows are hidden.
        /// </summary>
        public enum ExportType
        {
            ExportTypeExport,
            ExportTypePrint
        };

        // Determines which external program to use for generation of mobi files
        public enum EbookFormatConverters
        {
            /// <summary>
            /// None is used when neither converter was found by the constructor.
            /// </summary>
            None,
            KindleGen,
            Calibre
        };



        #endregion

        #region Utility Functions

        /// <summary>
        /// Appends the subtree under rootId to documentArray in depth-first pre-order, with
        /// siblings sorted by precedence. Example: a root with children A (which has child A1) and
        /// B yields A, A1, B. A child that OpenDocument returns null for is skipped along with its
        /// whole subtree.
        /// </summary>
        public void BuildDocummentArrayFromRoot(int rootId, List<SBDocument> documentArray)
        {
            // Called before the shared Connection is used to create the command.
            Program.Project.VerifyConnectionState();

            SQLiteCommand command = null;


            // Rows whose type is 14 are left out, together with everything beneath them, since
            // they are never recursed into.
            String sql = "select id from documents where parent = @parent and type <> 14 order by precedence";

            command = Program.Project.Connection.CreateCommand();

            command.CommandText = sql;

            command.Parameters.Add(new SQLiteParameter("@parent"));
            command.Parameters["@parent"].Value = rootId;

            // Children are first collected into a list so that the reader is closed before
            // recursing; the recursion then opens its own reader on the same connection.
            List<SBDocument> docList = new List<SBDocument>();

            SQLiteDataReader reader = null;

            try
            {
                reader = command.ExecuteReader();

                while (reader.Read())
                {
                    Int32 result = reader.GetInt32(0);

                    SBDocument childDoc = Program.Project.OpenDocument(result);

                    if (childDoc != null)
                    {
                        docList.Add (childDoc);
                    }
                }
            }
            finally
            {
                // The reader is closed and the command disposed even when ExecuteReader or
                // OpenDocument throws.
                if (reader != null)
                {
                    reader.Close();
                }
                command.Dispose();
            }

            // Go through the list and process the children of each child

            for (int counter = 0; counter < docList.Count; counter++)
            {
                // Each child is added before its own descendants, which gives the pre-order that
                // SplitExportIntoChapters and the grid rely on.
                documentArray.Add(docList[counter]);

                BuildDocummentArrayFromRoot(docList[counter].ID, documentArray);
            }
        }

        /// <summary>
        /// Returns the root followed by its descendants, so the root always lands in gridDocs row
        /// 0, as GenerateExportList and btnSaveProfile_Click expect.
        /// </summary>
        private List<SBDocument> BuildDocumentArray()
        {
            List<SBDocument> documentArray = new List<SBDocument>();
            documentArray.Add(Program.Project.OpenDocument(this.RootID));

            BuildDocummentArrayFromRoot(this.RootID, documentArray);

            return documentArray;
        }

        /// <summary>
        /// Turns the grid into the export list, reading column 1 (Include) and column 2 (ID) in the
        /// order the designer defines them. With includeAll every row is returned with its own
        /// checkbox state, which is how profiles are saved. Otherwise the list follows the
        /// IncludeChildren and IncludeUnmarkedDocuments settings, and every returned entry has
        /// Include true.
        /// </summary>
        private List<ExportDocument> GenerateExportList(bool includeAll = false)
        {
            List<ExportDocument> expDocs = new List<ExportDocument>();

            if (includeAll)
            {
                // Ordering by row index keeps the tree's pre-order from BuildDocumentArray.
                foreach (GridViewRowInfo row in (from r in gridDocs.Rows orderby r.Index ascending select r))
                {
                    Int32 docID = Convert.ToInt32(row.Cells[2].Value);

                    ExportDocument doc = new ExportDocument();

                    // Each document is opened again by id instead of reusing the instances built
                    // at load time.
                    doc.Document = Program.Project.OpenDocument(docID);
                    doc.Include = Convert.ToBoolean(row.Cells[1].Value);

                    expDocs.Add(doc);
                }
            }
            else
            {
                if (!this.mExportSettings.IncludeChildren)
                {
                    // Only include the root document

                    GridViewRowInfo row;

                    // Row 0 is the root added first by Export_Load.
                    row = gridDocs.Rows[0];

                    if (row != null)
                    {
                        Int32 docID = Convert.ToInt32(row.Cells[2].Value);

                        ExportDocument doc = new ExportDocument();

                        doc.Document = Program.Project.OpenDocument(docID);
                        doc.Include = true;

                        expDocs.Add(doc);
                    }
                }
                else
                {
                    foreach (GridViewRowInfo row in (from r in gridDocs.Rows orderby r.Index ascending select r))
                    {
                        // A row qualifies when its checkbox is ticked, or for any row when
                        // unmarked documents are included.
                        if (Convert.ToBoolean(row.Cells[1].Value) || this.mExportSettings.IncludeUnmarkedDocuments == true)
                        {
                            Int32 docID = Convert.ToInt32(row.Cells[2].Value);

                            ExportDocument doc = new ExportDocument();

                            doc.Document = Program.Project.OpenDocument(docID);
                            doc.Include = true;

                            expDocs.Add(doc);
                        }
                    }

                }
            }

            return expDocs;
        }

        /// <summary>
        /// Restores the last-used format, separator text and separator type, takes the ISBN from
        /// the root's story, and binds the settings to the grid. It then fills gridDocs and loads
        /// the profiles. The settings are filled before binding because binding runs the visibility
        /// updates.
        /// </summary>
        private void Export_Load(object sender, EventArgs e)
        {
            mExportSettings.OutputFormat = (ExportFileFormats)Program.LastExportFileFormat;
            mExportSettings.SceneSeparatorText = Program.LastSceneSeparator;

            // Defaults to TripleStar when no "sceneseparator" setting was ever written.
            mExportSettings.SceneSeparator = (SceneSeparators) Convert.ToInt32 (Program.ReadSetting ("sceneseparator" , (int)SceneSeparators.TripleStar));

            SBDocument rootDoc = Program.Project.OpenDocument(this.m_rootId);

            if (rootDoc != null)
            {
                // A StoryID of 0 is skipped, leaving the ISBN unset.
                if (rootDoc.StoryID != 0)
                {
                    Story story = Program.Project.Stories[rootDoc.StoryID];

                    mExportSettings.ISBN = story.UID;
                }
            }

            // Forced on each time the dialog opens, so the previous run's value is not kept.
            mExportSettings.RemoveStruckText = true;

            // Assigning SelectedObject raises SelectedObjectChanged, which hides print-only rows
            // and applies the format-based visibility.
            this.radPropertyGrid1.SelectedObject = this.mExportSettings;
            this.radPropertyGrid1.PropertyGridElement.PropertyTableElement.ValueColumnWidth = 80;

            List<SBDocument> documentArray = BuildDocumentArray();

            // DeferRefresh suspends grid refreshes until the using block ends, so adding many rows
            // redraws only once.
            using (this.gridDocs.DeferRefresh())
            {
                foreach (SBDocument doc in documentArray)
                {
                    // Values go in column order: Title, Include, ID.
                    gridDocs.Rows.Add(doc.Title, doc.Include, doc.ID);
                }

                // At the designer sizes this is 351 - 246 - 21 = 84 pixels for the Include column.
                gridDocs.Columns[1].Width = gridDocs.Width - gridDocs.Columns[0].Width - 21;
            }

            // Runs after the rows exist, so a profile selected later can find its document ids in
            // the grid.
            this.LoadProfiles();
        }


        /// <summary>
        /// Delegates to Program.FixFileName; used for the suggested name and the per-chapter
        /// suffixes.
        /// </summary>
        string RemoveInvalidFilenameCharacters(string fileName)
        {
            return Program.FixFileName(fileName);
        }

        /// <summary>
        /// Starts a new group at every Chapter document. Documents before the first chapter form a
        /// group of their own. Example: [Title, Ch1, S1, Ch2, S2] becomes [[Title], [Ch1, S1],
        /// [Ch2, S2]], and a chapter with no children becomes a one-item group.
        /// </summary>
        private List<List<ExportDocument>> SplitExportIntoChapters(List<ExportDocument> expDocs)
        {
            List<List<ExportDocument>> exportSplit = new List<List<ExportDocument>>();

            List<ExportDocument> currentDocs = new List<ExportDocument>();

            foreach (ExportDocument exportDoc in expDocs)
            {
                // If we are at a new chapter, push the existing set on to the 
                // list and make a new one

                if (exportDoc.Document.RealDocType == SBDocument.DocumentTypes.Chapter)
                {
                    // Skips the empty list that exists when the very first document is a chapter,
                    // so no empty group is emitted.
                    if (currentDocs.Count > 0)
                    {
                        exportSplit.Add(currentDocs);
                    }

                    currentDocs = new List<ExportDocument>();
                }

                currentDocs.Add(exportDoc);
            }

            // At this point, we have a set of chapters and documents, BUT, we might 
            // have a chapter that doesn't have anything in it

            if (currentDocs.Count > 0)
            {
                // Flushes the last group, which the loop never pushes itself.
                exportSplit.Add(currentDocs);
            }


            return exportSplit;
        }

        #endregion

        #region Form Event Handlers

        /// <summary>
        /// Commits any pending grid edit and stores the choices for next time. It then copies every
        /// setting into a new DocCompiler and either writes the chosen format to disk or prints
        /// RTF. In both paths the dialog closes afterwards, except when the Save dialog is
        /// cancelled.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            // Make sure we save everything from the PropertyGrid

            this.radPropertyGrid1.EndEdit();

            // Export_Load reads these back on the next open.
            Program.LastExportFileFormat = (int)this.mExportSettings.OutputFormat;
            Program.LastSceneSeparator = this.mExportSettings.SceneSeparatorText;

            Program.WriteSetting("exportseparatechapters", this.mExportSettings.ExportChaptersToSeparateFiles);

            // Stored as the enum's int value.
            Program.WriteSetting("sceneseparator", (int)this.mExportSettings.SceneSeparator);

            
            DocCompiler compiler = new DocCompiler();

            compiler.IncludeChildren = this.mExportSettings.IncludeChildren;
            compiler.IncludeUnmarked = this.mExportSettings.IncludeUnmarkedDocuments;


            // The separator text, not the enum, is what the compiler receives.
            compiler.SceneSeparator = this.mExportSettings.SceneSeparatorText;

            compiler.IncludeBody = this.mExportSettings.IncludeBody;
            compiler.IncludeSynopsis = this.mExportSettings.IncludeSynopsis;
            compiler.IncludeNotes = this.mExportSettings.IncludeNotes;
            compiler.TypographerQuotes = this.mExportSettings.ConvertToTypograhpersQuotes; ;
            compiler.ExcludeStrikeoutText = this.mExportSettings.RemoveStruckText;
            compiler.OpenToFirstText = this.mExportSettings.OpenToText;
            compiler.ISBN = this.mExportSettings.ISBN;
            compiler.MobiFormatConverter = this.mExportSettings.MobiConverter;
            compiler.NoFirstParagraphIndent = this.mExportSettings.NoFirstParagraphIndents;
            compiler.CapsFirstWords = this.mExportSettings.FirstWordCaps;
            compiler.RaisedInitial = this.mExportSettings.RaisedInitial;
            compiler.ConvertToEllipses = this.mExportSettings.ConvertToEllipses;
            compiler.ConvertToEmdash = this.mExportSettings.ConvertToEmdash;
            compiler.InlineCSS = this.mExportSettings.InlineStyles;


            // mobi always gets KindleFix, ePub only when Prepare For Kindle Conversion is checked,
            // and Text or Rtf never.
            if (this.mExportSettings.OutputFormat == storybox.Export.ExportFileFormats.mobi)
            {
                compiler.KindleFix = true;
            }
            else if (this.mExportSettings.OutputFormat == storybox.Export.ExportFileFormats.ePub)
            {
                compiler.KindleFix = this.mExportSettings.PrepareForKindleConversion;
            }
            else
            {
                compiler.KindleFix = false;
            }

            // Guarantees the compiler a non-null string, for example when no separator text was
            // ever stored.
            if (compiler.SceneSeparator == null)
            {
                compiler.SceneSeparator = "";
            }
            


            // Built from the grid before any dialog opens, so it reflects the checkboxes at the
            // time of the click.
            List<ExportDocument> expDocs = GenerateExportList();

            if (m_exportType == ExportType.ExportTypeExport)
            {
                String fileName = "";

                // Show the Save As dialog

                SaveFileDialog dlgSave = new SaveFileDialog();

                dlgSave.AddExtension = true;

                // The suggested name is the root's title plus "_" and the selected profile's name,
                // passed through FixFileName. Example: "Book" with profile "Print" gives
                // "Book_Print".
                SBDocument doc = Program.Project.OpenDocument (this.RootID);

                if (doc != null)
                {
                    String baseFilename = doc.Title;

                    if (this.lstProfile.SelectedItem != null)
                    {
                        baseFilename = baseFilename + "_" + this.lstProfile.SelectedItem.Text;
                    }

                    dlgSave.FileName = RemoveInvalidFilenameCharacters(baseFilename);
                }

                // Each format gets one filter and a matching default extension.
                switch (mExportSettings.OutputFormat)
                {
                    case ExportFileFormats.Text:

                        dlgSave.DefaultExt = "txt";
                        dlgSave.Filter = "Text File|*.txt";
                        break;

                    case ExportFileFormats.Rtf:

                        dlgSave.DefaultExt = "rtf";
                        dlgSave.Filter = "Rich Text File|*.rtf";
                        break;

                    case ExportFileFormats.ePub:

                        dlgSave.DefaultExt = "epub";
                        dlgSave.Filter = "ePub File|*.epub";
                        break;

                    case ExportFileFormats.mobi:

                        dlgSave.DefaultExt = "mobi";
                        dlgSave.Filter = "mobi File|*.mobi";
                        break;
                }


                if (dlgSave.ShowDialog() == DialogResult.OK)
                {
                    // Cleared when the compiler reports failure or an exception is caught, which
                    // suppresses the completion alert.
                    bool showNotificaiton = true;

                    fileName = dlgSave.FileName;

                    // Removes an existing file first; a failed delete is ignored, and any problem
                    // then shows up when the file is written.
                    if (File.Exists(fileName))
                    {
                        try
                        {
                            File.Delete(fileName);
                        }
                        catch
                        {
                        }
                    }

                    String currentDirectory = Directory.GetCurrentDirectory();

                    String title = fileName.Substring(fileName.LastIndexOf('\\') + 1);

                    title = title.Substring(0, title.LastIndexOf('.'));

                    // Only the Text and Rtf branches below use per-chapter output.
                    bool exportToChapters = this.mExportSettings.ExportChaptersToSeparateFiles;

                    try
                    {
                        switch (mExportSettings.OutputFormat)
                        {
                            case ExportFileFormats.Text:

                                if (exportToChapters)
                                {
                                    // Each group is written to a file named after its first
                                    // document. Example: "C:\out\Book.txt" with chapter "Ch 1"
                                    // becomes "C:\out\Book(Ch 1).txt".
                                    List<List<ExportDocument>> split = SplitExportIntoChapters(expDocs);

                                    foreach (List<ExportDocument> groupList in split)
                                    {
                                        string subFilename = fileName.Substring(0, fileName.LastIndexOf ("."))  + "(" + RemoveInvalidFilenameCharacters( groupList[0].Document.Title) + ")" + fileName.Substring (fileName.LastIndexOf ("."));
                                        // MakeText is given the file name of the group it is
                                        // writing.
                                        File.WriteAllText(subFilename, compiler.MakeText(groupList, subFilename));
                                    }
                                }
                                else
                                {
                                    File.WriteAllText(fileName, compiler.MakeText(expDocs, fileName));
                                }
                                break;

                            case ExportFileFormats.Rtf:

                                if (exportToChapters)
                                {
                                    List<List<ExportDocument>> split = SplitExportIntoChapters(expDocs);

                                    foreach (List<ExportDocument> groupList in split)
                                    {
                                        string subFilename = fileName.Substring(0, fileName.LastIndexOf("."))  + "(" + RemoveInvalidFilenameCharacters(groupList[0].Document.Title) + ")" + fileName.Substring(fileName.LastIndexOf("."));
                                        // Same per-group scheme as the Text branch, using MakeRTF.
                                        File.WriteAllText(subFilename, compiler.MakeRTF(groupList, subFilename));
                                    }
                                }
                                else
                                {
                                    File.WriteAllText(fileName, compiler.MakeRTF(expDocs, fileName));
                                }
                                break;

                            case ExportFileFormats.ePub:


                                // The boolean from MakeEpub decides whether the completion alert
                                // appears.
                                showNotificaiton = compiler.MakeEpub(expDocs, fileName);
                                break;

                            case ExportFileFormats.mobi:

                                // mobi also goes through MakeEpub, with KindleFix true and
                                // MobiFormatConverter set earlier.
                                showNotificaiton = compiler.MakeEpub(expDocs, fileName);

                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from compiling or writing ends in a message box, and the
                        // dialog still closes.
                        showNotificaiton = false;

                        Program.appForm.ShowMessageBox(ex.Message, "Failed to save file", MessageBoxButtons.OK);
                    }

                    if (showNotificaiton)
                    {
                        Program.appForm.radDesktopAlert1.CaptionText = "<html><strong>StoryBox Export Complete</strong></html>";
                        Program.appForm.radDesktopAlert1.ContentText = "<html>Exported to file: <a href=\"file://" + fileName + "\">" + fileName + "</a><html>";
                        Program.appForm.radDesktopAlert1.Show();
                    }

                    this.Close();
                }
            }
            else
            {
                // Print Scenario

                using (RichTextBoxEx box = new RichTextBoxEx())
                {
                    // Print output is always RTF and is given an empty file name.
                    string rtf = compiler.MakeRTF(expDocs, "");
                    // The compiler is released once the RTF text exists; the printing below does
                    // not need it.
                    compiler = null;
                    box.SetRTF(rtf);

                    PrintDocument doc = new PrintDocument();

                    // The rich text box is given the PrintDocument, so printing it renders the
                    // loaded RTF.
                    box.PrintDocument = doc;

                    PrintDialog printDlg = new PrintDialog();

                    // Starts from the application's default page settings.
                    doc.DefaultPageSettings = Program.DefPageSettings;

                    printDlg.Document = doc;
                    if (printDlg.ShowDialog() == DialogResult.OK)
                    {
                        doc.Print();
                    }

                    // Closes whether or not the print dialog was accepted.
                    this.Close();
                }

            }
        }

        /// <summary>
        /// The designer also sets this button as the form's CancelButton, so Escape triggers it
        /// too.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void chkExportChaptersSeparate_ToggleStateChanged(object sender, Telerik.WinControls.UI.StateChangedEventArgs args)
        {

        }

        private void chkExportChaptersSeparate_ToolTipTextNeeded(object sender, Telerik.WinControls.ToolTipTextNeededEventArgs e)
        {
            e.ToolTipText = "Exports each chapter and its children to its own, separate \n" +
                            "file. The files will have their title appended to the filename. \n" +
                            "Documets that are not chapters and are not within a chapter \n" +
                            "will not be exported.";
        }

        private void chkNookFix_ToolTipTextNeeded(object sender, Telerik.WinControls.ToolTipTextNeededEventArgs e)
        {
            e.ToolTipText = "This will prepare an ePub that is ready to upload to Amazon's \n" +
                            "KDP. If you have KindleGen on your computer and the path to it \n" +
                            "is set in Preferences, checking this will also generate a .mobi file.";
        }

        /// <summary>
        /// A change of scene separator refreshes the separator text row; a change of output format
        /// reapplies visibility to each format-dependent row. DoEvents then processes pending
        /// window messages so the grid repaints.
        /// </summary>
        private void radPropertyGrid1_PropertyValueChanged(object sender, PropertyGridItemValueChangedEventArgs e)
        {
            if (e.Item.Label == "Scene Separator")
            {
                UpdateSceneSeparatorText();
            }

            if (e.Item.Label == "Output Format")
            {
                UpdatePropertyGridItemVisibilityByFormat("Prepare For Kindle Conversion");
                UpdatePropertyGridItemVisibilityByFormat("ISBN/UID");
                UpdatePropertyGridItemVisibilityByFormat("Open To First Text");
                UpdatePropertyGridItemVisibilityByFormat("Export Chapters To Separate Files");
                UpdatePropertyGridItemVisibilityByFormat("mobi Converter");
                UpdatePropertyGridItemVisibilityByFormat("Inline Styles");
            }

            Application.DoEvents();
        }

        /// <summary>
        /// Runs each time SelectedObject is assigned, at load and around profile selection. In
        /// print mode it hides every export-only row; UpdatePropertyGridItemVisibilityByFormat
        /// returns without changes in print mode, so those rows stay hidden.
        /// </summary>
        private void radPropertyGrid1_SelectedObjectChanged(object sender, PropertyGridSelectedObjectChangedEventArgs e)
        {
            PropertyGridItem item = null;

            if (ExportTo == ExportType.ExportTypePrint)
            {
                item = this.FindPropertyGridItemByLabel("Output Format");
                if (item != null)
                {
                    item.Visible = false;
                }

                item = this.FindPropertyGridItemByLabel("Export Chapters To Separate Files");
                if (item != null)
                {
                    item.Visible = false;
                }

                item = this.FindPropertyGridItemByLabel("Prepare For Kindle Conversion");
                if (item != null)
                {
                    item.Visible = false;
                }

                item = this.FindPropertyGridItemByLabel("Export Chapters To Separate Files");
                if (item != null)
                {
                    item.Visible = false;
                }

                item = this.FindPropertyGridItemByLabel("ISBN/UID");
                if (item != null)
                {
                    item.Visible = false;
                }

                item = this.FindPropertyGridItemByLabel("Open To First Text");
                if (item != null)
                {
                    item.Visible = false;
                }

                item = this.FindPropertyGridItemByLabel("mobi Converter");
                if (item != null)
                {
                    item.Visible = false;
                }

                item = this.FindPropertyGridItemByLabel("Inline Styles");
                if (item != null)
                {
                    item.Visible = false;
                }
            }


            // Runs in both modes, after the print-only hiding.
            this.UpdateSceneSeparatorText();
            UpdatePropertyGridItemVisibilityByFormat("Prepare For Kindle Conversion");
            UpdatePropertyGridItemVisibilityByFormat("ISBN/UID");
            UpdatePropertyGridItemVisibilityByFormat("Open To First Text");
            UpdatePropertyGridItemVisibilityByFormat("Export Chapters To Separate Files");
            UpdatePropertyGridItemVisibilityByFormat("mobi Converter");
            UpdatePropertyGridItemVisibilityByFormat("Inline Styles");
        }

        /// <summary>
        /// The switch assigns the preset text for the chosen separator through the grid item, and
        /// enables the item only for Custom, which takes the text stored by the last export. The
        /// item is then assigned the settings' current SceneSeparatorText, and the row is visible
        /// only while it is enabled, so only Custom shows it.
        /// </summary>
        private void UpdateSceneSeparatorText()
        {
            PropertyGridItem item = this.FindPropertyGridItemByLabel("Scene Separator Text");
            if (item != null)
            {
                switch (this.mExportSettings.SceneSeparator)
                {
                    case SceneSeparators.Custom:

                        item.Value = Program.LastSceneSeparator;
                        item.Enabled = true;
                        break;

                    case SceneSeparators.EmptyLine:

                        item.Value = "";
                        item.Enabled = false;
                        break;

                    case SceneSeparators.Picture:

                        item.Value = "[picture]";
                        item.Enabled = false;
                        break;


                    case SceneSeparators.SingleHash:

                        item.Value = "#";
                        item.Enabled = false;
                        break;


                    case SceneSeparators.TripleHash:

                        item.Value = "# # #";
                        item.Enabled = false;
                        break;


                    case SceneSeparators.TripleStar:

                        item.Value = "* * *";
                        item.Enabled = false;
                        break;

                }

                // Assigned after the switch, so the row finishes holding whatever
                // SceneSeparatorText the settings object has at this point.
                item.Value = this.mExportSettings.SceneSeparatorText;
                item.Visible = item.Enabled;
            }
        }

        /// <summary>
        /// Shows or hides one labelled row by output format. Text and Rtf show only Export Chapters
        /// To Separate Files. ePub shows Prepare For Kindle Conversion, ISBN, Open To First Text
        /// and Inline Styles; mobi shows the same rows but hides the Kindle option and adds mobi
        /// Converter when a converter exists. Print mode and unknown labels are left alone.
        /// </summary>
        private void UpdatePropertyGridItemVisibilityByFormat( string label)
        {
            PropertyGridItem item = null;

            item = this.FindPropertyGridItemByLabel(label);
            if (item != null && ExportTo != ExportType.ExportTypePrint)
            {
                if (this.mExportSettings.OutputFormat == Export.ExportFileFormats.Text || 
                    this.mExportSettings.OutputFormat == Export.ExportFileFormats.Rtf)
                {
                    if (label == "Export Chapters To Separate Files")
                    {
                        item.Visible = true;
                    }
                    else
                    {
                        item.Visible = false;
                    }
                    // For Text and Rtf every other listed row is hidden, and nothing below runs.
                    return;
                }
                else if (label == "Prepare For Kindle Conversion" && this.mExportSettings.OutputFormat == storybox.Export.ExportFileFormats.mobi)
                {
                    // mobi output always applies KindleFix, so the checkbox would have no effect.
                    item.Visible = false;
                    return;
                }
                else if (label == "mobi Converter")
                {
                    if (this.mExportSettings.OutputFormat != storybox.Export.ExportFileFormats.mobi || EBookFormatConverterInstalled == false)
                    {
                        item.Visible = false;
                        return;
                    }
                }

                if (label == "mobi Converter" && this.mExportSettings.OutputFormat == storybox.Export.ExportFileFormats.mobi)
                {

                    // Check to see if KindleGen and/or Calibre (ebook-convert.exe) are available 

                    if (!KindleGenInstalled || !CalibreInstalled)
                    {
                        // Disabled unless both converters were found; with only one, the
                        // constructor's choice is the only option.
                        item.Enabled = false;
                    }
                    else
                    {
                        item.Enabled = true;
                    }

                    item.Visible = true;
                }
                else
                {

                    // ePub and mobi never show the per-chapter option; every other listed row is
                    // shown for them.
                    if (label == "Export Chapters To Separate Files")
                    {
                        item.Visible = false;
                    }
                    else
                    {
                        item.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search over the grid items comparing labels, which are the DisplayName strings;
        /// returns null when no label matches, and callers check for that.
        /// </summary>
        private PropertyGridItem FindPropertyGridItemByLabel(String label)
        {
            foreach (PropertyGridItem item in this.radPropertyGrid1.Items)
            {
                if (item.Label == label)
                {
                    return item;
                }
            }

            return null;
        }

        private void radPropertyGrid1_Leave(object sender, EventArgs e)
        {
            // Commits an edit in progress when focus moves to another control, so the typed value
            // reaches mExportSettings.
            radPropertyGrid1.EndEdit ();
        }

        /// <summary>
        /// Creates or updates a profile named by the drop-down text. An existing id is reused only
        /// when the text equals the selected item's text, so typing a different name saves a new
        /// profile. Every row's checkbox and the full OptionString are stored.
        /// </summary>
        private void btnSaveProfile_Click(object sender, EventArgs e)
        {
            // Commits the grid edit first so the saved options include it.
            radPropertyGrid1.EndEdit ();
            
            // Check to see if we have a profile name that matches

            string profileName = this.lstProfile.Text;

            if (profileName.Length == 0)
            {
                return;
            }

            // 0 tells SaveExportProfile that this is a new profile.
            int existingID = 0;

            if (this.lstProfile.SelectedItem != null)
            {
                if (this.lstProfile.SelectedItem.Value != null)
                {
                    if (profileName == this.lstProfile.SelectedItem.Text)
                    {
                        existingID = (this.lstProfile.SelectedItem.Value as SBProject.ExportProfile).ID;
                    }
                }
            }



            // includeAll keeps every row with its own checkbox, so unticked documents are recorded
            // as "N" rather than left out.
            List<ExportDocument> expDocs = GenerateExportList(true);

            String docsList = this.MakeProfileFileList(expDocs);

            String optionString = this.mExportSettings.OptionString;

            // Row 0 is the root, so the profile is tied to the dialog's root document.
            int rootID = expDocs[0].Document.ID;

            SBProject.ExportProfile profile = new SBProject.ExportProfile(existingID, rootID, profileName,
                                                                          mExportSettings.ISBN, optionString, docsList);

            int result = Program.Project.SaveExportProfile(profile);

            // A new profile gets the id that SaveExportProfile returned and is added and selected.
            // Selecting it raises SelectedIndexChanged, which reapplies the just-saved settings.
            if (result > 0 && existingID == 0)
            {
                existingID = result;
                profile.ID = existingID;

                RadListDataItem newItem = new RadListDataItem(profile.ProfileName, profile);

                this.lstProfile.Items.Add(newItem);
                this.lstProfile.SelectedItem = newItem;
            }
            else if (result == existingID && this.lstProfile.SelectedItem != null)
            {
                // For an update the list item gets the new profile object, so reselecting it loads
                // the saved values.
                this.lstProfile.SelectedItem.Value = profile;
            }
        }

        /// <summary>
        /// Refills the drop-down with the profiles stored for m_rootId, with no item selected. Each
        /// item's Value is the ExportProfile itself.
        /// </summary>
        private void LoadProfiles()
        {
            this.lstProfile.Items.Clear();
            this.lstProfile.SelectedItem = null;

            List<SBProject.ExportProfile> profiles = Program.Project.GetExportProfiles(this.m_rootId);

            foreach (SBProject.ExportProfile profile in profiles)
            {
                RadListDataItem newItem = new RadListDataItem(profile.ProfileName, profile);

                this.lstProfile.Items.Add(newItem);
            }
        }

        /// <summary>
        /// Encodes the list as comma-separated "id|flag" pairs. Example: document 5 included and 9
        /// not gives "5|Y,9|N". lstProfile_SelectedIndexChanged parses it back.
        /// </summary>
        private string MakeProfileFileList(List<ExportDocument> docs)
        {
            StringBuilder docList = new StringBuilder();

            foreach (ExportDocument doc in docs)
            {
                if (docList.Length > 0)
                {
                    docList.Append(",");
                }

                docList.Append(doc.Document.ID.ToString() + "|" + (doc.Include ? "Y" : "N"));
            }

            return docList.ToString();
        }

        /// <summary>
        /// Loads the selected profile into the shared settings and the grid's checkboxes, and
        /// enables Delete only while something is selected.
        /// </summary>
        private void lstProfile_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
        {
            RadListDataItem item = this.lstProfile.SelectedItem;

            this.btnDeleteProfile.Enabled = item != null;

            if (item == null)
            {
                return;
            }

            SBProject.ExportProfile profile = item.Value as SBProject.ExportProfile;

            if (profile != null)
            {
                // The grid is unbound while the fields change; rebinding at the end raises
                // SelectedObjectChanged, which reapplies visibility for the new format.
                this.radPropertyGrid1.SelectedObject = null;

                this.mExportSettings.OptionString = profile.OptionFlags;
                this.mExportSettings.ISBN = profile.ISBN;

                // Each "id|flag" pair updates the matching row. Ids that are no longer in the grid
                // are ignored, and rows missing from the list keep their current checkbox.
                String[] files = profile.FileList.Split(',');

                foreach (String file in files)
                {
                    String[] items = file.Split('|');

                    int docID = Convert.ToInt32(items[0]);
                    bool include = items[1] == "Y";

                    var rootRow = (from r in this.gridDocs.Rows where Convert.ToInt32(r.Cells[2].Value) == docID select r).FirstOrDefault();

                    if (rootRow != null)
                    {
                        // Make sure this has the right information in it!
                        rootRow.Cells[1].Value = include;
                    }

                }

                this.radPropertyGrid1.SelectedObject = this.mExportSettings;
            }
        }

        private void lstProfile_TextChanged(object sender, EventArgs e)
        {
            // Saving needs a profile name, which is the drop-down's text.
            this.btnSaveProfile.Enabled = this.lstProfile.Text.Length > 0;
        }

        /// <summary>
        /// Asks for confirmation, deletes the selected profile by id for this root, then reloads
        /// the list, which leaves nothing selected.
        /// </summary>
        private void btnDeleteProfile_Click(object sender, EventArgs e)
        {
            if (this.lstProfile.SelectedItem == null)
            {
                return;
            }

            SBProject.ExportProfile profile = this.lstProfile.SelectedItem.Value as SBProject.ExportProfile;

            if (Program.appForm.ShowMessageBox("Are you sure you want to delete the profile: " + profile.ProfileName, "Delete Profile?", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                Program.Project.DeleteExportProfile(profile.ID, this.m_rootId);
                this.LoadProfiles();
            }
        }

        /// <summary>
        /// Detaches the ValueChanged handler added in radPropertyGrid1_EditorInitialized once
        /// editing ends, so repeated edits don't stack handlers on the editor.
        /// </summary>
        private void radPropertyGrid1_Edited(object sender, PropertyGridItemEditedEventArgs e)
        {
            if (e.Item.Label == "Output Format")
            {
                if (e.Editor != null)
                {
                    e.Editor.ValueChanged -= Editor_OutputFormatValueChanged;
                }
            }
            else if (e.Item.Label == "Scene Separator")
            {
                if (e.Editor != null)
                {
                    e.Editor.ValueChanged -= Editor_SceneSeparatorValueChanged;
                }

            }
        }

        /// <summary>
        /// While a drop-down editor for the format or separator is open, its ValueChanged event is
        /// forwarded through the handlers below.
        /// </summary>
        private void radPropertyGrid1_EditorInitialized(object sender, PropertyGridItemEditorInitializedEventArgs e)
        {
            if (e.Item.Label == "Output Format")
            {
                e.Editor.ValueChanged += Editor_OutputFormatValueChanged;
            }
            else if (e.Item.Label == "Scene Separator")
            {
                e.Editor.ValueChanged += Editor_SceneSeparatorValueChanged;
            }

        }

        /// <summary>
        /// Copies the drop-down's value into the Output Format item as soon as a choice is made,
        /// not when editing ends.
        /// </summary>
        private void Editor_OutputFormatValueChanged(object sender, EventArgs e)
        {
            PropertyGridItem item = FindPropertyGridItemByLabel("Output Format");

            PropertyGridDropDownListEditor dropDownEditor = sender as PropertyGridDropDownListEditor;

            item.Value = dropDownEditor.Value;
        }

        /// <summary>
        /// Same immediate copy for the Scene Separator drop-down.
        /// </summary>
        private void Editor_SceneSeparatorValueChanged(object sender, EventArgs e)
        {
            PropertyGridItem item = FindPropertyGridItemByLabel("Scene Separator");

            PropertyGridDropDownListEditor dropDownEditor = sender as PropertyGridDropDownListEditor;

            item.Value = dropDownEditor.Value;
        }

        private void radPropertyGrid1_Editing(object sender, PropertyGridItemEditingEventArgs e)
        {
        }

        private void radPropertyGrid1_SelectedGridItemChanging(object sender, RadPropertyGridCancelEventArgs e)
        {

        }

        private void radPropertyGrid1_PropertyValueChanging(object sender, PropertyGridItemValueChangingEventArgs e)
        {

        }

        private void radPropertyGrid1_PropertyValidating(object sender, PropertyValidatingEventArgs e)
        {

        }

        #endregion

        /// <summary>
        /// Pairs a document with its include flag. Normal export lists always carry true; lists
        /// built with includeAll carry the grid checkbox, which profiles store.
        /// </summary>
        public class ExportDocument
        {

            public SBDocument Document { get; set; }
            public bool Include { get; set; }
        }

    }
}
