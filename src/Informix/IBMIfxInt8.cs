/*
 * Models the Informix INT8 column type. The constructor sets the type code, and both the
 * compatibility and promotion lists hold only INT8. The declaration text comes from the inherited
 * GetFormalDecl.
 */
using System.Collections;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	public class IBMIfxInt8 : VSDataTypeIfx
	{
		public IBMIfxInt8 ()
			: base ()
		{
			m_type = VSDataType.SQL_TYPE_INT8;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes= ReSetPromotionalDataTypeList();
		}
		public override SortedList ReSetPromotionalDataTypeList ()
		{
			// The list is cleared before Add because SortedList rejects a duplicate key, so a
			// second reset still succeeds.
			this.m_PromotionalDataTypes.Clear();
			this.m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_INT8 , VSDataType.SQL_TYPE_INT8 );
			return this.m_PromotionalDataTypes;
		}
		public override SortedList ReSetCompatibilityDataTypeList ()
		{
			this.m_compatibleDataTypes.Clear();
			this.m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_INT8 , VSDataType.SQL_TYPE_INT8 );
			return this.m_compatibleDataTypes;
		}
	}
}
