/*
 * Models the Informix SERIAL8 column type. The constructor sets the type code, and both lists hold
 * only SERIAL8. GetFormalDecl writes the optional start value the same way the SERIAL type does.
 */
using System;
using System.Collections;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	public class IBMIfxSerial8 : VSDataTypeIfx
	{
		public IBMIfxSerial8 ()
			: base ()
		{
			m_type = VSDataType.SQL_TYPE_SERIAL8;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes= ReSetPromotionalDataTypeList();
		}

		public override SortedList ReSetPromotionalDataTypeList ()
		{
			this.m_PromotionalDataTypes.Clear();
			this.m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_SERIAL8 , VSDataType.SQL_TYPE_SERIAL8 );
			return this.m_PromotionalDataTypes;
		}
		
		public override SortedList ReSetCompatibilityDataTypeList ()
		{
			this.m_compatibleDataTypes.Clear();
			this.m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_SERIAL8 , VSDataType.SQL_TYPE_SERIAL8 );
			return this.m_compatibleDataTypes;
		}
		public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
		{
			string strSQL = null ;
			// Only a positive start value goes in the parentheses. For example, 500 gives Type
			// plus " ( 500 )". No DEFAULT clause is written for this type.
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
