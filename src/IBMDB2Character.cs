/*
 * Describes a character column type and converts its values. Conversion runs in both directions
 * between text and parameter values: text is kept as a string when NoCharSubType is true and is
 * encoded as UTF-8 bytes otherwise. The constructor fills in the type code, default length,
 * bit-data flag, default value and maximum length from VSDataType constants. It then rebuilds the
 * two type lists that say which types this one is compatible with and which types it may be
 * promoted to.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using IBM.Data.DB2;
using System.Data;

using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.DataType.Common;

using System.Collections;

namespace IBM.Data.Tools.Provider.DB2
{
    public class IBMDB2Character : IBMBitClass
    {
        /* Create an instance of this class and initialize it */
        public IBMDB2Character()
        {
            m_type = VSDataType.SQL_TYPE_CHARACTER;
            m_length = VSDataType.SQL_DEFAULT_CHARACTER_LENGTH;
            m_forBitData = VSDataType.SQL_DEFAULT_FORBITDATA_CHAR;
            m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_CHARACTER;
            m_maxLength = VSDataType.MAX_CHARACTER_LENGTH;
            m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
            m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
        }

        public override Object ConvertValue(String val)
        {
          Object retVal = null;
          try
          {
            // With NoCharSubType false, "AB" becomes the two bytes 0x41 and 0x42, which
            // ConvertToString turns back into "AB".
            if (NoCharSubType)
            {
              retVal = val;
            }
            else
            {
              retVal = Encoding.UTF8.GetBytes(val);
            }
          }
          catch (Exception)
          {
            // A null val on the byte path makes Encoding.UTF8.GetBytes throw, so it ends here as
            // null; on the string path a null passes straight through.
            retVal = null;
          }
          return retVal;
        }

        /// <summary>
        /// Function converts IDataParameter.Value to String.
        /// </summary>
        /// <returns>string</returns>
        public override String ConvertToString(DbParameter dbParam)
        {
          // The parameter is read as a DB2Parameter, and its Value must have the shape
          // ConvertValue produces for the current NoCharSubType.
          DB2Parameter param = dbParam as DB2Parameter;
          // Both a missing value and DBNull come back as null, so callers cannot tell them apart.
          if (param.Value == null || param.Value.Equals(DBNull.Value))
          {
            return null;
          }
          else if (NoCharSubType)
          {
            return System.Convert.ToString(param.Value);
          }
          else
          {
            // This is the reverse of ConvertValue's byte path, and it expects Value to be a byte
            // array.
            return Encoding.UTF8.GetString((byte[])param.Value);
          }
        }

        /// <summary>
        /// Clear runs first because SortedList.Add throws on a duplicate key, so without it a
        /// second call would fail. Every entry maps a type code to itself. The same list object is
        /// returned, which is why the constructor can assign the result back to the field.
        /// </summary>
        public override SortedList ReSetPromotionalDataTypeList()
  {
    m_PromotionalDataTypes.Clear();
    m_PromotionalDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_CHARACTER, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_CHARACTER);
    m_PromotionalDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_VARCHAR, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_VARCHAR);
    m_PromotionalDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_LONGVARCHAR, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_LONGVARCHAR);
    m_PromotionalDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_CLOB, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_CLOB);
    return m_PromotionalDataTypes;
  }

  /// <summary>
  /// Set up the list of compatible data types
  /// </summary>
        public override SortedList ReSetCompatibilityDataTypeList()
  {
    // Like the promotional list, this clears before adding so the method can be called again
    // without duplicate-key errors. It leaves twelve self-mapped entries, covering character,
    // numeric, date and time types. SortedList keeps them ordered by key, not by the order they
    // are added.
    m_compatibleDataTypes.Clear();
    m_compatibleDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_CHARACTER, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_CHARACTER);

    m_compatibleDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_SMALLINIT, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_SMALLINIT);
    m_compatibleDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_INTEGER, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_INTEGER);
    m_compatibleDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_BIGINT, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_BIGINT);
    m_compatibleDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_DECIMAL, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_DECIMAL);

    m_compatibleDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_VARCHAR, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_VARCHAR);
    m_compatibleDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_LONGVARCHAR, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_LONGVARCHAR);
    m_compatibleDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_CLOB, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_CLOB);

    m_compatibleDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_DATE, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_DATE);
    m_compatibleDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_TIME, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_TIME);
    m_compatibleDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_TIMESTAMP, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_TIMESTAMP);
    m_compatibleDataTypes.Add(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE, IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE);

    return m_compatibleDataTypes;
        }
    }
}
