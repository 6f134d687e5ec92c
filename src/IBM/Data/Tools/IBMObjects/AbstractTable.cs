using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// What tables and views share: their columns, keyed 1..n in column order, and their
    /// triggers.
    /// </summary>
    public class AbstractTable : ServerCore
    {
        private SortedList listOfColumns = new SortedList();
        private List<ITrigger> listOfTriggers = new List<ITrigger>();

        public AbstractTable()
        {
        }

        [XmlIgnore]
        public SortedList ListOfColumns
        {
            get { return listOfColumns; }
            set { listOfColumns = value; }
        }

        [XmlIgnore]
        public List<ITrigger> ListOfTriggers
        {
            get { return listOfTriggers; }
            set { listOfTriggers = value; }
        }

        /// <summary>Adds a column after the last one and makes this table its parent.</summary>
        public void AddColumn(Column column)
        {
            AddChild(listOfColumns, column);
        }

        // The XmlSerializer form of the lists above.
        [XmlElement("Column")]
        public Column[] ColumnsXml { get { return ToArray<Column>(listOfColumns); } set { listOfColumns = ToSortedList(value); } }

        [XmlElement("Trigger")]
        public Trigger[] TriggersXml { get { return listOfTriggers.ConvertAll(t => (Trigger)t).ToArray(); } set { listOfTriggers = new List<ITrigger>(value ?? new Trigger[0]); } }
    }
}
