/*
 * Describes the Informix BOOLEAN type, which sets only its type code and accepts nothing but
 * itself for both promotion and compatibility.
 */
using System.Collections;
using System.Data.Common;
using IBM.Data.DB2;

using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
  public class IBMIfxBoolean : VSDataTypeIfx
  {
    //constructor
    public IBMIfxBoolean()
    {
      m_type = VSDataType.SQL_TYPE_BOOLEAN;
      m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
      m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
    }
    //overrides ProtionalTypeList
    public override SortedList ReSetPromotionalDataTypeList()
    {
      // Clearing first lets the list be rebuilt on every call, since SortedList.Add throws when
      // the same key is added twice.
      m_PromotionalDataTypes.Clear();
      m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_BOOLEAN, VSDataType.SQL_TYPE_BOOLEAN);
      return m_PromotionalDataTypes;
    }

    //overrides the CompatibilityTypeList
    public override SortedList ReSetCompatibilityDataTypeList()
    {
      m_compatibleDataTypes.Clear();
      m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_BOOLEAN, VSDataType.SQL_TYPE_BOOLEAN);
      return m_compatibleDataTypes;
    }
  }
}
