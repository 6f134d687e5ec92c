/*
 * Declares only the abstract members of a table column's sheet in the table designer. A sub-class
 * implements each one for both reading and writing, and the two protected constructors let it
 * start with or without a connection.
 */
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Property
{
    /// <summary>The sheet of a table column in the table designer.</summary>
    public abstract class TableColumnProperties : UIPropertyClass
    {
        protected TableColumnProperties()
        {
        }

        protected TableColumnProperties(VSConnection vsConn) : base(vsConn)
        {
        }

        /// <summary>
        /// Unlike the parameter sheets, this sheet is typed as IColumn rather than IParameter.
        /// </summary>
        public abstract IColumn ContainedObject { get; set; }
        public abstract string Name { get; set; }
        public abstract string DataType { get; set; }
        public abstract string DataTypeSchema { get; set; }
        public abstract string Comment { get; set; }
        public abstract bool AllowNulls { get; set; }
        public abstract bool IsPrimaryKey { get; set; }
        public abstract bool IsBinaryData { get; set; }
        public abstract bool IsPersisted { get; set; }
        public abstract bool IsIdentity { get; set; }
        public abstract int Length { get; set; }
        public abstract int Precision { get; set; }
        public abstract int Scale { get; set; }
        /// <summary>
        /// NumRowsToPersist, like Length, Precision and Scale, is a plain int, and the abstract
        /// class sets no range on it.
        /// </summary>
        public abstract int NumRowsToPersist { get; set; }
        public abstract string Formula { get; set; }
        public abstract string DefaultValue { get; set; }
        public abstract int IdentityIncrement { get; set; }
        public abstract int IdentitySeed { get; set; }
        public abstract string Units { get; set; }
    }
}
