/*
 * Parses RTF text into a tree: each group holds an ordered list of sections (text runs, control
 * words and markers standing for child groups) plus its child groups. A marker's GroupID is the
 * child's index in mGroups, so output walks the sections and expands each marker in place, and
 * every change to mGroups must keep those indexes in step. Recursive methods rewrite color, font
 * and size values or replace text across the whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace storybox
{
    public class RTFGroup
    {
        /// <summary>
        /// NORMAL_GROUP is the default, kept when no typing control word is met while parsing.
        /// </summary>
        public enum EGroupType
        {
            NORMAL_GROUP,
            FONT_TABLE,
            COLOR_TABLE,
            PICTURE_GROUP,
            PLAIN_TEXT,
            IGNORABLE
        }

        EGroupType mGroupType;

        public EGroupType GroupType
        {
            get
            {
                return mGroupType;
            }
        }

        List<RTFGroup> mGroups = new List<RTFGroup>();

        public int GroupCount
        {
            get
            {
                return mGroups.Count;
            }
        }

        /// <summary>
        /// Indexes at or past the count give null; negative indexes throw.
        /// </summary>
        public RTFGroup Group(int index)
        {
            if (index < mGroups.Count)
                return mGroups[index];

            return null;
        }

        List<RTFSection> mSections = new List<RTFSection>();

        public int SectionCount
        {
            get
            {
                return mSections.Count;
            }
        }

        public RTFSection Section(int section)
        {
            if (section < SectionCount)
                return mSections[section];

            return null;
        }

        private bool Section(int index, RTFSection section)
        {
            if (index < this.SectionCount)
            {
                mSections[index] = section;
                return true;
            }

            return false;
        }

        public void AddSection(RTFSection section)
        {
            mSections.Add(section);
        }

        public void InsertSection(int index, RTFSection section)
        {
            mSections.Insert(index, section);
        }

        /// <summary>
        /// Appends the child and its marker at the end of the sections; returns the child's index.
        /// </summary>
        public int AddGroup(RTFGroup group)
        {
            int groupIndex = 0;

            mGroups.Add(group);
            groupIndex = mGroups.Count - 1;

            RTFSection markerSection = new RTFSection(groupIndex);
            AddSection(markerSection);

            return groupIndex;
        }

        /// <summary>
        /// Inserts the child at index in mGroups and its marker at sectionIndex, then adds 1 to
        /// every later marker. This relies on markers appearing in the same order as their groups,
        /// so that each later marker refers to a child that moved up by one.
        /// </summary>
        public int InsertGroup(int index, int sectionIndex, RTFGroup group)
        {
            if (index < mGroups.Count)
            {
                mGroups.Insert(index, group);
            }
            else
            {
                mGroups.Add(group);
                index = mGroups.Count - 1;
            }

            RTFSection markerSection = new RTFSection(index);
            InsertSection(sectionIndex, markerSection);

            for (int i = sectionIndex + 1; i < mSections.Count; i++)
            {
                RTFSection section = mSections[i];

                if (section.IsGroupMarker)
                {
                    section.GroupID += 1;
                }
            }

            return index;
        }

        /// <summary>
        /// Replaces the first color-table child in place, keeping its marker. With none, the new
        /// group and its marker go right after the font table's group and marker; with neither
        /// table present, the value is dropped.
        /// </summary>
        public RTFGroup ColorTable
        {
            set
            {
                for (int i = 0; i < mGroups.Count; i++)
                {
                    if (mGroups[i].GroupType == EGroupType.COLOR_TABLE)
                    {
                        mGroups[i] = value;
                        return;
                    }
                }

                for (int i = 0; i < mGroups.Count; i++)
                {
                    if (mGroups[i].GroupType == EGroupType.FONT_TABLE)
                    {
                        InsertGroup(i + 1, GroupSection(i) + 1, value);
                        return;
                    }
                }
            }
            get
            {
                for (int i = 0; i < mGroups.Count; i++)
                {
                    if (mGroups[i].GroupType == EGroupType.COLOR_TABLE)
                        return mGroups[i];
                }

                return null;
            }
        }

        /// <summary>
        /// Replaces the first font-table child in place. With none, the new group goes just before
        /// the color table's group and marker; with neither table present, the value is dropped.
        /// </summary>
        public RTFGroup FontTable
        {
            set
            {
                for (int i = 0; i < mGroups.Count; i++)
                {
                    if (mGroups[i].GroupType == EGroupType.FONT_TABLE)
                    {
                        mGroups[i] = value;
                        return;
                    }
                }

                for (int i = 0; i < mGroups.Count; i++)
                {
                    if (mGroups[i].GroupType == EGroupType.COLOR_TABLE)
                    {
                        InsertGroup(i, GroupSection(i), value);
                        return;
                    }
                }
            }
            get
            {
                for (int i = 0; i < mGroups.Count; i++)
                {
                    if (mGroups[i].GroupType == EGroupType.FONT_TABLE)
                        return mGroups[i];
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the section position of the marker for the child at groupIndex, or -1 if no
        /// marker refers to it.
        /// </summary>
        private int GroupSection(int groupIndex)
        {
            int pos = 0;

            foreach (RTFSection section in mSections)
            {
                if (section.IsGroupMarker && section.GroupID == groupIndex)
                    return pos;

                pos++;
            }

            return -1;
        }

        /// <summary>
        /// In this group and all its descendants, rewrites each control named control whose value
        /// equals currentColorIndex. A negative newColorIndex instead removes every such control,
        /// whatever its value. Removals wait until after the loop, because the list cannot change
        /// during foreach.
        /// </summary>
        private void ChangeColor(string control, int currentColorIndex, int newColorIndex)
        {
            List<RTFSection> removed = new List<RTFSection>();

            int index = 0;

            foreach (RTFSection section in mSections)
            {
                if (section.Name == control)
                {
                    index = Convert.ToInt32(section.Value);

                    if (newColorIndex >= 0)
                    {
                        if (index == currentColorIndex)
                            section.Value = newColorIndex.ToString();
                    }
                    else
                    {
                        removed.Add(section);
                    }
                }
            }

            foreach (RTFSection section in removed)
            {
                mSections.Remove(section);
            }

            foreach (RTFGroup g in mGroups)
            {
                g.ChangeColor(control, currentColorIndex, newColorIndex);
            }
        }

        public void ChangeParagraphShadingFill(int currentColorIndex, int newColorIndex)
        {
            ChangeColor("\\cfpat", currentColorIndex, newColorIndex);
        }

        public void ChangeParagraphShadingBackground(int currentColorIndex, int newColorIndex)
        {
            ChangeColor("\\cbpat", currentColorIndex, newColorIndex);
        }

        public void ChangeForgroundColor(int currentColorIndex, int newColorIndex)
        {
            ChangeColor("\\cf", currentColorIndex, newColorIndex);
        }

        public void ChangeBackgroundColor(int currentColorIndex, int newColorIndex)
        {
            ChangeColor("\\cb", currentColorIndex, newColorIndex);
        }

        public void ChangeHighlightColor(int currentColorIndex, int newColorIndex)
        {
            ChangeColor("\\highlight", currentColorIndex, newColorIndex);
        }

        /// <summary>
        /// Remaps every color-index control in the subtree through a map from RTFColorTable.Merge;
        /// with map {0, 2}, "\cf1" becomes "\cf2". An index past the end of the map becomes 0, the
        /// automatic color.
        /// </summary>
        public void UpdateColorValues(int[] indexMap)
        {
            foreach (RTFSection section in mSections)
            {
                if (section.Name == "\\cf" || section.Name == "\\cb" || section.Name == "\\highlight" || section.Name == "\\cfpat" || section.Name == "\\cbpat" || section.Name == "\\brdcf" || section.Name == "\\pncf")
                {
                    int index = Convert.ToInt32(section.Value);

                    if (index < indexMap.Length)
                        section.Value = indexMap[index].ToString();
                    else
                        section.Value = "0";
                }
            }

            foreach (RTFGroup g in mGroups)
            {
                g.UpdateColorValues(indexMap);
            }
        }

        public void ChangeFont(int oldIndex, int newIndex)
        {
            foreach (RTFSection section in mSections)
            {
                if (section.Name == "\\f")
                {
                    int index = Convert.ToInt32(section.Value);

                    if (index == oldIndex)
                        section.Value = newIndex.ToString();
                }
            }

            foreach (RTFGroup g in mGroups)
            {
                g.ChangeFont(oldIndex, newIndex);
            }
        }

        /// <summary>
        /// An oldSize of 0 sets every \fs and \afs in the subtree to newSize; RTF counts these
        /// sizes in half-points.
        /// </summary>
        public void ChangeFontSize(int oldSize, int newSize)
        {
            foreach (RTFSection section in mSections)
            {
                if (section.Name == "\\fs" || section.Name == "\\afs")
                {
                    int size = Convert.ToInt32(section.Value);

                    if(size == oldSize || oldSize == 0)
                        section.Value = newSize.ToString();
                }
            }

            foreach (RTFGroup g in mGroups)
            {
                g.ChangeFontSize(oldSize, newSize);
            }

        }

        /// <summary>
        /// Works like UpdateColorValues for \f, using a map from RTFFontTable.Merge; an index past
        /// the end of the map becomes font 0.
        /// </summary>
        public void UpdateFontValues(int[] indexMap)
        {
            foreach(RTFSection section in mSections)
            {
                if (section.Name == "\\f")
                {
                    int index = Convert.ToInt32(section.Value);

                    if (index < indexMap.Length)
                        section.Value = indexMap[index].ToString();
                    else
                        section.Value = "0";
                }
            }

            foreach (RTFGroup g in mGroups)
            {
                g.UpdateFontValues(indexMap);
            }
        }

        /// <summary>
        /// Expects rtf[startPos] to be the opening brace, reads up to the matching '}', and returns
        /// the position just past it, or rtf.Length if the text ends first. Plain characters gather
        /// into one text section until the next brace or backslash. "{\b hi}" gives a "\b" control
        /// with separator " " and a text section "hi", and returns 7.
        /// </summary>
        public int Load(string rtf, int startPos)
        {
            int pos = startPos + 1;
            int start = pos;
            bool sectEmpty = true;

            while (pos < rtf.Length)
            {
                if (rtf[pos] == '{')
                {
                    // save sect
                    if (!sectEmpty)
                    {
                        mSections.Add(new RTFSection(rtf.Substring(start, pos - start)));
                        sectEmpty = true;
                    }

                    RTFGroup group = new RTFGroup();
                    pos = group.Load(rtf, pos);

                    mGroups.Add(group);
                    mSections.Add(new RTFSection(mGroups.Count - 1));
                }
                else if (rtf[pos] == '}')
                {
                    // save sect
                    if (!sectEmpty)
                    {
                        mSections.Add(new RTFSection(rtf.Substring(start, pos - start)));
                        sectEmpty = true;
                    }

                    pos++;
                    return pos;
                }
                else if (rtf[pos] == '\\')
                {
                    // save sect
                    if (!sectEmpty)
                    {
                        mSections.Add(new RTFSection(rtf.Substring(start, pos - start)));
                        sectEmpty = true;
                    }

                    pos = HandleControl(rtf, pos);
                }
                else
                {
                    if (sectEmpty)
                    {
                        start = pos;
                        sectEmpty = false;
                    }

                    pos++;
                }
            }

            // Text left open when the input ends is kept too.
            if (!sectEmpty)
            {
                mSections.Add(new RTFSection(rtf.Substring(start, pos - start)));
            }
            
            return pos;
        }

        private bool IsNumeric(char c)
        {
            if ((c >= '0' && c <= '9') || c == '-')
                return true;

            return false;
        }

        /// <summary>
        /// Parses one control word beginning at the backslash at startPos, adds it as a section and
        /// returns the position after it. Letters form the name; once digits or '-' start, they
        /// form the value and the first other character ends the word. "\fs24 x" gives name "\fs",
        /// value "24" and separator " ".
        /// </summary>
        private int HandleControl(string rtf, int startPos)
        {
            int pos = startPos + 1;

            char c = rtf[pos];

            // Escaped \\, \{ and \} are text: they are stored as a text section as written.
            if (c == '\\' || c == '{' || c == '}')
            {
                mSections.Add(new RTFSection(rtf.Substring(startPos, 2)));
                pos++;
                return pos;
            }

            bool processing = true;

            string s_control = "";
            string s_value = "";
            string s_separator = "";

            // After the \' control, isHex takes up to two hex digits, lowercased, so "\'E9" is
            // stored with value "e9".
            bool notHex = true;
            bool isHex = false;

            string hex = "0123456789abcdef";

            while (processing)
            {
                c = rtf[pos];

                if (c == '\\' || c == ' ' || c == '}' || c == '{' || c == '\n' || c == '\r' || c == ';' ||
                    (!isHex && !notHex && !IsNumeric(c)) ||
                    (isHex && (!hex.Contains(Char.ToLower(c)) || s_value.Length >= 2)))
                {
                    processing = false;

                    // Only a space, CR, LF or CRLF is consumed and kept as the separator, so
                    // output reproduces it. A brace, backslash, ';', any other ending character,
                    // or whatever follows a hex escape (a space included) is left for Load.
                    if ((isHex && !(hex.Contains(c) && s_value.Length < 2)) || !(c == ' ' || c == '\r' || c == '\n'))
                    {
                        continue;
                    }

                    s_separator += c;

                    pos++;

                    if (c == '\r' && pos < rtf.Length && rtf[pos] == '\n')
                    {
                        s_separator += rtf[pos];
                        pos++;
                    }
                }
                else
                {
                    if ((!isHex && (IsNumeric(c) || !notHex)) || 
                        (isHex && s_value.Length < 2 && hex.Contains(Char.ToLower(c))))
                    {
                        notHex = false;

                        if (isHex)
                            s_value += Char.ToLower(c);
                        else
                            s_value += c;
                    }
                    else
                    {
                        s_control += c;

                        if (s_control == "'")
                        {
                            notHex = false;
                            isHex = true;
                        }
                    }

                    pos++;
                }
            }

            // These checks run for each control word parsed in this group, not only the first, so
            // the last typing word wins; "{\*\fonttbl" ends up as FONT_TABLE.
            if (s_control == "fonttbl")
            {
                mGroupType = EGroupType.FONT_TABLE;
            }

            if (s_control == "colortbl")
            {
                mGroupType = EGroupType.COLOR_TABLE;
            }

            if (s_control == "pict")
            {
                mGroupType = EGroupType.PICTURE_GROUP;
            }

            if (s_control == "*")
            {
                mGroupType = EGroupType.IGNORABLE;
            }

            if (s_control == "pntext")
            {
                mGroupType = EGroupType.PLAIN_TEXT;
            }

            RTFSection section = new RTFSection(@"\" + s_control, s_value, s_separator);

            mSections.Add(section);

            return pos;
        }

        /// <summary>
        /// Writes "{", then each section's Display with markers expanded recursively, then "}"; a
        /// marker whose index is past the end of mGroups is skipped.
        /// </summary>
        public string RTF
        {
            get
            {
                StringBuilder rtf = new StringBuilder();

                rtf.Append("{");

                foreach (RTFSection sect in mSections)
                {
                    if (sect.IsGroupMarker)
                    {
                        int groupID = sect.GroupID;

                        if (groupID < mGroups.Count)
                            rtf.Append(mGroups[groupID].RTF);
                    }
                    else
                    {
                        rtf.Append(sect.Display);
                    }
                }

                rtf.Append("}");

                return rtf.ToString();
            }
        }

        /// <summary>
        /// Writes the same text as RTF, with ASCIIEncoding, which turns characters above 127 into
        /// '?'.
        /// </summary>
        public void Save(Stream fs)
        {
            ASCIIEncoding ae = new ASCIIEncoding();

            byte[] bytes = ae.GetBytes("{");
            fs.Write(bytes, 0, bytes.Length);

            foreach (RTFSection sect in mSections)
            {
                if (sect.IsGroupMarker)
                {
                    int groupID = sect.GroupID;

                    if (groupID < mGroups.Count)
                        mGroups[groupID].Save(fs);
                }
                else
                {
                    bytes = ae.GetBytes(sect.Display);
                    fs.Write(bytes, 0, bytes.Length);
                }
            }

            bytes = ae.GetBytes("}");
            fs.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Replaces text in the value of every section in the subtree, both text and control values
        /// but not control names; a match split across two sections is not found. Group markers
        /// have no value and are skipped.
        /// </summary>
        public void Replace(string oldValue, string newValue)
        {
            foreach (RTFSection sect in mSections)
            {
                if (sect.Value != null)
                {
                    sect.Value = sect.Value.Replace(oldValue, newValue); 
                }
            }

            foreach (RTFGroup g in this.mGroups)
            {
                g.Replace(oldValue, newValue);
            }
        }
    }
}
