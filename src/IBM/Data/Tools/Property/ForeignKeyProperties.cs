using System.Collections;
using IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Property
{
    /// <summary>The sheet of a foreign key: its columns, the key it refers to and its rules.</summary>
    public abstract class ForeignKeyProperties : UIPropertyClass
    {
        public abstract IForeignKey ContainedObject { get; set; }
        public abstract string Name { get; set; }
        public abstract SortedList Columns { get; set; }
        public abstract SortedList ExternalPrimaryKeys { get; set; }
        public abstract string ForeignKeyTableName { get; set; }
        public abstract string ForeignKeyTableSchema { get; set; }
        public abstract string ActionOnUpdate { get; set; }
        public abstract string ActionOnDelete { get; set; }
    }
}
