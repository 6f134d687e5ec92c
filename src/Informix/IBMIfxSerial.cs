/*
 * Models the Informix SERIAL column type. The constructor sets the type code and makes both lists
 * hold only SERIAL. GetFormalDecl adds the start value only when it is positive.
 */
using System;
using System.Collections;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	public class IBMIfxSerial : VSDataTypeIfx
	{
		public IBMIfxSerial ()
			: base ()
		{
			m_type = VSDataType.SQL_TYPE_SERIAL;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes= ReSetPromotionalDataTypeList();
		}

		public override SortedList ReSetPromotionalDataTypeList ()
		{
			this.m_PromotionalDataTypes.Clear();
			this.m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_SERIAL , VSDataType.SQL_TYPE_SERIAL );
			return this.m_PromotionalDataTypes;
		}
		
		public override SortedList ReSetCompatibilityDataTypeList ()
		{
			this.m_compatibleDataTypes.Clear();
			this.m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_SERIAL , VSDataType.SQL_TYPE_SERIAL );
			return this.m_compatibleDataTypes;
		}
		public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
		{
			string strSQL = null ;
			// A start of 100 gives Type plus " ( 100 )". Zero or a negative start gives the bare
			// type. includeDefValue is not consulted, so no DEFAULT clause is ever written.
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
