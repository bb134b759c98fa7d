/*
 * Represents one piece of a group's contents: a text run (empty name, with the text as the value),
 * a control word (a name starting with a backslash, a value and the delimiter that followed it),
 * or a group marker whose name is "{" followed by the child's index. Display gives back the
 * written text of text and control sections; RTFGroup expands markers itself.
 */
using System;

namespace storybox
{
    public class RTFSection
    {
        string mName;
        string mValue;
        string mSeparator = "";

        /// <summary>
        /// A marker's value stays null, so Replace and the color and font rewrites pass over it.
        /// </summary>
        public RTFSection(int groupId)
        {
            mName = "{" + groupId.ToString();
        }

        public RTFSection(string value)
        {
            mName = "";
            mValue = value;
        }

        public RTFSection(string controlName, string controlValue)
        {
            mName = controlName;
            mValue = controlValue;
        }

        public RTFSection(string controlName, string controlValue, string separator)
        {
            mName = controlName;
            mValue = controlValue;
            mSeparator = separator;
        }

        public bool IsGroupMarker
        {
            get
            {
                if (mName.Length > 0 && mName[0] == '{')
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Setting changes only markers; reading from a section that is not a marker gives -1.
        /// </summary>
        public int GroupID
        {
            set
            {
                if (IsGroupMarker)
                {
                    mName = "{" + value.ToString();
                }
            }
            get
            { 
                if (IsGroupMarker)
                {
                    return Convert.ToInt32(mName.Substring(1));
                }

                return -1;
            }
        }

        /// <summary>
        /// For example, name "\fs", value "24" and separator " " display as "\fs24 "; a text
        /// section displays its value alone.
        /// </summary>
        public string Display
        {
            get
            {
                if (mName.Length > 0)
                {
                    return mName + mValue + mSeparator;
                }

                return mValue;
            }
        }

        public string Name
        {
            set
            {
                mName = value;
            }

            get
            {
                return mName;
            }
        }

        public string Value
        {
            set
            {
                mValue = value;
            }

            get
            {
                return mValue;
            }
        }

        public string Separator
        {
            set
            {
                mSeparator = value;
            }

            get
            {
                return mSeparator;
            }
        }
    }
}
