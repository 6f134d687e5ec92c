/*
 * Models the Informix SMALLFLOAT column type. The constructor sets the type code, and both the
 * compatibility and promotion lists hold only SMALLFLOAT. The declaration text comes from the
 * inherited GetFormalDecl.
 */
using System.Collections;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	public class IBMIfxSmallFloat : VSDataTypeIfx
	{
		public IBMIfxSmallFloat ()
			: base ()
		{
			m_type = VSDataType.SQL_TYPE_SMALLFLOAT;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes= ReSetPromotionalDataTypeList();
		}
		public override SortedList ReSetPromotionalDataTypeList ()
		{
			this.m_PromotionalDataTypes.Clear();
			this.m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_SMALLFLOAT , VSDataType.SQL_TYPE_SMALLFLOAT );
			return this.m_PromotionalDataTypes;
		}
		public override SortedList ReSetCompatibilityDataTypeList ()
		{
			// Clearing first keeps Add from throwing on the duplicate key when the list is reset
			// again.
			this.m_compatibleDataTypes.Clear();
			this.m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_SMALLFLOAT , VSDataType.SQL_TYPE_SMALLFLOAT );
			return this.m_compatibleDataTypes;
		}
	}
}
