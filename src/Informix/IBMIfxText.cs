/*
 * Models the Informix TEXT column type. The constructor sets the type code and makes both lists
 * hold only TEXT. GetFormalDecl writes the type with an optional "IN" storage clause and an
 * optional DEFAULT clause.
 */
using System;
using System.Collections;
using IBM.Data.Tools.DataType.Common;


namespace IBM.Data.Tools.Provider.DB2.Informix
{
	public class IBMIfxText : VSDataTypeIfx
	{
		public IBMIfxText ()
			: base ()
		{
			m_type = VSDataType.SQL_TYPE_TEXT;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes= ReSetPromotionalDataTypeList();
		}
		public override SortedList ReSetPromotionalDataTypeList ()
		{
			this.m_PromotionalDataTypes.Clear();
			this.m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_TEXT , VSDataType.SQL_TYPE_TEXT );
			return this.m_PromotionalDataTypes;
		}
		public override SortedList ReSetCompatibilityDataTypeList ()
		{
			this.m_compatibleDataTypes.Clear();
			this.m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_TEXT , VSDataType.SQL_TYPE_TEXT );
			return this.m_compatibleDataTypes;
		}
		
		public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
		{
			string strSQL = null;
			// The whitespace check keeps a blank storage name from producing a dangling " IN ". A
			// name like "tblspace" gives Type plus " IN tblspace".
			if( null == StorageForTextByte || StorageForTextByte.Trim().Length <= 0 )
			{
				strSQL = Type;
			}
			else
			{
				strSQL = Type + " IN " + StorageForTextByte;
			}
			if( !includeDefValue )
				return strSQL;
			// The DEFAULT value is appended as it stands after tab separators. It is not quoted or
			// checked against the type.
			return strSQL + "\tDEFAULT\t" + DefaultValue;
		}
	}
}
