/*
 * Models the Informix NVARCHAR column type. The constructor sets the type code and makes both
 * lists hold only NVARCHAR. GetFormalDecl writes a length and a reserve value when the length is
 * positive.
 */
using System;
using System.Collections;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	public class IBMIfxNVarchar : VSDataTypeIfx
	{
		public IBMIfxNVarchar ()
			: base ()
		{
			m_type = VSDataType.SQL_TYPE_NVARCHAR;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes= ReSetPromotionalDataTypeList();
		}

		public override SortedList ReSetPromotionalDataTypeList ()
		{
			this.m_PromotionalDataTypes.Clear();
			this.m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_NVARCHAR , VSDataType.SQL_TYPE_NVARCHAR );
			return this.m_PromotionalDataTypes;
		}
		
		public override SortedList ReSetCompatibilityDataTypeList ()
		{
			this.m_compatibleDataTypes.Clear();
			this.m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_NVARCHAR , VSDataType.SQL_TYPE_NVARCHAR );
			return this.m_compatibleDataTypes;
		}
		
		public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
		{
			string strSQL;
			// Length 255 with ReserveForNVarchar 10 gives Type plus " ( 255,10 )". A length of 0
			// or less gives the bare type and drops the reserve value.
			if( Length >= 1 )
				strSQL = Type + " ( "+
					   Length + ","+
					   ReserveForNVarchar + " )" ;
			else
				strSQL = Type ;
			if( !includeDefValue )
				return strSQL;
			return strSQL + "\tDEFAULT\t" + DefaultValue;
		}
	}
}
