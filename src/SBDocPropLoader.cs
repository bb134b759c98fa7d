/*
 * Keeps default settings for each document type and saves or loads them as text. Each type has
 * five integer settings (status, include, page break before, preserve format and a
 * table-of-contents flag), stored as one comma-separated group. The loader keeps one entry per
 * document type value below 15, and its constructor fills them with type-specific defaults. It
 * joins entries 1 to 14 with '|' and writes them under "defaultdocprops" in the program settings
 * or in the current project. Reading passes the current text as the fallback value and parses
 * segment i into entry i + 1, so entry 0 is never saved or loaded.
 */
using System;
using System.Text;

namespace storybox
{
    public class DefaultDocProperties
    {
        int mStatus = 0;
        int mInclude = 0;
        int mPageBreak = 0;
        /// <summary>
        /// PreserveFormat is the only setting that starts at 1; the rest start at 0.
        /// </summary>
        int mPreserveFormat = 1;

        public int Status
        {
            get { return mStatus; }
            set { mStatus = value; }
        }

        public int Include
        {
            get { return mInclude; }
            set { mInclude = value; }
        }

        public int PageBreakBefore
        {
            get { return mPageBreak; }
            set { mPageBreak = value; }
        }

        public int PreserveFormat
        {
            get { return mPreserveFormat; }
            set { mPreserveFormat = value; }
        }

        public int InTOC { get; set; }

        /// <summary>
        /// Fields are read by position in the order that GetString writes them. A shorter list
        /// leaves the later settings as they were: "1,0" sets only Status and Include. Segments
        /// after the fifth are ignored, and a segment that is not a number makes Convert.ToInt32
        /// throw.
        /// </summary>
        public void InitFromText(string text)
        {
            string[] props = text.Split(',');
            if (props.Length > 0)
                Status = Convert.ToInt32(props[0]);
            if (props.Length > 1)
                Include = Convert.ToInt32(props[1]);
            if (props.Length > 2)
                PageBreakBefore = Convert.ToInt32(props[2]);
            if (props.Length > 3)
                PreserveFormat = Convert.ToInt32(props[3]);
            if (props.Length > 4)
                InTOC = Convert.ToInt32(props[4]);
        }

        /// <summary>
        /// With the constructor defaults for Chapter this gives "0,1,1,1,1".
        /// </summary>
        public string GetString()
        {
            return Status + "," + Include + "," + PageBreakBefore + "," + PreserveFormat + "," + InTOC;
        }
    }

    public class DefaultDocPropLoader
    {
        /// <summary>
        /// Entries are indexed by the integer value of SBDocument.DocumentTypes. Every loop starts
        /// at Document and stops before this count.
        /// </summary>
        const int DocTypeCount = 15;

        DefaultDocProperties[] mProperties = new DefaultDocProperties[DocTypeCount];

        public DefaultDocPropLoader()
        {
            // Each type first gets a new object with the field defaults, and then the switch
            // changes a few settings. Chapter turns on page break, include and TOC. Scene turns on
            // include and turns off preserve format. Story and Act turn on include and TOC. All
            // other types keep the field defaults.
            for (SBDocument.DocumentTypes i = SBDocument.DocumentTypes.Document; (int)i < DocTypeCount; i++)
            {
                DefaultDocProperties prop = mProperties[(int)i];
                if (prop== null)
                {
                    prop = new DefaultDocProperties();
                    mProperties[(int)i] = prop;
                }
                switch (i)
                {
                    case SBDocument.DocumentTypes.Document:
                    case SBDocument.DocumentTypes.Character:
                    case SBDocument.DocumentTypes.Location:
                    case SBDocument.DocumentTypes.Item:
                        break;
                    case SBDocument.DocumentTypes.Chapter:
                        prop.PageBreakBefore = 1;
                        prop.Include = 1;
                        prop.InTOC = 1;
                        break;
                    case SBDocument.DocumentTypes.Scene:
                        prop.PreserveFormat = 0;
                        prop.Include = 1;
                        break;
                    case SBDocument.DocumentTypes.Story:
                        prop.Include = 1;
                        prop.InTOC = 1;
                        break;
                    case SBDocument.DocumentTypes.Act:
                        prop.Include = 1;
                        prop.InTOC = 1;
                        break;
                }
            }
        }

        /// <summary>
        /// The values are copied field by field into this loader's own objects, so the two loaders
        /// share no DefaultDocProperties instances and later changes to one do not reach the other.
        /// </summary>
        public void LoadFromDefaults(DefaultDocPropLoader o)
        {
            for (SBDocument.DocumentTypes i = SBDocument.DocumentTypes.Document; (int)i < DocTypeCount; i++)
            {
                ForDocType(i).Status = o.ForDocType(i).Status;
                ForDocType(i).Include = o.ForDocType(i).Include;
                ForDocType(i).PageBreakBefore = o.ForDocType(i).PageBreakBefore;
                ForDocType(i).PreserveFormat = o.ForDocType(i).PreserveFormat;
                ForDocType(i).InTOC = o.ForDocType(i).InTOC;
            }
        }

        public DefaultDocProperties ForDocType(SBDocument.DocumentTypes docType)
        {
            return mProperties[(int)docType];
        }


        /// <summary>
        /// The loop starts at index 1 and puts '|' only between entries, so the 14 groups give 13
        /// separators and no trailing one.
        /// </summary>
        string GetString()
        {
            string propString = "";
            for (int i = 1; i < mProperties.Length; i++)
            {
                propString += mProperties[i].GetString();
                if (i < mProperties.Length - 1)
                    propString += "|";
            }
            return propString;
        }

        public void LoadFromProgramDB()
        {
            // The current values are passed as the default, and ParseDocPropsString then applies
            // whatever text comes back.
            string propString = Program.ReadSetting("defaultdocprops", GetString());
            ParseDocPropsString(propString);
        }

        public void WriteToProgramDB()
        {
            Program.WriteSetting("defaultdocprops", GetString());
        }

        /// <summary>
        /// Nothing happens when no project is open; the project-level counterpart of
        /// LoadFromProgramDB.
        /// </summary>
        public void LoadFromProjectDB()
        {
            SBProject project = Program.Project;
            if (project != null)
            {
                string propString = project.LoadValue("defaultdocprops", GetString(), true);
                ParseDocPropsString(propString);
            }
        }

        public void WriteToProjectDB()
        {
            SBProject project = Program.Project;
            if (project != null)
            {
                project.SetPropertyValue("defaultdocprops", GetString());
            }
        }

        /// <summary>
        /// Segment i goes into entry i + 1, matching the offset used by GetString. Segments past
        /// the end of the array are dropped, and missing segments leave their entries unchanged.
        /// For example "2,1|0,1" updates only entries 1 and 2.
        /// </summary>
        void ParseDocPropsString(string propString)
        {
            string[] values = propString.Split('|');
            for (int i = 0; i < values.Length; i++)
            {
                if (i + 1 < mProperties.Length)
                {
                    mProperties[i + 1].InitFromText(values[i]);
                }
            }
        }
    }
}
