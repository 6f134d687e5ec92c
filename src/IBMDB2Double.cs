/*
 * Describes the DOUBLE column type. The constructor sets the type code, length and default and
 * fills the type lists, and ConvertValue parses text into a double or returns null.
 */
using System;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	public class IBMDB2Double : VSDataTypeDB2
	{
		public IBMDB2Double() : base()
		{
			m_type = VSDataType.SQL_TYPE_DOUBLE; 
			m_length = VSDataType.SQL_DEFAULT_DOUBLE_LENGTH; 
			m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_DOUBLE; 
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList(); 
			m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		} 

		//Convert value from string to actual type of data. Return null for invalid input.
		public override object ConvertValue( string val ) 
		{
			// Parsing uses the current culture, so the decimal separator follows it. Where the
			// separator is a period, "2.5" gives 2.5, and non-numeric text gives null.
			try 

			{ 
				return Convert.ToDouble(val); 
			} 

			catch(Exception ) 

			{ 
				return null; 
			} 

		} 

		public override System.Collections.SortedList ReSetPromotionalDataTypeList() 
		{ 
			m_PromotionalDataTypes.Clear(); 

			// Only DOUBLE itself is listed here, while the integer types also list wider types.
			m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_DOUBLE, VSDataType.SQL_TYPE_DOUBLE); 
			
			return m_PromotionalDataTypes; 
		} 

		public override System.Collections.SortedList ReSetCompatibilityDataTypeList() 
		{ 
			// Each type maps to itself, so the list works as a set of type codes. Clear lets the
			// method run again without a duplicate-key exception.
			m_compatibleDataTypes.Clear(); 

			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_SMALLINIT, VSDataType.SQL_TYPE_SMALLINIT); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_INTEGER, VSDataType.SQL_TYPE_INTEGER); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_BIGINT, VSDataType.SQL_TYPE_BIGINT); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_DECIMAL, VSDataType.SQL_TYPE_DECIMAL); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_DOUBLE, VSDataType.SQL_TYPE_DOUBLE); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_REAL, VSDataType.SQL_TYPE_REAL); 

			return m_compatibleDataTypes; 
		} 
	}
}
