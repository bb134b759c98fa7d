/*
 * Manages one project stored in a SQLite database file. It creates the schema, upgrades older
 * files one step at a time, and loads and commits project-wide properties. It also keeps a cache
 * of open documents keyed by id. Documents form a tree through their parent and precedence
 * columns, and recursive helpers walk that tree to collect, count, duplicate, delete or re-stamp
 * story ids. Saved versions are full copies of the documents and stories tables under a numeric
 * suffix, and a shared binary is removed only once no live or versioned row points at it. Load
 * must run on an open connection before most other calls, and Close or CloseAbortedLoad ends the
 * session.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.IO;
using System.Data.SQLite;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Globalization;

namespace storybox
{
    /// <summary>
    /// Every SQLiteCommand cached in a field here is built lazily on first use and is bound to
    /// mConnection. Any code that swaps or reopens the connection must clear those commands through
    /// ResetCommands, or they would keep pointing at the old connection.
    /// </summary>
    public class SBProject
    {
        /// <summary>
        /// Each string names a file schema step that UpgradeFrom knows how to leave. The chain runs
        /// from the oldest value here up to version208, which LatestProjectCodeVersion reports and
        /// Create stamps into new files.
        /// </summary>
        private string version6 = "0.0.6";
        private string version24 = "0.0.24";
        private string version26 = "0.0.26";
        private string version31 = "0.0.31";
        private string version32 = "0.0.32";
        private string version38 = "0.0.38";
        private string version48 = "0.0.48";
        private string version49 = "0.0.49";
        private string version60 = "0.2.60";
        private string version84 = "1.0.84";
        private string version86 = "1.1.86";
        private string version87 = "1.1.87";
        private string version91 = "1.1.91";
        private string version99 = "1.2.99";
        private string version113 = "1.4.113";
        private string version116 = "1.4.116";
        private string version120 = "1.5.120";
        private string version200 = "2.0.0";
        private string version201 = "2.0.1";
        private string version204 = "2.0.4";
        private string version208 = "2.0.8";
        /// <summary>
        /// Load compares the stored projectversion property against this value. Any other value
        /// triggers a backup and UpgradeFrom, and UpgradeFrom reports failure unless the file ends
        /// exactly on this value.
        /// </summary>
        public string LatestProjectCodeVersion
        {
            get { return version208; }
        }

        
        

        /// <summary>
        /// Raised by NewDocument once the new row and its SBDocument exist, always before
        /// DocumentOpened is raised for the same document.
        /// </summary>
        public delegate void DocumentCreatedHandler(SBProject sender, SBDocument document);
        public event DocumentCreatedHandler DocumentCreated;

        public delegate void DocumentOpenedHandler(SBProject sender, SBDocument document);
        public event DocumentOpenedHandler DocumentOpened;

        /// <summary>
        /// Raised by CloseDocument with only the id, because the SBDocument has already been
        /// removed from the cache by then. CloseAllDocuments clears the cache without raising it.
        /// </summary>
        public delegate void DocumentClosedHandler(SBProject sender, int id);
        public event DocumentClosedHandler DocumentClosed;

        /// <summary>
        /// Raised from the SmartQuotes setter only when the value actually changes. This includes
        /// Load, when it reads a stored value that differs from the current one.
        /// </summary>
        public delegate void SmartQuotesChangedHandler(bool newValue);
        public event SmartQuotesChangedHandler SmartQuotesChanged;

        
        
        /// <summary>
        /// Every command in this class is created from this connection. Replacing the connection
        /// through the setter does not clear the cached commands, so ResetCommands has to follow
        /// any replacement.
        /// </summary>
        private SQLiteConnection mConnection;
        public SQLiteConnection Connection
        {
            get { return mConnection; }
            set { mConnection = value; }
        }
        /// <summary>
        /// Moment the current timer pause began. When the pause ends, IsTimerPaused adds now minus
        /// this value to m_timePaused.
        /// </summary>
        private DateTime m_pauseStart = DateTime.MinValue;

        /// <summary>
        /// This class only ever clears these public command slots, in ResetCommands, so a rebuilt
        /// connection never reuses one of them.
        /// </summary>
        public SQLiteCommand createCmd;
        public SQLiteCommand saveCmd;
        public SQLiteCommand saveLazyCmd;
        public SQLiteCommand loadLazyCmd;
        public SQLiteCommand openCmd;
        public SQLiteCommand saveDocSettingsCmd;
        public SQLiteCommand getDocumentTitlesForDocType;

        /// <summary>
        /// Story records filled by Stories.LoadFromDB during Load. NewDocument and DeleteDocument
        /// keep the list in step, and so does the title handler for Story documents.
        /// </summary>
        public StoryList Stories
        {
            get;
            private set;
        }

        /// <summary>
        /// True once Load has claimed the file by writing open=True. Close uses it to choose
        /// between a full save and simply closing the connection.
        /// </summary>
        private bool mOpen = false;

        /// <summary>
        /// When true, WordCountGoal and DailyWordCountGoal are summed from the stories and their
        /// setters are ignored.
        /// </summary>
        private bool mCalculateGoals = true;

        private SQLiteCommand m_getDocTypeCmd;

        /// <summary>
        /// Cache of SBDocument instances keyed by document id. OpenDocument fills it and
        /// GetDocument only reads it, so every caller shares one instance per id until
        /// CloseDocument or CloseAllDocuments removes it.
        /// </summary>
        private SortedList<int, SBDocument> m_openDocuments;

        /// <summary>
        /// Reused by GetSavedOpenDocuments, which clears and refills this same list, so a list
        /// returned earlier changes on the next call.
        /// </summary>
        private List<SavedDocument> savedOpenDocuments = new List<SavedDocument>();


        /// <summary>
        /// Status rows kept in the order the select returned them; LoadStatusList fills this list.
        /// </summary>
        private List<Status> m_statusList = new List<Status>();

        /// <summary>
        /// Inline cell style shared by the HTML report builders, so every table cell gets the same
        /// padding, border and alignment.
        /// </summary>
        private string tdstyle = "style=\"padding: 2px; border: solid 1px #a0a5a7; vertical-align: top; text-align: left;\"";




        /// <summary>
        /// In-memory copies of project properties. Load overwrites them from project_properties,
        /// and Commit writes them back by name.
        /// </summary>
        private bool m_mutiDoc = true;
        private string m_title = "My New Novel";
        private string m_author = "Author";
        private string m_publisher = "";
        /// <summary>
        /// Holds the projectversion property. UpgradeFrom advances it one step at a time through
        /// the Version setter.
        /// </summary>
        private string m_projectVersion = "";

        /// <summary>
        /// Writing-time bookkeeping: m_timeSpent is the total stored in the file before this
        /// session, m_openTime marks the start of the session, and m_timePaused adds up the pauses
        /// finished in this session.
        /// </summary>
        private bool m_timerPaused = false;
        private TimeSpan m_timeSpent = TimeSpan.Zero;
        private TimeSpan m_timePaused = TimeSpan.Zero;
        private DateTime m_openTime = DateTime.Now;

        /// <summary>
        /// Replaced in Load by the projectculture property, which Create and the version87 upgrade
        /// step record from the current culture.
        /// </summary>
        private string m_currentCulture = System.Globalization.CultureInfo.CurrentCulture.Name;

        /// <summary>
        /// Lazily created commands. Each stays null until its first use and goes back to null in
        /// ResetCommands.
        /// </summary>
        private SQLiteCommand wcnaCmd;
        private SQLiteCommand findChildrenCommand;
        private SQLiteCommand delStoryCmd;
        private SQLiteCommand delCmd;
        private SQLiteCommand commitCmd;
        private SQLiteCommand loadCmd;
        private SQLiteCommand createProjectPropertyCmd;

        /// <summary>
        /// Clears every cached command, including the static ones in Story, so the next call
        /// rebuilds each one on the current connection. The constructor hooks this method to
        /// Program.DatabaseReset.
        /// </summary>
        public void ResetCommands()
        {
            m_getDocTypeCmd = null;
            wcnaCmd = null;
            findChildrenCommand = null;
            delCmd = null;
            delStoryCmd = null;
            cmdOpenDoc = null;
            commitCmd = null;
            loadCmd = null;
            createProjectPropertyCmd = null;
            addDocTypeCmd = null;
            addStatusTypeCmd = null;
            createCmd = null;
            saveCmd = null;
            saveLazyCmd = null;
            loadLazyCmd = null;
            openCmd = null;
            saveDocSettingsCmd = null;
            getDocumentTitlesForDocType = null;
            Story.ResetCommands();
        }
        /// <summary>
        /// Returns true only when the connection exists and is not Broken. A broken connection is
        /// closed, all cached commands here and in Program are dropped, and the connection is
        /// reopened. False is still returned in that case, so LoadValue, for example, falls back to
        /// its default for that one call.
        /// </summary>
        public bool VerifyConnectionState()
        {
            if (mConnection == null)
                return false;
            if (mConnection != null && mConnection.State == ConnectionState.Broken)
            {
                mConnection.Close();
                ResetCommands();
                Program.ResetCommands();
                mConnection.Open();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Subscribes to Program.DatabaseReset for the lifetime of the object; Close and
        /// CloseAbortedLoad remove the handler again.
        /// </summary>
        public SBProject()
        {
            m_openDocuments = new SortedList<int, SBDocument>();
            Program.DatabaseReset += new Program.DatabaseResetHandler(ResetCommands);
            Stories = new StoryList();
            m_taskList = new TaskList(this);
            m_outlineBuilder = new OutlineBuilder(this);
        }
        // create a new file
        public bool Create(string fileName, bool importing)
        {
            // Builds a new project file from scratch. The file is created and opened, the schema
            // is made, and default document types, statuses and properties are inserted. The six
            // root folders are then added as the first documents. Returns false only if the
            // documents table cannot be made; failures in later statements either throw or are
            // swallowed by their helpers.
            VerifyConnectionState();

            SQLiteConnection.CreateFile(fileName);
            mConnection = new SQLiteConnection("Data Source=" + fileName);
            mConnection.Open();
            SQLiteCommand sc = mConnection.CreateCommand();


            // create the documents table
            if (!CreateDocumentTable(""))
                return false;
            // Indexes on parent and precedence serve the child lookups, which filter by parent and
            // sort by precedence.
            CreateDocumentTableIndexes();


            // Same task_list layout that the version24 upgrade step adds to older files, so new
            // and upgraded projects have matching tables.
            sc.CommandText = "CREATE TABLE task_list (id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                "task TEXT DEFAULT ''," +
                "completed INTEGER DEFAULT ''," +
                "date_completed DATETIME," +
                "document_id INTEGER DEFAULT 0)";
            sc.ExecuteNonQuery();

            // create the types table
            sc.CommandText = "CREATE TABLE document_types" +
                "(id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                "name TEXT NOT NULL UNIQUE," +
                "color INTEGER)";
            sc.ExecuteNonQuery();

            // On the empty table, AUTOINCREMENT hands out ids 1 to 14 in call order. The raw type
            // numbers used in this class follow that order: 7 is the Story row, 2 is Chapter and
            // 13 is Act.
            AddDocumentType("Document", Color.Black.ToArgb());
            AddDocumentType("Chapter", Color.Blue.ToArgb());
            AddDocumentType("Scene", Color.LightGray.ToArgb());
            AddDocumentType("Character", Color.Azure.ToArgb());
            AddDocumentType("Location", Color.CadetBlue.ToArgb());
            AddDocumentType("Item", Color.Cyan.ToArgb());
            AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.Story), Color.White.ToArgb());
            AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.CharacterRoot), Color.White.ToArgb());
            AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.LocationRoot), Color.White.ToArgb());
            AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.ItemRoot), Color.White.ToArgb());
            AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.NotesRoot), Color.White.ToArgb());
            AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.Trash), Color.White.ToArgb());
            AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.Act), Color.White.ToArgb());
            AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.Picture), Color.White.ToArgb());

            // create the status types table
            sc.CommandText = "CREATE TABLE status_types" +
                "(id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                "name TEXT NOT NULL UNIQUE," +
                "color INTEGER)";
            sc.ExecuteNonQuery();

            // Not Set is inserted with the explicit id 0, so the documents.status default of 0
            // refers to it. The four statuses after it take ids 1 to 4 in call order.
            AddNotSetStatusType("Not Set", Color.White.ToArgb());
            AddStatusType("First Draft", Color.Red.ToArgb());
            AddStatusType("Second Draft", Color.RosyBrown.ToArgb());
            AddStatusType("Final Draft", Color.SkyBlue.ToArgb());
            AddStatusType("Done", Color.Blue.ToArgb());

            // An empty suffix means the live stories table; SaveVersion and the upgrade steps pass
            // a version id to make a snapshot table with the same columns.
            CreateStoryTable("");

            CreateExportProfileTable();
            CreateVersionTable();

            // create the project_properties table
            sc.CommandText = "CREATE TABLE project_properties" +
                "(id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                "name TEXT NOT NULL UNIQUE," +
                "value TEXT)";
            sc.ExecuteNonQuery();
            sc = mConnection.CreateCommand();

            // create the open documents table
            sc.CommandText = "CREATE TABLE open_documents " + 
                "(id INTEGER NOT NULL," +
                "active INTEGER NOT NULL DEFAULT 0)";
            sc.ExecuteNonQuery();
            sc = mConnection.CreateCommand();

            // create the daily_word_count table
            sc.CommandText = "CREATE TABLE daily_word_count " + 
                "(day DATE_TIME UNIQUE," +
                "wordcount INTEGER)";
            // day is UNIQUE. SaveWordCount relies on this: a second insert for the same day fails,
            // and it then switches to an update.
            sc.ExecuteNonQuery();
            sc = mConnection.CreateCommand();

            // Each binary blob is stored once and referenced from documents.binid, so several
            // documents and saved versions can share one row.
            sc.CommandText = "CREATE TABLE binaries " +
                "(id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                "data BLOB," +
                "type TEXT)";
            sc.ExecuteNonQuery();

            // The thirteen property inserts share one transaction and are written together at
            // tra.Commit. publisher is not among them; LoadValue in Load inserts it, and any other
            // missing property, with a default on first read.
            SQLiteTransaction tra = mConnection.BeginTransaction();
            CreateProjectProperty("multidocument", Program.MultiDocumentDefault.ToString());
            CreateProjectProperty("title", "My New Novel");
            CreateProjectProperty("author", "Your Name");
            CreateProjectProperty("wordcountgoal", "0");
            CreateProjectProperty("dailywordcountgoal", "0");
            CreateProjectProperty("projectversion", LatestProjectCodeVersion);
            CreateProjectProperty("timespent", "0");
            CreateProjectProperty("max_versions_to_keep", "0");
            CreateProjectProperty("remember_last_view", true.ToString());
            // Written with a fixed MM/dd/yyyy pattern, which LoadDateValue parses back with the
            // en-US culture.
            CreateProjectProperty("dailywordcountdate", DateTime.Now.ToString("MM/dd/yyyy"));
            CreateProjectProperty("dailywordcountstart", "0");
            CreateProjectProperty("projectculture", System.Globalization.CultureInfo.CurrentCulture.Name);
            CreateProjectProperty("smartquotes", true.ToString());
            tra.Commit();

            // On the fresh documents table these six documents get ids 1 to 6 in call order. This
            // matches the Folders enum that DeleteDocument, UpdateTrashList and
            // UpdateDocumentTypes rely on.
            SBDocument doc;
            doc = NewDocument(0, 0, "Story", SBDocument.DocumentTypes.Story, 0);
            NewDocument(0, 1, "Characters", SBDocument.DocumentTypes.CharacterRoot, 0);
            NewDocument(0, 2, "Locations", SBDocument.DocumentTypes.LocationRoot, 0);
            NewDocument(0, 3, "Items", SBDocument.DocumentTypes.ItemRoot, 0);
            NewDocument(0, 4, "Box Of Notes", SBDocument.DocumentTypes.NotesRoot, 0);
            NewDocument(0, 5, "Trash", SBDocument.DocumentTypes.Trash, 0);

            // When importing, the Story folder starts with no chapter. Otherwise Chapter 1 goes
            // under the Story folder with that folder's story id, and Scene 1 goes under Chapter 1
            // when Program.AutoCreateScene is set.
            if (!importing)
            {
                SBDocument chapter = NewDocument(doc.ID, 0, "Chapter 1", SBDocument.DocumentTypes.Chapter, doc.StoryID);
                if (Program.AutoCreateScene)
                    NewDocument(chapter.ID, 0, "Scene 1", SBDocument.DocumentTypes.Scene, doc.StoryID);
            }

            return true;
        }

        /// <summary>
        /// Creates documents{id}: an empty id makes the live table, and a version id makes a
        /// snapshot. The column order here must match the order in which the upgrade steps append
        /// columns (lastview, scrollpos, binid, storyid, flags, selection), because SaveVersion and
        /// RestoreVersion copy rows by position with select *. Any error, such as an existing
        /// table, gives false.
        /// </summary>
        private bool CreateDocumentTable(string id)
        {
            try
            {
                SQLiteCommand sc = mConnection.CreateCommand();
                sc.CommandText = "CREATE TABLE documents" + id + "(" +
                    "id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                    "parent INTEGER DEFAULT 0," +
                    "precedence INTEGER DEFAULT 0," +
                    "title TEXT DEFAULT ''," +
                    "body TEXT DEFAULT ''," +
                    "synopsis TEXT DEFAULT ''," +
                    "notes TEXT DEFAULT ''," +
                    "tags TEXT DEFAULT ''," +
                    "date_added DATETIME," +
                    "date_modified DATETIME," +
                    "page_break INTEGER DEFAULT 0," +
                    "type INTEGER DEFAULT 1," +
                    "status INTEGER DEFAULT 0," +
                    "preserve_formatting INTEGER DEFAULT 0," +
                    "wordcount INTEGER DEFAULT 0," +
                    "msinclude INTEGER DEFAULT 0," +
                    "lastview INTEGER DEFAULT -1," +
					"scrollpos INTEGER DEFAULT 0," +
                    "binid INTEGER DEFAULT 0," +
                    "storyid INTEGER DEFAULT 0," +
                    "flags INTEGER NOT NULL DEFAULT 0," +
                    "selection TEXT NOT NULL DEFAULT '0|0')";
                sc.ExecuteNonQuery();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// versions holds one row per snapshot; its versionid is the suffix of the matching
        /// documents and stories tables.
        /// </summary>
        private bool CreateVersionTable()
        {
            try
            {
                SQLiteCommand sc = mConnection.CreateCommand();
                sc.CommandText = "CREATE TABLE versions " +
                    "(versionid INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                    "date DATETIME," +
                    "name TEXT DEFAULT 'unnamed'," +
                    "comments TEXT DEFAULT ''," +
                    "retain INTEGER DEFAULT 0)";
                sc.ExecuteNonQuery();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        private bool CreateConnectionsTable()
        {
            try
            {
                SQLiteCommand sc = mConnection.CreateCommand();
                sc.CommandText = "CREATE TABLE connections " +
                    "(connectionId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                    "sourceId INTEGER NOT NULL, " +
                    "targetId INTEGER NOT NULL, " +
                    "type INTEGER NOT NULL," +
                    "description TEXT DEFAULT '',)";
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Errors are ignored, so dropping a missing table does nothing. The version99 upgrade uses
        /// this to clear a stories table left by an earlier attempt before recreating it.
        /// </summary>
        private void DropStoryTable(string id)
        {
            try
            {
                SQLiteCommand sc = mConnection.CreateCommand();

                // drop the stories table
                sc.CommandText = "DROP TABLE stories" + id;
                sc.ExecuteNonQuery();

            }
            catch { }
        }
        /// <summary>
        /// stories.id has no AUTOINCREMENT. Callers insert the Story document's own id, so a story
        /// and its root document share one number, which DeleteDocument relies on when it deletes
        /// by document id.
        /// </summary>
        private bool CreateStoryTable(string id)
        {
            try
            {
                SQLiteCommand sc = mConnection.CreateCommand();

                // create the stories table
                sc.CommandText = "CREATE TABLE stories" + id + " (" +
                    "id INTEGER NOT NULL PRIMARY KEY," +
                    "title TEXT NOT NULL," +
                    "uid TEXT DEFAULT ''," +
                    "daily_wc_goal INTEGER DEFAULT 0," +
                    "daily_wc_start INTEGER DEFAULT 0," +
                    "wc_goal INTEGER DEFAULT 0," +
                    "coverimg INTEGER DEFAULT 0," +
                    "separatorimg INTEGER DEFAULT 0)";
                sc.ExecuteNonQuery();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Each exportProfiles row belongs to a root document through rootid, and the index serves
        /// the rootid filter in GetExportProfiles.
        /// </summary>
        private bool CreateExportProfileTable()
        {
            try
            {
                SQLiteCommand sc = mConnection.CreateCommand();
                sc.CommandText = "CREATE TABLE exportProfiles " +
                    "(id INTEGER NOT NULL PRIMARY KEY," +
                    "rootid INTEGER DEFAULT 0," +
                    "name TEXT DEFAULT ''," +
                    "isbn TEXT DEFAULT ''," +
                    "optionFlags TEXT DEFAULT ''," +
                    "fileList TEXT DEFAULT '')";
                sc.ExecuteNonQuery();
                sc.CommandText = "create index idx_expprofile_rootid on exportProfiles (rootid ASC)";
                sc.ExecuteNonQuery();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false if either index already exists. The parent index is created first, so a
        /// failure on the second statement leaves the first index in place.
        /// </summary>
        private bool CreateDocumentTableIndexes()
        {
            string sql = "CREATE INDEX doc_idx_parent ON documents (parent ASC)";

            try
            {

                SQLiteCommand sc = mConnection.CreateCommand();
                sc.CommandText = sql;
                sc.ExecuteNonQuery();
                sc.CommandText = "CREATE INDEX doc_idx_precedence ON documents (precedence ASC)";
                sc.ExecuteNonQuery();

            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the row when profile.ID is positive; otherwise it inserts a row and returns the
        /// new id, read back as max(id). The profile object itself is not given the new id, so
        /// callers must use the return value. Update errors are swallowed and the existing id comes
        /// back. Insert errors go to Program.HandleException and the input id, zero or less, is
        /// returned.
        /// </summary>
        public int SaveExportProfile(ExportProfile profile)
        {
            string sql = null;            
            int id = profile.ID;
            SQLiteCommand sc = mConnection.CreateCommand();

            if (profile.ID > 0)
            {
                sql = "update exportProfiles set name=@name, isbn=@isbn, optionFlags=@optionFlags, fileList=@fileList where id = @id";
                sc.CommandText = sql;
                sc.Parameters.Add(new SQLiteParameter("@name", profile.ProfileName));
                sc.Parameters.Add(new SQLiteParameter("@isbn", profile.ISBN));
                sc.Parameters.Add(new SQLiteParameter("@optionFlags", profile.OptionFlags));
                sc.Parameters.Add(new SQLiteParameter("@fileList", profile.FileList));
                sc.Parameters.Add(new SQLiteParameter("@id", profile.ID));
                try
                {
                    sc.ExecuteNonQuery();
                }
                catch
                {
 
                }
            }
            else
            {
                sql = "insert into exportProfiles (rootid, name, isbn, optionFlags, fileList) values (@rootid, @name, @isbn, @optionFlags, @fileList)";
                sc.CommandText = sql;
                sc.Parameters.Add(new SQLiteParameter("@rootid", profile.RootID));
                sc.Parameters.Add(new SQLiteParameter("@name", profile.ProfileName));
                sc.Parameters.Add(new SQLiteParameter("@isbn", profile.ISBN));                
                sc.Parameters.Add(new SQLiteParameter("@optionFlags", profile.OptionFlags));
                sc.Parameters.Add(new SQLiteParameter("@fileList", profile.FileList));
                try
                {
                    sc.ExecuteNonQuery();
                    sc.CommandText = "select max(id) from exportProfiles";
                    object obj = sc.ExecuteScalar();
                    if(obj != null)
                        id = Convert.ToInt32(obj);
                }
                catch (Exception e)
                {
                    Program.HandleException(e, sql);
                }
            }

            return id;
        }

        /// <summary>
        /// Builds one ExportProfile per row for the root. Errors end the loop silently, so the
        /// result can be empty or partial; a NULL in any text column throws in GetString and stops
        /// the list at that row.
        /// </summary>
        public List<ExportProfile> GetExportProfiles(int rootId)
        {
            string sql = "select * from exportProfiles where rootid=@rootid";
            List<ExportProfile> lst = new List<ExportProfile>();

            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = sql;
            sc.Parameters.Add(new SQLiteParameter("@rootid", rootId));
            
            SQLiteDataReader reader = null;
            try
            {
                reader = sc.ExecuteReader();
                while (reader.Read())
                {
                    ExportProfile p = new ExportProfile();
                    p.ID = reader.GetInt32(reader.GetOrdinal("id"));
                    p.RootID = reader.GetInt32(reader.GetOrdinal("rootid"));
                    p.ProfileName = reader.GetString(reader.GetOrdinal("name"));
                    p.ISBN = reader.GetString(reader.GetOrdinal("isbn"));
                    p.OptionFlags = reader.GetString(reader.GetOrdinal("optionFlags"));
                    p.FileList = reader.GetString(reader.GetOrdinal("fileList"));
                    lst.Add(p);
                }
            }
            catch
            {
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return lst;
        }

        /// <summary>
        /// Both id and rootid must match, so a profile cannot be removed through the wrong root. A
        /// delete that matches no row still returns true.
        /// </summary>
        public bool DeleteExportProfile(int profileId, int rootId)
        {
            string sql = "delete from exportProfiles where id=@id and rootid=@rootid";
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = sql;
            sc.Parameters.Add(new SQLiteParameter("@id", profileId));
            sc.Parameters.Add(new SQLiteParameter("@rootid",rootId));

            try
            {
                sc.ExecuteNonQuery();
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks the tree below parent through the open-document cache, copying parent.StoryID onto
        /// each descendant and saving its settings. A nested Story document keeps its own story id
        /// and its subtree is not visited. Every visited document stays in the cache afterwards.
        /// </summary>
        public void UpdateStoryIDForChildrenOf(SBDocument parent)
        {
            List<int> children = GetChildrenOf(parent.ID);
            foreach (int id in children)
            {
                SBDocument doc = OpenDocument(id);
                if (doc.RealDocType != SBDocument.DocumentTypes.Story)
                {
                    doc.StoryID = parent.StoryID;
                    doc.SaveSettings();
                    UpdateStoryIDForChildrenOf(doc);
                }
            }
        }

        /// <summary>
        /// Raw-SQL version of the same walk, usable on a snapshot table through versionId. Each
        /// level first stamps all direct children of rootDocument, then recurses into each child
        /// id. The root row itself is not changed here; UpdateStoryIDsForStoryRecords has already
        /// set storyid=id on Story rows. Errors are reported and the walk goes on.
        /// </summary>
        private void UpdateStoryIDsInDocumentTable(int storyId, int rootDocument, string versionId = "")
        {
            // set the story id of the root node to this id
            string sql = "update documents" + versionId + " set storyid=@storyid where parent=@parent";
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = sql;
            sc.Parameters.Add(new SQLiteParameter("@storyid", storyId));
            sc.Parameters.Add(new SQLiteParameter("@parent", rootDocument));
            try
            {
                sc.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, sc.CommandText);
            }
            // get the children of this node            
            sql = "select id from documents" + versionId + " where parent=@parent";
            SQLiteCommand subCmd = mConnection.CreateCommand();
            subCmd.CommandText = sql;
            subCmd.Parameters.Add(new SQLiteParameter("@parent", rootDocument));

            SQLiteDataReader subReader = null;
            try
            {
                subReader = subCmd.ExecuteReader();
                while (subReader.Read())
                {
                    int cid = subReader.GetInt32(0);                    
                    UpdateStoryIDsInDocumentTable(storyId, cid, versionId);
                }
            }
            catch (Exception e)
            {
                Program.HandleException(e, subCmd.CommandText);
            }
            finally
            {
                if (subReader != null)
                    subReader.Close();
            }
        }

        /// <summary>
        /// Sets storyid to the row's own id for type 7. That type number matches the Story type in
        /// Create's insert order and in the UpdateDocumentTypes mapping of folder 1.
        /// </summary>
        private void UpdateStoryIDsForStoryRecords(string versionId)
        {
            string sql = "update documents" + versionId + " set storyid=id where type=7";
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = sql;
            sc.ExecuteNonQuery();
        }

        /// <summary>
        /// Creates a stories row for every document whose type is named Story. Then, in one
        /// transaction, it makes each Story document its own story and stamps that id onto the
        /// document's whole subtree. For the live table the new Story objects go into Stories; for
        /// a snapshot a throwaway list is used, so the live list is untouched.
        /// </summary>
        private void MoveStoriesToStoryTable(string versionId)
        {
            StoryList sl = Stories;
            if (versionId.Length > 0)
                sl = new StoryList();

            string sql = "SELECT * FROM documents" + versionId + " inner join document_types on documents" + versionId + ".type = document_types.id where document_types.name = 'Story'";
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = sql;
            SQLiteDataReader sdr = null;
            try
            {
                sdr = sc.ExecuteReader();
                while (sdr.Read())
                {
                    int idid = sdr.GetInt32(sdr.GetOrdinal("id"));
                    Story s = new Story(this, idid);
                    s.Title = sdr.GetString(sdr.GetOrdinal("title"));
                    s.Commit(versionId);
                    sl.Add(s);
                }
            }
            catch (Exception e)
            {
                Program.HandleException(e, sc.CommandText);
            }
            finally
            {
                if (sdr != null)
                    sdr.Close();
            }
            // The transaction covers only the storyid updates; the Story commits above run outside
            // it.
            SQLiteTransaction trans = mConnection.BeginTransaction();
            // update all story docs first to become their own story
            UpdateStoryIDsForStoryRecords(versionId);
            // now all the stories have stories records and their story id points to the stories table
            // now walk all story/story children and set the story id
            foreach (Story s in sl)
            {
                UpdateStoryIDsInDocumentTable(s.ID, s.ID, versionId);
            }
            trans.Commit();
        }

        /// <summary>
        /// Moves the fixed folders (ids 1 to 6) onto the root types by setting type = id + 6, so
        /// folder 1 becomes type 7 and the Trash folder 6 becomes type 12. id 0 means the live
        /// table; any other value is a snapshot suffix.
        /// </summary>
        private bool UpdateDocumentTypes(int id)
        {
            SQLiteCommand sc = mConnection.CreateCommand();
            try
            {
                string table = "documents";
                if (id != 0)
                    table += id.ToString();

                sc.CommandText = "update " + table + " set type = @type where id = @id";
                sc.Parameters.Add(new SQLiteParameter("@type"));
                sc.Parameters.Add(new SQLiteParameter("@id"));
                for (int i = 1; i < (int)SBProject.Folders.MAX_FOLDERS; i++)
                {
                    sc.Parameters["@type"].Value = i + 6;
                    sc.Parameters["@id"].Value = i;
                    sc.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the upgrade steps in sequence. Each block checks the current version, changes the
        /// schema, then sets Version and commits, so the next block's test matches and one call
        /// climbs from any known version to the latest. A file at version113, for example, runs the
        /// 116, 120, 200, 201, 204 and 208 steps in order. A version no block recognises changes
        /// nothing and fails the final check. A progress dialog stays open for the whole run.
        /// </summary>
        public bool UpgradeFrom(string projectVersion)
        {
            bool result = true;
            m_projectVersion = projectVersion;

            FileUpdgradeProgress dlg = new FileUpdgradeProgress();
            dlg.Show(Program.appForm);
            int stepCount = 0;
            int thisStep = 0;

            // Every step ends with Version = next and Commit, which rewrites all project
            // properties, including projectversion. Because each step is committed, a later Load
            // resumes from the last finished step.
            if (m_projectVersion == version6)
            {
                dlg.Version = version24;
                CreateProjectProperty("timespent", "0");
                Version = version24;
                Commit();
            }
            if (m_projectVersion == version24)
            {
                dlg.Version = version26;
                SQLiteCommand sc = mConnection.CreateCommand();
                sc.CommandText = "CREATE TABLE task_list (id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                "task TEXT DEFAULT ''," +
                "completed INTEGER DEFAULT ''," +
                "date_completed DATETIME," +
                "document_id INTEGER DEFAULT 0)";
                sc.ExecuteNonQuery();

                Version = version26;
                Commit();
            }
            // Both version26 and version31 take this same step straight to version32.
            if (m_projectVersion == version26 || m_projectVersion == version31)
            {
                dlg.Version = version32;
                CreateProjectProperty("max_versions_to_keep", "0");
                CreateVersionTable();
                Version = version32;
                Commit();
            }
            if (m_projectVersion == version32)
            {
                dlg.Version = version38;
                // AddColumnToTable ignores errors, so a column that is already present does not
                // stop the step. Each new column is added to the live table and to every snapshot
                // table, keeping their column lists identical for SaveVersion and RestoreVersion.
                AddColumnToTable("documents", "lastview INTEGER DEFAULT -1");

                SBProject.DocumentVersion[] versions = GetVersions();
                foreach (SBProject.DocumentVersion v in versions)
                {
                    AddColumnToTable("documents" + v.ID.ToString(), "lastview INTEGER DEFAULT -1");
                }

                CreateProjectProperty("remember_last_view", true.ToString());
                Version = version38;
                Commit();
            }
            if (m_projectVersion == version38)
            {
                dlg.Version = version48;
                CreateProjectProperty("dailywordcountdate", DateTime.Now.ToString("MM/dd/yyyy"));
                // The day's baseline is taken from the current documents, so today's
                // DailyWordCount starts at zero.
                m_dailyWordCountStart = GetWordCountForNonActiveDocuments(0);
                CreateProjectProperty("dailywordcountstart", m_dailyWordCountStart.ToString());
                Version = version48;
                Commit();
            }
            if (m_projectVersion == version48)
            {
                dlg.Version = version49;
                SQLiteCommand sc = mConnection.CreateCommand();
                sc.CommandText = "CREATE TABLE open_documents " + 
                    "(id INTEGER NOT NULL," +
                    "active INTEGER NOT NULL DEFAULT 0)";
                sc.ExecuteNonQuery();

                Version = version49;
                Commit();
            }
            if (m_projectVersion == version49)
            {
                dlg.Version = version60;
                AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.Story), Color.White.ToArgb());
                AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.CharacterRoot), Color.White.ToArgb());
                AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.LocationRoot), Color.White.ToArgb());
                AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.ItemRoot), Color.White.ToArgb());
                AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.NotesRoot), Color.White.ToArgb());
                AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.Trash), Color.White.ToArgb());
                // UpdateDocumentTypes(0) updates the live table, and each snapshot listed in
                // versions is then updated through its versionid.
                UpdateDocumentTypes(0);
                SQLiteCommand sc = mConnection.CreateCommand();
                sc.CommandText = "select versionid from versions";
                SQLiteDataReader reader = null;
                try
                {
                    reader = sc.ExecuteReader();
                    while (reader.Read())
                    {
                        int vid = reader.GetInt32(reader.GetOrdinal("versionid"));
                        UpdateDocumentTypes(vid);
                    }
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
                Version = version60;
                Commit();
            }
            if (m_projectVersion == version60)
            {
                dlg.Version = version84;
				AddColumnToTable("documents", "scrollpos INTEGER DEFAULT 0");

                SBProject.DocumentVersion[] versions = GetVersions();
                foreach (SBProject.DocumentVersion v in versions)
                {
                    AddColumnToTable("documents" + v.ID.ToString(), "scrollpos INTEGER DEFAULT 0");
                }
                Version = version84;
                Commit();
            }
            if (m_projectVersion == version84)
            {
                dlg.Version = version86;
                SQLiteCommand sc = mConnection.CreateCommand();
                sc.CommandText = "CREATE TABLE daily_word_count " + 
                    "(day DATE_TIME UNIQUE," +
                    "wordcount INTEGER)";
                sc.ExecuteNonQuery();

                Version = version86;
                Commit();
            }
			if (m_projectVersion == version86)
			{
				dlg.Version = version87;
				FixDailyWordCountDates();
                AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.Act), Color.White.ToArgb());
				Version = version87;
				Commit();
			}
            if (m_projectVersion == version87)
            {
                dlg.Version = version91;
                CreateProjectProperty("projectculture", System.Globalization.CultureInfo.CurrentCulture.Name);
                Version = version91;
                Commit();
            }
            if (m_projectVersion == version91)
            {
                dlg.Version = version99;
                AddDocumentType(SBDocument.GetDocumentTypeName(SBDocument.DocumentTypes.Picture), Color.White.ToArgb());
                
                AddColumnToTable("documents", "binid INTEGER DEFAULT 0");

                SBProject.DocumentVersion[] versions = GetVersions();
                foreach (SBProject.DocumentVersion v in versions)
                {
                    AddColumnToTable("documents" + v.ID.ToString(), "binid INTEGER DEFAULT 0");
                }
                SQLiteCommand sc = mConnection.CreateCommand();
                sc.CommandText = "CREATE TABLE binaries " + 
                    "(id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                    "data BLOB," +
                    "type TEXT)";
                sc.ExecuteNonQuery();

                Version = version99;
                Commit();
            }
            if (m_projectVersion == version99)
            {
                dlg.Version = version113;
                SBProject.DocumentVersion[] versions = GetVersions();
                // One progress unit for the live table plus one per snapshot; with three snapshots
                // the dialog moves from 0 to 4 of 4.
                stepCount = versions.Length + 1;
                thisStep = 0;
                dlg.UpdateProgress(thisStep, stepCount);
                AddColumnToTable("documents", "storyid INTEGER DEFAULT 0");
                // If a stories table already exists, creation fails, so the table is dropped and
                // made again empty before stories are moved in.
                if (!CreateStoryTable(""))
                {
                    DropStoryTable("");
                    CreateStoryTable("");
                }
                MoveStoriesToStoryTable("");

                dlg.UpdateProgress(++thisStep, stepCount);

                foreach (SBProject.DocumentVersion v in versions)
                {
                    AddColumnToTable("documents" + v.ID.ToString(), "storyid INTEGER DEFAULT 0");
                    if (!CreateStoryTable(v.ID.ToString()))
                    {
                        DropStoryTable(v.ID.ToString());
                        CreateStoryTable(v.ID.ToString());
                    }
                    MoveStoriesToStoryTable(v.ID.ToString());
                    dlg.UpdateProgress(++thisStep, stepCount);
                }
                // The saved dock layout is cleared, so the next window layout is built without it.
                ClearDockLayout();

                Version = version113;
                Commit();
            }
            if (m_projectVersion == version113)
            {
                dlg.Version = version116;
                SBProject.DocumentVersion[] versions = GetVersions();
                stepCount = versions.Length + 1;
                thisStep = 0;

                AddColumnToTable("stories", "coverimg INTEGER DEFAULT 0");
                AddColumnToTable("stories", "separatorimg INTEGER DEFAULT 0");
                dlg.UpdateProgress(++thisStep, stepCount);

                // Copies the project-wide cover and separator image ids onto story 1, the story
                // whose id matches the Story folder.
                SetCoverImage(1, CoverImageId);
                SetSeparatorImage(1, SceneSeparatorImageId);

                foreach (SBProject.DocumentVersion v in versions)
                {
                    AddColumnToTable("stories" + v.ID.ToString(), "coverimg INTEGER DEFAULT 0");
                    AddColumnToTable("stories" + v.ID.ToString(), "separatorimg INTEGER DEFAULT 0");
                    dlg.UpdateProgress(++thisStep, stepCount);
                }
                Version = version116;
                Commit();
            }
            if (m_projectVersion == version116)
            {
                dlg.Version = version120;
                ClearDockLayout();
                Version = version120;
                Commit();
            }
            if (m_projectVersion == version120)
            {
                dlg.Version = version200;
                ClearDockLayout();
                Version = version200;
                Commit();
            }
            if (m_projectVersion == version200)
            {
                dlg.Version = version201;

                // Both calls return false instead of throwing when the table or indexes already
                // exist, so this step can run on a file that has them.
                CreateExportProfileTable();
                CreateDocumentTableIndexes();
                Version = version201;
                Commit();
            }
            if (m_projectVersion == version201)
            {
                dlg.Version = version204;
                SBProject.DocumentVersion[] versions = GetVersions();
                stepCount = versions.Length + 1;
                thisStep = 0;

                AddColumnToTable("documents", "flags INTEGER NOT NULL DEFAULT 0");
                // Sets flag 1 on existing Story, Chapter and Act rows (types 7, 2 and 13); every
                // other row keeps the new column's default of 0.
                InitializeUpgradedTOCSettings("documents");
                dlg.UpdateProgress(++thisStep, stepCount);

                foreach (SBProject.DocumentVersion v in versions)
                {
                    AddColumnToTable("documents" + v.ID.ToString(), "flags INTEGER NOT NULL DEFAULT 0");
                    InitializeUpgradedTOCSettings("documents" + v.ID.ToString());
                    dlg.UpdateProgress(++thisStep, stepCount);
                }
                Version = version204;
                Commit();
            }
            if (m_projectVersion == version204)
            {
                dlg.Version = version208;
                SBProject.DocumentVersion[] versions = GetVersions();
                stepCount = versions.Length + 1;
                thisStep = 0;

                AddColumnToTable("documents", "selection TEXT NOT NULL DEFAULT '0|0'");
                dlg.UpdateProgress(++thisStep, stepCount);

                foreach (SBProject.DocumentVersion v in versions)
                {
                    AddColumnToTable("documents" + v.ID.ToString(), "selection TEXT NOT NULL DEFAULT '0|0'");
                    dlg.UpdateProgress(++thisStep, stepCount);
                }
                Version = version208;
                Commit();
            }

            // Any version left unhandled, including one newer than this code knows, ends here with
            // false.
            if (Version != LatestProjectCodeVersion)
                result = false;
            dlg.Close();

            return result;
        }

        /// <summary>
        /// Overwrites flags with exactly 1 on matching rows; the column has just been added with
        /// every value at 0, so no other flag is replaced.
        /// </summary>
        private void InitializeUpgradedTOCSettings(string table)
        {
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = "update " + table + " set flags=1 where type in (7,2,13)";
            sc.ExecuteNonQuery();
        }

        /// <summary>
        /// Acts only when the current culture's short date pattern differs from en-US. Every stored
        /// day is read and parsed as en-US, the table is emptied, and each row is written back in
        /// the current culture's short date form. If reading throws, the method returns before the
        /// delete and the table stays as it was.
        /// </summary>
        private void FixDailyWordCountDates()
        {
            if (CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern != new CultureInfo("en-US").DateTimeFormat.ShortDatePattern)
            {
                SQLiteCommand sc = mConnection.CreateCommand();
                sc.CommandText = "select * from daily_word_count";
                SQLiteDataReader reader = null;
                List<string> dates = new List<string>();
                List<int> counts = new List<int>();
                List<DateTime> dts = new List<DateTime>();
                try
                {
                    reader = sc.ExecuteReader();
                    while (reader.Read())
                    {
                        dates.Add(reader.GetString(reader.GetOrdinal("day")));
                        counts.Add(reader.GetInt32(reader.GetOrdinal("wordcount")));
                    }
                    foreach (string date in dates)
                    {
                        DateTime dt = ConvertDateFromString(date, "en-US");
                        dts.Add(dt);
                    }
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }

                sc.CommandText = "delete from daily_word_count";
                sc.ExecuteNonQuery();

                SQLiteCommand sc2 = mConnection.CreateCommand();
                sc2.CommandText = "insert into daily_word_count (day, wordcount) values (@day, @count)";
                // Each row is inserted on its own, so a failure, such as a day already present
                // under the UNIQUE constraint, skips only that row.
                for (int i = 0; i < dts.Count; i++)
                {
                    sc2.Parameters.Clear();
                    sc2.Parameters.Add(new SQLiteParameter("@day", dts[i].ToShortDateString()));
                    sc2.Parameters.Add(new SQLiteParameter("@count", counts[i]));
                    try
                    {
                        sc2.ExecuteNonQuery();
                    }
                    catch
                    {
                    }
                }
            }
        }
        
        /// <summary>
        /// Appends a column with ALTER TABLE ADD and ignores any error, so running it on a table
        /// that already has the column, or on a missing table, does nothing.
        /// </summary>
        private void AddColumnToTable(string tableName, string colDef)
        {
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = "alter table " + tableName + " add " + colDef;
            try
            {
                sc.ExecuteNonQuery();
            }
            catch {  }
        }

        /// <summary>
        /// Updates the named property, building the shared update command on first use. The
        /// fallback insert runs only if the update throws. An update that matches no row succeeds
        /// without changes, so a missing property stays missing until CreateProjectProperty or
        /// LoadValue adds it.
        /// </summary>
        public void SetPropertyValue(string name, string value)
        {
            if (commitCmd == null)
            {
                commitCmd = mConnection.CreateCommand();
                commitCmd.CommandText = "update project_properties set value = $value where name = $name";
                commitCmd.Parameters.Add(new SQLiteParameter("$value"));
                commitCmd.Parameters.Add(new SQLiteParameter("$name"));
            }
            try
            {
                commitCmd.Parameters["$value"].Value = value;
                commitCmd.Parameters["$name"].Value = name;
                commitCmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                CreateProjectProperty(name, value);
            }
        }

        /// <summary>
        /// Writes every in-memory property back by name inside one transaction. Each row must
        /// already exist: Create inserts most of them, and the reads in Load insert the rest, such
        /// as publisher and laststoryid, with defaults. The open flag and projectculture are not
        /// written here.
        /// </summary>
        public void Commit()
        {
            if (commitCmd == null)
            {
                commitCmd = mConnection.CreateCommand();
                commitCmd.CommandText = "update project_properties set value = $value where name = $name";
                commitCmd.Parameters.Add(new SQLiteParameter("$value"));
                commitCmd.Parameters.Add(new SQLiteParameter("$name"));
            }

            // The sixteen updates below are committed together as one write.
            SQLiteTransaction trx = mConnection.BeginTransaction();
                
            SetPropertyValue("multidocument", m_mutiDoc.ToString());
            SetPropertyValue("title", m_title);
            SetPropertyValue("author", m_author);
            SetPropertyValue("publisher", m_publisher);
            // Writes the field, not WordCountGoal, so a summed goal is never stored; the stored
            // value is the manual one kept while CalculateGoals was off.
            SetPropertyValue("wordcountgoal", m_wordCountGoal.ToString());
            SetPropertyValue("dailywordcountgoal", m_dailyWordCountGoal.ToString());
            SetPropertyValue("projectversion", m_projectVersion);
            // Stored as a plain number of seconds; Load rebuilds it with TimeSpan.FromSeconds.
            SetPropertyValue("timespent", m_timeSpent.TotalSeconds.ToString());
            SetPropertyValue("remember_last_view", m_rememberLastView.ToString());
            SetPropertyValue("projectsettingspage", m_projectSettingsPage.ToString());
            SetPropertyValue("dailywordcountdate", m_dailyWordCountStartDate.ToString("MM/dd/yyyy"));
            SetPropertyValue("dailywordcountstart",m_dailyWordCountStart.ToString());
            SetPropertyValue("displaysessionwordcounttext", mDisplaySessionWordCountText.ToString());
            SetPropertyValue("laststoryid", LastStoryID.ToString());
            SetPropertyValue("calculategoals", CalculateGoals.ToString());
            SetPropertyValue("smartquotes", SmartQuotes.ToString());

            trx.Commit();
        }

        /// <summary>
        /// Reads through LoadValue, which also inserts the default when the property is absent. A
        /// value that does not convert to an int gives defaultValue.
        /// </summary>
        private int LoadIntValue(string name, int defaultValue)
        {
            int val = defaultValue;
            try
            {
                val = Convert.ToInt32(LoadValue(name, defaultValue.ToString()));
            }
            catch (Exception)
            {
            }
            return val;
        } 
        /// <summary>
        /// Convert.ToBoolean accepts True or False in any letter case; any other stored text gives
        /// defaultValue.
        /// </summary>
        private bool LoadBooleanValue(string name, bool defaultValue)
        {
            bool val = defaultValue;
            try
            {
                val = Convert.ToBoolean(LoadValue(name, defaultValue.ToString()));
            }
            catch (Exception)
            {
            }
            return val;
        }
        /// <summary>
        /// Tries en-US first, then en-US with user overrides on, and returns the default if both
        /// fail. For a missing property, the text stored as the fallback is the default's ToString
        /// in the current culture, not the MM/dd/yyyy form that Commit uses.
        /// </summary>
        private DateTime LoadDateValue(string name, DateTime defaultValue)
        {
            DateTime val = defaultValue;
            string str = LoadValue(name, defaultValue.ToString());
            try
            {
                val = Convert.ToDateTime(str, new CultureInfo("en-US"));
            }
            catch
            {
                try
                {
                    val = Convert.ToDateTime(str, new CultureInfo("en-US", true));
                }
                catch { }
            }
            return val;
        }

        /// <summary>
        /// Returns the stored string, or defaultValue when the row is missing, the value is NULL,
        /// the query fails or the connection check fails. With create true, a missing row is
        /// inserted with defaultValue so later SetPropertyValue updates find it. A NULL value
        /// counts as found, so nothing is inserted for it.
        /// </summary>
        public string LoadValue(string name, string defaultValue, bool create = true)
        {
            if (!VerifyConnectionState())
                return defaultValue;
            if (loadCmd == null)
            {
                loadCmd = mConnection.CreateCommand();
                loadCmd.CommandText = "select value from project_properties where name = $name";
                loadCmd.Parameters.Add(new SQLiteParameter("$name"));
            }
            string result = defaultValue;
            SQLiteDataReader reader = null;
            bool foundProperty = false;
            try
            {
                loadCmd.Parameters["$name"].Value = name;
                reader = loadCmd.ExecuteReader();
                while (reader.Read())
                {
                    foundProperty = true;
                    if (!reader.IsDBNull(0))
                    {
                        result = reader.GetString(0);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            if (!foundProperty)
                if (create)
                    CreateProjectProperty(name, defaultValue);
            return result;
        }

        /// <summary>
        /// Parses with the named culture, with user overrides on; any failure returns
        /// DateTime.MinValue, which callers treat as no date.
        /// </summary>
        private DateTime ConvertDateFromString(string date, string cultureName)
        {
            DateTime result = DateTime.MinValue;
            try
            {
                result = Convert.ToDateTime(date, new CultureInfo(cultureName, true));
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Tries the current culture, then en-US, then en-GB, and returns the first success or
        /// DateTime.MinValue. If the current culture cannot read a day-first string whose day is
        /// above 12, en-US fails too and en-GB reads it. A string valid in both is taken as en-US.
        /// </summary>
        private DateTime ConvertDateFromString(string date)
        {
            DateTime result = DateTime.MinValue;
            try
            {
                result = Convert.ToDateTime(date);
            }
            catch
            {
                try
                {
                    result = Convert.ToDateTime(date, new CultureInfo("en-US", true)); //en-US
                }
                catch
                {
                    try
                    {
                        result = Convert.ToDateTime(date, new CultureInfo("en-GB", true)); //en-GB
                    }
                    catch
                    {
                        // fail
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The dock layout is stored as one text property. An empty string means no saved layout;
        /// ClearDockLayout and SaveDockLayout(null) both store that.
        /// </summary>
        public string LoadDockLayout()
        {
            return LoadValue("project_layout", "");
        }
        public void ClearDockLayout()
        {
            SetPropertyValue("project_layout", "");
        }
        public void SaveDockLayout(StringWriter sw)
        {
            if (sw != null)
            {
                SetPropertyValue("project_layout", sw.ToString());
            }
            else
            {
                SetPropertyValue("project_layout", "");
            }
        }

        /// <summary>
        /// Commit writes this as laststoryid, and Load reads it back with 1, the Story folder's
        /// story, as the default.
        /// </summary>
        public int LastStoryID { get; set; }


        // open an existing file
        public bool Load()
        {
            // Reads the project from a connection that is already open. The open flag is checked
            // and set first. Properties are then loaded and the version is checked: an empty
            // version means not a project file, and any older one is backed up and upgraded.
            // Finally the trash list, word-count baselines, outline table, stories, tags,
            // statuses, tasks and outline entries load. Returns false on cancel, on a missing
            // version, or when the upgrade does not reach the latest version.
            if (loadCmd == null)
            {
                loadCmd = mConnection.CreateCommand();
                loadCmd.CommandText = "select value from project_properties where name = $name";
                loadCmd.Parameters.Add(new SQLiteParameter("$name"));
            }

            // check to see if it is open someplace else first
            bool wasOpen = LoadBooleanValue("open", mOpen);
            // A true flag means Close never cleared it. The user may continue or cancel, and
            // cancelling returns before anything is written.
            if (wasOpen)
            {
                if (Program.appForm.ShowMessageBox("This project appears to be open in another instance of StoryBox. If you are sure that it is not open somewhere else, click OK to continue. Otherwise, click Cancel and then close the project wherever else it may be open.", "Project File Conflict", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                    return false;
            }
            mOpen = true;
            SetPropertyValue("open", mOpen.ToString());

            //load current values
            m_mutiDoc = Convert.ToBoolean(LoadValue("multidocument", m_mutiDoc.ToString()));
            m_title = LoadValue("title", m_title);
            m_author = LoadValue("author", m_author);
            m_publisher = LoadValue("publisher", m_publisher);

            m_wordCountGoal = LoadIntValue("wordcountgoal", m_wordCountGoal);
            m_dailyWordCountGoal = LoadIntValue("dailywordcountgoal", m_dailyWordCountGoal);
            // Loaded before the session runs, because UpdateTimeSpent adds this session's time on
            // top of this value.
            m_timeSpent = TimeSpan.FromSeconds(Convert.ToDouble(LoadValue("timespent", m_timeSpent.TotalSeconds.ToString())));
            m_rememberLastView = LoadBooleanValue("remember_last_view", m_rememberLastView);
            m_currentCulture = LoadValue("projectculture", CultureInfo.CurrentCulture.Name);

            m_projectSettingsPage = LoadIntValue("projectsettingspage", m_projectSettingsPage);

            mDisplaySessionWordCountText = LoadBooleanValue("displaysessionwordcounttext", mDisplaySessionWordCountText);
            // Setting the property raises SmartQuotesChanged if the stored value differs from the
            // current one.
            SmartQuotes = LoadBooleanValue("smartquotes", false);
            LastStoryID = LoadIntValue("laststoryid", 1);
            CalculateGoals = LoadBooleanValue("calculategoals", true);

            

            m_dailyWordCountStartDate = LoadDateValue("dailywordcountdate", m_dailyWordCountStartDate);
            m_dailyWordCountStart = LoadIntValue("dailywordcountstart", 0);

            // Set true below only when a new day resets the daily baseline, so callers can check
            // it after Load.
            StartDateUpdated = false;
            // create is false, so a file without this property is rejected rather than given an
            // empty version row.
            m_projectVersion = LoadValue("projectversion", "", false);
            if (m_projectVersion == "")
                return false;
            // MakeBackup copies the file before any schema change. Its result is not checked, so
            // the upgrade runs even if no copy could be written.
            if (m_projectVersion != LatestProjectCodeVersion)
            {
                MakeBackup();
                // On failure the open flag is cleared again, so the next attempt does not warn
                // about a conflict.
                if (!UpgradeFrom(m_projectVersion))
                {
                    Program.appForm.ShowMessageBox("This file version appears to be from later version of the software. Please update to the latest version of StoryBox.", "Incorrect File Version", MessageBoxButtons.OK);
                    mOpen = false;
                    SetPropertyValue("open", mOpen.ToString());
                    return false;
                }
            }

            // The trash list is built before any word count below, because
            // GetWordCountForNonActiveDocuments skips the ids in it.
            UpdateTrashList((int)SBProject.Folders.Trash);

            // Example: the stored date is yesterday and the included documents now hold 12000
            // words. The daily baseline becomes 12000, so today's DailyWordCount starts at 0. On
            // the same day the stored baseline is kept, and words written earlier today still
            // count.
            if (m_dailyWordCountStartDate.Date != DateTime.Now.Date)
            {
                // new day, need to reset
                m_dailyWordCountStart = GetWordCountForNonActiveDocuments(0);
                m_dailyWordCountStartDate = DateTime.Now.Date;
                StartDateUpdated = true;
            }

            // All session counters start from the same total, so SessionWordCount and
            // TimedWordCount read 0 until TotalWordCount changes.
            m_sessionWordCountStart = GetWordCountForNonActiveDocuments(0);
            m_totalWordCount = m_sessionWordCountStart;
            mTimedWordCountValue = mTimedWordCountStart = m_totalWordCount;


            // outline_builder is not part of Create's schema. It is added here on the first Load
            // that finds it missing, and a creation error is ignored.
            if (!Program.TableExists("outline_builder", mConnection))
            {
                // create the outline_builder table
                try
                {
                    SQLiteCommand sc = mConnection.CreateCommand();
                    sc.CommandText = "CREATE TABLE outline_builder " +
                        "(id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                        "sort_order INTEGER DEFAULT -1," +
                        "value TEXT DEFAULT ''," +
                        "used INTEGER DEFAULT 0)";
                    sc.ExecuteNonQuery();
                }
                catch (Exception) { }
            }

            Stories.LoadFromDB(this);

            LoadGlobalTags();

            LoadStatusList();

            m_taskList.LoadTasks();
            m_outlineBuilder.LoadEntries();

            return true;
        }

        public bool StartDateUpdated
        {
            get;
            private set;
        }

        /// <summary>
        /// Copies the current project file to name.N.bak, using the first free N counting up from
        /// 1. With name.1.bak and name.2.bak present, the copy goes to name.3.bak. Returns false on
        /// any IO error.
        /// </summary>
        public bool MakeBackup()
        {
            string fname = Program.CurrentProjectFileName;
            try
            {
                int num = 1;
                while (File.Exists(fname + "." + num + ".bak"))
                    num++;
                File.Copy(fname, fname + "." + num + ".bak");
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// One row of the versions table; ID is the suffix of that version's documents and stories
        /// snapshot tables.
        /// </summary>
        public class DocumentVersion
        {
            private int m_id;
            private DateTime m_date;
            private bool m_retain;
            private string m_name;
            private string m_comment;

            public int ID
            {
                get { return m_id; }
            }

            public DateTime Date
            {
                get { return m_date; }
            }

            public bool Retain
            {
                get { return m_retain; }
                set { m_retain = value; }
            }

            public string Name
            {
                get { return m_name; }
            }

            public string Comment
            {
                get { return m_comment; }
            }

            /// <summary>
            /// Expects a reader positioned on a versions row. All five columns are read, and a NULL
            /// name or comment throws in GetString.
            /// </summary>
            public void InitFromReader(SQLiteDataReader dr)
            {
                m_id = dr.GetInt32(dr.GetOrdinal("versionid"));
                m_date = dr.GetDateTime(dr.GetOrdinal("date"));
                m_retain = dr.GetBoolean(dr.GetOrdinal("retain"));
                m_name = dr.GetString(dr.GetOrdinal("name"));
                m_comment = dr.GetString(dr.GetOrdinal("comments"));
            }
        }

        /// <summary>
        /// Export settings stored per root document. An ID of 0 or less marks a profile not saved
        /// yet, which SaveExportProfile inserts.
        /// </summary>
        public class ExportProfile
        {
            public ExportProfile()
            {
            }

            public ExportProfile(int profileId, int rootId, string name, string isbn, string optionFlags, string fileList)
            {
                ID = profileId;
                RootID = rootId;
                ProfileName = name;
                ISBN = isbn;
                FileList = fileList;
                OptionFlags = optionFlags;
            }

            public int ID { get; set; }
            public int RootID { get; set; }
            public string ProfileName { get; set; }
            public string ISBN { get; set; }
            public string FileList { get; set; }
            public string OptionFlags { get; set; }
        }

        /// <summary>
        /// Returns all snapshots, newest date first. Query errors propagate, so a missing versions
        /// table throws; the upgrade steps that call this method all come after the step that
        /// creates the table.
        /// </summary>
        public DocumentVersion[] GetVersions()
        {
            SQLiteCommand sc = mConnection.CreateCommand();
            // Get the basic document data
            sc.CommandText = "select * from versions order by date desc";
            List<DocumentVersion> versions = new List<DocumentVersion>();
            SQLiteDataReader reader = null;
            try
            {
                reader = sc.ExecuteReader();
                DocumentVersion dv;
                while (reader.Read())
                {
                    dv = new DocumentVersion();
                    dv.InitFromReader(reader);
                    versions.Add(dv);
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            int num = versions.Count;
            DocumentVersion[] vers = new DocumentVersion[num];
            for (int i = 0; i < vers.Length; i++)
                vers[i] = versions[i];
            return vers;
        }

        /// <summary>
        /// Inserts a versions row stamped with DateTime.Now and returns its id.
        /// </summary>
        private int CreateVersionRecord(string name, string comments, bool retain)
        {
            int id = 0;
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = "insert into versions (date, name, comments, retain) values (@date, @name, @comments, @retain)";
            sc.Parameters.Add(new SQLiteParameter("@date"));
            sc.Parameters.Add(new SQLiteParameter("@name"));
            sc.Parameters.Add(new SQLiteParameter("@comments"));
            sc.Parameters.Add(new SQLiteParameter("@retain"));
            DateTime currentTime = DateTime.Now;
            sc.Parameters["@date"].Value = currentTime;
            sc.Parameters["@name"].Value = name;
            sc.Parameters["@comments"].Value = comments;
            sc.Parameters["@retain"].Value = retain;
            sc.ExecuteNonQuery();
            // The @date parameter stays bound when CommandText changes, so the id is read back by
            // that exact date. If several rows share the date, the last one read wins; if none is
            // found, 0 is returned.
            sc.CommandText = "select versionid from versions where date=@date";
            SQLiteDataReader reader = null;
            try
            {
                reader = sc.ExecuteReader();
                while (reader.Read())
                {
                    id = reader.GetInt32(0);
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return id;
        }

        /// <summary>
        /// VACUUM rebuilds the file to reclaim the space left by dropped tables and deleted blobs;
        /// errors are ignored.
        /// </summary>
        public void VacuumDB()
        {
            try
            {
                SQLiteCommand sc = mConnection.CreateCommand();
                sc.CommandText = "VACUUM";
                sc.ExecuteNonQuery();
            }
            catch { }
        }

        /// <summary>
        /// Removes a snapshot: first its versions row, then its documents and stories tables, and
        /// finally any binaries it referenced that nothing else still uses. The binids are
        /// collected before the drop, since the table they come from is gone afterwards. The
        /// binaries are tried after the drop, so this snapshot no longer counts as a user.
        /// </summary>
        public void DeleteVersion(int id)
        {
            DeleteVersionRecord(id);
            List<int> doomedBins = new List<int>();

            SQLiteCommand sc = mConnection.CreateCommand();
            SQLiteDataReader reader = null;
            try
            {
                sc.CommandText = "select binid from documents" + id + " where binid > 0";
                reader = sc.ExecuteReader();
                while (reader.Read())
                {
                    doomedBins.Add(reader.GetInt32(0));
                }
            }
            catch (Exception e)
            {
                Program.WriteException(e);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

            SQLiteCommand sc2 = mConnection.CreateCommand();
            try
            {
                sc2.CommandText = "DROP TABLE documents" + id;
                sc2.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.WriteException(e);
            }
            
            try
            {
                sc2.CommandText = "DROP TABLE stories" + id;
                sc2.ExecuteNonQuery();
            }
            catch { }
            

            foreach (int i in doomedBins)
            {
                // docId 0 excludes no live document from the in-use check, because AUTOINCREMENT
                // document ids start at 1.
                TryDeleteBinary(i, 0);
            }

            VacuumDB();
        }

        private void DeleteVersionRecord(int id)
        {
            SQLiteCommand sc = mConnection.CreateCommand();
            try
            {
                sc.CommandText = "delete from versions where versionid = @id";
                sc.Parameters.Add(new SQLiteParameter("@id", id));
                sc.ExecuteNonQuery();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Saves every open document first, so the copy holds unsaved edits. It then creates the
        /// versions row and empty documents{id} and stories{id} tables and fills them with insert
        /// select *, which copies columns by position. If a table cannot be made, the versions row
        /// is removed and false is returned; the copy statements themselves throw on error.
        /// </summary>
        public bool SaveVersion(string name, string comments, bool retain)
        {
            SaveAllDocuments();
            int id = CreateVersionRecord(name, comments, retain);

            if (!CreateDocumentTable(id.ToString()))
            {
                DeleteVersionRecord(id);
                return false;                
            }

            if (!CreateStoryTable(id.ToString()))
            {
                DeleteVersionRecord(id);
                return false;
            }
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = "insert into documents" + id.ToString() + " select * from documents";
            sc.ExecuteNonQuery();
            sc.CommandText = "insert into stories" + id.ToString() + " select * from stories";
            sc.ExecuteNonQuery();
            return true;
        }

        /// <summary>
        /// Replaces the live documents and stories tables with a snapshot's contents. Open
        /// documents are saved and dropped from the cache first, since their instances would no
        /// longer match the rows. Binaries used by the current documents are noted before the swap
        /// and checked afterwards.
        /// </summary>
        public bool RestoreVersion(int versionId)
        {
            this.CloseAllDocuments();
            VerifyConnectionState();
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = "select distinct binid from documents where binid > 0";
            List<int> doomedBins = new List<int>();
            SQLiteDataReader reader = null;
            try
            {
                reader = sc.ExecuteReader();
                while (reader.Read())
                {
                    doomedBins.Add(reader.GetInt32(0));
                }
            }
            catch (Exception e)
            {
                Program.WriteException(e);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            // The index drops, table drops, recreation and copies run inside one transaction,
            // committed only after both tables are refilled.
            SQLiteTransaction t = mConnection.BeginTransaction();
            SQLiteCommand sc2 = mConnection.CreateCommand();
            sc2.CommandText = "drop index if exists doc_idx_precedence";
            sc2.ExecuteNonQuery();
            sc2.CommandText = "drop index if exists doc_idx_parent";
            sc2.ExecuteNonQuery();
            sc2.CommandText = "drop table documents";
            sc2.ExecuteNonQuery();
            // Recreating through CreateDocumentTable, rather than copying the snapshot's schema,
            // gives the live table the same column order and indexes as a new file.
            CreateDocumentTable("");
            CreateDocumentTableIndexes();
            SQLiteCommand sc3 = mConnection.CreateCommand();
            sc3.CommandText = "insert into documents select * from documents" + versionId.ToString();
            sc3.ExecuteNonQuery();
            sc2.CommandText = "drop table stories";
            sc2.ExecuteNonQuery();
            CreateStoryTable("");
            sc3.CommandText = "insert into stories select * from stories" + versionId.ToString();
            sc3.ExecuteNonQuery();
            t.Commit();

            // docId -1 excludes no document, so a binary still used by a restored row or by any
            // snapshot is kept.
            foreach (int i in doomedBins)
            {
                TryDeleteBinary(i, -1);
            }

            return true;
        }

        /// <summary>
        /// Inserts a property row. A duplicate name fails on the UNIQUE constraint and is ignored,
        /// so calling this for an existing property keeps the stored value.
        /// </summary>
        public void CreateProjectProperty(string name, string value)
        {
            VerifyConnectionState();
            if (createProjectPropertyCmd == null)
            {
                createProjectPropertyCmd = mConnection.CreateCommand();
                string sql = "insert into project_properties (name, value) values ($name, $value)";
                createProjectPropertyCmd.CommandText = sql;
                createProjectPropertyCmd.Parameters.Add(new SQLiteParameter("$name"));
                createProjectPropertyCmd.Parameters.Add(new SQLiteParameter("$value"));
            }
            createProjectPropertyCmd.Parameters["$name"].Value = name;
            createProjectPropertyCmd.Parameters["$value"].Value = value;
            try
            {
                createProjectPropertyCmd.ExecuteNonQuery();
            }
            catch
            {
               // ignore failures; we are just trying to make sure all the project properties exist.
            }
        }


        /// <summary>
        /// Builds the shared child query once. Because the command is shared, a caller must close
        /// its reader before anything else reuses the command; DeleteChildDocuments reads all ids
        /// first and deletes afterwards for this reason.
        /// </summary>
        private void CreateFindChildrenCommand()
        {
            VerifyConnectionState();
            if (findChildrenCommand == null)
            {
                string findChildSQL = "select * from documents where parent = @parentid order by precedence";
                findChildrenCommand = mConnection.CreateCommand();
                findChildrenCommand.CommandText = findChildSQL;
                findChildrenCommand.Parameters.Add(new SQLiteParameter("@parentid"));
            }
        }

        /// <summary>
        /// Appends the subtree below rootId in depth-first order: each parent comes before its
        /// children, and siblings follow precedence. rootId itself is not added. With
        /// includeUnmarked false, only rows with msinclude = 1 are followed, so an unmarked
        /// document hides its whole subtree. Each document is opened through the cache.
        /// </summary>
        public void BuildDocummentArrayFromRoot(int rootId, List<SBDocument> documentArray, bool includeUnmarked)
        {
            VerifyConnectionState();
            SQLiteCommand sc = null;
            string sql = "select id from documents where msinclude = 1 and parent = @parent order by precedence";
            if (includeUnmarked)
                sql = "select id from documents where parent = @parent order by precedence";
            sc = mConnection.CreateCommand();
            sc.CommandText = sql;
            sc.Parameters.Add(new SQLiteParameter("@parent"));
            sc.Parameters["@parent"].Value = rootId;
            List<SBDocument> subArray = new List<SBDocument>();
            SQLiteDataReader reader = null;
            try
            {
                reader = sc.ExecuteReader();
                while (reader.Read())
                {
                    int id = reader.GetInt32(0);
                    SBDocument doc = OpenDocument(id);
                    if (doc != null)
                        subArray.Add(doc);
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            // Recursion starts only after the reader is closed, so each level holds at most one
            // open reader.
            for (int i = 0; i < subArray.Count; i++)
            {
                documentArray.Add(subArray[i]);
                BuildDocummentArrayFromRoot(subArray[i].ID, documentArray, includeUnmarked);
            }
        }

        /// <summary>
        /// Returns child ids ordered by precedence, or null when there is no connection; an empty
        /// list means the document has no children.
        /// </summary>
        public List<int> GetChildrenOf(int parentId)
        {
            if (mConnection == null)
                return null;
            VerifyConnectionState();
            CreateFindChildrenCommand();
            findChildrenCommand.Parameters["@parentid"].Value = parentId;
            List<int> list = new List<int>();
            SQLiteDataReader reader = null;
            try
            {
                reader = findChildrenCommand.ExecuteReader();
                while (reader.Read())
                {
                    list.Add(reader.GetInt32(reader.GetOrdinal("id")));
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return list;
        }

        /// <summary>
        /// Creates a document row through SBDocument.CreateDocument and sets it up. A negative
        /// precedence appends after the existing children, so with three children it becomes 3. The
        /// body comes from the type's default template, or from the empty text of a blank
        /// RichTextBox. The new document joins the cache, then DocumentCreated and DocumentOpened
        /// are raised. Null means the row could not be created.
        /// </summary>
        public SBDocument NewDocument(int parentId, int precedence, string title, SBDocument.DocumentTypes docType, int storyId)
        {
            if (precedence < 0)
            {
                List<int> childrenIds = GetChildrenOf(parentId);
                if (childrenIds != null && childrenIds.Count > 0)
                    precedence = childrenIds.Count;
                else
                    precedence = 0;
            }
            SBDocument doc = new SBDocument(this);

            if (doc.CreateDocument(parentId, precedence, title, docType, storyId))
            {
                string content = Program.GetDefaultTemplate((SBDocument.DocumentTypes)doc.DocumentType);
                if (content.Length > 0)
                {
                    doc.Body = content;
                }
                else
                {                    
                    RichTextBox tb = new RichTextBox();
                    doc.Body = tb.Text;
                }

                // New chapters start with the page break set.
                if (doc.DocumentType == (int)SBDocument.DocumentTypes.Chapter)
                    doc.PageBreak = true;

                // A Story document also gets a stories row under its own id, and the row is added
                // to Stories.
                if (doc.RealDocType == SBDocument.DocumentTypes.Story)
                {
                    Story s = new Story(this, doc.ID);
                    s.Title = doc.Title;
                    s.Commit();
                    Stories.Add(s);
                }

                m_openDocuments.Add(doc.ID, doc);

                if (DocumentCreated != null)
                    DocumentCreated(this, doc);
                if (DocumentOpened != null)
                    DocumentOpened(this, doc);

                return doc;
            }
            return null;
        }

        /// <summary>
        /// Answers from the cache when the document is open; otherwise it reads the type column. If
        /// no row matches or the query fails, Document is returned.
        /// </summary>
        public SBDocument.DocumentTypes GetDocumentType(int id)
        {
            if (m_openDocuments.ContainsKey(id))
                return (SBDocument.DocumentTypes)m_openDocuments[id].DocumentType;
            VerifyConnectionState();
            SBDocument.DocumentTypes result = SBDocument.DocumentTypes.Document;
            if (m_getDocTypeCmd == null)
            {
                m_getDocTypeCmd = mConnection.CreateCommand();
                m_getDocTypeCmd.CommandText = "select type from documents where id = @id";
                m_getDocTypeCmd.Parameters.Add(new SQLiteParameter("@id"));
            }
            m_getDocTypeCmd.Parameters["@id"].Value = id;
            SQLiteDataReader reader = null;
            try
            {
                reader = m_getDocTypeCmd.ExecuteReader();
                while (reader.Read())
                {
                    result = (SBDocument.DocumentTypes)reader.GetInt32(reader.GetOrdinal("type"));
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Returns the ids of all documents of a type, ordered by story id, with those belonging to
        /// firstSToryID moved to the front in their original order. Example: rows with story ids 1,
        /// 1, 2, 3 and firstSToryID 2 give the story-2 id first, then both story-1 ids, then the
        /// story-3 id. With firstSToryID 0 the order is unchanged.
        /// </summary>
        public List<int> GetDocumentIDsOfType(SBDocument.DocumentTypes docType, int firstSToryID = 0)
        {
            string sql = "select id, storyid from documents where type = @type order by storyid";
            SQLiteCommand cmdFindDocIDs = mConnection.CreateCommand();
            cmdFindDocIDs.CommandText = sql;
            cmdFindDocIDs.Parameters.Add(new SQLiteParameter("@type", (int)docType));
            List<int> ids = new List<int>();
            SQLiteDataReader reader = null;
            try
            {
                int skipCount = 0;
                reader = cmdFindDocIDs.ExecuteReader();
                while (reader.Read())
                {
                    if (firstSToryID > 0 && reader.GetInt32(1) == firstSToryID)
                    {
                        // skipCount counts the front slots the chosen story already fills, so each
                        // new match goes right after the previous one.
                        ids.Insert(skipCount, reader.GetInt32(0));
                        skipCount++;
                    }
                    else
                    {
                        ids.Add(reader.GetInt32(0));
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return ids;
        }

        /// <summary>
        /// Convert.ToInt32 throws on text that is not a number.
        /// </summary>
        public SBDocument GetDocument(string id)
        {
            return GetDocument(Convert.ToInt32(id));
        }

        /// <summary>
        /// Consults only the cache; a document that is not open gives null, unlike OpenDocument.
        /// </summary>
        public SBDocument GetDocument(int id)
        {
            if (m_openDocuments.ContainsKey(id))
                return m_openDocuments[id];
            return null;
        }


        public SBDocument OpenDocument(string id)
        {
            return OpenDocument(Convert.ToInt32(id));
        }

        /// <summary>
        /// Returns the cached instance if there is one. Otherwise it loads the row, caches it,
        /// subscribes to its title changes and raises DocumentOpened. Null means the row could not
        /// be loaded.
        /// </summary>
        public SBDocument OpenDocument(int id)
        {
            if (m_openDocuments.ContainsKey(id))
                return m_openDocuments[id];
            SBDocument doc = new SBDocument(this);
            if (doc.OpenDocument(id))
            {
                m_openDocuments.Add(id, doc);
                doc.TitleChanged += new SBDocument.TitleChangedHandler(document_TitleChanged);
                if (DocumentOpened != null)
                    DocumentOpened(this, doc);
            }
            else
            {
                doc = null;
            }
            return doc;
        }

        /// <summary>
        /// Keeps the Story record's title in step with the title of its root document.
        /// </summary>
        private void document_TitleChanged(SBDocument sender)
        {
            if(sender.RealDocType == SBDocument.DocumentTypes.Story)
            {
                Story s = Stories[sender.ID];
                if (s != null)
                    s.Title = sender.Title;
            }
        }

        /// <summary>
        /// Saves the document before removing it, so closing never drops edits. Removing the
        /// handler matches the one added in OpenDocument by target and method.
        /// </summary>
        public void CloseDocument(int id)
        {
            if (m_openDocuments.ContainsKey(id))
            {
                SBDocument doc = m_openDocuments[id];
                doc.SaveDocument();
                doc.TitleChanged -= new SBDocument.TitleChangedHandler(document_TitleChanged);
                m_openDocuments.Remove(id);
                if (DocumentClosed != null)
                    DocumentClosed(this, id);
            }
        }

        /// <summary>
        /// Saves every cached document; nothing is removed from the cache.
        /// </summary>
        public void SaveAllDocuments()
        {
            for (int i = 0; i < m_openDocuments.Count; i++)
            {
                SBDocument doc = m_openDocuments.Values[i];
                doc.SaveDocument();
            }
        }

        /// <summary>
        /// Saves, unhooks and forgets every cached document at once, without raising
        /// DocumentClosed.
        /// </summary>
        public void CloseAllDocuments()
        {
            SaveAllDocuments();
            foreach (SBDocument doc in m_openDocuments.Values)
                doc.TitleChanged -= new SBDocument.TitleChangedHandler(document_TitleChanged);
            m_openDocuments.Clear();
        }

        /// <summary>
        /// Records the running total under the daily start date. When the total equals the day's
        /// baseline, this call writes nothing. The first insert for a day succeeds; later ones fail
        /// on the UNIQUE day column and fall back to updating that day's total.
        /// </summary>
        private void SaveWordCount()
        {
            // if nothing is there, then there is nothing to save
            if (m_totalWordCount == m_dailyWordCountStart)
                return;

            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = "insert into daily_word_count (day, wordcount) values (@day, @count)";
            // The day key is the current culture's short date string, the same form
            // FixDailyWordCountDates writes and GetStatisticsPage parses.
            sc.Parameters.Add(new SQLiteParameter("@day", m_dailyWordCountStartDate.ToShortDateString()));
            sc.Parameters.Add(new SQLiteParameter("@count", m_totalWordCount));
            bool insertFailed = false; 
            try
            {
                sc.ExecuteNonQuery();
            }
            catch
            {
                insertFailed = true;
            }
            // Reached only after the insert throws; the update overwrites that day's stored total
            // with the current one.
            if (insertFailed)
            {
                // if the insert failed, then the day already exists. So update
                // existing record.
                try
                {
                    SQLiteCommand sc2 = mConnection.CreateCommand();
                    sc2.CommandText = "update daily_word_count set wordcount=@count where day=@day";
                    sc2.Parameters.Add(new SQLiteParameter("@day", m_dailyWordCountStartDate.ToShortDateString()));
                    sc2.Parameters.Add(new SQLiteParameter("@count", m_totalWordCount));
                    sc2.ExecuteNonQuery();
                }
                catch
                {
                }
            }
        }

        // close the project
        public void Close(bool saveDocuments)
        {
            // When mOpen is false, Load never claimed the file, so only the reset handler and the
            // connection are released. Otherwise tasks and outline are saved, today's count is
            // recorded, documents are saved if asked, and time spent is updated. Commit then
            // writes the properties, so timespent includes this session. The open flag is cleared
            // last, before the connection closes.
            if (!mOpen)
            {
                Program.DatabaseReset -= new Program.DatabaseResetHandler(ResetCommands);
                if (Connection != null)
                {
                    Connection.Close();
                    Connection = null;
                }
                return;
            }

            m_taskList.SaveTasks();
            m_taskList.Unload();

            m_outlineBuilder.Save();
            m_outlineBuilder.Close();


            SaveWordCount();
            // With saveDocuments false, open documents stay cached and their unsaved edits are not
            // written.
            if (saveDocuments)
                CloseAllDocuments();
            UpdateTimeSpent();
            Commit();

            Program.DatabaseReset -= new Program.DatabaseResetHandler(ResetCommands);

            foreach (Story s in Stories)
                s.Close();

            if (mOpen)
                SetPropertyValue("open", false.ToString());

            storybox.Story.ResetCommands();
            if (Connection != null)
            {
                Connection.Close();
                Connection = null;
            }
        }

        /// <summary>
        /// Used when Load fails: it detaches from DatabaseReset and closes the connection without
        /// saving anything or clearing the open flag.
        /// </summary>
        public void CloseAbortedLoad()
        {
            Program.DatabaseReset -= new Program.DatabaseResetHandler(ResetCommands);
            if (Connection != null)
            {
                Connection.Close();
                Connection = null;
            }
        }


        // close the project saving all the documents
        public void Close()
        {
            Close(true);
        }
        
        /// <summary>
        /// Pausing records the start time, and resuming adds the elapsed pause to m_timePaused; a
        /// five-minute pause adds five minutes. Setting the same value twice does nothing, so
        /// repeated pause or resume calls have no effect.
        /// </summary>
        public bool IsTimerPaused
        {
            get { return m_timerPaused; }
            set
            {
                if (m_timerPaused && !value)
                {
                    m_timePaused = m_timePaused.Add(DateTime.Now - m_pauseStart);
                }
                else if (!m_timerPaused && value == true)
                {
                    m_pauseStart = DateTime.Now;
                }
                else if (m_timerPaused && value == true)
                {
                    // paused while paused, ignore
                }
                else if (!m_timerPaused && value == false)
                {
                    // resume while unpaused, ignore
                }
                m_timerPaused = value;
            }
        }
        public TimeSpan TimeSpent
        {
            get { return m_timeSpent; }
        }
        public TimeSpan TimePaused
        {
            get { return m_timePaused; }
        }
        /// <summary>
        /// A pause still in progress is not included until it ends, so this value keeps growing
        /// while paused. Example: opened 60 minutes ago with 10 minutes of finished pauses gives 50
        /// minutes.
        /// </summary>
        public TimeSpan TimeSpentSession
        {
            get { return DateTime.Now - m_openTime - m_timePaused; }
        }
        /// <summary>
        /// Stored time plus this session's share, treating finished pauses the same way
        /// TimeSpentSession does.
        /// </summary>
        public TimeSpan TimeSpentTotal
        {
            get { return m_timeSpent.Add(DateTime.Now - m_openTime) - m_timePaused; }
        }
        /// <summary>
        /// Adds the session to m_timeSpent, then restarts the session clock and the pause total, so
        /// a later UpdateTimeSpent does not add the same span again.
        /// </summary>
        public void ResetSessionTime()
        {
            UpdateTimeSpent();
            m_timePaused = TimeSpan.Zero;
            m_openTime = DateTime.Now;
        }
        /// <summary>
        /// Resuming briefly moves a pause in progress into m_timePaused, so the subtraction covers
        /// it; if the timer was paused, the pause then restarts from now. Example: 90 minutes since
        /// open with 15 paused adds 75 minutes. m_openTime is not moved here, which is why
        /// ResetSessionTime resets it after calling this.
        /// </summary>
        private void UpdateTimeSpent()
        {
            bool wasPaused = IsTimerPaused;
            IsTimerPaused = false;
            m_timeSpent = m_timeSpent.Add(DateTime.Now - m_openTime);
            m_timeSpent = m_timeSpent.Subtract(m_timePaused);
            IsTimerPaused = wasPaused;
        }

        /// <summary>
        /// Sums wordcount over documents marked msinclude = 1, leaving out activeId and every id in
        /// m_trashList; NULL counts are skipped. Passing 0 leaves out no document. The trash filter
        /// reads m_trashList, so UpdateTrashList must have run for the result to match the current
        /// trash.
        /// </summary>
        public int GetWordCountForNonActiveDocuments(int activeId)
        {
            if (mConnection == null)
                return 0;
            VerifyConnectionState();
            string sql;
            if (wcnaCmd == null)
            {
                sql = "select wordcount, id from documents where msinclude = 1 and id != @activeid";
                wcnaCmd = mConnection.CreateCommand();
                wcnaCmd.CommandText = sql;
                wcnaCmd.Parameters.Add(new SQLiteParameter("@activeid"));                
            }
            wcnaCmd.Parameters["@activeid"].Value = activeId;
            List<int> trashList = GetChildrenOf((int)SBProject.Folders.Trash);
            
            int wordCount = 0;
            int id = 0;
            SQLiteDataReader reader = null;
            try
            {
                reader = wcnaCmd.ExecuteReader();
                while (reader.Read())
                {
                    if (!reader.IsDBNull(0))
                    {
                        id = reader.GetInt32(1);
                        if (!m_trashList.Contains(id))
                        {
                            wordCount += reader.GetInt32(0);
                        }
                    }
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return wordCount;
        }

        /// <summary>
        /// Like GetDocumentIDsOfType but without ordering or story grouping; the enum value is put
        /// into the SQL as a number. An error leaves a partial or empty list.
        /// </summary>
        public List<int> FindDocumentsOfType(SBDocument.DocumentTypes docType)
        {
            List<int> list = new List<int>();
            VerifyConnectionState();
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = "select id from documents where type = " + (int)docType;
            SQLiteDataReader reader = null;
            try
            {
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    list.Add(reader.GetInt32(reader.GetOrdinal("id")));
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return list;
        }

        /// <summary>
        /// Deletes each direct child through DeleteDocument, which recurses into that child's own
        /// children, so the whole subtree goes. The ids are read and the reader closed first,
        /// because DeleteDocument reuses findChildrenCommand.
        /// </summary>
        public void DeleteChildDocuments(int id)
        {
            if (mConnection == null)
                return;
            VerifyConnectionState();
            CreateFindChildrenCommand();
            findChildrenCommand.Parameters["@parentid"].Value = id;
            SQLiteDataReader reader = findChildrenCommand.ExecuteReader();
            List<int> childIds = new List<int>();
            while (reader.Read())
            {
                childIds.Add(reader.GetInt32(reader.GetOrdinal("id")));
            }
            reader.Close();
            foreach (int childId in childIds)
            {
                DeleteDocument(childId);
            }
        }

        /// <summary>
        /// Returns true if any live document other than docId, or any row in any snapshot table,
        /// still points at binId. Snapshot rows are checked without excluding docId, so a binary
        /// that a saved version shares with the document is kept.
        /// </summary>
        public bool BinaryInUseElsewhere(int binId, int docId)
        {
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = "select id from documents where id != @docId and binid = @binid";
            sc.Parameters.Add(new SQLiteParameter("@docId",docId));
            sc.Parameters.Add(new SQLiteParameter("@binid", binId));
            SQLiteDataReader reader = null;
            try
            {
                reader = sc.ExecuteReader();
                if (reader.Read())
                {
                    return true;
                }
            }
            catch
            {
            }
            finally
            {
                reader.Close();
            }


            // A query error on a snapshot table is swallowed and the loop moves on to the next
            // snapshot.
            SBProject.DocumentVersion[] versions = GetVersions();
            foreach (SBProject.DocumentVersion v in versions)
            {
                sc = mConnection.CreateCommand();
                sc.CommandText = "select id from documents" + v.ID.ToString() + " where binid = @binid";
                sc.Parameters.Add(new SQLiteParameter("@binid", binId));
                reader = null;
                try
                {
                    reader = sc.ExecuteReader();
                    if (reader.Read())
                    {
                        return true;
                    }
                }
                catch 
                {
                }
                finally
                {
                    reader.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Deletes the binaries row only when nothing else uses it. Returns false when the binary
        /// is still in use, and true otherwise, even if the delete itself failed.
        /// </summary>
        public bool TryDeleteBinary(int binId, int docId)
        {
            if (BinaryInUseElsewhere(binId, docId))
            {
                return false;
            }

            SQLiteCommand cmdDelBin = mConnection.CreateCommand();
            cmdDelBin.CommandText = "delete from binaries where id = @binid";
            cmdDelBin.Parameters.Add(new SQLiteParameter("@binid", binId));
            try
            {
                cmdDelBin.ExecuteNonQuery();
            }
            catch
            {
            }
            return true;
        }
        /// <summary>
        /// Returns the document's binid, or 0 when it has none or the row is missing.
        /// </summary>
        private int GetBinaryIDForDocument(int docId)
        {
            int binId = 0;
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = "select binid from documents where id = @id";
            sc.Parameters.Add(new SQLiteParameter("@id", docId));
            SQLiteDataReader reader = null;
            try
            {
                reader = sc.ExecuteReader();
                while (reader.Read())
                {
                    binId = reader.GetInt32(0);
                }
            }
            catch
            {
            }
            finally
            {
                reader.Close();
            }
                
            return binId;
        }

        /// <summary>
        /// Copies one document's content and settings onto a new document appended after
        /// newParent's existing children. The picture id is reused rather than copied, so both
        /// documents point at the same binaries row, which is why a binary is reference-checked
        /// before deletion.
        /// </summary>
        private SBDocument MakeDocumentFromDocument(SBDocument doc, int newParent)
        {
            int id = doc.ID;
            SBDocument newDoc = NewDocument(newParent, -1, doc.Title, doc.RealDocType, doc.StoryID);
            newDoc.Body = doc.Body;
            newDoc.Include = doc.Include;
            newDoc.LastView = doc.LastView;
            newDoc.Notes = doc.Notes;
            newDoc.OutlineExpansionList = doc.OutlineExpansionList;
            newDoc.PageBreak = doc.PageBreak;
            newDoc.SetPicture(doc.PictureID);
            newDoc.PreserveFormat = doc.PreserveFormat;
            newDoc.ScrollPos = doc.ScrollPos;
            newDoc.SelLen = doc.SelLen;
            newDoc.SelStart = doc.SelStart;
            newDoc.Status = doc.Status;
            newDoc.Synopsis = doc.Synopsis;
            newDoc.Tags = doc.Tags;
            newDoc.WordCount = doc.WordCount;
            return newDoc;
        }

        /// <summary>
        /// Copies the document and then each of its children under the copy, recursively. Children
        /// are read in precedence order and each copy is appended, so sibling order is kept.
        /// </summary>
        private int DuplicateChild(int id, int newParent)
        {
            SBDocument doc = OpenDocument(id);
            SBDocument newDoc = MakeDocumentFromDocument(doc, newParent);
            List<int> children = GetChildrenOf(doc.ID);
            foreach (int childId in children)
            {
                DuplicateChild(childId, newDoc.ID);
            }
            return newDoc.ID;
        }

        /// <summary>
        /// Copies a document with its whole subtree, places the copy after the original's siblings
        /// and returns the copy's id.
        /// </summary>
        public int DuplicateDocument(int id)
        {
            SBDocument doc = OpenDocument(id);
            SBDocument newDoc = MakeDocumentFromDocument(doc, doc.Parent);
            List<int> children = GetChildrenOf(doc.ID);
            foreach (int childId in children)
            {
                DuplicateChild(childId, newDoc.ID);
            }
            return newDoc.ID;
        }

        /// <summary>
        /// Removes a document and its subtree. The fixed folders with ids 2 to 6 are refused with a
        /// message; other ids, including 1, are not stopped here. The binary is looked up while the
        /// row still exists, the document is saved and removed from the cache, children are deleted
        /// depth first, then the stories row of a Story document and finally the documents row.
        /// </summary>
        public void DeleteDocument(int id)
        {
            if (mConnection == null)
                return;
            VerifyConnectionState();
            if (id < (int)SBProject.Folders.MAX_FOLDERS && id > (int)SBProject.Folders.Story)
            {
                OpenDocument(id);
                // The OpenDocument call just before this line puts the folder in the cache, so
                // GetDocument can return it here for its title.
                Program.appForm.ShowMessageBox("The folder '" + GetDocument(id).Title + "' cannot be permanently deleted", "Empty Trash", MessageBoxButtons.OK);
                return;
            }
            // Read before the documents row is deleted; TryDeleteBinary skips this document when
            // it checks for other users.
            int binId = GetBinaryIDForDocument(id);
            if (binId > 0)
                TryDeleteBinary(binId, id);
            CloseDocument(id);
            DeleteChildDocuments(id);

            Story story = Stories[id];
            if (story != null)
            {
                if (delStoryCmd == null)
                {
                    string sql = "delete from stories where id=@id";
                    delStoryCmd = mConnection.CreateCommand();
                    delStoryCmd.CommandText = sql;
                    delStoryCmd.Parameters.Add(new SQLiteParameter("@id"));
                }
                delStoryCmd.Parameters["@id"].Value = id;
                delStoryCmd.ExecuteNonQuery();
                Stories.Remove(story);
            }

            if (delCmd == null)
            {
                string sql = "delete from documents where id = @id";
                delCmd = mConnection.CreateCommand();
                delCmd.CommandText = sql;
                delCmd.Parameters.Add(new SQLiteParameter("@id"));
            }
            delCmd.Parameters["@id"].Value = id;
            delCmd.ExecuteNonQuery();
        }

        public bool MultiDoc
        {
            get { return m_mutiDoc; }
            set { m_mutiDoc = value; }
        }

        public string Author
        {
            get { return m_author; }
            set { m_author = value; }
        }

        public string Title
        {
            get { return m_title; }
            set { m_title = value; }
        }

        public string Publisher
        {
            get { return m_publisher; }
            set { m_publisher = value; }
        }


        // Get/Set the word count goal
        private int m_wordCountGoal;
        /// <summary>
        /// When CalculateGoals is on, the goal is the sum of every story's goal and writes are
        /// ignored; stories with 50000 and 30000 give 80000. When it is off, the stored manual
        /// value is used and can be set.
        /// </summary>
        public int WordCountGoal
        {
            get
            {
                if(CalculateGoals)
                {
                    int totalGoal = 0;
                    foreach(Story s in Stories)
                    {
                        totalGoal += s.WordCountGoal;
                    }
                    return totalGoal;
                }
                return m_wordCountGoal;
            }
            set
            {
                if (!CalculateGoals)
                    m_wordCountGoal = value;
            }
        }

        // Get/Set daily goal
        private int m_dailyWordCountGoal;
        /// <summary>
        /// Same rule as WordCountGoal, but summing each story's daily goal.
        /// </summary>
        public int DailyWordCountGoal
        {
            get
            {
                if(CalculateGoals)
                {
                    int totalGoal = 0;
                    foreach (Story s in Stories)
                    {
                        totalGoal += s.DailyWordCountGoal;
                    }
                    return totalGoal;
                }
                return m_dailyWordCountGoal;
            }
            set
            {
                if (!CalculateGoals)
                    m_dailyWordCountGoal = value;
            }
        }

        // SessionWordCount
        private int m_sessionWordCountStart;
        /// <summary>
        /// Words added since Load: TotalWordCount minus the session baseline. The setter replaces
        /// the baseline, not the result.
        /// </summary>
        public int SessionWordCount
        {
            get { return m_totalWordCount - m_sessionWordCountStart; }
            set { m_sessionWordCountStart = value; }
        }

        // TimedWordCount

        private bool mTimedWordcountActive = false;
        private bool mTimedWordcountPaused = false;
        private int mTimedWordCountStart = 0;
        private int mTimedWordCountValue = 0;
        private int mTimeWCPauseTotal = 0;
        private int mTimeWCPauseStart = 0;
        /// <summary>
        /// Words written since StartTimedWordCount, minus words added while paused. Example: start
        /// at 1000, pause at 1200, resume at 1300, and a total of 1400 gives 1400 - 100 - 1000 =
        /// 300. The value only follows TotalWordCount when this getter is read while active, so
        /// after EndTimedWordCount it stays at the last total read. The setter moves both start and
        /// value, making the result 0.
        /// </summary>
        public int TimedWordCount
        {
            get
            {
                if (mTimedWordcountActive)
                {
                    mTimedWordCountValue = m_totalWordCount;
                }
                int currentPauseWC = 0;
                if (mTimedWordcountPaused)
                {
                    currentPauseWC = m_totalWordCount - mTimeWCPauseStart;
                }
                return mTimedWordCountValue - (mTimeWCPauseTotal + currentPauseWC) - mTimedWordCountStart;
            }
            set { mTimedWordCountValue = mTimedWordCountStart = value; }
        }
        public void StartTimedWordCount()
        {
           TimedWordCount = m_totalWordCount;
           mTimedWordcountActive = true;
           mTimedWordcountPaused = false;
           mTimeWCPauseTotal = 0;
        }
        /// <summary>
        /// Remembers the total at the moment of pausing; the getter subtracts growth since then
        /// until the count resumes.
        /// </summary>
        public void PauseTimedWordCount()
        {
            mTimedWordcountPaused = true;
            mTimeWCPauseStart = m_totalWordCount;
        }
        /// <summary>
        /// Adds everything written since the pause to the pause total, so those words never count
        /// as timed words.
        /// </summary>
        public void ResumeTimedWordCount()
        {
            mTimedWordcountPaused = false;
            mTimeWCPauseTotal += m_totalWordCount - mTimeWCPauseStart;
        }
        public void EndTimedWordCount()
        {
            mTimedWordcountActive = false;
            mTimedWordcountPaused = false;
        }

        /// <summary>
        /// Words added today: the total minus the baseline set in Load, or the one carried over
        /// from earlier today.
        /// </summary>
        public int DailyWordCount
        {
            get { return m_totalWordCount - m_dailyWordCountStart; }
        }

        public bool CalculateGoals
        {
            get { return mCalculateGoals; }
            set { mCalculateGoals = value; }
        }
        private int m_dailyWordCountStart;
        public int DailyWordCountStart
        {
            get { return m_dailyWordCountStart; }
            set { m_dailyWordCountStart = value; }
        }

        /// <summary>
        /// Defaults to today; Load replaces it with the stored dailywordcountdate.
        /// </summary>
        private DateTime m_dailyWordCountStartDate = DateTime.Now.Date;
        public DateTime DailyWordCountStartDate
        {
            get { return m_dailyWordCountStartDate; }
        }

        /// <summary>
        /// Running total of included words and the base of every derived count here. Only Load sets
        /// it inside this class; callers keep it current through the setter.
        /// </summary>
        private int m_totalWordCount;

        public int TotalWordCount
        {
            get { return m_totalWordCount; }
            set { m_totalWordCount = value; }
        }

        /// <summary>
        /// Backed by m_projectVersion, so the Version assignments in UpgradeFrom are what Commit
        /// writes to projectversion.
        /// </summary>
        public string Version
        {
            get { return m_projectVersion; }
            set { m_projectVersion = value; }
        }

        private bool m_rememberLastView = true;
        public bool RememberLastView
        {
            get { return m_rememberLastView; }
            set { m_rememberLastView = value; }
        }

        private TaskList m_taskList;
        public TaskList Tasks
        {
            get { return m_taskList; }
        }

        private OutlineBuilder m_outlineBuilder;
        public OutlineBuilder Outline
        {
            get { return m_outlineBuilder; }
        }

        // functions for manipulating document types
        private SQLiteCommand addDocTypeCmd;
        /// <summary>
        /// Inserts a type name with its ARGB color. A duplicate name fails on the UNIQUE constraint
        /// and is ignored, so upgrade steps can add the same types again without effect.
        /// </summary>
        public void AddDocumentType(string docTypeName, int color)
        {
            VerifyConnectionState();
            if (addDocTypeCmd == null)
            {
                addDocTypeCmd = mConnection.CreateCommand();
                addDocTypeCmd.CommandText = "insert into document_types (name, color) values ($name, @color)";
                addDocTypeCmd.Parameters.Add(new SQLiteParameter("$name"));
                addDocTypeCmd.Parameters.Add(new SQLiteParameter("@color"));
            }
            addDocTypeCmd.Parameters["$name"].Value = docTypeName;
            addDocTypeCmd.Parameters["@color"].Value = color;
            try
            {
                addDocTypeCmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shared by AddNotSetStatusType and AddStatusType, even though their SQL differs.
        /// </summary>
        private SQLiteCommand addStatusTypeCmd;
        /// <summary>
        /// Inserts the row with the explicit id 0, then drops the command so the next AddStatusType
        /// builds its own two-parameter insert; without that reset, AddStatusType would reuse this
        /// three-parameter command. Errors are not caught.
        /// </summary>
        private void AddNotSetStatusType(string docTypeName, int color)
        {
            VerifyConnectionState();
            if (addStatusTypeCmd == null)
            {
                addStatusTypeCmd = mConnection.CreateCommand();
                addStatusTypeCmd.CommandText = "insert into status_types (id, name, color) values (@id, $name, @color)";
                addStatusTypeCmd.Parameters.Add(new SQLiteParameter("@id"));
                addStatusTypeCmd.Parameters.Add(new SQLiteParameter("$name"));
                addStatusTypeCmd.Parameters.Add(new SQLiteParameter("@color"));
            }
            addStatusTypeCmd.Parameters["@id"].Value = 0;
            addStatusTypeCmd.Parameters["$name"].Value = docTypeName;
            addStatusTypeCmd.Parameters["@color"].Value = color;
            addStatusTypeCmd.ExecuteNonQuery();
            addStatusTypeCmd = null;
        }

        /// <summary>
        /// Lets the id autoincrement and does not catch errors, so a duplicate status name throws.
        /// </summary>
        public void AddStatusType(string docTypeName, int color)
        {
            VerifyConnectionState();
            if (addStatusTypeCmd == null)
            {
                addStatusTypeCmd = mConnection.CreateCommand();
                addStatusTypeCmd.CommandText = "insert into status_types (name, color) values ($name, @color)";
                addStatusTypeCmd.Parameters.Add(new SQLiteParameter("$name"));
                addStatusTypeCmd.Parameters.Add(new SQLiteParameter("@color"));
            }
            addStatusTypeCmd.Parameters["$name"].Value = docTypeName;
            addStatusTypeCmd.Parameters["@color"].Value = color;
            addStatusTypeCmd.ExecuteNonQuery();
        }

        private SQLiteCommand cmdOpenDoc;
        /// <summary>
        /// Empties open_documents; callers then store the current set through AddOpenDocument.
        /// </summary>
        public void ClearOpenDocuments()
        {
            VerifyConnectionState();
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = "delete from open_documents";
            sc.ExecuteNonQuery();
        }
        /// <summary>
        /// Stores one id with its active flag, reusing one prepared insert across calls.
        /// </summary>
        public void AddOpenDocument(int id, bool active)
        {
            VerifyConnectionState();
            if (cmdOpenDoc == null)
            {
                cmdOpenDoc = mConnection.CreateCommand();
                cmdOpenDoc.CommandText = "insert into open_documents (id, active) values (@id, @active)";
                cmdOpenDoc.Parameters.Add(new SQLiteParameter("@id"));
                cmdOpenDoc.Parameters.Add(new SQLiteParameter("@active"));
            }
            cmdOpenDoc.Parameters["@id"].Value = id;
            cmdOpenDoc.Parameters["@active"].Value = active;
            cmdOpenDoc.ExecuteNonQuery();
        }
        /// <summary>
        /// Reads the stored open-document list into the shared savedOpenDocuments list. A read
        /// error keeps the rows read before it.
        /// </summary>
        public List<SavedDocument> GetSavedOpenDocuments()
        {
            VerifyConnectionState();
            savedOpenDocuments.Clear();

            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = "select id, active from open_documents";
            SQLiteDataReader reader = null;
            try
            {
                reader = sc.ExecuteReader();
                while (reader.Read())
                {
                    SavedDocument d = new SavedDocument();
                    d.id = reader.GetInt32(0);
                    d.active = reader.GetBoolean(1);
                    savedOpenDocuments.Add(d);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                reader.Close();
            }
            return savedOpenDocuments;
        }
        public DefaultDocPropLoader DefaultDocumentProperties
        {
            get
            {
                return Program.DefaultDocumentProps;
            }
        }

        /// <summary>
        /// Total of the document's own count and the counts of all its descendants, with each
        /// document opened through the cache.
        /// </summary>
        public int CountWordsInTree(int id)
        {
            return CountWordsOfChild(id);
        }

        private int CountWordsOfChild(int id)
        {
            SBDocument doc = OpenDocument(id);
            List<int> children = GetChildrenOf(id);
            int wordCount = 0;
            foreach (int childId in children)
            {
                wordCount += CountWordsOfChild(childId);
            }
            wordCount += doc.WordCount;
            return wordCount;
        }

        /// <summary>
        /// Builds a summary for a document id given as text: title, word count, status and dates,
        /// one per line. When the subtree holds more words than the document, the total follows in
        /// parentheses, so 500 own words and 2300 in the tree show 500(2300). Non-numeric input, or
        /// a document that cannot be opened, gives an empty string.
        /// </summary>
        public string GetDocumentStatsString(string sid)
        {
            int id = 0;
            if (int.TryParse(sid, out id))
            {
                SBDocument doc = OpenDocument(id);
                if (doc != null)
                {
                    int wordCount = doc.WordCount;
                    string wordCountStr = wordCount.ToString();
                    int ttWordcount = CountWordsInTree(id);
                    if (ttWordcount > doc.WordCount)
                        wordCountStr += "(" + ttWordcount + ")";
                    // StatusList is indexed by position here, while TextForStatusID searches by
                    // id. The two agree when the list holds ids 0, 1, 2 and so on in order, as
                    // Create numbers them.
                    string result =
                        doc.Title +
                        "\r\n" +
                        "Word Count: " + wordCountStr +
                        "\r\n" +
                        "Status: " + StatusList[doc.Status].text +
                        "\r\n" +
                        "Created: " + doc.DateAdded.ToShortDateString() +
                        "\r\n" +
                        "Last Modified: " + doc.DateModified.ToShortDateString();

                    return result;
                }
            }
            return "";
        }

        /// <summary>
        /// Collects every distinct tag across all documents, where each document's tags are one
        /// string separated by '|', and sorts the result. Empty pieces from leading, trailing or
        /// doubled separators are skipped.
        /// </summary>
        private void LoadGlobalTags()
        {
            string tagCmdString = "select tags from documents where tags is not null and tags<>''";
            SQLiteCommand tagCmd = mConnection.CreateCommand();
            tagCmd.CommandText = tagCmdString;
            mGlobalTags = new List<string>();
            SQLiteDataReader tagReader = null;
            try
            {
                tagReader = tagCmd.ExecuteReader();
                while (tagReader.Read())
                {
                    string tags = tagReader.GetString(0);
                    string[] tarry = tags.Split('|');                    
                    foreach (string t in tarry)
                    {
                        if (t.Length == 0)
                            continue;
                        if (!mGlobalTags.Contains(t))
                            mGlobalTags.Add(t);
                    }
                }
            }
            catch
            { 
            }
            finally
            {
                tagReader.Close();
            }
            mGlobalTags.Sort();
        }

        /// <summary>
        /// Adds a tag only if it is new and then re-sorts, keeping the list sorted and free of
        /// duplicates.
        /// </summary>
        public void AddGlobalTag(string tag)
        {
            if (mGlobalTags == null)
                mGlobalTags = new List<string>();
            try
            {
                if (!mGlobalTags.Contains(tag))
                {
                    mGlobalTags.Add(tag);
                    mGlobalTags.Sort();
                }
            }
            catch { }
        }

        private List<string> mGlobalTags;
        public List<string> GlobalTags
        {
            get
            {
                if (mGlobalTags == null)
                    mGlobalTags = new List<string>();
                return mGlobalTags;
            }
        }

        public List<Status> StatusList
        {
            get { return m_statusList; }
        }
        /// <summary>
        /// Linear search by id; an unknown id gives an empty string.
        /// </summary>
        public string TextForStatusID(int i)
        {
            foreach (Status s in m_statusList)
            {
                if (s.id == i)
                {
                    return s.text;
                }
            }
            return "";
        }

        /// <summary>
        /// Returns the id of the first status whose text matches exactly, or 0, the Not Set id,
        /// when none matches.
        /// </summary>
        public int IDForStatusText(string text)
        {
            foreach (Status s in m_statusList)
            {
                if (s.text == text)
                {
                    return s.id;
                }
            }
            return 0;
        }

        /// <summary>
        /// Ids of the fixed root folders that Create makes first. MAX_FOLDERS is one past the last
        /// folder and bounds the loops and checks over them.
        /// </summary>
        public enum Folders
        {
            Story = 1,
            Characters = 2,    
            Locations = 3,
            Items = 4,
            Notes = 5,
            Trash = 6,
            MAX_FOLDERS = 7
        }

        /// <summary>
        /// Rebuilds the status list from status_types in the order the query returns; errors are
        /// not caught.
        /// </summary>
        public void LoadStatusList()
        {
            VerifyConnectionState();
            m_statusList.Clear();
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = "select * from status_types";
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                Status stat = new Status();
                stat.text = reader.GetString(reader.GetOrdinal("name"));
                stat.color = Color.FromArgb(reader.GetInt32(reader.GetOrdinal("color")));
                stat.id = reader.GetInt32(reader.GetOrdinal("id"));
                m_statusList.Add(stat);
            }
            reader.Close();
        }

       
        private string DayRowToHTML(DateTime day, int wordCount)
        {
            return
                "<tr>" +
                "<td>" + day.ToShortDateString() + "</td>" +
                "<td>" + wordCount + "</td>" +
                "</tr>";
        }

        /// <summary>
        /// Wraps a value in a table cell that carries the shared tdstyle.
        /// </summary>
        private string makeTD(string value)
        {
            return beginTD() + value + endTD();
        }
        private string beginTD()
        {
            return "<td " + tdstyle + ">";
        }
        private string endTD()
        {
            return "</td>";
        }

        /// <summary>
        /// Records today's count first, then wraps the word-usage table for the included subtree
        /// under rootId in a minimal HTML page.
        /// </summary>
        public string GetWordUsagePage(int rootId)
        {
            SaveWordCount();
            string page = "<html><head><title>Word Usage</title>";
            page += "</head><body><div align=\"center\">";
            page += BuildWordUsageTable(rootId);
            page += "</div></body></html>";

            return page;
        }

        /// <summary>
        /// Builds an HTML page of daily progress after recording today's total. Each row stores a
        /// running project total, so a day's words are its total minus the previous row's: totals
        /// of 1000 and then 1500 give 1000 and 500, and the first day counts everything written
        /// before it. Total is the last row's total, and Average is that total divided by the
        /// number of days, here 1500 / 2 = 750. Rows whose date cannot be parsed are skipped.
        /// </summary>
        public string GetStatisticsPage()
        {
            SaveWordCount();
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = "select * from daily_word_count";
            SQLiteDataReader reader = sc.ExecuteReader();
            int lastDayCount = 0;
            string result = "<html><head><title>Statistics</title>";
            result +=
                "</head><body><div align=\"center\">" +
                "<table style=\" border: solid 1px #A0A5A7; border-collapse: collapse; margin: 1px; width: auto;\">" +
                "<tr>" +
                "<td " + tdstyle + " colspan=2>Daily Word Count Info</td>" +
                "</tr>";
            DateTime minDate = DateTime.MinValue;
            DateTime maxDate = DateTime.MinValue;
            List<DayData> days = new List<DayData>();
            while (reader.Read())
            {
                string day = reader.GetString(reader.GetOrdinal("day"));
                DateTime dt = ConvertDateFromString(day);
                int count = reader.GetInt32(reader.GetOrdinal("wordcount"));

                if (dt > DateTime.MinValue)
                {
                    DayData dd = null;
                    foreach (DayData dayx in days)
                    {
                        if (dayx.day == dt)
                        {
                            dd = dayx;
                            break;
                        }
                    }
                    // A second row for a day already seen adds only its change to that day's
                    // words.
                    if (dd != null)
                    {
                        dd.dayWordCount += (count - dd.totalWordCount);
                        dd.totalWordCount = count;
                        lastDayCount = count;
                    }
                    else
                    {
                        DayData nextDay = new DayData();
                        nextDay.day = dt;
                        if (minDate == DateTime.MinValue)
                            minDate = dt;
                        if (maxDate < DateTime.MaxValue)
                            maxDate = dt;
                        nextDay.totalWordCount = count;
                        nextDay.dayWordCount = count - lastDayCount;
                        days.Add(nextDay);
                        lastDayCount = count;
                    }
                }
            }
            reader.Close();
            result += "<tr>" + makeTD("Total:") + makeTD(lastDayCount.ToString()) + "</tr>";
            TimeSpan total = maxDate.Subtract(minDate);
            int dailyAverage = 0;
            if (days.Count > 0)
                dailyAverage = lastDayCount / days.Count;
            result += "<tr>" + makeTD("Average:") + makeTD(dailyAverage.ToString()) + "</tr>";
            result += "</table>";
            result += "<br><br>";
            result += BuildCalendarTable(days);
            result += "</div></body></html>";
            return result;
        }

        /// <summary>
        /// Per-day figures: totalWordCount is the project total stored for the day, and
        /// dayWordCount is the words gained since the previous row.
        /// </summary>
        class DayData
        {
            public DateTime day;
            public int totalWordCount;
            public int dayWordCount;
        }

        /// <summary>
        /// Counts every word in the included documents under rootId, once as written and once
        /// lowercased, and renders both rankings side by side, most used first. Each RTF body is
        /// loaded into one reused RichTextBoxEx to get plain text for GetWords. Percent is usages
        /// over all words in format P03, so 12 of 4000 words shows 0.300 percent. Words ending in
        /// ly are highlighted.
        /// </summary>
        private string BuildWordUsageTable(int rootId)
        {
            List<SBDocument> docs = new List<SBDocument>();
            BuildDocummentArrayFromRoot(rootId, docs, false);

            Dictionary<string, int> wordDict = new Dictionary<string, int>();
            Dictionary<string, int> noCaseWordDict = new Dictionary<string, int>();
            int wordTotal = 0;
            RichTextBoxEx rtf = new RichTextBoxEx();
            foreach (SBDocument doc in docs)
            {
                rtf.Clear();
                rtf.SetRTF(doc.Body);
                List<string> docWords = doc.GetWords(rtf.Text);
                wordTotal += docWords.Count;
                foreach (string w in docWords)
                {
                    if (wordDict.ContainsKey(w))
                    {
                        wordDict[w] = wordDict[w] + 1;
                    }
                    else
                    {
                        wordDict.Add(w, 1);
                    }

                    if (noCaseWordDict.ContainsKey(w.ToLower()))
                    {
                        noCaseWordDict[w.ToLower()] = noCaseWordDict[w.ToLower()] + 1;
                    }
                    else
                    {
                        noCaseWordDict.Add(w.ToLower(), 1);
                    }
                }
                
            }
            // Both lists are sorted by descending count; the order among words with equal counts
            // is not fixed.
            List<KeyValuePair<string,int>> list = new List<KeyValuePair<string,int>>(wordDict);
            list.Sort(delegate(KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair)
            {
                return -firstPair.Value.CompareTo(nextPair.Value);
            });
            List<KeyValuePair<string,int>> list2 = new List<KeyValuePair<string,int>>(noCaseWordDict);
            list2.Sort(delegate(KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair)
            {
                return -firstPair.Value.CompareTo(nextPair.Value);
            });

            StringBuilder b = new StringBuilder();
            b.Append("<table style=\"border-collapse: collapse; margin: 1px; width: auto;\"><tr>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">Word</td>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">Usages</td>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">%</td>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">  </td>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">Word (No Case)</td>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">Usages</td>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">%</td>");
            b.Append("</tr>");

            // Rows follow the case-sensitive list, which is never shorter than the lowercased one
            // because lowercasing can only merge words. Once the lowercased list runs out, its
            // cells are left blank.
            int count = list.Count;
            for(int i = 0 ; i < count ; i++)
            {
                string colorStr = "";
                b.Append("<tr>");
                KeyValuePair<string, int> p = list[i];
                if (p.Key.EndsWith("ly", StringComparison.CurrentCultureIgnoreCase))
                {
                    colorStr = "bgcolor=\"#80ff80\" ";
                }
                else
                {
                    colorStr = "";
                }
                b.Append("<td " + colorStr + tdstyle + ">" + p.Key + "</td>");
                b.Append("<td " + colorStr + tdstyle + ">" + p.Value + "</td>");
                b.Append("<td " + colorStr + tdstyle + ">" + ((float)p.Value / wordTotal).ToString("P03") + "</td>");

                b.Append("<td " + tdstyle + ">  </td>");

                if (i < list2.Count)
                {
                    KeyValuePair<string, int> p2 = list2[i];
                    if (p2.Key.EndsWith("ly", StringComparison.CurrentCultureIgnoreCase))
                    {
                        colorStr = "bgcolor=\"#80ff80\" ";
                    }
                    else
                    {
                        colorStr = "";
                    }
                    b.Append("<td " + colorStr + tdstyle + ">" + p2.Key + "</td>");
                    b.Append("<td " + colorStr + tdstyle + ">" + p2.Value + "</td>");
                    b.Append("<td " + colorStr + tdstyle + ">" + ((float)p2.Value / wordTotal).ToString("P03") + "</td>");
                }
                else
                {
                    b.Append("<td " + tdstyle + "></td>");
                    b.Append("<td " + tdstyle + "></td>");
                    b.Append("<td " + tdstyle + "></td>");
                }
                b.Append("</tr>");
            }
            b.Append("</table>");
            rtf.Dispose();
            return b.ToString();
        }

        /// <summary>
        /// Lays out the daily counts as weeks, one row per week with a weekly total. days must be
        /// in ascending date order, since each cell compares only against the next unplaced day. A
        /// week with no data gets an empty row.
        /// </summary>
        private string BuildCalendarTable(List<DayData> days)
        {
            if (days == null || days.Count == 0)
                return string.Empty;

            // The first row starts on the Sunday on or before the first recorded day, so each
            // column lines up with its weekday header.
            DayData dd = days[0];
            DateTime start = dd.day;
            while (start.DayOfWeek != DayOfWeek.Sunday)
                start = start.AddDays(-1);

            StringBuilder b = new StringBuilder();
            b.Append("<table style=\"border-collapse: collapse; margin: 1px; width: auto;\"><tr>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">Start Day</td>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">" + DayOfWeek.Sunday.ToString() + "</td>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">" + DayOfWeek.Monday.ToString() + "</td>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">" + DayOfWeek.Tuesday.ToString() + "</td>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">" + DayOfWeek.Wednesday.ToString() + "</td>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">" + DayOfWeek.Thursday.ToString() + "</td>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">" + DayOfWeek.Friday.ToString() + "</td>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">" + DayOfWeek.Saturday.ToString() + "</td>");
            b.Append("<td bgcolor=\"#80ff80\" " + tdstyle + ">Weekly Total</td>");
            b.Append("</tr>");

            int i = 0;
            while (i < days.Count)
            {
                StringBuilder week = new StringBuilder();
                int weeklyTotal = 0;
                bool haveDayData = false;
                week.Append("<tr>");
                week.Append("<td bgcolor=\"#fafe64\" " + tdstyle + ">" + start.ToShortDateString() + "</td>");
                for (int j = 0; j < 7; j++)
                {
                    week.Append("<td " + tdstyle + ">");
                    // Dates are compared by their short date string, so the time of day plays no
                    // part.
                    if (i < days.Count && start.ToShortDateString() == days[i].day.ToShortDateString())
                    {
                        week.Append(days[i].dayWordCount.ToString());
                        weeklyTotal += days[i].dayWordCount;
                        haveDayData = true;
                        if (i < days.Count)
                            i++;                        
                    }
                    else
                    {
                        week.Append("&nbsp;");
                    }
                    week.Append("</td>");
                    start = start.AddDays(1);
                }
                week.Append("<td bgcolor=\"#bbbbff\" " + tdstyle + ">" + weeklyTotal + "</td>");
                week.Append("</tr>");
                if(haveDayData)
                    b.Append(week);
                else
                    b.Append("<tr></tr>");
                // Stops once the week start passes the current time, so no empty weeks are drawn
                // into the future.
                if (start > DateTime.Now)
                    break;
            }
            b.Append("</table>");
            return b.ToString();
        }

        /// <summary>
        /// One stored open document; active marks the document flagged active when the list was
        /// saved.
        /// </summary>
        public class SavedDocument
        {
            public int id;
            public bool active;
        }

        private bool mDisplaySessionWordCountText = true;
        public bool DisplaySessionWordCountText
        {
            get { return mDisplaySessionWordCountText; }
            set { mDisplaySessionWordCountText = value; }
        }

        private int m_projectSettingsPage = 0;
        public int ProjectSettingsPage
        {
            get { return m_projectSettingsPage; }
            set { m_projectSettingsPage = value; }
        }
        /// <summary>
        /// Sets a story's cover image id in the live stories table; errors go to
        /// Program.HandleException.
        /// </summary>
        public void SetCoverImage(int storyId, int imgId)
        {
            string sql = "update stories set coverimg=@imgid where id=@storyid";
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = sql;
            sc.Parameters.Add(new SQLiteParameter("@imgid", imgId));
            sc.Parameters.Add(new SQLiteParameter("@storyid", storyId));
            try
            {
                sc.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, sql);
            }
        }
        public void SetSeparatorImage(int storyId, int imgId)
        {
            string sql = "update stories set separatorimg=@imgid where id=@storyid";
            SQLiteCommand sc = mConnection.CreateCommand();
            sc.CommandText = sql;
            sc.Parameters.Add(new SQLiteParameter("@imgid", imgId));
            sc.Parameters.Add(new SQLiteParameter("@storyid", storyId));
            try
            {
                sc.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, sql);
            }
        }
        /// <summary>
        /// Project-level image ids kept as properties. Every get and set goes to the database, and
        /// reading a missing one inserts 0.
        /// </summary>
        public int CoverImageId
        {
            get { return LoadIntValue("coverImageId", 0); }
            set { SetPropertyValue("coverImageId", value.ToString()); }
        }

        public int SceneSeparatorImageId
        {
            get { return LoadIntValue("sceneSeparatorImageId", 0); }
            set { SetPropertyValue("sceneSeparatorImageId", value.ToString()); }
        }

        /// <summary>
        /// Rebuilds the list of everything under the Trash folder. A call for Trash clears the
        /// list, then each level adds its children and recurses, so the list holds every
        /// descendant, not just the direct children. Calls for any other parent only append.
        /// </summary>
        public void UpdateTrashList(int parent = (int)SBProject.Folders.Trash)
        {            
            if(parent == (int)SBProject.Folders.Trash)
                m_trashList.Clear();
            List<int> children = GetChildrenOf(parent);
            m_trashList.AddRange(children);
            foreach (int id in children)
                UpdateTrashList(id);
        }

        private List<int> m_trashList = new List<int>();
        private bool mSmartQuotes = false;
        /// <summary>
        /// Kept in memory and written by Commit as smartquotes; the setter raises
        /// SmartQuotesChanged only on a real change.
        /// </summary>
        public bool SmartQuotes
        {
            get { return mSmartQuotes; }
            set 
            {
                if (mSmartQuotes != value)
                {
                    mSmartQuotes = value;
                    if (SmartQuotesChanged != null)
                        SmartQuotesChanged(mSmartQuotes);
                }
            }
        }

        /// <summary>
        /// Answers from the list last built by UpdateTrashList, without a database query.
        /// </summary>
        public bool IsInTrash(int id)
        {
            return m_trashList.Contains(id);
        }
    }
}
