using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	/// <summary>
	/// Provides DB2 for z/OS specific implementation of VSDataType - see base class comments
	/// </summary>
	public class VSDataTypeZ : VSDataTypeDB2
	{
		public VSDataTypeZ()
		{
			// This writes to a static member of VSDataType, so it changes the default for every
			// data type instance, not just this one. Each constructor sets it again.
			VSDataType.SQL_DEFAULT_LONG_VARCHAR_LENGTH = 4004;
		}
		public VSDataTypeZ(VSConnection vsConn):
			base(vsConn)
		{
			VSDataType.SQL_DEFAULT_LONG_VARCHAR_LENGTH = 4004;
		}
		public VSDataTypeZ(string type) : base(type)
		{
			VSDataType.SQL_DEFAULT_LONG_VARCHAR_LENGTH = 4004;
		}
	} 
}
