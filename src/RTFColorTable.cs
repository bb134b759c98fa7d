/*
 * Keeps an RTF color table as an ordered list, where a color's position is the index that \cf and
 * similar controls use. The list is filled from a parsed \colortbl group, merged with another
 * document's table to get an index remap, and written back out as a freshly parsed group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace storybox
{
    class RTFColorTable
    {
        List<Color> mColors = new List<Color>();

        public bool LoadFromColorTableGroup(RTFGroup group)
        {
            if (group.GroupType != RTFGroup.EGroupType.COLOR_TABLE)
                return false;

            Color c = Color.Black;
            // Starts at 1 because section 0 of the group is the \colortbl control word itself.
            int index = 1;

            while (index < group.SectionCount)
            {
                // Each call consumes sections up to and including the next ';' and yields one
                // color, so the empty first entry ";" becomes black at index 0 and list positions
                // match the RTF indexes.
                index = GetNextColor(out c, index, group);
                mColors.Add(c);
            }

            return true;
        }

        /// <summary>
        /// Returns the index just past the terminating ';', or SectionCount if none is found; any
        /// channel the entry does not name stays 0.
        /// </summary>
        private int GetNextColor(out Color c, int start, RTFGroup group)
        {
            int index = start;
            int r = 0, g = 0, b = 0;

            while (index < group.SectionCount)
            {
                RTFSection entry = group.Section(index);

                if (entry != null)
                {
                    if (entry.Display[0] == ';')
                    {
                        index++;
                        break;
                    }

                    if (entry.Name == @"\red")
                    {
                        r = Convert.ToInt32(entry.Value);
                    }
                    else if (entry.Name == @"\blue")
                    {
                        b = Convert.ToInt32(entry.Value);
                    }
                    else if (entry.Name == @"\green")
                    {
                        g = Convert.ToInt32(entry.Value);
                    }
                }

                index++;
            }

            c = Color.FromArgb(r, g, b);

            return index;
        }

        public int Count
        {
            get
            {
                return mColors.Count;
            }
        }

        /// <summary>
        /// Indexes at or past the count give black.
        /// </summary>
        public Color Entry(int index)
        {
            if (index < mColors.Count)
                return mColors[index];

            return Color.Black;
        }
        
        public void SetColor(int index, Color c) 
        {
            if (index < mColors.Count && index >= 0)
                mColors[index] = c;
        }
        
        public void AddColor(Color c)
        {
            mColors.Add(c);
        }

        /// <summary>
        /// Returns a map where map[i] is this table's index for ct's color i, appending colors not
        /// already present; merging [black, red] into [black, blue] gives map {0, 2} and leaves
        /// this table as [black, blue, red]. A duplicate color maps to its first match.
        /// </summary>
        public int[] Merge(RTFColorTable ct)
        {
            int[] map = new int[ct.Count];

            bool found = false;
            
            for (int i = 0; i < ct.Count; i++)
            {
                found = false;
                
                for (int j = 0; j < mColors.Count; j++)
                {
                    if (Entry(j) == ct.Entry(i))
                    {
                        map[i] = j;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    mColors.Add(ct.Entry(i));
                    map[i] = mColors.Count - 1;
                }
            }

            return map;
        }

        public RTFGroup GetColorTableGroup()
        {
            RTFGroup group = new RTFGroup();
            
            string table = @"{\colortbl ;";

            // Starts at 1 and writes an empty first entry instead, because RTF reserves index 0
            // for the automatic color, which the loaded table also holds as an empty entry.
            for (int i = 1; i < mColors.Count; i++)
            {
                Color c = mColors[i];

                table = table + @"\red" + c.R.ToString();
                table = table + @"\green" + c.G.ToString();
                table = table + @"\blue" + c.B.ToString();

                table += ";";
            }

            table += "}";

            group.Load(table, 0);

            return group;
        }
    }
}
