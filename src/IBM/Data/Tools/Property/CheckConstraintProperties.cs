/*
 * Declares only the abstract members of a check constraint's sheet, so every sub-class must
 * implement all five properties, each both readable and writable.
 */
using IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Property
{
    /// <summary>The sheet of a check constraint.</summary>
    public abstract class CheckConstraintProperties : UIPropertyClass
    {
        public abstract IConstraint ContainedObject { get; set; }
        public abstract string Name { get; set; }
        public abstract bool EnforceForInsertsAndUpdates { get; set; }
        public abstract string Comment { get; set; }
        public abstract string Expression { get; set; }
    }
}
