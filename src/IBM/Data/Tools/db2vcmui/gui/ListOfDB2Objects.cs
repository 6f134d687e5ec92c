using System.Collections;

namespace IBM.Data.Tools.db2vcmui.gui
{
    /// <summary>Objects of one kind that a sheet lists, keyed by name and kept in name order.</summary>
    public class ListOfDB2Objects : SortedList
    {
        public ListOfDB2Objects()
        {
        }
    }
}
