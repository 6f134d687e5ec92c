/*
 * Models the Informix LVARCHAR column type. The constructor sets the type code and makes both
 * lists hold only LVARCHAR. GetFormalDecl always writes the length in parentheses.
 */
using System;
using System.Collections;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	public class IBMIfxLVarchar : VSDataTypeIfx
	{
		public IBMIfxLVarchar ()
			: base ()
		{
			m_type = VSDataType.SQL_TYPE_LVARCHAR;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes= ReSetPromotionalDataTypeList();
		}
		public override SortedList ReSetPromotionalDataTypeList ()
		{
			this.m_PromotionalDataTypes.Clear();
			this.m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_LVARCHAR , VSDataType.SQL_TYPE_LVARCHAR );
			return this.m_PromotionalDataTypes;
		}
		public override SortedList ReSetCompatibilityDataTypeList ()
		{
			this.m_compatibleDataTypes.Clear();
			this.m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_LVARCHAR , VSDataType.SQL_TYPE_LVARCHAR );
			return this.m_compatibleDataTypes;
		}
		public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
		{
			// Length is always written, even when it is zero or negative. For a length of 2048 the
			// result is Type plus " ( 2048 )".
			string strSQL = Type + " ( "+
				Length + " )" ;
			if( !includeDefValue )
				return strSQL;
			return strSQL + "\tDEFAULT\t" + DefaultValue;

		}
	}
}
