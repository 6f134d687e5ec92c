/*
 * Describes the Informix INTERVAL type, which accepts only itself in both lists and writes its
 * declaration with a time qualifier instead of length parts.
 */
using System;
using System.Collections;
using System.Data.Common;
using IBM.Data.DB2;

using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
  public class IBMIfxInterval : VSDataTypeIfx
  {
    public IBMIfxInterval()
    {
      m_type = VSDataType.SQL_TYPE_INTERVAL;
      m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
      m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
    }
    public override SortedList ReSetPromotionalDataTypeList()
    {
      m_PromotionalDataTypes.Clear();
      m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_INTERVAL, VSDataType.SQL_TYPE_INTERVAL);
      return m_PromotionalDataTypes;
    }
    public override SortedList ReSetCompatibilityDataTypeList()
    {
      m_compatibleDataTypes.Clear();
      m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_INTERVAL, VSDataType.SQL_TYPE_INTERVAL);
      return m_compatibleDataTypes;
    }
    public override string GetFormalDecl(bool excludeExtra,
      bool includeDefValue)
    {
      // excludeExtra is not consulted. For example, a Type of INTERVAL and a qualifier of DAY TO
      // SECOND would give "INTERVAL DAY TO SECOND", with the DEFAULT clause appended only when
      // requested.
      string ret = Type + " " + TimeQualifierForDateTime;

      if (includeDefValue)
        ret += "\tDEFAULT\t" + DefaultValue;

      return ret;
    }
  }
}
