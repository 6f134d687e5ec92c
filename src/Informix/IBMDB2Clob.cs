/*
 * Describes the CLOB column type by deriving from the BLOB class. The declaration text and string
 * conversion come from the BLOB class. This class swaps in the CLOB type, length, unit, default
 * and maximum, keeps entered strings as text, and narrows the promotion and compatibility lists to
 * CLOB and character types.
 */
using System;
using System.Collections;
using System.Data.Common;
using IBM.Data.DB2;
using IBM.Data.Tools;

using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
  public class IBMDB2Clob : IBMDB2Blob
  {
    //constructor
    public IBMDB2Clob()
    {
      // The base BLOB constructor has already run and set BLOB values, and these assignments
      // replace them. The virtual list resets dispatch to this class's overrides in both
      // constructors.
      m_type = VSDataType.SQL_TYPE_CLOB;
      m_length = VSDataType.SQL_DEFAULT_CLOB_LENGTH;
      m_unit = VSDataType.SQL_DEFAULT_CLOB_UNIT;
      m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_CLOB;
      m_maxLength = VSDataType.MAX_CLOB_LENGTH;
      m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
      m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
    }

    //overrides the virtual member function in the baseclass.
    //the string is kept as it is.
    public override object ConvertValue(string val)
    {
      object newVal;
      try
      {
        // No encoding happens here, so "abc" comes back as the string "abc" rather than as bytes.
        newVal = val;
      }
      catch (Exception)
      {
        newVal = null;
      }
      return newVal;
    }

    public override SortedList ReSetPromotionalDataTypeList()
    {
      // added VSDataType.SQL_TYPE_CLOB
      m_PromotionalDataTypes.Clear();
      m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_CLOB, VSDataType.SQL_TYPE_CLOB);
      return m_PromotionalDataTypes;
    }

    public override SortedList ReSetCompatibilityDataTypeList()
    {
      // added all VSDataType.Char types (except Fw), also added VSDataType.Clob
      m_compatibleDataTypes.Clear();
      m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CHARACTER, VSDataType.SQL_TYPE_CHARACTER);
      m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CLOB, VSDataType.SQL_TYPE_CLOB);
      m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARCHAR, VSDataType.SQL_TYPE_VARCHAR);
      m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_LONGVARCHAR, VSDataType.SQL_TYPE_LONGVARCHAR);
      return m_compatibleDataTypes;
    }
  }
}
