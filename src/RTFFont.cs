/*
 * Models one entry of an RTF font table: its family control word, charset, pitch and name. An
 * entry is read from a font-table subgroup, compared field by field when tables are merged, and
 * written back as a "{\fN...name;}" group under a new index.
 */
using System;

namespace storybox
{
    class RTFFont
    {
        string mFontName;

        RTFFontFamily mFontFamily = new RTFFontFamily();

        int mCharset;

        /// <summary>
        /// -1 means no \fprq was read, and then no \fprq is written.
        /// </summary>
        int mPitch = -1;

        public RTFFont()
        { 
            
        }

        /// <summary>
        /// Charset stays 0 and pitch stays -1 here, so the written entry carries only the family
        /// and the name.
        /// </summary>
        public RTFFont(System.Drawing.Font f)
        {
            mFontFamily.Set(f.FontFamily.Name);
            mFontName = f.Name;
        }

        /// <summary>
        /// Returns true in every case. Text sections give the name without trailing ';'; if the
        /// name spans several text sections, the last one wins.
        /// </summary>
        public bool LoadFontFromGroup(RTFGroup group)
        {
            for (int i = 0; i < group.SectionCount; i++)
            {
                RTFSection entry = group.Section(i);

                if (entry.Name.Length > 0)
                {
                    switch (entry.Name)
                    {
                        // The source's \f number is ignored; RTFFontTable renumbers fonts by list
                        // position.
                        case @"\f":
                            break;
                        case @"\fcharset":
                            mCharset = Convert.ToInt32(entry.Value);
                            break;
                        case @"\fprq":
                            mPitch = Convert.ToInt32(entry.Value);
                            break;
                        // Other controls, and markers of nested groups, are offered as the family;
                        // RTFFontFamily.Set ignores anything that is not a family word.
                        default:
                            mFontFamily.Set(entry.Name);
                            break;
                    }

                    continue;
                }

                mFontName = entry.Value;
                mFontName = mFontName.TrimEnd(new char[] { ';' });
            }

            return true;
        }

        public bool IsEqual(RTFFont f)
        {
            return f.mFontName == mFontName && f.mCharset == mCharset && f.mPitch == mPitch && f.mFontFamily.IsEqual(mFontFamily);
        }

        /// <summary>
        /// For example, index 2 with \fswiss, charset 0, pitch 2 and name "Name" gives
        /// "{\f2\fswiss\fprq2 Name;}"; a charset of 0 is not written.
        /// </summary>
        public string GetFontGroupString(int fontIndex)
        {
            string font = "{" + @"\f" + fontIndex.ToString();

            font += mFontFamily.mFontFamily;

            if (this.mCharset > 0)
            {
                font = font + @"\fcharset" + this.mCharset.ToString();
            }

            if (this.mPitch >= 0)
            {
                font = font + @"\fprq" + this.mPitch.ToString();
            }

            font += " ";

            font = font + mFontName + ";}";

            return font;
        }
    }
}
