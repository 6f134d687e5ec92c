/*
 * Models the Informix BYTE column type. The constructor sets the type code and makes the
 * compatibility and promotion lists hold only BYTE. GetFormalDecl writes the declaration, with an
 * optional storage clause and an optional DEFAULT clause.
 */
using System;
using System.Collections;
using IBM.Data.Tools.DataType.Common;


namespace IBM.Data.Tools.Provider.DB2.Informix
{
	public class IBMIfxByte : VSDataTypeIfx
	{
		public IBMIfxByte ()
			: base ()
		{
			// The type code is set before the list resets. The reset methods clear the existing
			// lists in place, so those lists must already exist at this point.
			m_type = VSDataType.SQL_TYPE_BYTE;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes= ReSetPromotionalDataTypeList();
		}
		public override SortedList ReSetPromotionalDataTypeList ()
		{
			this.m_PromotionalDataTypes.Clear();
			this.m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_BYTE , VSDataType.SQL_TYPE_BYTE );
			return this.m_PromotionalDataTypes;
		}
		public override SortedList ReSetCompatibilityDataTypeList ()
		{
			this.m_compatibleDataTypes.Clear();
			this.m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_BYTE , VSDataType.SQL_TYPE_BYTE );
			return this.m_compatibleDataTypes;
		}
		
		public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
		{
			string strSQL = null;
			// A null, empty or all-whitespace storage name falls back to the bare type. A name
			// like "blobspace1" gives Type plus " IN blobspace1".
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
			// The default is separated by tab characters, not spaces, and is added as it stands,
			// even when DefaultValue is empty.
			return strSQL + "\tDEFAULT\t" + DefaultValue;
		}
	}
}
