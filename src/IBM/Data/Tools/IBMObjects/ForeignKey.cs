using System.Xml.Serialization;
using System.Collections;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A foreign key: its columns (names, keyed 1..n), the table it references and that table's
    /// columns in the same order, and its delete and update rules as the DDL spells them
    /// ("CASCADE", "SET NULL", "RESTRICT", "NO ACTION").
    /// </summary>
    public class ForeignKey : ColumnsCore, IForeignKey
    {
        private string refSchema = "";
        private string refTableName = "";
        private SortedList refColumns = new SortedList();
        private string deleteAction = "";
        private string updateAction = "";

        public ForeignKey()
        {
        }

        public string GetRefSchema()
        {
            return refSchema;
        }

        public void SetRefSchema(string value)
        {
            refSchema = value;
        }

        public string GetRefTableName()
        {
            return refTableName;
        }

        public void SetRefTableName(string value)
        {
            refTableName = value;
        }

        /// <summary>The referenced columns, names keyed 1..n.</summary>
        public SortedList GetRefColumns()
        {
            return refColumns;
        }

        public void SetRefColumns(SortedList value)
        {
            refColumns = value == null ? new SortedList() : value;
        }

        public void AddRefColumn(string name)
        {
            refColumns.Add(refColumns.Count + 1, name);
        }

        public string GetDeleteAction()
        {
            return deleteAction;
        }

        public void SetDeleteAction(string value)
        {
            deleteAction = value;
        }

        public string GetUpdateAction()
        {
            return updateAction;
        }

        public void SetUpdateAction(string value)
        {
            updateAction = value;
        }

        /// <summary>The key's columns in parentheses, e.g. "(A, B)".</summary>
        public string GetColumnList()
        {
            return "(" + ToString() + ")";
        }

        // The XmlSerializer form of the members above.
        public string RefSchema { get { return refSchema; } set { refSchema = value; } }
        public string RefTableName { get { return refTableName; } set { refTableName = value; } }
        [XmlElement("RefColumn")]
        public string[] RefColumnsXml { get { return ToArray<string>(refColumns); } set { refColumns = ToSortedList(value); } }
        public string DeleteAction { get { return deleteAction; } set { deleteAction = value; } }
        public string UpdateAction { get { return updateAction; } set { updateAction = value; } }
    }
}
