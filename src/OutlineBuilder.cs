/*
 * Keeps an ordered list of outline text entries in memory and mirrors it to the outline_builder
 * SQLite table. OutlineBuilder loads rows with LoadEntries, adds and deletes entries, and swaps or
 * sorts them by their Order value. Each OutlineBuilderEntry tracks its own changes and writes
 * itself through insert and update commands that the owning OutlineBuilder builds and caches.
 * Those cached commands are dropped on Program.DatabaseReset, so the next access rebuilds them on
 * the current connection.
 */
namespace storybox
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Data.SQLite;

    /// <summary>
    /// One outline row; an ID of 0 means the entry has not been inserted yet, and setting Text,
    /// Used or Order marks it dirty so that Save issues an update.
    /// </summary>
    public class OutlineBuilderEntry
    {
        private string mText;
        private bool mUsed;
        private int mId;
        private int mOrder;
        private bool mDirty;
        private storybox.SBProject mProject;

        /// <summary>
        /// A new entry keeps ID 0 and Used false until Save inserts it.
        /// </summary>
        public OutlineBuilderEntry(SBProject owner, string text, int order)
        {
            mProject = owner;
            mText = text;
            mOrder = order;
            mId = 0;
        }

        /// <summary>
        /// Reads the value, id, sort_order and used columns of the current row; the dirty flag
        /// stays false, so a loaded entry is written back only after a property changes.
        /// </summary>
        public OutlineBuilderEntry(SBProject owner, SQLiteDataReader dr)
        {
            mProject = owner;
            mText = dr.GetString(dr.GetOrdinal("value"));
            mId = dr.GetInt32(dr.GetOrdinal("id"));
            mOrder = dr.GetInt32(dr.GetOrdinal("sort_order"));
            mUsed = dr.GetBoolean(dr.GetOrdinal("used"));
        }

        /// <summary>
        /// Inserts when the ID is 0, otherwise updates only if dirty, and returns the resulting ID.
        /// If the insert reports a row count other than 1, the ID stays 0, which AddEntry treats as
        /// failure.
        /// </summary>
        public int Save()
        {
            mProject.VerifyConnectionState();
            if (mId == 0)
            {
                mProject.Outline.OutlineEntryAddCmd.Parameters["$value"].Value = mText;
                mProject.Outline.OutlineEntryAddCmd.Parameters["@sort_order"].Value = mOrder;
                mProject.Outline.OutlineEntryAddCmd.Parameters["@used"].Value = mUsed;
                int count = mProject.Outline.OutlineEntryAddCmd.ExecuteNonQuery();
                if (count == 1)
                {
                    // The new ID is taken as the largest id in the table once the insert has run.
                    SQLiteCommand get_max_cmd = mProject.Connection.CreateCommand();
                    get_max_cmd.CommandText = "select max(id) from outline_builder";
                    SQLiteDataReader dr = get_max_cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        mId = dr.GetInt32(0);
                    }
                    dr.Close();
                }
                // The flag is cleared even when the insert did not add a row.
                mDirty = false;
            }
            else if (mDirty)
            {
                mProject.Outline.OutlineEntryUpdatedCmd.Parameters["$value"].Value = mText;
                mProject.Outline.OutlineEntryUpdatedCmd.Parameters["@sort_order"].Value = mOrder;
                mProject.Outline.OutlineEntryUpdatedCmd.Parameters["@used"].Value = mUsed;
                mProject.Outline.OutlineEntryUpdatedCmd.Parameters["@id"].Value = mId;
                mProject.Outline.OutlineEntryUpdatedCmd.ExecuteNonQuery();
                mDirty = false;
            }
            return mId;
        }

        #region Properties

        public string Text
        {
            get { return mText; }
            // Assigning the value the entry already holds leaves the dirty flag unchanged, so no
            // update is issued.
            set 
            {
                if (mText != value)
                {
                    mText = value;
                    mDirty = true;
                }
            }
        }

        public bool Used
        {
            get { return mUsed; }
            set 
            {
                if (mUsed != value)
                {
                    mUsed = value;
                    mDirty = true;
                }
            }
        }

        /// <summary>
        /// Swap exchanges these values so that the list order and the stored sort_order stay
        /// consistent.
        /// </summary>
        public int Order
        {
            get { return mOrder; }
            set 
            {
                if (mOrder != value)
                {
                    mOrder = value;
                    mDirty = true;
                }
            }
        }

        public int ID
        {
            get { return mId; }
        }

        #endregion

    }

    /// <summary>
    /// Owns the in-memory list and the cached delete, insert and update commands that each entry's
    /// Save uses.
    /// </summary>
    public class OutlineBuilder
    {
        private List<OutlineBuilderEntry> m_entries = new List<OutlineBuilderEntry>();
        private SQLiteCommand mOutlineEntryAddCmd;
        private SQLiteCommand mOutlineEntryUpdateCmd;
        private SQLiteCommand mOutlineEntryDeleteCmd;
        private storybox.SBProject mProject;

        /// <summary>
        /// Returns the live list, so callers that change it also change what Save and GetEntry see.
        /// </summary>
        public List<OutlineBuilderEntry> Items
        {
            get
            {
                return m_entries;
            }
        }




        /// <summary>
        /// Subscribes to the reset event so that commands built on an old connection are discarded;
        /// Close removes the subscription.
        /// </summary>
        public OutlineBuilder(SBProject owner)
        {
            Program.DatabaseReset += new Program.DatabaseResetHandler(ResetCommands);
            mProject = owner;
        }

        public void ResetCommands()
        {
            mOutlineEntryAddCmd = null;
            mOutlineEntryUpdateCmd = null;
            mOutlineEntryDeleteCmd = null;
        }

        /// <summary>
        /// Clears the list first, so it is empty when there is no connection. Rows are added in
        /// sort_order order. An exception makes it return false but keeps any entries read before
        /// the failure.
        /// </summary>
        public bool LoadEntries()
        {
            m_entries.Clear();
            if (mProject.Connection == null)
                return false;

            mProject.VerifyConnectionState();

            bool retVal = true;
            SQLiteCommand sql_cmd = mProject.Connection.CreateCommand();
            sql_cmd.CommandText = "select * from outline_builder order by sort_order";

            SQLiteDataReader dr = null;
            try
            {
                dr = sql_cmd.ExecuteReader();
                while (dr.Read())
                {
                    OutlineBuilderEntry e = new OutlineBuilderEntry(mProject, dr);
                    m_entries.Add(e);
                }
            }
            catch (Exception)
            {
                retVal = false;
            }
            finally
            {
                if (dr != null)
                    dr.Close();
            }
            return retVal;
        }

        /// <summary>
        /// Each command property creates its command and parameters on first use and reuses it
        /// until ResetCommands or Close clears the field.
        /// </summary>
        public SQLiteCommand OutlineEntryDeleteCmd
        {
            get
            {
                mProject.VerifyConnectionState();
                if (mOutlineEntryDeleteCmd == null)
                {
                    mOutlineEntryDeleteCmd = mProject.Connection.CreateCommand();
                    mOutlineEntryDeleteCmd.CommandText = "delete from outline_builder where id = @id";
                    mOutlineEntryDeleteCmd.Parameters.Add(new SQLiteParameter("@id"));
                }
                return mOutlineEntryDeleteCmd;
            }
        }

        /// <summary>
        /// The parameter names must match the keys that OutlineBuilderEntry.Save sets.
        /// </summary>
        public SQLiteCommand OutlineEntryAddCmd
        {
            get
            {
                mProject.VerifyConnectionState();
                if (mOutlineEntryAddCmd == null)
                {
                    mOutlineEntryAddCmd = mProject.Connection.CreateCommand();
                    mOutlineEntryAddCmd.CommandText = "insert into outline_builder (value, sort_order, used) values ($value, @sort_order, @used)";
                    mOutlineEntryAddCmd.Parameters.Add(new SQLiteParameter("$value"));
                    mOutlineEntryAddCmd.Parameters.Add(new SQLiteParameter("@sort_order"));
                    mOutlineEntryAddCmd.Parameters.Add(new SQLiteParameter("@used"));
                }
                return mOutlineEntryAddCmd;
            }
        }

        public SQLiteCommand OutlineEntryUpdatedCmd
        {
            get
            {
                mProject.VerifyConnectionState();
                if (mOutlineEntryUpdateCmd == null)
                {
                    mOutlineEntryUpdateCmd = mProject.Connection.CreateCommand();
                    mOutlineEntryUpdateCmd.CommandText = "update outline_builder set value=$value, sort_order=@sort_order, used=@used where id = @id";
                    mOutlineEntryUpdateCmd.Parameters.Add(new SQLiteParameter("$value"));
                    mOutlineEntryUpdateCmd.Parameters.Add(new SQLiteParameter("@sort_order"));
                    mOutlineEntryUpdateCmd.Parameters.Add(new SQLiteParameter("@used"));
                    mOutlineEntryUpdateCmd.Parameters.Add(new SQLiteParameter("@id"));
                }
                return mOutlineEntryUpdateCmd;
            }
        }

        /// <summary>
        /// Removing a new delegate instance still unsubscribes, because delegates compare equal
        /// when their target and method match.
        /// </summary>
        public void Close()
        {
            mOutlineEntryAddCmd = null;
            mOutlineEntryUpdateCmd = null;
            Program.DatabaseReset -= new Program.DatabaseResetHandler(ResetCommands);
        }

        /// <summary>
        /// The entry is added to the list only when Save returns a positive ID, so a failed insert
        /// leaves the list unchanged.
        /// </summary>
        public int AddEntry(string text, int order)
        {
            OutlineBuilderEntry e = new OutlineBuilderEntry(mProject, text, order);
            int id = e.Save();
            if (id > 0)
                m_entries.Add(e);
            return id;
        }

        /// <summary>
        /// The entry is removed from the list even if the database delete threw and was passed to
        /// Program.HandleException.
        /// </summary>
        public void DeleteEntry(int id)
        {
            SQLiteCommand cmd = OutlineEntryDeleteCmd;
            cmd.Parameters["@id"].Value = id;
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Program.HandleException(ex, "Trying to delete outline entry id " + id);
            }
            OutlineBuilderEntry e = GetEntry(id);
            if (e != null)
                m_entries.Remove(e);
        }

        /// <summary>
        /// Linear search by ID that returns null when no entry matches, including for ID 0 once
        /// unsaved entries are excluded.
        /// </summary>
        public OutlineBuilderEntry GetEntry(int id)
        {
            OutlineBuilderEntry retVal = null;
            for (int i = 0; i < m_entries.Count; i++)
            {
                retVal = m_entries[i];
                if (retVal.ID == id)
                    return retVal;
                retVal = null;
            }
            return retVal;
        }

        /// <summary>
        /// Returns null for an index at or past the end of the list.
        /// </summary>
        public OutlineBuilderEntry GetEntryByIndex(int index)
        {
            if (index < m_entries.Count)
            {
                return m_entries[index];
            }
            return null;
        }

        /// <summary>
        /// Swaps the list positions and the Order values. For example, obe1 (Order 3) at position 0
        /// and obe2 (Order 5) at position 2 end as obe2 with Order 3 at position 0 and obe1 with
        /// Order 5 at position 2. Both entries become dirty and are written on the next Save. If
        /// either entry is not in the list, nothing changes.
        /// </summary>
        public void Swap(OutlineBuilderEntry obe1, OutlineBuilderEntry obe2)
        {
            int pos1 = m_entries.IndexOf(obe1);
            int pos2 = m_entries.IndexOf(obe2);
            if (pos1 < 0 || pos2 < 0) return;
            m_entries[pos1] = obe2;
            m_entries[pos2] = obe1;
            int order = obe1.Order;
            obe1.Order = obe2.Order;
            obe2.Order = order;
        }

        #region Properties

        public int EntryCount
        {
            get
            {
                return m_entries.Count;
            }
        }

        #endregion
        /// <summary>
        /// Inserts the new entries and updates the changed ones; clean saved entries cost no
        /// database work.
        /// </summary>
        public void Save()
        {
            foreach (OutlineBuilderEntry e in m_entries)
            {
                e.Save();
            }
        }

        /// <summary>
        /// Reorders only the in-memory list by Order; the stored rows do not change.
        /// </summary>
        public void Sort()
        {
            IComparer<OutlineBuilderEntry> comparer = new OBEComparer<OutlineBuilderEntry>();
            m_entries.Sort(comparer);
        }

        private class OBEComparer<T> : IComparer<T> where T : OutlineBuilderEntry 
        {
            #region IComparer<OutlineBuilderEntry> Members

            /// <summary>
            /// A negative result puts x first; for example, Orders 2 and 7 give -5, so the entry
            /// with Order 2 sorts before the one with Order 7.
            /// </summary>
            public int Compare(T x, T y)
            {
                return x.Order - y.Order;
            }


            #endregion
        }
    }
}
