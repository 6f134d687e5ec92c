using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Property
{
    /// <summary>
    /// The sheet of a user-defined function parameter. The LIKE, REFERENCES, default value and storage
    /// settings belong to Informix parameters; the other platforms hide them.
    /// </summary>
    public abstract class UDFParamProperties : UIPropertyClass
    {
        protected UDFParamProperties()
        {
        }

        protected UDFParamProperties(VSConnection vsConn) : base(vsConn)
        {
        }

        /// <summary>A sheet over an existing parameter, which the sub-class keeps.</summary>
        protected UDFParamProperties(IParameter param)
        {
        }

        public abstract IParameter ContainedObject { get; set; }
        public abstract string Name { get; set; }
        public abstract string DataType { get; set; }
        public abstract string DataTypeSchema { get; set; }
        public abstract int Length { get; set; }
        public abstract int Precision { get; set; }
        public abstract int Scale { get; set; }
        public abstract bool IsBinaryData { get; set; }
        public abstract string Units { get; set; }
        public abstract string Comment { get; set; }

        /// <summary>Only Informix functions give their parameters a mode; the others have none.</summary>
        public virtual string Mode
        {
            get { return null; }
            set { }
        }

        public abstract string DataTypeStyle { get; set; }
        public abstract string Like_OwnerName { get; set; }
        public abstract string Like_TableName { get; set; }
        public abstract string Like_ColumnName { get; set; }
        public abstract string References_Type { get; set; }
        public abstract bool References_DefaultNull { get; set; }
        public abstract string DefaultValue { get; set; }
        public abstract int StartIndex { get; set; }
        public abstract string TimeQualifier { get; set; }
        public abstract string Storage { get; set; }
        public abstract int Reserve { get; set; }
    }
}
