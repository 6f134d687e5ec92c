/*
 * Models the Informix DATETIME column type. The constructor sets the type code and a preset
 * default value, and makes both lists hold only DATETIME. GetFormalDecl writes the type, its time
 * qualifier and an optional DEFAULT.
 */
using System;
using System.Collections;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	public class IBMIfxDateTime : VSDataTypeIfx
	{
		public IBMIfxDateTime ()
			: base ()
		{
			m_type = VSDataType.SQL_TYPE_DATETIME;
			// DATETIME is the only type shown here that sets m_defaultValue in its constructor.
			// The other types keep whatever the base constructor left.
			m_defaultValue = VSDataType.SQL_DEFAULT_IDS_VALUE_DATETIME;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes= ReSetPromotionalDataTypeList();
		}

		public override SortedList ReSetPromotionalDataTypeList ()
		{
			this.m_PromotionalDataTypes.Clear();
			this.m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_DATETIME , VSDataType.SQL_TYPE_DATETIME );
			return this.m_PromotionalDataTypes;
		}
		
		public override SortedList ReSetCompatibilityDataTypeList ()
		{
			this.m_compatibleDataTypes.Clear();
			this.m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_DATETIME , VSDataType.SQL_TYPE_DATETIME );
			return this.m_compatibleDataTypes;
		}

		public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
		{
			// The qualifier is always added after a single space. If TimeQualifierForDateTime is
			// empty, the text ends with a trailing space.
			string strSQL = Type + " " + TimeQualifierForDateTime ;

			if( !includeDefValue )
				return strSQL;
			return strSQL + "\tDEFAULT\t" + DefaultValue;
		}
	}
}
