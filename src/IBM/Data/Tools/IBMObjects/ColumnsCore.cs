using System.Xml.Serialization;
using System.Collections;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// An object made of columns (a key or an index): the columns in key order, keyed 1..n, each
    /// a Column or a column name.
    /// </summary>
    public class ColumnsCore : ServerCore
    {
        private SortedList listOfColumns = new SortedList();
        private bool unique;

        public ColumnsCore()
        {
        }

        [XmlIgnore]
        public SortedList ListOfColumns
        {
            get { return listOfColumns; }
            set { listOfColumns = value; }
        }

        /// <summary>The key's values are unique: always so for a primary or unique key.</summary>
        public bool IsUnique() { return unique; }
        public void SetUnique(bool value) { unique = value; }

        /// <summary>Whether the key has the columns DDL needs: at least one.</summary>
        public bool IsComplete()
        {
            return listOfColumns.Count != 0;
        }

        /// <summary>Adds a column (a Column or a name) after the last one.</summary>
        public void AddColumn(object column)
        {
            listOfColumns.Add(listOfColumns.Count + 1, column);
        }

        /// <summary>The column names in key order, separated by ", ".</summary>
        public override string ToString()
        {
            string list = "";
            foreach (object column in listOfColumns.Values)
            {
                Core core = column as Core;
                string name = core != null ? core.Name : (column == null ? null : column.ToString());
                if (name == null || name.Length == 0)
                    continue;
                if (list.Length != 0)
                    list += ", ";
                list += name;
            }
            return list;
        }

        /// <summary>The XmlSerializer form of the columns: their names in key order.</summary>
        [XmlElement("ColumnName")]
        public string[] ColumnNamesXml
        {
            get { return ToString().Split(new string[] { ", " }, System.StringSplitOptions.RemoveEmptyEntries); }
            set { listOfColumns = ToSortedList(value); }
        }
    }
}
