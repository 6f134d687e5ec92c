/*
 * Models the Informix NCHAR column type. The constructor sets the type code and makes both lists
 * hold only NCHAR. GetFormalDecl writes the length in parentheses and an optional DEFAULT clause.
 */
using System;
using System.Collections;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	public class IBMIfxNChar : VSDataTypeIfx
	{
		public IBMIfxNChar ()
			: base ()
		{
			m_type = VSDataType.SQL_TYPE_NCHAR;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes= ReSetPromotionalDataTypeList();
		}
		
		public override SortedList ReSetPromotionalDataTypeList ()
		{
			this.m_PromotionalDataTypes.Clear();
			this.m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_NCHAR , VSDataType.SQL_TYPE_NCHAR );
			return this.m_PromotionalDataTypes;
		}
		
		public override SortedList ReSetCompatibilityDataTypeList ()
		{
			this.m_compatibleDataTypes.Clear();
			this.m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_NCHAR , VSDataType.SQL_TYPE_NCHAR );
			return this.m_compatibleDataTypes;
		}
		
		public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
		{
			// Length is always written, with no check on its value. A length of 10 gives Type plus
			// " ( 10 )", and a length of 0 gives " ( 0 )".
			string strSQL = Type + " ( "+
					   Length + " )" ;
			if( !includeDefValue )
				return strSQL;
			// The DEFAULT keyword and its value are separated by tab characters, matching the
			// other Informix types here.
			return strSQL + "\tDEFAULT\t" + DefaultValue;
		}
	}
}
