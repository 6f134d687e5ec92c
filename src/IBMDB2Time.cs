/*
 * Describes the TIME column type. The constructor sets the type code, length and default and fills
 * the type lists, and ConvertValue parses text into a TimeSpan rather than a DateTime.
 */
using System;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	public class IBMDB2Time : VSDataTypeDB2 
	{
		public IBMDB2Time() : base()
		{
			m_type = VSDataType.SQL_TYPE_TIME; 
			m_length = VSDataType.SQL_DEFAULT_TIME_LENGTH; 
			m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_TIME; 
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList(); 
			m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		} 

		//Convert value from string to actual type of data. Return null for invalid input.
		public override object ConvertValue( string val ) 
		{ 

			try 

			{ 
				// "10:30:15" gives 10 hours, 30 minutes and 15 seconds. Text in no TimeSpan format
				// makes Parse throw, and the catch returns null.
				return System.TimeSpan.Parse(val); 
			} 

			catch(Exception ) 

			{ 
				return null; 
			} 

		} 

		public override System.Collections.SortedList ReSetPromotionalDataTypeList() 
		{ 
			m_PromotionalDataTypes.Clear(); 

			// TIME promotes only to itself.
			m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_TIME, VSDataType.SQL_TYPE_TIME); 

			return m_PromotionalDataTypes; 
		} 

		public override System.Collections.SortedList ReSetCompatibilityDataTypeList() 
		{ 
			m_compatibleDataTypes.Clear(); 

			// The compatible types are the character types and the time and timestamp types; none
			// of them is numeric.
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CHARACTER, VSDataType.SQL_TYPE_CHARACTER); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_TIME, VSDataType.SQL_TYPE_TIME); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_TIMESTAMP, VSDataType.SQL_TYPE_TIMESTAMP); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE, VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE); 
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARCHAR,VSDataType.SQL_TYPE_VARCHAR); 

			return m_compatibleDataTypes; 
		} 
	}
}
