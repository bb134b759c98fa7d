/*
 * Holds the project's tasks in memory and keeps them in the task_list table through the project's
 * SQLite connection. TaskList loads the rows in id order into TaskListEntry objects, creates
 * entries that are inserted at once, deletes rows and saves entries in bulk. Each entry tracks its
 * own edits with a dirty flag. Save inserts an entry that has no row yet, updates a changed one
 * and does nothing otherwise.
 */
namespace storybox
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;

    /// <summary>
    /// One task backed by a row of the task_list table. An ID of 0 means the task has not been
    /// inserted yet; Save decides between insert and update on that value.
    /// </summary>
    public class TaskListEntry
    {
        private string mText;
        private bool mCompleted;
        private DateTime? mDateCompleted;
        private int mId;
        /// <summary>
        /// Set by the Text and Completed setters when a value actually changes, and cleared by
        /// Save.
        /// </summary>
        private bool mDirty;
        private readonly SBProject mProject;

        /// <summary>
        /// A task built here has ID 0 until Save inserts it.
        /// </summary>
        public TaskListEntry(SBProject owner, string text)
        {
            mProject = owner;
            mText = text;
        }

        /// <summary>
        /// Reads a task_list row. The completed column defaults to '' in the schema, so anything
        /// but a true value reads as not completed; date_completed may be NULL.
        /// </summary>
        public TaskListEntry(SBProject owner, SQLiteDataReader dr)
        {
            mProject = owner;
            mId = dr.GetInt32(dr.GetOrdinal("id"));
            int textOrdinal = dr.GetOrdinal("task");
            mText = dr.IsDBNull(textOrdinal) ? "" : dr.GetString(textOrdinal);
            object completed = dr.GetValue(dr.GetOrdinal("completed"));
            // Examples: NULL, '', '0' and 'false' in any case read as not completed, while '1' or
            // 'True' read as completed; Save always writes 1 or 0.
            mCompleted = !(completed is DBNull) && completed.ToString() != "" && completed.ToString() != "0"
                && !completed.ToString().Equals("False", StringComparison.OrdinalIgnoreCase);
            int dateOrdinal = dr.GetOrdinal("date_completed");
            // A completed row may still carry no date, so DateCompleted can be null while
            // Completed is true.
            if (!dr.IsDBNull(dateOrdinal))
                mDateCompleted = dr.GetDateTime(dateOrdinal);
        }

        public int ID { get { return mId; } }

        public string Text
        {
            get { return mText; }
            // Only a changed value marks the entry dirty, so assigning the same text triggers no
            // update.
            set { if (mText != value) { mText = value; mDirty = true; } }
        }

        /// <summary>Completing a task stamps it with today's date; reopening it clears the date.</summary>
        public bool Completed
        {
            get { return mCompleted; }
            set
            {
                if (mCompleted == value) return;
                mCompleted = value;
                // DateTime.Now includes the time of day, not just the date.
                mDateCompleted = value ? DateTime.Now : (DateTime?)null;
                mDirty = true;
            }
        }

        public DateTime? DateCompleted { get { return mDateCompleted; } }

        /// <summary>
        /// Returns the row id. An entry with ID 0 is inserted and a dirty one is updated; an
        /// unchanged saved entry returns at once without touching the database.
        /// </summary>
        public int Save()
        {
            mProject.VerifyConnectionState();
            SQLiteCommand cmd = mProject.Connection.CreateCommand();
            if (mId == 0)
                cmd.CommandText = "insert into task_list (task, completed, date_completed) values ($task, @completed, @date)";
            else if (mDirty)
                cmd.CommandText = "update task_list set task=$task, completed=@completed, date_completed=@date where id = @id";
            else
                return mId;
            cmd.Parameters.Add(new SQLiteParameter("$task", mText));
            cmd.Parameters.Add(new SQLiteParameter("@completed", mCompleted ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("@date", mDateCompleted.HasValue ? (object)mDateCompleted.Value : DBNull.Value));
            cmd.Parameters.Add(new SQLiteParameter("@id", mId));
            cmd.ExecuteNonQuery();
            if (mId == 0)
                mId = (int)mProject.Connection.LastInsertRowId;
            mDirty = false;
            return mId;
        }
    }

    /// <summary>The project's tasks, kept in the task_list table.</summary>
    public class TaskList
    {
        private readonly List<TaskListEntry> m_entries = new List<TaskListEntry>();
        private readonly SBProject mProject;

        public TaskList(SBProject owner)
        {
            mProject = owner;
        }

        /// <summary>
        /// The live list is returned, so changes made to it directly do not reach the database.
        /// </summary>
        public List<TaskListEntry> Items
        {
            get { return m_entries; }
        }

        /// <summary>Returns false if there is no connection or the read fails.</summary>
        public bool LoadTasks()
        {
            // Cleared first, so a missing connection leaves the list empty and a read error leaves
            // only the rows read before it.
            m_entries.Clear();
            if (mProject.Connection == null)
                return false;
            mProject.VerifyConnectionState();
            SQLiteCommand cmd = mProject.Connection.CreateCommand();
            cmd.CommandText = "select * from task_list order by id";
            SQLiteDataReader dr = null;
            try
            {
                dr = cmd.ExecuteReader();
                while (dr.Read())
                    m_entries.Add(new TaskListEntry(mProject, dr));
            }
            catch (Exception ex)
            {
                Program.HandleException(ex, cmd.CommandText);
                return false;
            }
            finally
            {
                if (dr != null)
                    dr.Close();
            }
            return true;
        }

        public TaskListEntry AddTask(string text)
        {
            TaskListEntry e = new TaskListEntry(mProject, text);
            // Saved before being added, so the entry already has its database ID; if Save throws,
            // nothing is added.
            e.Save();
            m_entries.Add(e);
            return e;
        }

        public void DeleteTask(TaskListEntry entry)
        {
            // An entry with ID 0 never reached the table, so it is only removed from the list.
            if (entry.ID != 0)
            {
                SQLiteCommand cmd = mProject.Connection.CreateCommand();
                cmd.CommandText = "delete from task_list where id = @id";
                cmd.Parameters.Add(new SQLiteParameter("@id", entry.ID));
                cmd.ExecuteNonQuery();
            }
            m_entries.Remove(entry);
        }

        public void SaveTasks()
        {
            // Unchanged saved entries return early inside Save, so only new or edited tasks hit
            // the database.
            foreach (TaskListEntry e in m_entries)
                e.Save();
        }

        public void Unload()
        {
            // Clears memory only; pending edits are not saved.
            m_entries.Clear();
        }
    }
}
