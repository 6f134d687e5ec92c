using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
    /// <summary>
    /// Represents the Datatype object for the DB2 for iSeries Data server family
    /// </summary>
    public class VSDataTypeI : VSDataTypeDB2
    {
        /// <summary>
        /// Every constructor sets the same limit, so whichever one is used, the shared value ends
        /// up the same.
        /// </summary>
        public VSDataTypeI()
        {
            // This writes a static member on VSDataType, so creating any VSDataTypeI changes the
            // default for every data type object in the process.
            VSDataType.SQL_DEFAULT_LONG_VARCHAR_LENGTH = 32681;
        }

        public VSDataTypeI(VSConnection vsConn) : base(vsConn) 
        {
            VSDataType.SQL_DEFAULT_LONG_VARCHAR_LENGTH = 32681;
        }

        public VSDataTypeI(string type) : base(type) 
        {
            VSDataType.SQL_DEFAULT_LONG_VARCHAR_LENGTH = 32681;
        }
    }
}
