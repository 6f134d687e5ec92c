/*
 * Holds a table's primary key, foreign keys, unique keys, check constraints and indexes, for the
 * designer and for XmlSerializer. Foreign keys, unique keys and constraints sit in SortedLists
 * that the Add methods fill through the shared AddChild. Indexes sit in a plain list.
 * XmlSerializer skips each collection and uses an array property instead, whose setter replaces
 * the whole collection rather than adding to it.
 */
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A table: its columns and triggers, its primary key, its foreign keys and check
    /// constraints (keyed 1..n), its indexes and the privileges held on it.
    /// </summary>
    public class Table : AbstractTable, ITable
    {
        private PrimaryKey primaryKey;
        private SortedList listOfForeignKeys = new SortedList();
        private SortedList listOfUniqueKeys = new SortedList();
        private SortedList listOfConstraints = new SortedList();
        private List<IIndex> listOfIndexes = new List<IIndex>();

        public Table()
        {
        }

        /// <summary>Null when the table has none.</summary>
        public PrimaryKey PrimaryKey
        {
            get { return primaryKey; }
            // Setting a key also makes this table its parent; setting null clears the key and sets
            // no parent.
            set
            {
                primaryKey = value;
                if (primaryKey != null)
                    primaryKey.Parent = this;
            }
        }

        /// <summary>
        /// XmlSerializer skips this list and writes it through ForeignKeysXml instead.
        /// </summary>
        [XmlIgnore]
        public SortedList ListOfForeignKeys
        {
            get { return listOfForeignKeys; }
            set { listOfForeignKeys = value; }
        }

        [XmlIgnore]
        public SortedList ListOfUniqueKeys
        {
            get { return listOfUniqueKeys; }
            set { listOfUniqueKeys = value; }
        }

        [XmlIgnore]
        public SortedList ListOfConstraints
        {
            get { return listOfConstraints; }
            set { listOfConstraints = value; }
        }

        [XmlIgnore]
        public List<IIndex> ListOfIndexes
        {
            get { return listOfIndexes; }
            set { listOfIndexes = value; }
        }

        public void AddForeignKey(ForeignKey foreignKey)
        {
            // Goes through AddChild rather than a direct Add, so the list's keys come from that
            // one shared method.
            AddChild(listOfForeignKeys, foreignKey);
        }

        public void AddUniqueKey(UniqueKey uniqueKey)
        {
            AddChild(listOfUniqueKeys, uniqueKey);
        }

        public void AddConstraint(Constraint constraint)
        {
            AddChild(listOfConstraints, constraint);
        }

        // The XmlSerializer form of the lists above.
        [XmlElement("ForeignKey")]
        public ForeignKey[] ForeignKeysXml { get { return ToArray<ForeignKey>(listOfForeignKeys); } set { listOfForeignKeys = ToSortedList(value); } }

        [XmlElement("UniqueKey")]
        public UniqueKey[] UniqueKeysXml { get { return ToArray<UniqueKey>(listOfUniqueKeys); } set { listOfUniqueKeys = ToSortedList(value); } }

        /// <summary>
        /// Two element names feed one array: a CheckConstraint is written and read as a
        /// CheckConstraint element, any other Constraint as a Constraint element.
        /// </summary>
        [XmlElement("Constraint", typeof(Constraint)), XmlElement("CheckConstraint", typeof(CheckConstraint))]
        public Constraint[] ConstraintsXml { get { return ToArray<Constraint>(listOfConstraints); } set { listOfConstraints = ToSortedList(value); } }

        /// <summary>
        /// Indexes are serialized as DB2Index elements, and the setter treats a missing array as an
        /// empty one.
        /// </summary>
        [XmlElement("Index")]
        public DB2Index[] IndexesXml { get { return listOfIndexes.ConvertAll(i => (DB2Index)i).ToArray(); } set { listOfIndexes = new List<IIndex>(value ?? new DB2Index[0]); } }
    }
}
