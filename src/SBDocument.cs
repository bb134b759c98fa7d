/*
 * Wraps one row of the documents table in an SQLite project database, plus the picture stored for
 * it in the binaries table, and keeps an in-memory copy of every column. Rows are created with
 * CreateDocument and loaded with OpenDocument; property setters then change fields and raise one
 * of two flags. Changes to text or word count set m_dirty; changes to layout, ordering or flag
 * values set m_settingsDirty. SaveDocument reads both flags to choose between a full update, a
 * body-less update and a settings-only update, each using a prepared command cached on the owning
 * SBProject. SaveSetting writes one column at once without touching the flags.
 */
namespace storybox
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SQLite;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Windows.Forms;

	public partial class SBDocument
	{
		/// <summary>
		/// Document text fields start as empty strings, so a new object never hands null to a
		/// parameter or to callers before OpenDocument fills them.
		/// </summary>
		private string m_body = "";
		private string m_notes = "";
		private string m_synopsis = "";
		private string m_title = "";
		private string m_tags = "";
		/// <summary>
		/// Both dates hold the object's creation time until OpenDocument replaces them with the
		/// stored columns; no setter changes them.
		/// </summary>
		private DateTime m_added = DateTime.Now;
		private DateTime m_modified = DateTime.Now;
	    /// <summary>
	    /// When true, m_body has not been read yet: the Body getter loads it on first use, and
	    /// SaveDocument switches to an update that leaves the body column alone.
	    /// </summary>
	    private bool m_lazyLoadBody;
		/// <summary>
		/// Stored in the lastview column; -1 is the value a new object has before anything sets or
		/// loads it.
		/// </summary>
		private int m_lastview = -1;
		private SQLiteParameter openId;
	    /// <summary>
	    /// One cached single-column update per DocSetting, indexed by the enum's integer value; the
	    /// 14 slots match the 14 members before count (Parent is 0, Sel is 13).
	    /// </summary>
	    private SQLiteCommand[] saveSettingCmd = new SQLiteCommand[14];
		private List<int> m_outlineExpansionList;
        /// <summary>
        /// Indexed by the numeric document type: slot 0 is for a value of zero, and each later
        /// entry lines up with DocumentTypes, e.g. Scene (3) gives "Scene" and Picture (14) gives
        /// "Image".
        /// </summary>
        private static string[] mDocTypeNames = new string[] { "Unknown", "Document", "Chapter", "Scene", "Character", "Location", "Item", "Story", "Character Folder", "Location Folder", "Item Folder", "Box Of Notes Folder", "Trash", "Act", "Image" };

		/// <summary>
		/// Set by text changes (title, body, synopsis, notes, tags, word count); a save that sees
		/// it writes every column.
		/// </summary>
		private bool m_dirty;
	    /// <summary>
	    /// Set by layout and ordering changes; when only this flag is up, SaveDocument writes just
	    /// the settings columns.
	    /// </summary>
	    private bool m_settingsDirty;
        // DB columns
	    private int m_id;
	    private int m_parent;
	    private int mStoryID;
	    private int m_precedence;
	    private int m_include;
	    private int m_pageBreak;
	    private int m_preserveFormat;
	    private int m_doctype;
	    private int m_status;
	    private int m_wordCount;
	    private int m_binid;
		/// <summary>
		/// Decoded copy of the stored picture, filled by the Picture getter and released by
		/// SetPicture(Image); callers only ever get clones of it.
		/// </summary>
		private Image m_image;
		private int m_selStart;
		private int m_selLen;
		private int m_scrollPos;
		/// <summary>
		/// Bit set made of DocFlags values, written to the flags column as a single integer.
		/// </summary>
		private int m_flags;

	    public event TitleChangedHandler TitleChanged;

	    public event SynopsisChangedHandler SynopsisChanged;

	    public event BodyChangedHandler BodyChanged;

	    public event IncludeChangedHandler IncludeChanged;

	    public event PreserveFormatChangedHandler PreserveFormatChanged;

	    /// <summary>
	    /// Both bits live in m_flags: InTOC is 1 and Locked is 2, so a stored value of 3 means both
	    /// are on and 2 means only Locked.
	    /// </summary>
	    [Flags]
		private enum DocFlags
		{
			InTOC = 1,
			Locked = 2
		}

		/// <summary>
		/// Names the columns SaveSetting can write one at a time; each value is also the slot in
		/// saveSettingCmd, so new members need a matching case and a larger array.
		/// </summary>
		public enum DocSetting
		{
			Parent,
			Precedence,
			Include,
			PageBreak,
			DocType,
			Status,
			PreserveFormatting,
			LastView,
			Title,
			ScrollPos,
			BinID,
			StoryID,
			Flags,
			Sel,
			count
		}

		/// <summary>
		/// Values start at 1 so they match the type column and the positions in mDocTypeNames; Size
		/// comes right after the last real type.
		/// </summary>
		public enum DocumentTypes
		{
			Document = 1,
			Chapter,
			Scene,
			Character,
			Location,
			Item,
			Story,
			CharacterRoot,
			LocationRoot,
			ItemRoot,
			NotesRoot,
			Trash,
			Act,
			Picture,
			Size
		}

		/// <summary>
		/// The owner supplies the connection, cached commands and default properties, so nearly
		/// every other member goes through it.
		/// </summary>
		public SBDocument(SBProject owner)
		{
			this.Owner = owner;
		}

		public static string GetDocumentTypeName(DocumentTypes docType) { return mDocTypeNames[(int) docType]; }
		/// <summary>
		/// Uses the raw stored type, so it works for any value that fits inside the name table.
		/// </summary>
		public string DocumentTypeName { get { return mDocTypeNames[m_doctype]; } }
		public bool Dirty { get { return m_dirty; }}
		public bool SettingsDirty { get { return m_settingsDirty; } }
		public SBProject Owner { get; set; }

		/// <summary>
		/// The three integer fields are set directly and raise no flag, while InTOC goes through
		/// its setter and marks settings dirty only when the bit actually changes.
		/// </summary>
		public void SetDocumentPropertiesToDefault(DocumentTypes docType)
		{
			m_include = Owner.DefaultDocumentProperties.ForDocType(docType).Include;
			m_pageBreak = Owner.DefaultDocumentProperties.ForDocType(docType).PageBreakBefore;
			m_preserveFormat = Owner.DefaultDocumentProperties.ForDocType(docType).PreserveFormat;
		    InTOC = Owner.DefaultDocumentProperties.ForDocType(docType).InTOC == 1;
		}

		/// <summary>
		/// Inserts a row with defaults for the given type and reads its id back; returns true only
		/// when the insert touched exactly one row, and changes nothing when the owner has no
		/// connection.
		/// </summary>
		public bool CreateDocument(int parent, int precedence, string title, DocumentTypes docType, int storyId)
		{
			Owner.VerifyConnectionState();
			int rows = 0;
			if (Owner.Connection != null)
			{
				m_title = title;
				m_parent = parent;
				mStoryID = storyId;
				m_precedence = precedence;
				m_doctype = (int) docType;
				this.SetDocumentPropertiesToDefault(docType);
				m_status = Owner.DefaultDocumentProperties.ForDocType(docType).Status;
				// The insert writes status as 0 and empty text columns; m_status reaches the row
				// only through a later save that finds a dirty flag.
				string sql = "insert into documents (parent, precedence, date_added, date_modified, title, body, synopsis, notes, tags, msinclude, type, page_break, preserve_formatting, status, storyid, flags) values (@parent, @precedence, date('now'), date('now'), $title, '', '', '', '', @msinclude, @doctype, @page_break, @preserve_formatting, 0, @storyid, @flags)";
				// The prepared insert is kept on the owner and shared by every document of the
				// project, so the parameters are added only the first time.
				if (Owner.createCmd == null)
				{
					Owner.createCmd = Owner.Connection.CreateCommand();
					Owner.createCmd.CommandText = sql;
					SQLiteParameter parentparam = new SQLiteParameter("@parent");
					SQLiteParameter precedenceparam = new SQLiteParameter("@precedence");
					SQLiteParameter titleparam = new SQLiteParameter("$title");
					SQLiteParameter includeparam = new SQLiteParameter("@msinclude");
					SQLiteParameter doctypeparam = new SQLiteParameter("@doctype");
					Owner.createCmd.Parameters.Add(parentparam);
					Owner.createCmd.Parameters.Add(precedenceparam);
					Owner.createCmd.Parameters.Add(titleparam);
					Owner.createCmd.Parameters.Add(includeparam);
					Owner.createCmd.Parameters.Add(doctypeparam);
					Owner.createCmd.Parameters.Add(new SQLiteParameter("@preserve_formatting"));
					Owner.createCmd.Parameters.Add(new SQLiteParameter("@page_break"));
					Owner.createCmd.Parameters.Add(new SQLiteParameter("@storyid"));
					Owner.createCmd.Parameters.Add(new SQLiteParameter("@flags"));
				}
				// Parameters are looked up by name, so the order in which they were added above
				// does not matter.
				Owner.createCmd.Parameters["@parent"].Value = m_parent;
				Owner.createCmd.Parameters["@precedence"].Value = m_precedence;
				Owner.createCmd.Parameters["$title"].Value = m_title;
				Owner.createCmd.Parameters["@msinclude"].Value = m_include;
				Owner.createCmd.Parameters["@doctype"].Value = m_doctype;
				Owner.createCmd.Parameters["@preserve_formatting"].Value = m_preserveFormat;
				Owner.createCmd.Parameters["@page_break"].Value = m_pageBreak;
				Owner.createCmd.Parameters["@storyid"].Value = mStoryID;
				Owner.createCmd.Parameters["@flags"].Value = m_flags;
				rows = Owner.createCmd.ExecuteNonQuery();
				if (rows == 1)
				{
					// The new row's id is taken as the highest id in the table after the insert.
					SQLiteCommand cmd = Owner.Connection.CreateCommand();
					cmd.CommandText = "select max(id) from documents";
					SQLiteDataReader reader = cmd.ExecuteReader();
					while (reader.Read())
					{
						m_id = reader.GetInt32(0);
					}
					reader.Close();

					// A story is its own story root: StoryID becomes its own id and it is
					// included; both setters mark settings dirty, so the save below writes them.
					if (this.RealDocType == DocumentTypes.Story)
					{
						this.StoryID = m_id;
						this.Include = true;
					}
					// With only settings dirty, this save runs the settings-only update; with no
					// flag set it writes nothing.
					this.SaveDocument();
				}
			}
		    return rows == 1;
		}

		/// <summary>
		/// Maps a NULL text column to an empty string so the text fields are never null.
		/// </summary>
		private string GetStringParameter(SQLiteDataReader reader, string paramter)
		{
			int ordinal = reader.GetOrdinal(paramter);
			if (!reader.IsDBNull(ordinal))
				return reader.GetString(ordinal);
			return "";
		}

		/// <summary>
		/// Loads every column of the row with the given id into the fields; if no row matches, the
		/// fields keep their earlier values but ID still becomes the requested id.
		/// </summary>
		public bool OpenDocument(int id)
		{
			Owner.VerifyConnectionState();
			// The select command and its parameter are prepared once and shared through the owner.
			if (Owner.openCmd == null)
			{
				const string sql = "select * from documents where id = @id";
				Owner.openCmd = Owner.Connection.CreateCommand();
				Owner.openCmd.CommandText = sql;
				openId = new SQLiteParameter("@id");
				Owner.openCmd.Parameters.Add(openId);
			}
			Owner.openCmd.Parameters["@id"].Value = id;
			// Set before the query, so ID reflects the request even when the read fails.
			m_id = id;
			SQLiteDataReader reader = null;
			try
			{
				reader = Owner.openCmd.ExecuteReader();
				while (reader.Read())
				{
					int parentOrdinal = reader.GetOrdinal("parent");
					m_parent = reader.GetInt32(parentOrdinal);
					m_title = this.GetStringParameter(reader, "title");
					m_body = this.GetStringParameter(reader, "body");
					m_synopsis = this.GetStringParameter(reader, "synopsis");
					m_notes = this.GetStringParameter(reader, "notes");
					m_tags = this.GetStringParameter(reader, "tags");
					m_added = reader.GetDateTime(reader.GetOrdinal("date_added"));
					m_modified = reader.GetDateTime(reader.GetOrdinal("date_modified"));
					m_precedence = reader.GetInt32(reader.GetOrdinal("precedence"));
					// msinclude is read as a boolean and stored back as 1 or 0, the form the
					// Include property compares against.
					m_include = reader.GetBoolean(reader.GetOrdinal("msinclude")) ? 1 : 0;
					m_pageBreak = reader.GetInt32(reader.GetOrdinal("page_break"));
					m_preserveFormat = reader.GetInt32(reader.GetOrdinal("preserve_formatting"));
					m_doctype = reader.GetInt32(reader.GetOrdinal("type"));
					m_status = reader.GetInt32(reader.GetOrdinal("status"));
					m_wordCount = reader.GetInt32(reader.GetOrdinal("wordcount"));
					m_lastview = reader.GetInt32(reader.GetOrdinal("lastview"));
					m_scrollPos = reader.GetInt32(reader.GetOrdinal("scrollpos"));
					mStoryID = reader.GetInt32(reader.GetOrdinal("storyid"));
					m_binid = reader.GetInt32(reader.GetOrdinal("binid"));
					m_flags = reader.GetInt32(reader.GetOrdinal("flags"));
					// The selection column holds "start|length", as written by the save methods;
					// e.g. "12|5" gives a selection start of 12 and a length of 5.
					string range = reader.GetString(reader.GetOrdinal("selection"));
					string[] pieces = range.Split('|');
					// Anything other than exactly two pieces, or pieces that are not numbers,
					// leaves the earlier selection values in place.
					if (2 == pieces.Length)
					{
						try
						{
							m_selStart = Convert.ToInt32(pieces[0]);
							m_selLen = Convert.ToInt32(pieces[1]);
						}
						catch // I don't care, but explicity ignore
						{
						}
					}
				}
				reader.Close();
			}
			catch(Exception)
			{
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
			return true;
		}

		/// <summary>
		/// Writes one column straight to the database without checking or clearing the dirty flags;
		/// errors are handed to Program.HandleException along with the column name and value, and
		/// the result is true either way.
		/// </summary>
		public bool SaveSetting(DocSetting setting)
		{
		    if (!Owner.VerifyConnectionState()) // This will cause us to invalidate our command objects.
		    {
		        // Every cached single-column command is dropped, so each one is rebuilt on first
		        // use against the current connection.
		        for (int i = 0; i < saveSettingCmd.Length; ++i)
		            saveSettingCmd[i] = null;
		    }
		    object parameter = null;
			string column = "";
			// The enum value doubles as the index into saveSettingCmd.
			int key = (int) setting;
			switch(setting)
			{
				case DocSetting.Sel:
					column = "selection";
					parameter = m_selStart + "|" + m_selLen;
					break;
				case DocSetting.Flags:
					column = "flags";
					parameter = m_flags;
					break;
				case DocSetting.Title:
					column = "title";
					parameter = m_title;
					break;
				case DocSetting.Parent:
					column = "parent";
					parameter = m_parent;
					break;
				case DocSetting.Precedence:
					column = "precedence";
					parameter = m_precedence;
					break;
				case DocSetting.Include:
					column = "msinclude";
					parameter = m_include;
					break;
				case DocSetting.PageBreak:
					column = "page_break";
					parameter = m_pageBreak;
					break;
				case DocSetting.DocType:
					column = "type";
					parameter = m_doctype;
					break;
				case DocSetting.Status:
					column = "status";
					parameter = m_status;
					break;
				case DocSetting.PreserveFormatting:
					column = "preserve_formatting";
					parameter = m_preserveFormat;
					break;
				case DocSetting.LastView:
					column = "lastview";
					parameter = m_lastview;
					break;
				case DocSetting.ScrollPos:
					column = "scrollpos";
					parameter = m_scrollPos;
					break;
				case DocSetting.BinID:
					column = "binid";
					parameter = m_binid;
					break;
				case DocSetting.StoryID:
					column = "storyid";
					parameter = mStoryID;
					break;
			}
			// The column name is built into the SQL text, so each setting needs its own cached
			// command; the value and id stay as parameters.
			if (null == saveSettingCmd[key])
			{
				string sql = "update documents set " + column + "=@svalue where id = @id";
				saveSettingCmd[key] = Owner.Connection.CreateCommand();
				saveSettingCmd[key].CommandText = sql;
				saveSettingCmd[key].Parameters.Add(new SQLiteParameter("@svalue"));
				saveSettingCmd[key].Parameters.Add(new SQLiteParameter("@id"));
			}
			saveSettingCmd[key].Parameters["@svalue"].Value = parameter;
			saveSettingCmd[key].Parameters["@id"].Value = m_id;
			try
			{
				saveSettingCmd[key].ExecuteNonQuery();
			}
			catch(Exception e)
			{
				// The message reads the value back from the parameter, e.g. "Saving
				// setting:scrollpos(120)".
				Program.HandleException(e, "Saving setting:" + column + "(" + saveSettingCmd[key].Parameters["@svalue"].Value + ")");
			}
			return true;
		}

		/// <summary>
		/// Writes only the layout and ordering columns; title, text, word count, binid and
		/// date_modified are left as they are, and it does nothing when settings are not dirty.
		/// </summary>
		public bool SaveSettings()
		{
			if (!m_settingsDirty)
				return true;
			Owner.VerifyConnectionState();
			if (Owner.saveDocSettingsCmd == null)
			{
				// The shared command is built once per owner; a change to this column list needs
				// matching parameters below.
				const string sql = "update documents set parent=@parent, precedence=@precedence, msinclude=@msinclude, page_break=@pagebreak, type=@doctype, status=@status, preserve_formatting=@preserveformat, lastview=@lastview, scrollpos=@scrollpos, storyid=@storyid, flags=@flags, selection=@selection where id = @id";
				Owner.saveDocSettingsCmd = Owner.Connection.CreateCommand();
				Owner.saveDocSettingsCmd.CommandText = sql;
				Owner.saveDocSettingsCmd.Parameters.Add(new SQLiteParameter("@parent"));
				Owner.saveDocSettingsCmd.Parameters.Add(new SQLiteParameter("@id"));
				Owner.saveDocSettingsCmd.Parameters.Add(new SQLiteParameter("@precedence"));
				Owner.saveDocSettingsCmd.Parameters.Add(new SQLiteParameter("@msinclude"));
				Owner.saveDocSettingsCmd.Parameters.Add(new SQLiteParameter("@pagebreak"));
				Owner.saveDocSettingsCmd.Parameters.Add(new SQLiteParameter("@doctype"));
				Owner.saveDocSettingsCmd.Parameters.Add(new SQLiteParameter("@status"));
				Owner.saveDocSettingsCmd.Parameters.Add(new SQLiteParameter("@preserveformat"));
				Owner.saveDocSettingsCmd.Parameters.Add(new SQLiteParameter("@lastview"));
				Owner.saveDocSettingsCmd.Parameters.Add(new SQLiteParameter("@scrollpos"));
				Owner.saveDocSettingsCmd.Parameters.Add(new SQLiteParameter("@storyid"));
				Owner.saveDocSettingsCmd.Parameters.Add(new SQLiteParameter("@flags"));
				Owner.saveDocSettingsCmd.Parameters.Add(new SQLiteParameter("@selection"));
			}
			SQLiteCommand cmd = Owner.saveDocSettingsCmd;
			var p = cmd.Parameters;
			p["@parent"].Value = m_parent;
			p["@id"].Value = m_id;
			p["@precedence"].Value = m_precedence;
			p["@msinclude"].Value = m_include;
			p["@pagebreak"].Value = m_pageBreak;
			p["@doctype"].Value = m_doctype;
			p["@status"].Value = m_status;
			p["@preserveformat"].Value = m_preserveFormat;
			p["@lastview"].Value = m_lastview;
			p["@scrollpos"].Value = m_scrollPos;
			p["@storyid"].Value = mStoryID;
			p["@flags"].Value = m_flags;
			// Uses the same "start|length" text that OpenDocument splits back apart.
			p["@selection"].Value = m_selStart + "|" + m_selLen;
			Owner.saveDocSettingsCmd.ExecuteNonQuery();
			// Only the settings flag is cleared; m_dirty is not touched here.
			m_settingsDirty = false;
			return true;
		}
		/// <summary>
		/// Same as the full save but without the body column, so a body that was never loaded is
		/// not overwritten with the empty m_body.
		/// </summary>
		public bool SaveDocumentNoLoadedBody()
		{
			Owner.VerifyConnectionState();
			if (Owner.saveLazyCmd == null)
			{
				const string sql = "update documents set parent=@parent, precedence=@precedence, title=$title, synopsis=$synopsis, notes=$notes, tags=$tags, date_modified=date('now'), msinclude=@msinclude, page_break=@pagebreak, type=@doctype, status=@status, wordcount=@wordcount, preserve_formatting=@preserveformat,lastview=@lastview,scrollpos=@scrollpos,binid=@binid,storyid=@storyid,flags=@flags,selection=@selection where id = @id";
				Owner.saveLazyCmd = Owner.Connection.CreateCommand();
				Owner.saveLazyCmd.CommandText = sql;
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@parent"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("$title"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("$synopsis"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("$notes"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("$tags"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@id"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@precedence"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@msinclude"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@pagebreak"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@doctype"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@status"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@preserveformat"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@wordcount"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@lastview"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@scrollpos"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@binid"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@storyid"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@flags"));
				Owner.saveLazyCmd.Parameters.Add(new SQLiteParameter("@selection"));
			}
			SQLiteCommand cmd = Owner.saveLazyCmd;
			var p = cmd.Parameters;
			// Writes only when a flag is up; both flags are cleared afterwards because every
			// column they cover was written.
			if (m_dirty || m_settingsDirty)
			{
				p["@parent"].Value = m_parent;
				p["$title"].Value = m_title;
				p["$synopsis"].Value = m_synopsis;
				p["$notes"].Value = m_notes;
				p["$tags"].Value = m_tags;
				p["@id"].Value = m_id;
				p["@precedence"].Value = m_precedence;
				p["@msinclude"].Value = m_include;
				p["@pagebreak"].Value = m_pageBreak;
				p["@doctype"].Value = m_doctype;
				p["@status"].Value = m_status;
				p["@preserveformat"].Value = m_preserveFormat;
				p["@wordcount"].Value = m_wordCount;
				p["@lastview"].Value = m_lastview;
				p["@scrollpos"].Value = m_scrollPos;
				p["@binid"].Value = m_binid;
				p["@storyid"].Value = mStoryID;
				p["@flags"].Value = m_flags;
				p["@selection"].Value = m_selStart + "|" + m_selLen;
				Owner.saveLazyCmd.ExecuteNonQuery();
				m_dirty = false;
				m_settingsDirty = false;
			}
			return true;
		}

		/// <summary>
		/// Picks the cheapest update that covers the pending changes: body-less when the body is
		/// still unloaded, settings-only when just settings changed, and otherwise every column
		/// including body and date_modified.
		/// </summary>
		public bool SaveDocument()
		{
			// Checked before the connection test; the body-less path runs its own connection check
			// and returns true.
			if (m_lazyLoadBody)
				return SaveDocumentNoLoadedBody();
		    // Here a false connection check stops the save and returns false, leaving both flags
		    // set.
		    if (!Owner.VerifyConnectionState())
		        return false;
			if (this.m_settingsDirty && !this.m_dirty) // If only the settings are dirty, only save those.
				return this.SaveSettings();
			// Built once per owner and shared by all its documents.
			if (Owner.saveCmd == null)
			{
				const string sql = "update documents set parent=@parent, precedence=@precedence, title=$title, body=$body, synopsis=$synopsis, notes=$notes, tags=$tags, date_modified=date('now'), msinclude=@msinclude, page_break=@pagebreak, type=@doctype, status=@status, wordcount=@wordcount, preserve_formatting=@preserveformat,lastview=@lastview,scrollpos=@scrollpos,binid=@binid,storyid=@storyid,flags=@flags,selection=@selection where id = @id";
				Owner.saveCmd = Owner.Connection.CreateCommand();
				Owner.saveCmd.CommandText = sql;
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@parent"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("$title"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("$body"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("$synopsis"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("$notes"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("$tags"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@id"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@precedence"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@msinclude"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@pagebreak"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@doctype"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@status"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@preserveformat"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@wordcount"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@lastview"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@scrollpos"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@binid"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@storyid"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@flags"));
				Owner.saveCmd.Parameters.Add(new SQLiteParameter("@selection"));
			}
			SQLiteCommand cmd = Owner.saveCmd;
			var p = cmd.Parameters;
			// Neither flag set means nothing to write; the method still returns true.
			if (m_dirty || m_settingsDirty)
			{
				p["@parent"].Value = m_parent;
				p["$title"].Value = m_title;
				p["$body"].Value = m_body;
				p["$synopsis"].Value = m_synopsis;
				p["$notes"].Value = m_notes;
				p["$tags"].Value = m_tags;
				p["@id"].Value = m_id;
				p["@precedence"].Value = m_precedence;
				p["@msinclude"].Value = m_include;
				p["@pagebreak"].Value = m_pageBreak;
				p["@doctype"].Value = m_doctype;
				p["@status"].Value = m_status;
				p["@preserveformat"].Value = m_preserveFormat;
				p["@wordcount"].Value = m_wordCount;
				p["@lastview"].Value = m_lastview;
				p["@scrollpos"].Value = m_scrollPos;
				p["@binid"].Value = m_binid;
				p["@storyid"].Value = mStoryID;
				p["@flags"].Value = m_flags;
				p["@selection"].Value = m_selStart + "|" + m_selLen;
				Owner.saveCmd.ExecuteNonQuery();
				m_dirty = false;
				m_settingsDirty = false;
			}
			return true;
		}

		/// <summary>
		/// Marks text changes; the next SaveDocument then writes all columns instead of just the
		/// settings.
		/// </summary>
		public void MarkDirty()
		{
			m_dirty = true;
		}

		/// <summary>
		/// Marks layout changes; SaveDocument saves only these when m_dirty is not set.
		/// </summary>
		public void MarkSettingsDirty()
		{
			m_settingsDirty = true;
		}

		public void ChangeBodyFont()
		{
			ChangeBodyFont(false);
		}


		/// <summary>
		/// Like the other settings setters, an equal value is ignored so no needless write is
		/// queued.
		/// </summary>
		public int Parent
		{
			get { return m_parent; }
			set
			{
				if (m_parent == value)
					return;
				m_parent = value;
				MarkSettingsDirty();
			}
		}

		/// <summary>
		/// Raises TitleChanged only after the field is set and marked dirty, so handlers see the
		/// new title.
		/// </summary>
		public string Title
		{
			get { return m_title; }
			set
			{
				if (m_title == value)
					return;
				m_title = value;
				MarkDirty();
				// For a story, the matching Story entry in the owner, looked up by this document's
				// id, is updated and committed right away, apart from this document's own save.
				if (this.RealDocType == DocumentTypes.Story)
				{
					Story s = Owner.Stories[ID];
					if (s != null)
					{
						s.Title = m_title;
						s.Commit();
					}
				}
				if (TitleChanged != null)
				{
					TitleChanged(this);
				}
			}
		}

		/// <summary>
		/// Reads only the body column for this id; if the query fails or finds no row, m_body keeps
		/// its value, and the lazy flag is cleared in both cases so no retry happens.
		/// </summary>
		private void LoadBody()
		{
			Owner.VerifyConnectionState();
			if (Owner.loadLazyCmd == null)
			{
				Owner.loadLazyCmd = Owner.Connection.CreateCommand();
				Owner.loadLazyCmd.CommandText = "select body from documents where id = @id";
				Owner.loadLazyCmd.Parameters.Add(new SQLiteParameter("@id"));
			}
			SQLiteCommand todo = Owner.loadLazyCmd;
			todo.Parameters["@id"].Value = m_id;
			SQLiteDataReader reader = null;
			try
			{
				reader = todo.ExecuteReader();
				while (reader.Read())
				{
					m_body = reader.GetString(reader.GetOrdinal("body"));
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
			// Cleared after the finally block, so the next SaveDocument uses the full update that
			// writes the body.
			m_lazyLoadBody = false;
		}
		public string Body
		{
			get
			{
				// The first read after a lazy open pays for one query; later reads use the cached
				// text.
				if (m_lazyLoadBody)
					LoadBody();
				return m_body;
			}
			set
			{
				if (m_body == value)
					return;
				m_body = value;
				MarkDirty();
				if (BodyChanged != null)
				{
					BodyChanged(this);
				}
			}
		}

		public string Synopsis
		{
			get { return m_synopsis; }
			set
			{
				if (m_synopsis == value)
					return;
				m_synopsis = value;
				MarkDirty();
				if (SynopsisChanged != null)
				{
					SynopsisChanged(this);
				}
			}
		}

		public string Notes
		{
			get { return m_notes; }
			set
			{
				if (m_notes == value)
					return;
				m_notes = value;
				MarkDirty();
			}
		}

		public string Tags
		{
			get { return m_tags; }
			set
			{
				if (m_tags == value)
					return;
				m_tags = value;
				MarkDirty();
			}
		}

		public DateTime DateAdded
		{
			get { return m_added; }
		}

		public DateTime DateModified
		{
			get { return m_modified; }
		}

		public int LastView
		{
			get { return m_lastview; }
			set
			{
				if (m_lastview == value)
					return;
				m_lastview = value;
				MarkSettingsDirty();
			}
		}

		public int Precedence
		{
			get { return m_precedence; }
			set
			{
				if (m_precedence == value)
					return;
				m_precedence = value;
				MarkSettingsDirty();
			}
		}

		/// <summary>
		/// Derived from bit 1 of m_flags rather than a field of its own, so it is written with the
		/// flags column.
		/// </summary>
		public bool InTOC
		{
			get {return Bits.IsSet(m_flags, (int) DocFlags.InTOC); }
			set 
			{
                if (InTOC == value)
                    return;
			    // Only the InTOC bit changes; Locked keeps its value in the same integer.
			    if (value)
                    m_flags = Bits.TurnBitOn(m_flags, (int) DocFlags.InTOC);
			    else
                    m_flags = Bits.TurnBitOff(m_flags, (int) DocFlags.InTOC);
			    MarkSettingsDirty();
			} 
		}

		public bool Locked
		{
			get {return Bits.IsSet(m_flags, (int) DocFlags.Locked); }
			set 
			{
			    if (Locked == value)
					return;

			    if (value)
			        m_flags = Bits.TurnBitOn(m_flags, (int) DocFlags.Locked);
			    else
			        m_flags = Bits.TurnBitOff(m_flags, (int) DocFlags.Locked);

				MarkSettingsDirty();
			}
		}

		/// <summary>
		/// Any non-zero stored value reads as true, but the setter compares with exactly 1: with a
		/// stored 2, setting true still writes 1 and marks settings dirty.
		/// </summary>
		public bool Include
		{
			get { return 0 != m_include; }
			set
			{
				// Here an equal value is ignored, so IncludeChanged fires only on a real change.
				if ((1 == m_include) == value)
					return;
				m_include = value ? 1 : 0;
				MarkSettingsDirty();
				if (IncludeChanged != null)
				{
					IncludeChanged(this);
				}
			}
		}

		public bool PageBreak
		{
			get { return 0 != m_pageBreak; }
			set
			{
				if ((1 == m_pageBreak) == value)
					return;
				m_pageBreak = value ? 1 : 0;
				MarkSettingsDirty();
			}
		}
		/// <summary>
		/// A new count sets m_dirty rather than the settings flag, so it forces the full update
		/// that writes the wordcount column.
		/// </summary>
		public int WordCount
		{
			get
			{
				return m_wordCount;
			}
			set
			{
				if (value != m_wordCount)
				{
					m_wordCount = value;
					MarkDirty();
				}
			}
		}

		/// <summary>
		/// Reads m_body directly, not the Body property, so it does not trigger LoadBody; the
		/// temporary rich text box is disposed before returning.
		/// </summary>
		public int CountWordsInBody()
		{
			RichTextBoxEx rtb = new RichTextBoxEx();
			rtb.SetRTF(m_body);
			int count = rtb.CountWords();
			rtb.Dispose();
			return count;
		}

		/// <summary>
		/// Counts words in the given RTF text with a throwaway rich text box, the same way as
		/// CountWordsInBody.
		/// </summary>
		public int CountWordsRTF(string text)
		{
			RichTextBoxEx rtb = new RichTextBoxEx();
			rtb.SetRTF(text);
			int count = rtb.CountWords();
			rtb.Dispose();
			return count;
		}

		/// <summary>
		/// Splits plain text into words of letters and digits; the marks - ' ’ . @ / \ are kept
		/// only when a letter or digit stands on both sides. Example: "it's a-ok." gives "it's" and
		/// "a-ok", and the final '.' is dropped because the next character is the trailing space.
		/// Null or empty text gives an empty list.
		/// </summary>
		public List<string> GetWords(string text)
		{
			List<string> words = new List<string>();
			if (text == null || text.Length == 0)
				return words;
			char[] chars = text.ToCharArray();
			// get the next word from the text, one character at a time
			string currWord = "";
			char last2Char = ' ';
			char lastChar = ' ';
			// The first character is read up front, so the loop judges each character with the
			// ones before and after it.
			char thisChar = chars[0];
			// The loop runs one step past the end, using a space as the following character, so
			// punctuation at the very end is judged like any other; the last word is added after it.
			for (int i = 1; i <= chars.Length; ++i)
			{
				// Shifts the three-character window one place along before judging the middle
				// character, lastChar.
				last2Char = lastChar;
				lastChar = thisChar;
				if (i < chars.Length)
					thisChar = chars[i];
				else
					thisChar = ' ';
				// Any other character ends the current word; with no word in progress it is simply
				// skipped.
				if (char.IsLetterOrDigit(lastChar))
					currWord += lastChar; // Add it to our word (ignoring all format codes)
				else if (lastChar == '-' || lastChar == '\'' || lastChar == '\x2019' || lastChar == '.' || lastChar == '@' || lastChar == '/' || lastChar == '\\')
				{
					// This may be a phone number or account name in which we want to keep the punctuation.
					if (char.IsLetterOrDigit(last2Char) && char.IsLetterOrDigit(thisChar))
						currWord += lastChar;
					// Else, assume this is punctuation at end of phrase and discard.
				}
				else if (currWord.Length > 0) // We finished a word
				{
					words.Add(currWord);
					currWord = "";
				}
			}
			// The word still in progress when the text ends would otherwise be lost.
			if (currWord.Length > 0)
				words.Add(currWord);
			return words;
		}

		
        /// <summary>
        /// Same 0/1 handling as Include: non-zero reads true, and PreserveFormatChanged fires only
        /// on a real change.
        /// </summary>
        public bool PreserveFormat
        {
            get { return 0 != m_preserveFormat; }
            set
            {
                if ((1 == m_preserveFormat) == value)
                    return;
                m_preserveFormat = value ? 1 : 0;
                MarkSettingsDirty();
                if (PreserveFormatChanged != null)
                {
                    PreserveFormatChanged(this);
                }
            }
        }

        /// <summary>
        /// Set by CreateDocument and OpenDocument; there is no setter.
        /// </summary>
        public int ID
		{
			get { return m_id; }
		}

		public int StoryID
		{
			get { return mStoryID; }
			set
			{
				if (value == mStoryID)
					return;
				mStoryID = value;
				MarkSettingsDirty();
			}
		}

		/// <summary>
		/// Raw integer type as stored in the type column; RealDocType gives the same value as a
		/// DocumentTypes.
		/// </summary>
		public int DocumentType
		{
			get { return m_doctype; }
			set
			{
				if (value == m_doctype)
					return;
				m_doctype = value;
				MarkSettingsDirty();
			}
		}

		public DocumentTypes RealDocType
		{
			get { return (DocumentTypes)m_doctype; }
		}

		public int Status
		{
			get { return m_status; }
			set
			{
				if (value == m_status)
					return;
				m_status = value;
				MarkSettingsDirty();
			}
		}

		/// <summary>
		/// SelStart and SelLen are saved together as "start|length" in one column.
		/// </summary>
		public int SelStart
		{
			get { return m_selStart; }
			set
			{
				if (value == m_selStart)
					return;
				m_selStart = value;
				MarkSettingsDirty();
			}
		}
		public int SelLen
		{
			get { return m_selLen; }
			set
			{
				if (value == m_selLen)
					return;
				m_selLen = value;
				MarkSettingsDirty();
			}
		}

		public int ScrollPos
		{
			get { return m_scrollPos; }
			set
			{
				if (value == m_scrollPos)
					return;
				m_scrollPos = value;
				MarkSettingsDirty();
			}
		}
		/// <summary>
		/// Kept only in memory; no save or load shown here touches it.
		/// </summary>
		public List<int> OutlineExpansionList
		{
			get { return m_outlineExpansionList; }
			set { m_outlineExpansionList = value; }
		}

		public int PictureID { get { return m_binid; } }
		
		/// <summary>
		/// Returns the stored picture bytes as a new stream positioned at the start, or null when
		/// there is no binary id, no matching row, a type other than "pic", or a read error.
		/// </summary>
		public MemoryStream PictureToStream()
		{
			MemoryStream image = null;
			// Ids of zero or less mean no picture is attached.
			if (m_binid > 0)
			{
				SQLiteCommand getDocCmd = Owner.Connection.CreateCommand();
				getDocCmd.CommandText = "select * from binaries where id=@binid";
				getDocCmd.Parameters.Add(new SQLiteParameter("@binid", m_binid));
				SQLiteDataReader reader = null;
				try
				{
					reader = getDocCmd.ExecuteReader();
					while (reader.Read())
					{
						if (!reader.IsDBNull(reader.GetOrdinal("type")))
						{
							string type = reader.GetString(reader.GetOrdinal("type"));
							if (type == "pic")
							{
							    image = new MemoryStream();
                                int bytesRead = 0;
                                // The blob is copied in 100000-byte chunks until a short read:
                                // 250000 bytes are read as 100000, 100000 and 50000; exactly
                                // 200000 takes a third read that returns 0.
                                const int bufferSize = 100000;
                                int fileOffset = 0;
                                byte[] blob = new byte[bufferSize];
                                int ordinal = reader.GetOrdinal("data");
                                do
                                {
                                    bytesRead = (int) reader.GetBytes(ordinal, fileOffset, blob, 0, bufferSize);
                                    if (bytesRead > 0)
                                    {
                                        image.Write(blob, 0, bytesRead);
                                        fileOffset += bytesRead;
                                    }
                                } while (bytesRead == bufferSize);
							    // Rewound so callers can read or decode from the first byte.
							    image.Seek(0, SeekOrigin.Begin);
							}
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
			}
			return image;
		}

		/// <summary>
		/// Each read returns a new clone of the cached image, which the caller owns and must
		/// dispose; the cached copy stays in m_image.
		/// </summary>
		public Image Picture
		{
			get
			{
				// A cached image means no database access at all.
				if (m_image != null)
					return (Image) m_image.Clone();
				// Reads and decodes the bytes the same way as PictureToStream, but keeps the
				// decoded bitmap for later reads.
				if (m_binid > 0)
				{
					SQLiteCommand getDocCmd = Owner.Connection.CreateCommand();
					getDocCmd.CommandText = "select * from binaries where id=@binid";
					getDocCmd.Parameters.Add(new SQLiteParameter("@binid", m_binid));
					SQLiteDataReader reader = null;
					try
					{
						reader = getDocCmd.ExecuteReader();
						while (reader.Read())
						{
							if (!reader.IsDBNull(reader.GetOrdinal("type")))
							{
								string type = reader.GetString(reader.GetOrdinal("type"));
								if (type == "pic")
								{
                                    MemoryStream image = new MemoryStream();
                                    int bytesRead = 0;
                                    const int bufferSize = 100000;
                                    int fileOffset = 0;
                                    byte[] blob = new byte[bufferSize];
                                    int ordinal = reader.GetOrdinal("data");
                                    do
                                    {
                                        bytesRead = (int) reader.GetBytes(ordinal, fileOffset, blob, 0, bufferSize);
                                        if (bytesRead > 0)
                                        {
                                               image.Write(blob, 0, bytesRead);
                                               fileOffset += bytesRead;
                                        }
                                    } while (bytesRead == bufferSize);
                                    image.Seek(0, SeekOrigin.Begin);
									byte[] byteArr = image.ToArray();
									using (MemoryStream imageMs = new MemoryStream(byteArr))
									{
										// The decoded image is cached in m_image, so later reads
										// skip the database until SetPicture clears it.
										// Mono draws an image whose stream is closed as nothing: a copy is kept.
										using (Image decoded = Image.FromStream(imageMs))
											m_image = new Bitmap(decoded);
									}
								}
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
					// Null here means the row was missing, not a picture, or failed to decode.
					if (m_image == null)
						return null;
					return (Image)m_image.Clone();
				}
				return null;
			}
		}

	    /// <summary>
	    /// Chooses PNG when the stored picture has an alpha channel and JPEG otherwise, including
	    /// when there is no picture.
	    /// </summary>
	    public ImageFormat GetPictureFormat()
	    {
	        ImageFormat format = ImageFormat.Jpeg;
	        Image picture = this.Picture;
	        if (null != picture)
	        {
	            picture.Dispose();
	            // Reading Picture above filled m_image, so the flags are checked on the cached
	            // copy after the returned clone is disposed.
	            if ((m_image.Flags & (int)ImageFlags.HasAlpha) != 0)
	            {
	                format = ImageFormat.Png;
	            }
	        }
	        return format;
	    }

		/// <summary>
		/// Attaches an existing binary by id and writes binid at once through SaveSetting; passing
		/// 0 detaches the current picture and asks the owner to try to delete the old binary first.
		/// </summary>
		public void SetPicture(int binId)
		{
			if (binId == 0 && m_binid > 0)
				Owner.TryDeleteBinary(m_binid, m_id);
			m_binid = binId;
			SaveSetting(DocSetting.BinID);		
		}
		/// <summary>
		/// Stores a new picture, or removes the current one when given null, and writes binid at
		/// once. The passed image is disposed here, so callers must not use it afterwards.
		/// </summary>
		public void SetPicture(Image image)
		{
		    // Removing: the old binary is offered for deletion, the id goes to 0 and the cached
		    // image is released.
		    if (image == null)
		    {
		        if (m_binid > 0)
		            Owner.TryDeleteBinary(m_binid, m_id);
		        m_binid = 0;
		        if (m_image != null)
		            m_image.Dispose();
		        m_image = null;
		        SaveSetting(DocSetting.BinID);
		        return;
		    }
			ImageFormat format = ImageFormat.Jpeg;
			// Images with an alpha channel are stored as PNG, all others as JPEG.
			if ((image.Flags & (int)ImageFlags.HasAlpha) != 0)
			{
				format= ImageFormat.Png;
			}
			// Encodes to bytes first so both the update and the insert below can use them.
			MemoryStream memStream = new MemoryStream();
			image.Save(memStream, format);
			byte[] bytes = memStream.ToArray();
			SQLiteCommand cmd = Owner.Connection.CreateCommand();
			// A binary also used by another document is never overwritten; this document gets a
			// new row and the other keeps the old one.
			if (m_binid > 0 && !Owner.BinaryInUseElsewhere(m_binid, m_id))
			{
				// We have an existing row that's only used by us, overwrite it.
				try
				{
					cmd.CommandText = "update binaries set data = @data, type = @type where id = @id";
					cmd.Parameters.Add(new SQLiteParameter("@data", bytes));
					cmd.Parameters.Add(new SQLiteParameter("@type", "pic"));
					cmd.Parameters.Add(new SQLiteParameter("@id", m_binid));
					cmd.ExecuteNonQuery();
				}
				catch(Exception ex)
				{
					Program.WriteException(ex);
				}
			}
			else
			{
				// Otherwise, add a new row.
				SQLiteDataReader reader = null;
				try
				{
					cmd.CommandText = "insert into binaries (data, type) values (@data, @type)";
					cmd.Parameters.Add(new SQLiteParameter("@data", bytes));
					cmd.Parameters.Add(new SQLiteParameter("@type", "pic"));
					int rowsAffected = cmd.ExecuteNonQuery();
					if (rowsAffected == 1)
					{
						// As with documents, the new binary's id is taken to be the highest id in
						// the table.
						cmd.CommandText = "select max(id) from binaries";
						reader = cmd.ExecuteReader();
						while (reader.Read())
						{
							m_binid = reader.GetInt32(0);
						}
						reader.Close();
						MarkSettingsDirty();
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
			}
			if (image != null)
				image.Dispose();
			// The cached bitmap shows the old picture, so it is released before the new one is
			// read back.
			if (m_image != null)
			{
				m_image.Dispose();
				m_image = null;
			}
			// Written immediately, so the row points at the new binary even if the document is
			// never saved.
			SaveSetting(DocSetting.BinID);
			// Reading Picture decodes the new bytes into m_image; the clone it returns is not kept.
			Image cached = Picture;
			if (cached != null)
				cached.Dispose();
        }

        /// <summary>
        /// Stories keep one ePub id stored in an owner value named "epub_id_" plus the document id,
        /// with a fresh GUID offered as the default; any other type gets a new GUID on every read,
        /// so two reads never match.
        /// </summary>
        public string EPubID
        {
            get
            {
                if (m_doctype == (int)DocumentTypes.Story)
                    return Owner.LoadValue("epub_id_" + m_id.ToString(), Guid.NewGuid().ToString(), true);
                return Guid.NewGuid().ToString();
            }
            set
            {
                // Only stories can store an id; setting it on any other type throws
                // NotSupportedException.
                if (m_doctype == (int) DocumentTypes.Story)
                    Owner.SetPropertyValue("epub_id_" + m_id, value);
                else throw new NotSupportedException("Documents that are not Stories cannot have ePub IDs");
            }
        }

        #region Nested type: BodyChangedHandler

        /// <summary>
        /// Each change event passes the document that changed; handlers read the new value from its
        /// properties.
        /// </summary>
        public delegate void BodyChangedHandler(SBDocument sender);

        #endregion

        #region Nested type: IncludeChangedHandler

        public delegate void IncludeChangedHandler(SBDocument sender);

        #endregion

        #region Nested type: PreserveFormatChangedHandler

        public delegate void PreserveFormatChangedHandler(SBDocument sender);

        #endregion

        #region Nested type: SynopsisChangedHandler

        public delegate void SynopsisChangedHandler(SBDocument sender);

        #endregion

        #region Nested type: TitleChangedHandler

        public delegate void TitleChangedHandler(SBDocument sender);

        #endregion
    }
}
