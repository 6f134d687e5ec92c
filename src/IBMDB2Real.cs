/*
 * Describes the REAL column type. The constructor sets the type code, length and default and fills
 * the type lists, and ConvertValue parses text as a double or returns null.
 */
using System;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	public class IBMDB2Real : VSDataTypeDB2
	{
		public IBMDB2Real() : base()
		{
			m_type = VSDataType.SQL_TYPE_REAL; 
			m_length = VSDataType.SQL_DEFAULT_REAL_LENGTH; 
			m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_REAL; 
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList(); 
			m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		} 

		//Convert value from string to actual type of data. Return null for invalid input.
		public override object ConvertValue( string val ) 
		{ 

			try 

			{ 
				// The result is a boxed double, not a float, parsed with the current culture.
				// Where the separator is a period, "1.5" gives 1.5, and "x" gives null.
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

			// REAL promotes only to itself and to DOUBLE.
			m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_REAL, VSDataType.SQL_TYPE_REAL); 
			m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_DOUBLE, VSDataType.SQL_TYPE_DOUBLE); 

			return m_PromotionalDataTypes; 
		} 

		public override System.Collections.SortedList ReSetCompatibilityDataTypeList() 
		{ 
			// Clear runs first because SortedList.Add throws on a key already present, which would
			// happen on a second call.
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
