/*
 * Describes three DB2 column types for the data tools: timestamp, timestamp with time zone, and
 * date. Each constructor sets the type code, default length and default value from VSDataType
 * constants, then fills two lookup lists through its own overrides: the types a value is
 * compatible with, and the types it can be promoted to in a comparison. ConvertValue keeps values
 * as text rather than parsing them.
 */
using System;
using System.Collections;

using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	public class IBMDB2TimeStamp : VSDataTypeDB2
	{
		public IBMDB2TimeStamp()
		{
			m_type = VSDataType.SQL_TYPE_TIMESTAMP;
			m_length = VSDataType.SQL_DEFAULT_TIMESTAMP_LENGTH;

			m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_TIMESTAMP;

			// Each Reset method clears and refills the list already held in the field and returns
			// that same object, so these assignments keep the same list; the list must already
			// exist here, or Clear throws.
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		}

		public override object ConvertValue(string val)
		{
			try
			{
				// Returns the string unchanged, so a null input comes back as null.
				return val;
			}
			catch (Exception)
			{
				return null;
			}
		}

		override public SortedList ReSetPromotionalDataTypeList()
		{
			// Clearing first lets this run again without SortedList.Add throwing on a duplicate
			// key.
			m_PromotionalDataTypes.Clear();

			// A timestamp is promoted only to its own type; the key and value are the same code.
			m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_TIMESTAMP,
				VSDataType.SQL_TYPE_TIMESTAMP);

			return m_PromotionalDataTypes;
		}

		override public SortedList ReSetCompatibilityDataTypeList()
		{
			m_compatibleDataTypes.Clear();

			// SortedList orders entries by type code, not by the order they are added.
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CHARACTER,
				VSDataType.SQL_TYPE_CHARACTER);
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_TIMESTAMP,
				VSDataType.SQL_TYPE_TIMESTAMP);
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARCHAR,
				VSDataType.SQL_TYPE_VARCHAR);

			return m_compatibleDataTypes;
		}
	}

	public class IBMDB2TimeStampWithTimeZone : VSDataTypeDB2
	{
		public IBMDB2TimeStampWithTimeZone()
		{
			// Same setup as the plain timestamp, but with the time zone type code, length and
			// default.
			m_type = VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE;
			m_length = VSDataType.SQL_DEFAULT_TIMESTAMP_WITH_TIMEZONE_LENGTH;

			m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_TIMESTAMP_WITH_TIMEZONE;

			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		}
		
		public override object ConvertValue(string val)
		{
			try
			{
				return val;
			}
			catch (Exception)
			{
				return null;
			}
		}

		override public SortedList ReSetPromotionalDataTypeList()
		{
			m_PromotionalDataTypes.Clear();

			m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE,
				VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE);

			return m_PromotionalDataTypes;
		}

		override public SortedList ReSetCompatibilityDataTypeList()
		{
			m_compatibleDataTypes.Clear();

			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CHARACTER,
				VSDataType.SQL_TYPE_CHARACTER);
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE,
				VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE);
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARCHAR,
				VSDataType.SQL_TYPE_VARCHAR);

			return m_compatibleDataTypes;
		}
	}

	public class IBMDB2Date : VSDataTypeDB2
	{
		public IBMDB2Date()
		{
			m_type = VSDataType.SQL_TYPE_DATE;
			m_length = VSDataType.SQL_DEFAULT_DATE_LENGTH;

			m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_DATE;

			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		}

		public override object ConvertValue(string val)
		{
			try
			{
				return val;
			}
			catch (Exception)
			{
				return null;
			}
		}
		
		override public SortedList ReSetPromotionalDataTypeList()
		{
			m_PromotionalDataTypes.Clear();

			m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_DATE,
				VSDataType.SQL_TYPE_DATE);

			return m_PromotionalDataTypes;
		}

		/// <summary>
		/// Unlike the two timestamp classes, whose lists leave out DATE, a date lists both
		/// timestamp types as compatible.
		/// </summary>
		override public SortedList ReSetCompatibilityDataTypeList()
		{
			m_compatibleDataTypes.Clear();

			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CHARACTER,
				VSDataType.SQL_TYPE_CHARACTER);
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_DATE,
				VSDataType.SQL_TYPE_DATE);
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_TIMESTAMP,
				VSDataType.SQL_TYPE_TIMESTAMP);
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE,
				VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE);
			m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARCHAR,
				VSDataType.SQL_TYPE_VARCHAR);

			return m_compatibleDataTypes;
		}
	}
}
