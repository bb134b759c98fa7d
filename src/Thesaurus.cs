/*
 * Turns a text thesaurus file into an SQLite database and looks words up in it. Convert reads the
 * whole file, takes its first line as the encoding name, and groups the rest into headwords and
 * their meaning lines. MakeThesDatabase then writes these into a new ".thes" file in the common
 * application data folder and leaves the connection open. Load opens an existing database through
 * the same connection field. Lookup queries by the lower-cased word, and its Hunspell overload
 * falls back to stems and rebuilds synonyms in the form of the original word. Close releases the
 * shared connection.
 */
using System;
using NHunspell;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SQLite;

namespace storybox
{
    /// <summary>
    /// Hunspell Based Thesaurus.
    /// </summary>
    class Thesaurus
    {
        public string DBFileName
        {
            get { return mDBFileName; }
            set
            {
                // The setter puts the common application data folder and a separator in front of
                // the value, so the getter returns a full path. Only a bare file name should be
                // assigned; "en.thes" ends up inside that folder.
                mDBFileName = Application.CommonAppDataPath + Path.DirectorySeparatorChar + value;
            }
        }
        
        string mDBFileName = "";

        /// <summary>
        /// Internal dictionary lock instance.
        /// </summary>
        private object dictionaryLock = new object();
        /// <summary>
        /// Shared by Load, Convert and Lookup. When it is null or closed no thesaurus is loaded,
        /// and both Lookup overloads throw.
        /// </summary>
        SQLiteConnection mThesaurusConnection;

        /// <summary>
        /// Only an open connection is closed and cleared; lookupCmd is kept and rebuilt when Lookup
        /// finds that it belongs to another connection.
        /// </summary>
        public void Close()
        {
            if (mThesaurusConnection != null && mThesaurusConnection.State != System.Data.ConnectionState.Closed)
            {
                mThesaurusConnection.Close();
                mThesaurusConnection = null;
            }
        }

        /// <summary>
        /// Returns false when the file is missing from the data folder or cannot be opened; no
        /// exception reaches the caller.
        /// </summary>
        public bool Load(string fileName)
        {
            DBFileName = fileName;
            return OpenThesaurusDB();
        }


        public bool Convert(string fileName)
        {
            // read all data bytes
            byte[] buffer;
            using (FileStream f = File.OpenRead(fileName))
            {
                using (BinaryReader reader = new BinaryReader(f))
                {
                    // The whole file is held in memory, and line breaks are then found byte by
                    // byte.
                    buffer = reader.ReadBytes((int)f.Length);
                }
            }

            Dictionary<string, ThesMeaning[]> synonyms = new Dictionary<string, ThesMeaning[]>();

            int pos = 0;
            // The first line holds the encoding name, read as ASCII up to the first CR or LF; pos
            // is then left on that break, or at the end if the file has only one line.
            int len = GetLineLength(buffer, pos);
            string encoding = Encoding.ASCII.GetString(buffer, pos, len);
            Encoding enc = MyThes.GetEncoding(encoding);
            
            pos += len;

            string word = string.Empty;
            List<ThesMeaning> meanings = new List<ThesMeaning>();
            #region Read Dictionary
            while (pos < buffer.Length)
            {
                // skip CR/LF
                pos += GetCrLfLength(buffer, pos);

                // Between CR and LF the line length is 0, so the empty line is skipped and the
                // next pass skips the LF; each pass moves at least one break byte forward.
                len = GetLineLength(buffer, pos);
                string line = enc.GetString(buffer, pos, len).Trim();
                if (line != null && line.Length > 0)
                {
                    string[] words = line.Split('|');
                    if (words.Length > 0)
                    {
                        bool newword = true;
                        // A line whose first field starts with "-" or is wrapped in parentheses is
                        // a meaning of the current headword; any other line starts a new headword
                        // and its other fields are ignored. For "(adj)|glad|cheerful" the first
                        // field is dropped, the description is "glad", and the synonyms are glad
                        // and cheerful.
                        if (words[0].StartsWith("-"))
                            newword = false;
                        if (words[0].StartsWith("(") && words[0].EndsWith(")"))
                            newword = false;

                        if (newword)
                        {
                            lock (dictionaryLock)
                            {
                                // When a new headword starts, the previous word's meanings are
                                // stored under its lower-cased form. If a headword repeats in
                                // another case, the first entry is kept and the later meanings are
                                // discarded.
                                if (word.Length > 0 && !synonyms.ContainsKey(word.ToLower()))
                                    synonyms.Add(word.ToLower(), meanings.ToArray());
                            }

                            meanings = new List<ThesMeaning>();
                            word = words[0];
                        }
                        else
                        {
                            List<string> meaningSynonyms = new List<string>();
                            string description = "";
                            for (int i = 1; i < words.Length; i++)
                            {
                                meaningSynonyms.Add(words[i]);

                                if (i == 1)
                                    description = words[i];
                            }
                            ThesMeaning meaning = new ThesMeaning(description, meaningSynonyms);
                            meanings.Add(meaning);
                        }

                    }
                }
                pos += len;
            }
            #endregion

            // The last headword has no following headword line to trigger its storage, so it is
            // added here after the loop.
            lock (dictionaryLock)
            {
                if (word.Length > 0 && !synonyms.ContainsKey(word.ToLower()))
                    synonyms.Add(word.ToLower(), meanings.ToArray());
            }

            // Only the file name is passed on, so the database goes into the data folder whatever
            // directory the source file was in.
            return MakeThesDatabase(Path.GetFileName(fileName), synonyms);
        }

        bool OpenThesaurusDB()
        {
            // An existing connection is closed before it is replaced. Any exception while opening
            // becomes a false return, leaving the field null or pointing to the new, unopened
            // connection.
            if (!File.Exists(DBFileName))
                return false;
            
            try
            {
                if (mThesaurusConnection != null)
                {
                    mThesaurusConnection.Close();
                    mThesaurusConnection = null;
                }
                mThesaurusConnection = new SQLiteConnection("Data Source=" + DBFileName);
                mThesaurusConnection.Open();
            }
            catch
            {
                return false;
            }
            return true;
        }

        bool MakeThesDatabase(string  fileName, Dictionary<string, ThesMeaning[]> synonyms)
        {
            // Every ".dat" in the name becomes ".thes", so "th_en.dat" becomes "th_en.thes" in the
            // data folder.
            DBFileName = fileName.Replace(".dat", ".thes");

            // The file has to exist first, because OpenThesaurusDB returns false for a missing
            // file.
            SQLiteConnection.CreateFile(DBFileName);

            // Open connection
            if (!OpenThesaurusDB())
                return false;

            SQLiteCommand cmd = mThesaurusConnection.CreateCommand();
            cmd.CommandText = @"CREATE TABLE thesaurus (word TEXT NOT NULL,description TEXT,synonyms TEXT)";
            cmd.ExecuteNonQuery();

            cmd.CommandText = "CREATE INDEX idx_words ON thesaurus (word)";
            cmd.ExecuteNonQuery();

            // Make the transaction a bit faster (not as many commits)
            SQLiteTransaction transaction = mThesaurusConnection.BeginTransaction();

            SQLiteCommand cmdInsert = mThesaurusConnection.CreateCommand();
            cmdInsert.CommandText = "insert into thesaurus (word, description, synonyms) values (@word, @description, @synonyms)";
            cmdInsert.Parameters.Add(new SQLiteParameter("@word"));
            cmdInsert.Parameters.Add(new SQLiteParameter("@description"));
            cmdInsert.Parameters.Add(new SQLiteParameter("@synonyms"));
            // Each meaning becomes its own row, so a word with three meanings gets three rows with
            // the same word. The synonyms are joined with '|', which Lookup splits again.
            foreach (string k in synonyms.Keys)
            {
                ThesMeaning[] meanings = synonyms[k];
                foreach (ThesMeaning m in meanings)
                {
                    string syns = "";
                    foreach (string l in m.Synonyms)
                    {
                        if (syns.Length > 0)
                            syns += "|";
                        syns += l;
                    }

                    cmdInsert.Parameters["@word"].Value = k;
                    cmdInsert.Parameters["@description"].Value = m.Description;
                    cmdInsert.Parameters["@synonyms"].Value = syns;
                    cmdInsert.ExecuteNonQuery();
                }
            }
            transaction.Commit();

            return true;
        }

        private SQLiteCommand lookupCmd;

        /// <summary>
        /// Rows are matched on the lower-cased word, the same form in which Convert stored the
        /// keys. Any exception while reading is swallowed, so the meanings read up to that point
        /// are still returned. The result is flagged false, unlike the stemmed overload.
        /// </summary>
        public ThesResult Lookup(string word)
        {
            if (mThesaurusConnection == null || mThesaurusConnection.State == System.Data.ConnectionState.Closed)
                throw new InvalidOperationException("Thesaurus not loaded");
            // The command is created once for each connection and reused while it stays open.
            if (lookupCmd == null || lookupCmd.Connection != mThesaurusConnection)
            {
                lookupCmd = mThesaurusConnection.CreateCommand();
                lookupCmd.CommandText = "select * from thesaurus where word = @word";
                lookupCmd.Parameters.Add(new SQLiteParameter("@word"));
            }

            word = word.ToLower();
            lookupCmd.Parameters["@word"].Value = word;

            List<ThesMeaning> meanings = new List<ThesMeaning>();

            SQLiteDataReader reader = null;
            try
            {
                reader = lookupCmd.ExecuteReader();

                while (reader.Read())
                {
                    string synonyms = reader.GetString(reader.GetOrdinal("synonyms"));
                    string description = reader.GetString(reader.GetOrdinal("description"));
                    ThesMeaning meaning = new ThesMeaning(description, new List<string>(synonyms.Split('|')));
                    meanings.Add(meaning);
                }
            }
            catch
            {
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
            }

            // No matching rows gives null rather than an empty result, and the stemmed overload
            // relies on this to decide whether to fall back.
            if (meanings.Count == 0)
                return null;
            ThesResult res = new ThesResult(new List<ThesMeaning>(meanings), false);
            return res;
        }

        /// <summary>
        /// A direct match is returned at once. Otherwise each Hunspell stem is looked up, and every
        /// synonym is passed to Generate with the original word as the model. For example "running"
        /// may stem to "run", whose synonym "sprint" may come back as "sprinting". Meanings that
        /// produce no generated forms are dropped; a non-empty result is flagged true and anything
        /// else gives null.
        /// </summary>
        public ThesResult Lookup(string word, Hunspell stemming)
        {
            if (mThesaurusConnection == null || mThesaurusConnection.State == System.Data.ConnectionState.Closed)
                throw new InvalidOperationException("Thesaurus not loaded");

            ThesResult res = Lookup(word);
            if (res != null)
                return res;

            List<string> words = stemming.Stem(word);
            if (words == null || words.Count == 0)
                return null;
            List<ThesMeaning> meanings = new List<ThesMeaning>();
            foreach (string each in words)
            {
                ThesResult res2 = Lookup(each);
                if (res2 != null)
                {
                    foreach (ThesMeaning r in res2.Meanings)
                    {
                        List<string> list = new List<string>();
                        foreach (string s in r.Synonyms)
                        {
                            List<string> ss = stemming.Generate(s, word);
                            foreach (string s3 in ss)
                                list.Add(s3);
                        }
                        if (list.Count > 0)
                        {
                            meanings.Add(new ThesMeaning(r.Description, list));
                        }
                    }
                }
            }
            if (meanings.Count > 0)
                return new ThesResult(meanings, true);
            return null;
        }

        /// <summary>
        /// Convert calls this only while pos is inside the buffer and, after GetLineLength, on a
        /// break byte. Any other byte throws ArgumentException.
        /// </summary>
        private int GetCrLfLength(byte[] buffer, int pos)
        {
            if (buffer[pos] == '\n')
            {
                if (buffer.Length > pos + 1 && buffer[pos] == '\r')
                    return 2;
                return 1;
            }
            if (buffer[pos] == '\r')
            {
                if (buffer.Length > pos + 1 && buffer[pos] == '\n')
                    return 2;
                return 1;
            }
            throw new ArgumentException("buffer[pos] dosen't point to CR or LF");
        }

        /// <summary>
        /// Counts the bytes from start up to the first CR or LF, or to the end of the buffer. For
        /// "abc\n" from 0 this gives 3, and a start that is already on a break gives 0.
        /// </summary>
        private int GetLineLength(byte[] buffer, int start)
        {
            for (int pos = start; pos < buffer.Length; pos++)
            {
                if (buffer[pos] == '\n' || buffer[pos] == '\r')
                    return pos - start;
            }
            return buffer.Length - start;
        }
    }
}
