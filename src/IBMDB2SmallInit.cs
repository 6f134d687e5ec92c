/*
 * Describes the SMALLINIT column type. The constructor sets the type code, length and default and
 * fills the promotion and compatibility lists held in base fields. ConvertValue turns text into a
 * 16-bit integer, or returns null when the text does not fit.
 */
using System;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	public class IBMDB2SmallInit : VSDataTypeDB2
	{
		public IBMDB2SmallInit() : base()
		{
			m_type = VSDataType.SQL_TYPE_SMALLINIT; 
			m_length = VSDataType.SQL_DEFAULT_SMALLINT_LENGTH; 
			m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_SMALLINIT; 
			// The Clear call inside each reset method needs these base fields to hold lists
			// already when the constructor runs.
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList(); 
			m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		} 

		//Convert value from string to actual type of data. Return null for invalid input.
		public override object ConvertValue( string val ) 
		{ 

			// The range is -32768..32767. "40000" overflows and "1e3" fails to parse, and both are
			// caught and returned as null; "123" gives 123.
			try 

			{ 
				return Convert.ToInt16(val); 
			} 

			catch(Exception ) 

			{ 
				return null; 
			} 

		} 

		public override System.Collections.SortedList ReSetPromotionalDataTypeList() 
		{ 
			m_PromotionalDataTypes.Clear(); 

			// The promotion list covers SMALLINIT and each wider numeric type up to DOUBLE, six
			// entries in all.
			m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_SMALLINIT, VSDataType.SQL_TYPE_SMALLINIT); 
			m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_INTEGER, VSDataType.SQL_TYPE_INTEGER); 
			m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_BIGINT, VSDataType.SQL_TYPE_BIGINT); 
			m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_DECIMAL, VSDataType.SQL_TYPE_DECIMAL); 
			m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_REAL, VSDataType.SQL_TYPE_REAL); 
			m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_DOUBLE, VSDataType.SQL_TYPE_DOUBLE); 

			return m_PromotionalDataTypes; 
		} 

		public override System.Collections.SortedList ReSetCompatibilityDataTypeList() 
		{ 
			m_compatibleDataTypes.Clear(); 

			// Compatibility adds the character types CHARACTER and VARCHAR to the numeric types.
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CHARACTER, VSDataType.SQL_TYPE_CHARACTER); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_SMALLINIT, VSDataType.SQL_TYPE_SMALLINIT); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_INTEGER, VSDataType.SQL_TYPE_INTEGER); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_BIGINT, VSDataType.SQL_TYPE_BIGINT); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_DECIMAL, VSDataType.SQL_TYPE_DECIMAL); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARCHAR,VSDataType.SQL_TYPE_VARCHAR); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_DOUBLE, VSDataType.SQL_TYPE_DOUBLE); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_REAL, VSDataType.SQL_TYPE_REAL); 

			return m_compatibleDataTypes; 
		} 
	}
}
