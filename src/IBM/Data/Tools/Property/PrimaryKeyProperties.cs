/*
 * Declares only abstract members of a primary key's sheet; Columns is a non-generic SortedList, so
 * its entries carry no compile-time type checks.
 */
using System.Collections;
using IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Property
{
    /// <summary>The sheet of a table's primary key.</summary>
    public abstract class PrimaryKeyProperties : UIPropertyClass
    {
        public abstract IPrimaryKey ContainedObject { get; set; }
        public abstract string Name { get; set; }
        public abstract bool IsUnique { get; set; }
        public abstract SortedList Columns { get; set; }
    }
}
