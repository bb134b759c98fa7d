/*
 * Keeps column widths for several grids, each table keyed by column name with an integer width.
 * All tables are static and internal, so every part of the assembly reads and writes the same
 * shared instances.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using Telerik.WinControls;
using Telerik.WinControls.UI;

class GridColumnWidths
{
    /// <summary>
    /// This table and the other numbered ones start empty, so a lookup by key fails until entries
    /// are added.
    /// </summary>
    internal static Dictionary<string, int> grid1Widths=new Dictionary<string,int>();
    internal static Dictionary<string, int> grid2Widths = new Dictionary<string, int>();
    internal static Dictionary<string, int> grid3Widths = new Dictionary<string, int>();
    internal static Dictionary<string, int> grid4Widths = new Dictionary<string, int>();
    internal static Dictionary<string, int> grid5Widths = new Dictionary<string, int>();
    internal static Dictionary<string, int> grid6Widths = new Dictionary<string, int>();
    internal static Dictionary<string, int> grid7Widths = new Dictionary<string, int>();
    /// <summary>
    /// Only this table has preset entries: six columns, for example "name" maps to 185.
    /// </summary>
    internal static Dictionary<string, int> storyGridWidths = new Dictionary<string, int>() { {"id",59 },{"name",185 },{"article",100 },{"title",140 },{"registered",109 },{"updated",106} };
    internal static Dictionary<string, int> grid9Widths = new Dictionary<string, int>();
}
