using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using IBM.Data.DB2;

using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;

using IBM.Data.Tools;
namespace IBM.Data.Tools.Provider.DB2.Informix
{
  public class IBMDB2Blob : IBMBitClass
  {
    //constructor
    public IBMDB2Blob()
    {
      // IBMDB2Clob runs this constructor first and then overwrites every field set here.
      m_type = VSDataType.SQL_TYPE_BLOB;
      m_length = VSDataType.SQL_DEFAULT_BLOB_LENGTH;
      m_unit = VSDataType.SQL_DEFAULT_BLOB_UNIT;
      m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_BLOB;
      m_maxLength = VSDataType.MAX_BLOB_LENGTH;
      m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
      m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
    }

    //overrides the virtual member function in the baseclass.
    //converts the string to its UTF-8 bytes; returns null if that fails.
    public override object ConvertValue(string val)
    {
      byte[] newVal;
      try
      {
        // GetBytes throws on a null string; the catch below turns that into a null result. For
        // example, "AB" becomes the two bytes 0x41 0x42.
        newVal = System.Text.Encoding.UTF8.GetBytes(val);
      }
      catch (Exception)
      {
        newVal = null;
      }
      return newVal;
    }

    //overrides the virtual member function in the base class.
    //this function converts from the actually stored value
    //to its string representation.
    public override string ConvertToString(DbParameter dbParam)
    {
      // The parameter is expected to be a DB2Parameter.
      DB2Parameter param = dbParam as DB2Parameter;
      // A missing value and a database null both give null, not an empty string.
      if (param.Value == null || param.Value.Equals(DBNull.Value))
        return null;
      // The parameter value must be a byte array holding UTF-8 text, matching what ConvertValue
      // produces.
      return System.Text.Encoding.UTF8.GetString((byte[])param.Value);
    }
    public override SortedList ReSetPromotionalDataTypeList()
    {
      // added VSDataType.SQL_TYPE_BLOB
      m_PromotionalDataTypes.Clear();
      // BLOB promotes only to itself.
      m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_BLOB, VSDataType.SQL_TYPE_BLOB);
      return m_PromotionalDataTypes;
    }

    //overrides the CompatibilityTypeList
    public override SortedList ReSetCompatibilityDataTypeList()
    {
      // added all Char types except FwCHAR, also added VSDataType.SQL_TYPE_BLOB
      m_compatibleDataTypes.Clear();
      // SortedList.Add throws on a duplicate key, so each type may appear only once in this list.
      m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CHARACTER, VSDataType.SQL_TYPE_CHARACTER);
      m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CLOB, VSDataType.SQL_TYPE_CLOB);
      m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_GRAPHIC, VSDataType.SQL_TYPE_GRAPHIC);
      m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARCHAR, VSDataType.SQL_TYPE_VARCHAR);
      m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARGRAPHIC, VSDataType.SQL_TYPE_VARGRAPHIC);
      m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_DBCLOB, VSDataType.SQL_TYPE_DBCLOB);
      m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_BLOB, VSDataType.SQL_TYPE_BLOB);
      return m_compatibleDataTypes;
    }

    public override string GetFormalDecl(bool excludeExtra,
      bool includeDefValue)
    {
      string ret = Type;
      // Length and unit parts are added here, unless excludeExtra suppresses them.
      ret += GetTheExtraDeclParts(excludeExtra);

      if (includeDefValue)
      {
        // The default value is appended unquoted and tab-separated, the same way as in the other
        // types.
        ret += "\tDEFAULT\t" + DefaultValue;
      }
      return ret;
    }
  }
}
