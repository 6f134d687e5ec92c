/*
 * Describes the INTEGER column type and serves as the base of IBMDB2Identity. The constructor
 * stores the type code, length and default, then builds the promotion and compatibility lists.
 * ConvertValue parses text into a 32-bit integer and gives null on failure.
 */
using System;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	public class IBMDB2Integer : VSDataTypeDB2
	{
		public IBMDB2Integer() : base()
		{
			m_type = VSDataType.SQL_TYPE_INTEGER; 
			m_length = VSDataType.SQL_DEFAULT_INTEGER_LENGTH; 
			m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_INTEGER; 
			// The reset methods clear and refill the existing base lists and return them, so these
			// assignments keep the same objects. A subclass constructor runs after this one and
			// finds the lists already filled.
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList(); 
			m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		} 

		//Convert value from string to actual type of data. Return null for invalid input.
		public override object ConvertValue( string val ) 
		{ 

			// Values outside -2147483648..2147483647 raise an overflow that is caught. For
			// example, "3000000000" yields null and "-7" yields -7.
			try 

			{ 
				return Convert.ToInt32(val); 
			} 

			catch(Exception ) 

			{ 
				return null; 
			} 

		} 

		public override System.Collections.SortedList ReSetPromotionalDataTypeList() 
		{ 
			m_PromotionalDataTypes.Clear(); 

			// The promotion list holds INTEGER and every wider numeric type, from BIGINT up to
			// DOUBLE.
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
