/*
 * Keeps each story of a project in memory and mirrors it to the stories table of the project's
 * SQLite connection. A Story is built in one of two ways. The first gives it a new ID and marks it
 * new, so its first Commit inserts a row. The second reads a stories row through
 * StoryList.LoadFromDB, and then Commit updates that row. Word counts are not kept on the story
 * row: they are summed from the documents table through two cached commands shared by all Story
 * instances, which ResetCommands drops so they get rebuilt. Title changes reach subscribers
 * through TitleChanged until Close clears them.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;
using Ionic.Zip;
using System.Linq;
using System.Data;

namespace storybox
{
    public class Story
    {
        // Subscribe to this to receive event when the Title got changed
        // Don't call anything from it because it is not asynchronous
        public delegate void TitleChangedHandler(Story sender);
        /// <summary>
        /// Backed by the private delegate h, so the class can invoke it directly and Close can drop
        /// every subscriber at once by setting it to null.
        /// </summary>
        public event TitleChangedHandler TitleChanged
        {
            add { h += value; }
            remove { h -= value; }
        }
        private TitleChangedHandler h;

        public int ID { get; private set; }
        public string Title
        {
            get { return mTitle; } set
            {
                // Assigning the same title does nothing, so subscribers are called only on a real
                // change; handlers run synchronously inside the setter before it returns.
                if (mTitle == value) return;
                mTitle = value;
                if(h!=null) h.Invoke(this);
            }
        }
        string mTitle = "";
        public string UID{  // This creates the new UID if none exists
            // Once generated, the GUID stays in mUID, so repeated reads and the next Commit all
            // see the same value.
            get { if (mUID.Length > 0) return mUID; else return mUID = System.Guid.NewGuid().ToString(); }
            // Null or empty input is replaced with a fresh GUID rather than stored, so the field
            // is never empty after an assignment.
            set {mUID = (value == null || value == "") ? System.Guid.NewGuid().ToString() : value;}
        }
        string mUID="";
        public int WordCountGoal { get; set; }
        public int DailyWordCountGoal { get; set; }
        public int DailyWordCountStart { get; set; }
        public int TotalWordCount { get; set; }
        /// <summary>
        /// Example: a TotalWordCount of 5000 with a DailyWordCountStart of 4200 gives 800; the
        /// result goes negative if the total falls below the start.
        /// </summary>
        public int DailyWordCount { get {return TotalWordCount - DailyWordCountStart; } }
        /// <summary>
        /// mSessionWordCountStart is set only by the database constructor, to the total at load, so
        /// a story made by the new-story constructor counts its session from 0.
        /// </summary>
        public int SessionWordCount { get { return TotalWordCount - mSessionWordCountStart; } }
        int mSessionWordCountStart;
        public int CoverImage { get; set; }
        public int SeparatorImage { get; set; }

        bool NewStory { get; set; }
        /// <summary>
        /// Together with LastActiveDocument, this caches the last result of
        /// GetWordcountForNonActiveDocuments.
        /// </summary>
        int mLastWordCountCheck;
        int LastActiveDocument { get; set; }    // The active document of the last word count call
        private SBProject mProject;
        /// <summary>
        /// Static, so one command of each kind is shared by all Story instances and bound to the
        /// connection of whichever story first built it; ResetCommands clears both.
        /// </summary>
        private static SQLiteCommand wcnaCmd;
        private static SQLiteCommand wcCmd;

        public Story(SBProject owner,int NewID)
        {
            mProject = owner;
            // Marked new so the first Commit inserts a row instead of updating one.
            NewStory = true;
            ID = NewID;
            // mTitle already holds an empty string, so this assignment raises no TitleChanged
            // event.
            Title = "";
            // Null makes the UID setter generate a fresh GUID.
            UID = null;
        }
        public Story(SBProject owner, SQLiteDataReader reader)
        {
            mProject = owner;
            NewStory = false;

            // ID must be read before GetWordcount below, which selects documents by it.
            ID = reader.GetInt32(reader.GetOrdinal("id"));
            Title = reader.GetString(reader.GetOrdinal("title"));
            UID = reader.GetString (reader.GetOrdinal("uid"));
            WordCountGoal = reader.GetInt32(reader.GetOrdinal("wc_goal"));
            DailyWordCountGoal = reader.GetInt32(reader.GetOrdinal("daily_wc_goal"));
            CoverImage = reader.GetInt32(reader.GetOrdinal("coverimg"));
            SeparatorImage = reader.GetInt32(reader.GetOrdinal("separatorimg"));
            NewStory = false;
            TotalWordCount = GetWordcount();
            mSessionWordCountStart = TotalWordCount;

            // Example: with a total of 5000 and a stored daily_wc_start of 4200, DailyWordCount
            // reads 800; if the start date changed, the start becomes 5000 and DailyWordCount
            // reads 0.
            if (mProject.StartDateUpdated) DailyWordCountStart = TotalWordCount;            // If the sbproject's date has changed, reset the daily word count by storing the current total
            else DailyWordCountStart = reader.GetInt32(reader.GetOrdinal("daily_wc_start"));
        }
        public void Close()
        {
            // Saves the story before the subscribers are dropped.
            Commit();
            h = null;   // Unsubscribe all TitleChanged event's subjects
        }
        // Commit to database using SQL INSERT (if new) or UPDATE
        public void Commit()
        {
            Commit("");
        }
        /// <summary>
        /// tableid is appended to the table name, so an empty string targets stories and any other
        /// value targets the table named stories followed by that value.
        /// </summary>
        public void Commit(string tableid)
        {
            if (NewStory)
                AddStoryToDB(tableid);
            else
                UpdateStoryInDB(tableid);
        }
        void AddStoryToDB(string tableid)
        {
            string cmdSQL = "insert into stories" + tableid + " (id, title, uid, daily_wc_goal, daily_wc_start, wc_goal, coverimg, separatorimg) values (@id, @title, @uid, @daily_wc_goal, @daily_wc_start, @wc_goal, @coverimg, @separatorimg )";

            try
            {
                var cmd = mProject.Connection.CreateCommand();
                cmd.CommandText = cmdSQL;
                cmd.Parameters.Add(new SQLiteParameter("@id", ID));
                cmd.Parameters.Add(new SQLiteParameter("@title", Title));
                cmd.Parameters.Add(new SQLiteParameter("@uid", UID));
                cmd.Parameters.Add(new SQLiteParameter("@daily_wc_goal", DailyWordCountGoal));
                cmd.Parameters.Add(new SQLiteParameter("@daily_wc_start", DailyWordCountStart));
                cmd.Parameters.Add(new SQLiteParameter("@wc_goal", WordCountGoal));
                cmd.Parameters.Add(new SQLiteParameter("@coverimg", CoverImage));
                cmd.Parameters.Add(new SQLiteParameter("@separatorimg", SeparatorImage));
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                // Set only after the insert succeeds; if it throws, the story stays new and the
                // next Commit tries the insert again.
                NewStory = false;
            }
            catch (Exception ex)
            {
                // The error is passed with the SQL text to Program.HandleException and not
                // rethrown, so Commit returns normally to its caller.
                Program.HandleException(ex, cmdSQL);
            }
        }
        void UpdateStoryInDB(string tableid)
        {
            // Rewrites every column but id from the current property values and matches the row by
            // ID.
            string cmdSQL = "update stories"+tableid+" set title=@title, uid=@uid, daily_wc_goal=@daily_wc_goal, daily_wc_start=@daily_wc_start, wc_goal=@wc_goal, coverimg=@coverimg, separatorimg=@separatorimg where id=@id";

            try
            {
                var cmd = mProject.Connection.CreateCommand();
                cmd.CommandText = cmdSQL;
                cmd.Parameters.Add(new SQLiteParameter("@id",ID));
                cmd.Parameters.Add(new SQLiteParameter("@title",Title));
                cmd.Parameters.Add(new SQLiteParameter("@uid",UID));
                cmd.Parameters.Add(new SQLiteParameter("@daily_wc_goal",DailyWordCountGoal));
                cmd.Parameters.Add(new SQLiteParameter("@daily_wc_start",DailyWordCountStart));
                cmd.Parameters.Add(new SQLiteParameter("@wc_goal",WordCountGoal));
                cmd.Parameters.Add(new SQLiteParameter("@coverimg",CoverImage));
                cmd.Parameters.Add(new SQLiteParameter("@separatorimg",SeparatorImage));
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (Exception ex)
            {
                Program.HandleException(ex, cmdSQL);
            }
        }
        /// <summary>
        /// With both cached commands cleared, the next word count call builds a new command from
        /// the current project connection.
        /// </summary>
        public static void ResetCommands()
        {
            wcnaCmd = null;
            wcCmd = null;
        }
        public int GetWordcount()
        {
            // Counts only documents flagged msinclude=1.
            string cmdSQL = "select sum(wordcount) from documents where storyid=@storyid and msinclude=1";
            mProject.VerifyConnectionState();
            if (wcCmd == null)
            {
                wcCmd = mProject.Connection.CreateCommand();
                wcCmd.CommandText = cmdSQL;
                wcCmd.Parameters.Add(new SQLiteParameter("@storyid"));
            }
            // The shared command is rebound to this story's ID on each call.
            wcCmd.Parameters["@storyid"].Value = ID;
            Object res = wcCmd.ExecuteScalar();
            // SUM over no matching rows yields NULL, which arrives as DBNull and is reported as 0.
            if (res is DBNull)
                return 0;
            else
                return Convert.ToInt32(res);
        }
        public int GetWordcountForNonActiveDocuments(int activeId, bool force=false)
        {
            // Passing the previous activeId again returns the cached total without a query unless
            // force is set; LastActiveDocument starts at 0, so a first call with activeId 0 and no
            // force returns 0.
            if (activeId == LastActiveDocument && !force)
                return mLastWordCountCheck;
            LastActiveDocument = activeId;
            // Same sum as GetWordcount, but leaving out the document whose id is activeId.
            string cmdSQL = "select sum(wordcount) from documents where storyid=@storyid and msinclude=1 and id!=@activeid";
            mProject.VerifyConnectionState();
            if (wcnaCmd == null)
            {
                wcnaCmd = mProject.Connection.CreateCommand();
                wcnaCmd.CommandText = cmdSQL;
                wcnaCmd.Parameters.Add(new SQLiteParameter("@storyid"));
                wcnaCmd.Parameters.Add(new SQLiteParameter("@activeid"));
            }
            wcnaCmd.Parameters["@storyid"].Value = ID;
            wcnaCmd.Parameters["@activeid"].Value = activeId;
            Object res = wcnaCmd.ExecuteScalar();
            if (res is DBNull)
                mLastWordCountCheck = 0;
            else
                mLastWordCountCheck = Convert.ToInt32(res);
            return mLastWordCountCheck;
        }
    }
    /// <summary>
    /// Keeps the project's stories in load order and looks them up by ID, not by position.
    /// </summary>
    public class StoryList:IEnumerable<Story>
    {
        List<Story> mStories = new List<Story>();
        public bool LoadFromDB(SBProject project)
        {
            // Cleared first, so after a failed read the list holds only the stories read before
            // the error.
            mStories.Clear();
            var cmd = project.Connection.CreateCommand();
            cmd.CommandText = "select * from stories";
            SQLiteDataReader reader = null;
            try
            {
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    Story story = new Story(project, reader);
                    mStories.Add(story);
                }
            }
            catch (Exception ex)
            {
                Program.HandleException(ex, cmd.CommandText);
                return false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return true;
        }

        public void Add(Story story)
        {
            // A second story with the same ID is rejected by throwing; the check is a linear scan.
            foreach (Story s in mStories)
                if (s.ID == story.ID)
                    throw new Exception("The Story " + story.ID + " already exists in the collection");
            mStories.Add(story);
        }
        public void Remove(Story story)
        {
            mStories.Remove(story);
        }
        /// <summary>
        /// Indexes by story ID, not list position, and returns null when no story has that ID.
        /// </summary>
        public Story this[int id]
        {
            get
            {
                foreach (Story story in mStories)
                {
                    if (story.ID == id)
                        return story;
                }
                return null;
            }
        }

        public void CommitStories()
        {
            foreach (Story story in mStories)
            {
                // Each story inserts or updates itself depending on whether it is still new.
                story.Commit();
            }
        }
        public System.Collections.IEnumerator GetEnumerator()
        {
            return mStories.GetEnumerator();
        }
        /// <summary>
        /// Explicit generic implementation so foreach over a StoryList yields Story values; both
        /// enumerators walk the same list.
        /// </summary>
        IEnumerator<Story> IEnumerable<Story>.GetEnumerator()
        {
            return mStories.GetEnumerator();
        }
    }
    
}
