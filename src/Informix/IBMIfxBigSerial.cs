/*
 * Models the Informix BIGSERIAL column type. The constructor sets the type code and makes both the
 * compatibility list and the promotion list hold only BIGSERIAL. GetFormalDecl writes the column
 * declaration text.
 */
using System;
using System.Collections;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	public class IBMIfxBigSerial : VSDataTypeIfx
	{
		public IBMIfxBigSerial ()
			: base ()
		{
			m_type = VSDataType.SQL_TYPE_BIGSERIAL;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes= ReSetPromotionalDataTypeList();
		}

		public override SortedList ReSetPromotionalDataTypeList ()
		{
			// The list is cleared first because SortedList.Add throws on a key that is already
			// present, so calling this again does not fail.
			this.m_PromotionalDataTypes.Clear();
			this.m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_BIGSERIAL , VSDataType.SQL_TYPE_BIGSERIAL );
			return this.m_PromotionalDataTypes;
		}
		
		public override SortedList ReSetCompatibilityDataTypeList ()
		{
			this.m_compatibleDataTypes.Clear();
			this.m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_BIGSERIAL , VSDataType.SQL_TYPE_BIGSERIAL );
			return this.m_compatibleDataTypes;
		}
		public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
		{
			string strSQL = null ;
			// A start of 1000 gives Type plus " ( 1000 )". Zero or a negative start leaves the
			// parentheses out. No DEFAULT clause is added whatever includeDefValue is.
			if( StartIndexForSerial > 0 )
				strSQL = Type + " ( "+
					   StartIndexForSerial +
					   " )" ;
			else
				strSQL = Type ;
			return strSQL;
		}
	}
}
