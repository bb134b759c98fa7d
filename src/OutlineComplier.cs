/*
 * Builds an HTML table outline of a document tree. SetRootDocument loads the tree recursively from
 * the project, starting at a root id. Depth finds the deepest level, and MakeOutlineEntry walks
 * the tree depth-first, adding one row per entry through FormatHTML. The row-colour flag is shared
 * by every call and flips on each row, so it carries over between outlines made by the same
 * instance.
 */
using System.Collections.Generic;



namespace storybox
{
    internal class OutlineComplier
    {
        /// <summary>
        /// Flipped by FormatHTML after each row so backgrounds alternate; it is not reset when a
        /// new outline starts.
        /// </summary>
        bool mColor = false;
        /// \brief Class that holds a single item in the outline
        /// 
        /// Our nodes are saved as SBDocuments and we reference their 
        /// document ids to build our tree, so think of each node as
        /// a bookmark into the database.
	    private class OutlineEntry
	    {
		    /// <summary>
		    /// Skips a child whose document is null, and skips one whose Include flag is false
		    /// unless includeUnmarked is set. The root entry itself is never filtered.
		    /// </summary>
		    public OutlineEntry(int id, bool includeUnmarked=false)
		    {
			    Document=Program.Project.OpenDocument(id);
			    List<int> children=Program.Project.GetChildrenOf(id);
			    foreach (int child in children)
			    {
                    SBDocument node= Program.Project.OpenDocument(child);
                    if ((node != null) && (node.Include || includeUnmarked)) {
                        Children.Add(new OutlineEntry(child, includeUnmarked));
                    }
			    }
		    }
		    private List<OutlineEntry> mChildren=new List<OutlineEntry>();
		    public SBDocument Document { get; set; }
		    public List<OutlineEntry> Children
		    {
			    get
			    {
				    return mChildren;
			    }
		    }
		    /// <summary>
		    /// Recomputed recursively on each read: a leaf gives 1, and a root whose only child is
		    /// a leaf gives 2.
		    /// </summary>
		    public int Depth
		    {
			    get
			    {
                    int level = 1;
                    int highestLevel = 0;
				    foreach (OutlineEntry entry in Children)
				    {
					    if ( entry.Depth > highestLevel)
					    {
						    highestLevel= entry.Depth;
					    }
				    }
				    return level + highestLevel;
			    }
		    }
	    };
	    public bool IncludeUnmarked
        {
	       get;
	        set;
        }

        private OutlineEntry OutlineRoot
        {
            get;
            set;
        }

	    public void SetRootDocument(int rootId)
	    {
            OutlineRoot = new OutlineEntry(rootId, IncludeUnmarked);
	    }

        public string MakeHTMLOutline(int rootId)
        {
             SetRootDocument(rootId);
             int depth = OutlineRoot.Depth;
             string result = "<html><body><table>\r\n";
             result += MakeOutlineEntry(0, depth, OutlineRoot, 0);
             result += "</table></body></html>";
             return result;
        }
	    /// <summary>
	    /// Type 0 adds an HTML row, while type 1 adds nothing for this entry but still recurses.
	    /// Children get indent plus one.
	    /// </summary>
	    private string MakeOutlineEntry(int indent, int totalDepth, OutlineEntry entry, int type)
	    {
		    string text="";
            int t = type;
            switch (t)
            {
                case 0: // HTML
                    text += FormatHTML(indent, totalDepth, entry);
                    break;
                case 1:
                    break;
            }
            indent++;
            foreach (OutlineEntry child in entry.Children)
			{
				text +=MakeOutlineEntry(indent, totalDepth, child, type);
			}
			return text;
	    }
        private string FormatHTML(int indent, int totalDepth, OutlineEntry entry)
        {
            string text = "<tr>";
            if (mColor)
            {
                text = "<tr bgcolor=AliceBlue>";
            }
            mColor = !mColor;
            for (int i = 0; i < indent; i++)
            {
                text += "<td></td>";
            }
            text=text+"<td><strong>"+entry.Document.Title+"</strong></td>";
            // Pads so synopses line up in one column. With totalDepth 3 and indent 1, the row gets
            // one leading cell, the title, two trailing cells, then the synopsis.
            for (int i = indent; i<totalDepth; i++)
            {
                text += "<td></td>";
            }
            text=text+"<td>" + entry.Document.Synopsis + "</td></tr>\r\n";
            return text;
        }
    }
}
