/*
 * Holds a parsed RTF tree with its color and font tables, so that documents can be joined, split
 * and edited. Load parses the text into a root group, builds the tables, then appends controls
 * that switch off underline, italic, bold, strike and color, so formatting does not run into
 * whatever is appended next. Append merges another document's tables into this one, rewrites that
 * document's color and font indexes to match, copies its body into this root and rebuilds this
 * root's table groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace storybox
{
    class RTFDocument
    {
        RTFGroup mRoot;
        RTFColorTable mColorTable;
        RTFFontTable mFontTable;

        /// <summary>
        /// Returns the position where parsing of the outer group stopped.
        /// </summary>
        public int Load(string rtf)
        {
            this.mRoot = new RTFGroup();

            int pos = this.mRoot.Load(rtf, 0);
            string output = this.mRoot.RTF;

            // With no \colortbl or \fonttbl group in the text, the matching table field stays
            // null.
            RTFGroup ctg = this.mRoot.ColorTable;

            if (ctg != null)
            {
                this.mColorTable = new RTFColorTable();
                this.mColorTable.LoadFromColorTableGroup(ctg);
            }

            RTFGroup ftg = this.mRoot.FontTable;

            if (ftg != null)
            {
                this.mFontTable = new RTFFontTable();
                this.mFontTable.LoadFromFontTableGroup(ftg);
            }

            TerminateStyles();

            return pos;
        }

        /// <summary>
        /// Returns false only when doc or its root is null. doc is changed as well: its color and
        /// font control values are rewritten to this document's indexes.
        /// </summary>
        public bool Append(RTFDocument doc)
        {
            if (doc == null || doc.Root == null)
                return false;

            // When only doc has a table, its table object is taken over as it is, and doc's
            // sections are copied without any remapping.
            if (mColorTable != null && doc.ColorTable != null)
            {
                int[] map = mColorTable.Merge(doc.ColorTable);
                doc.Root.UpdateColorValues(map);
            }
            else if (doc.mColorTable != null)
            {
                mColorTable = doc.mColorTable;
            }

            if (mFontTable != null && doc.FontTable != null)
            {
                int[] map = mFontTable.Merge(doc.FontTable);
                doc.Root.UpdateFontValues(map);
            }
            else if (doc.mFontTable != null)
            {
                mFontTable = doc.mFontTable;
            }

            // Sections and groups are added by reference, so after the call both documents share
            // them.
            for (int i = 0; i < doc.mRoot.SectionCount; i++)
            {
                RTFSection s = doc.mRoot.Section(i);

                if(SkipSectionMerge(s, doc.mRoot))
                    continue;

                if (s.IsGroupMarker)
                {
                    // The copied group gets a new marker with this root's next group index,
                    // because its old GroupID is only valid inside doc's root.
                    RTFGroup g = doc.mRoot.Group(s.GroupID);

                    if (g != null)
                        mRoot.AddGroup(g);
                }
                else
                {
                    mRoot.AddSection(s);
                }
            }

            // The rebuilt groups replace the existing tables; if this root has neither table, the
            // RTFGroup setters leave it unchanged.
            if (mColorTable != null)
            {
                RTFGroup cgroup = mColorTable.GetColorTableGroup();
                mRoot.ColorTable = cgroup;
            }

            if (mFontTable != null)
            {
                RTFGroup fgroup = mFontTable.GetFontTableGroup();
                mRoot.FontTable = fgroup;
            }
        
            return true;
        }

        /// <summary>
        /// Looks back only through the root's own sections for the last one with this name, and is
        /// true when its value matches. A name that never appears counts as true, so no reset is
        /// added for a style that was never set.
        /// </summary>
        private bool IsLastSectionValue(string name, string value)
        {
            for (int i = mRoot.SectionCount - 1; i >= 0; i--)
            {
                RTFSection s = mRoot.Section(i);

                if (s != null)
                {
                    if (s.Name == name)
                    {
                        if (s.Value == value)
                            return true;
                        else
                            return false;
                    }
                }
            }

            return true;
        }

        private bool IsUnderlineTerminated()
        {
            for (int i = mRoot.SectionCount - 1; i >= 0; i--)
            {
                RTFSection s = mRoot.Section(i);

                if (s != null)
                {
                    if (s.Name == @"\ul")
                        return false;

                    if (s.Name == @"\ulnone")
                        return true;
                }
            }

            return true;
        }

        /// <summary>
        /// For example, a root whose last \b has an empty value (bold on) gets a "\b0" section;
        /// "\cf0" is added every time.
        /// </summary>
        private void TerminateStyles()
        {
            if (!IsUnderlineTerminated())
            {
                mRoot.AddSection(new RTFSection(@"\ulnone", ""));
            }
            
            if (!IsLastSectionValue(@"\i", "0"))
            {
                mRoot.AddSection(new RTFSection(@"\i", "0"));
            }

            if (!IsLastSectionValue(@"\b", "0"))
            {
                mRoot.AddSection(new RTFSection(@"\b", "0"));
            }

            if (!IsLastSectionValue(@"\strike", "0"))
            {
                mRoot.AddSection(new RTFSection(@"\strike", "0"));
            }

            mRoot.AddSection(new RTFSection(@"\cf", "0"));
        }

        /// <summary>
        /// Builds one document per run of root sections that ends in a section whose text contains
        /// separator. Sections up to and including the first \par form a prefix copied into every
        /// piece. The whole separator section, including any text beside it, is left out, and
        /// sections after the last separator are dropped. The pieces have no table objects of their
        /// own.
        /// </summary>
        public RTFDocument[] Split(string separator)
        {
            List<RTFDocument> docs = new List<RTFDocument>();

            RTFGroup prePar = new RTFGroup();
            bool foundTrailingPar = false;

            for (int i = 0; i < mRoot.SectionCount; i++)
            {
                if (!foundTrailingPar)
                {
                    if (mRoot.Section(i).Name == @"\par")
                        foundTrailingPar = true;

                    if (mRoot.Section(i).IsGroupMarker)
                    {
                        prePar.AddGroup(mRoot.Group(mRoot.Section(i).GroupID));
                    }
                    else
                    {
                        prePar.AddSection(mRoot.Section(i));
                    }

                    continue;
                }

                RTFDocument doc = new RTFDocument();
                doc.Root = new RTFGroup();

                for(int j = 0; j < prePar.SectionCount; j++)
                {
                    if (prePar.Section(j).IsGroupMarker)
                    {
                        doc.Root.AddGroup(prePar.Group(prePar.Section(j).GroupID));
                    }
                    else
                    {
                        doc.Root.AddSection(prePar.Section(j));
                    }
                }

                bool found = false;

                // Group markers are copied and never checked for the separator; only text and
                // control sections are.
                while (i < mRoot.SectionCount && !found)
                {
                    if (mRoot.Section(i).IsGroupMarker)
                    {
                        doc.Root.AddGroup(mRoot.Group(mRoot.Section(i).GroupID));
                    }
                    else if (mRoot.Section(i).Display.Contains(separator))
                    {
                        found = true;
                        docs.Add(doc);
                    }
                    else
                    {
                        doc.Root.AddSection(mRoot.Section(i));
                    }

                    i++;
                }
                // The outer loop's own step moves on to the section after the separator.
                i--;
            }

            return docs.ToArray();
        }

        /// <summary>
        /// Header controls and doc's font and color table groups are skipped, because this document
        /// keeps its own header and rebuilds its tables after the merge.
        /// </summary>
        private bool SkipSectionMerge(RTFSection s, RTFGroup g)
        {
            string[] valid_headers = { "rtf", "ansi", "ansicpg", "deff", "deflang", "viewkind" };

            foreach (string hdr in valid_headers)
            {
                if (@"\" + hdr == s.Name)
                    return true;
            }

            if (s.IsGroupMarker)
            {
                RTFGroup group = g.Group(s.GroupID);

                if (group != null)
                {
                    if (group.GroupType == RTFGroup.EGroupType.COLOR_TABLE ||
                       group.GroupType == RTFGroup.EGroupType.FONT_TABLE)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public RTFGroup Root
        {
            set
            {
                mRoot = value;
            }

            get
            {
                return mRoot;
            }
        }

        /// <summary>
        /// Also replaces the table group in the root, so Root must be set first; FontTable below
        /// works the same way.
        /// </summary>
        public RTFColorTable ColorTable
        {
            set
            {
                mColorTable = value;
                mRoot.ColorTable = mColorTable.GetColorTableGroup();
            }

            get
            {
                return mColorTable;
            }
        }

        public RTFFontTable FontTable
        {
            set
            {
                mFontTable = value;
                mRoot.FontTable = mFontTable.GetFontTableGroup();
            }

            get
            {
                return mFontTable;
            }
        }

        public string RTF
        {
            get
            {
                return mRoot.RTF;
            }
        }

        public void Replace(string oldValue, string newValue)
        {
            this.mRoot.Replace(oldValue, newValue);
        }

        public void RemoveStruckText()
        {
            RemoveStruckText(mRoot, false);
        }

        /// <summary>
        /// Empties the text written while \strike is on; a group keeps the state it starts with
        /// and its own changes end with it.
        /// </summary>
        private static void RemoveStruckText(RTFGroup group, bool struck)
        {
            // Only text sections are emptied; control words such as \par inside a struck run stay,
            // and \plain ends strike as well as \strike0.
            for (int i = 0; i < group.SectionCount; i++)
            {
                RTFSection s = group.Section(i);
                if (s.IsGroupMarker)
                {
                    RTFGroup g = group.Group(s.GroupID);
                    if (g != null) RemoveStruckText(g, struck);
                }
                else if (s.Name == @"\strike")
                    struck = s.Value != "0";
                else if (s.Name == @"\plain")
                    struck = false;
                else if (s.Name == "" && struck)
                    s.Value = "";
            }
        }

        /// <summary>
        /// Writes the whole tree as ASCII bytes through RTFGroup.Save.
        /// </summary>
        public void Save(Stream fs)
        {
            mRoot.Save(fs);
        }
    }
}
