/*
 * Keeps fonts in table order, where a font's position is the \f index used in the text. The list
 * is filled from the subgroups of a \fonttbl group, merged with another table to get an index
 * remap, and rebuilt as a group that numbers fonts from 0 by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace storybox
{
    class RTFFontTable
    {
        List<RTFFont> mFonts = new List<RTFFont>();

        public int Count
        {
            get
            {
                return mFonts.Count;
            }
        }

        private RTFFont Entry(int index)
        {
            if (index < mFonts.Count)
                return mFonts[index];

            return null;
        }

        public void SetFont(int index, RTFFont f)
        {
            if (index < mFonts.Count && index >= 0)
                mFonts[index] = f;
        }

        public void AddFont(System.Drawing.Font f)
        {
            mFonts.Add(new RTFFont(f));
        }

        public bool LoadFromFontTableGroup(RTFGroup group)
        {
            if (group.GroupType != RTFGroup.EGroupType.FONT_TABLE)
                return false;

            // Only subgroups are read, so font entries written without braces directly inside
            // \fonttbl are not collected.
            for (int i = 0; i < group.GroupCount; i++)
            {
                RTFFont f = new RTFFont();

                if (f.LoadFontFromGroup(group.Group(i)))
                {
                    mFonts.Add(f);
                }
            }

            return true;
        }

        /// <summary>
        /// map[i] gives this table's index for ft's font i, where a match needs equal name,
        /// charset, pitch and family; fonts without a match are appended. This table [A, B] merged
        /// with [A, C] gives map {0, 2}.
        /// </summary>
        public int[] Merge(RTFFontTable ft)
        {
            int[] map = new int[ft.Count];

            bool found = false;

            for (int i = 0; i < ft.Count; i++)
            {
                found = false;

                for (int j = 0; j < mFonts.Count; j++)
                {
                    if (Entry(j).IsEqual(ft.Entry(i)))
                    {
                        map[i] = j;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    mFonts.Add(ft.Entry(i));
                    map[i] = mFonts.Count - 1;
                }
            }

            return map;
        }

        /// <summary>
        /// Each font is written with its list position as its \f number, which lines up with the
        /// values UpdateFontValues writes from a Merge map.
        /// </summary>
        public RTFGroup GetFontTableGroup()
        {
            string table = @"{\fonttbl";

            for (int i = 0; i < mFonts.Count; i++)
            {
                RTFFont font = mFonts[i];

                table += font.GetFontGroupString(i);
            }

            table += "}";

            RTFGroup group = new RTFGroup();
            group.Load(table, 0);

            return group;
        }
    }
}
