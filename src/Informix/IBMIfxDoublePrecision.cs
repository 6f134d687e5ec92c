/*
 * Describes the Informix DOUBLE PRECISION type. The constructor sets its type, default length and
 * default value, user text is parsed into a double, and the only promotion or compatible type is
 * the type itself.
 */
using System;
using System.Collections;
using System.Data.Common;
using IBM.Data.DB2;

using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
  public class IBMIfxDoublePrecision: VSDataTypeIfx
  {
    //constructor
    public IBMIfxDoublePrecision()
    {
      m_type = VSDataType.SQL_TYPE_DOUBLE_PRECISION;
      m_length = VSDataType.SQL_DEFAULT_DOUBLE_LENGTH;
      m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_DOUBLE;
      m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
      m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
    }

    //overrides the virtual member function in the baseclass.
    //convert converts from/to valid Doubles.
    //
    public override object ConvertValue(string val)
    {
      object ret;
      try
      {
        // Parsing follows the current culture, so "2.5" gives 2.5 where '.' is the decimal
        // separator, and a null string gives 0 rather than null.
        ret = Convert.ToDouble(val);
      }
      catch (Exception)
      {
        // Text that is not a number, such as "abc", makes the parse throw, and the caller gets
        // null instead of an exception.
        ret = null;
      }
      return ret;
    }
    //overrides PromotionalTypeList
    public override  SortedList ReSetPromotionalDataTypeList()
    {
      // added VSDataType.SQL_TYPE_DOUBLE_PRECISION
      m_PromotionalDataTypes.Clear();
      m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_DOUBLE_PRECISION, VSDataType.SQL_TYPE_DOUBLE_PRECISION);
      return m_PromotionalDataTypes;
    }

    //overrides CompatibilityTypeList
    public override  SortedList ReSetCompatibilityDataTypeList()
    {
      //added VSDataType.SQL_TYPE_DOUBLE_PRECISION
      m_compatibleDataTypes.Clear();
      m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_DOUBLE_PRECISION, VSDataType.SQL_TYPE_DOUBLE_PRECISION);
      return m_compatibleDataTypes;
    }
  }
}
