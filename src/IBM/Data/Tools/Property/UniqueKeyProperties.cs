/*
 * Declares the members that a unique key's sheet must supply: the key object, its name, whether it
 * is unique, and its columns.
 */
using System.Collections;
using IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Property
{
    /// <summary>The sheet of a unique key.</summary>
    public abstract class UniqueKeyProperties : UIPropertyClass
    {
        public abstract IUniqueKey ContainedObject { get; set; }
        public abstract string Name { get; set; }
        public abstract bool IsUnique { get; set; }
        public abstract SortedList Columns { get; set; }
    }
}
