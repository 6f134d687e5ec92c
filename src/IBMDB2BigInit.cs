/*
 * Describes the BIGINT column type. The constructor sets its type code, length and default, then
 * fills the two type lists held in the shared base fields. ConvertValue turns edited text into a
 * 64-bit integer, or null when parsing fails.
 */
using System;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	public class IBMDB2BigInit : VSDataTypeDB2
	{
		public IBMDB2BigInit() : base()
		{
			m_type = VSDataType.SQL_TYPE_BIGINT; 
			m_length = VSDataType.SQL_DEFAULT_BIGINT_LENGTH; 
			m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_BIGINIT; 
			// Both reset methods call Clear on these fields, so the base constructor must already
			// have created the lists. Each method returns the same list object, so the assignment
			// stores it back unchanged.
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList(); 
			m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		} 

		//Convert value from string to actual type of data. Return null for invalid input.
		public override object ConvertValue( string val ) 
		{ 

			// Any parse failure is caught, so callers get null instead of an exception. For
			// example, "42" gives 42L, while "4.2" and "9223372036854775808" both give null.
			try 

			{ 
				return Convert.ToInt64(val); 
			} 

			catch(Exception ) 

			{ 
				return null; 
			} 

		} 

		public override System.Collections.SortedList ReSetPromotionalDataTypeList() 
		{ 
			// Clearing first lets the method run again without throwing, because SortedList.Add
			// rejects a key that is already present.
			m_PromotionalDataTypes.Clear(); 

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
