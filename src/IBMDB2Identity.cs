/*
 * A variant of the INTEGER type: the base constructor runs first, then this one replaces the type
 * code and default.
 */
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	public class IBMDB2Identity : IBMDB2Integer
	{
		public IBMDB2Identity() 
		{
			m_type = VSDataType.SQL_TYPE_IDENTITY; 
			m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_INTEGER;
		} 
	}
}
