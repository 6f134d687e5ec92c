/*
 * Describes the ROWID column type, whose values are handled as byte arrays. ConvertValue turns
 * text into UTF-8 bytes and ConvertToString decodes a parameter's bytes back, so text survives the
 * round trip. The type lists are rebuilt the same way as for the numeric types.
 */
using System;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	public class IBMDB2RowId : VSDataTypeDB2 
	{
		public IBMDB2RowId() : base()
		{
			m_type = VSDataType.SQL_TYPE_ROWID; 
			m_length = VSDataType.SQL_DEFAULT_ROWID_LENGTH; 
			m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_ROWID; 
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList(); 
			m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		} 
        
		//Convert value from string to actual type of data. Return null for invalid input.
		//ROWID was shown as bytes[].

		public override object ConvertValue(string val)
		{
			try 
			{
				// A null string makes GetBytes throw; the exception is caught and null is
				// returned. For example, "AB" gives the two bytes 0x41 and 0x42.
				return System.Text.Encoding.UTF8.GetBytes(val);
			} 				     
				
			catch(Exception ) 	
			{ 
				return null; 
			}
		}

		public override string ConvertToString(System.Data.Common.DbParameter dbParam)
		{            
			IBM.Data.DB2.DB2Parameter param = dbParam as IBM.Data.DB2.DB2Parameter;

			// A null Value and DBNull both mean there is no row id, and both return null rather
			// than text.
			if(param.Value == null)
			{
				return null; 
			} 
			
			else if(param.Value.Equals(System.DBNull.Value)) 
			{ 
				return null; 
			}
			
			else
			{ 
               // Value must hold a byte array here. Bytes that are not valid UTF-8 decode to
               // replacement characters.
               return System.Text.Encoding.UTF8.GetString((byte[])param.Value);
			} 
		} 
		
		public override System.Collections.SortedList ReSetPromotionalDataTypeList() 
		{ 
			m_PromotionalDataTypes.Clear(); 

			// ROWID promotes only to itself.
			m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_ROWID, VSDataType.SQL_TYPE_ROWID); 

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
