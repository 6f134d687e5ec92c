/*
 * Declares only the abstract members of the sheet for one result column of an OLE DB table
 * function, and types that column as IParameter.
 */
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Property
{
    /// <summary>The sheet of a result column of an OLE DB table function.</summary>
    public abstract class OLEDBTblFnColumnProperties : UIPropertyClass
    {
        protected OLEDBTblFnColumnProperties()
        {
        }

        /// <summary>
        /// Passes the connection to the UIPropertyClass constructor; the parameterless form relies
        /// on that base class's default constructor instead.
        /// </summary>
        protected OLEDBTblFnColumnProperties(VSConnection vsConn) : base(vsConn)
        {
        }

        public abstract IParameter ContainedObject { get; set; }
        public abstract string DataType { get; set; }
        public abstract int Length { get; set; }
        public abstract int Precision { get; set; }
        public abstract int Scale { get; set; }
        public abstract string Units { get; set; }
    }
}
