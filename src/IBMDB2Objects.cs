using System;
using System.Collections;

using IBM.Data.Tools.DataType.Common;
using System.Data.Common;
using IBM.Data.DB2;

using System.Text;

namespace IBM.Data.Tools.Provider.DB2
{
    /// <summary>
    /// DB2 Blob data type
    /// </summary>
    public class IBMDB2Blob : IBMBitClass
    {
        /// <summary>
        /// Constructor for objects of class IBMDB2Blob.
        /// </summary>
        public IBMDB2Blob()
        {
            // The Clob and DBClob constructors run after this one and overwrite these fields with
            // their own values.
            m_type = VSDataType.SQL_TYPE_BLOB;
            m_length = VSDataType.SQL_DEFAULT_BLOB_LENGTH;
            m_unit = VSDataType.SQL_DEFAULT_BLOB_UNIT;

            m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_BLOB;

            m_maxLength = VSDataType.MAX_BLOB_LENGTH;

            // The reset calls here are virtual, so a subclass's overrides run while this base
            // constructor runs. Its lists are then built again in the subclass constructor.
            m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
            m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
        }

        /// <summary>
        ///  Convert the value 
        /// </summary>
        /// <param name="val">the value to convert</param>
        /// <returns>a custom value of the type</returns>
        public override object ConvertValue(string val)
        {
            try
            {
                // Encodes the text as UTF-8, so the byte count can exceed the character count: "é"
                // becomes 2 bytes. A null input makes GetBytes throw, and the catch turns that
                // into null.
                return System.Text.Encoding.UTF8.GetBytes(val);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Convert the value to the string
        /// </summary>
        /// <param name="dbParam">the parameter holding the value to convert</param>
        /// <returns>the new converted string</returns>
        public override string ConvertToString(DbParameter dbParam)
        {
            // Null and DBNull both map to null. Any other value must be a byte[] holding UTF-8
            // text, the reverse of ConvertValue.
            IBM.Data.DB2.DB2Parameter param = dbParam as IBM.Data.DB2.DB2Parameter;

            if (param.Value == null || param.Value.Equals(System.DBNull.Value))
            {
                return null;
            }
            
            return System.Text.Encoding.UTF8.GetString((byte[])param.Value);
        }

        /// <summary>
        /// Retrieves a list of Data Types to which this data type can be promoted in a data comparison
        /// </summary>
        /// <returns>the sorted list that contain the promotional data types</returns>
        override public SortedList ReSetPromotionalDataTypeList()
        {
            m_PromotionalDataTypes.Clear();

            m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_BLOB,
                                       VSDataType.SQL_TYPE_BLOB);

            return m_PromotionalDataTypes;
        }

        /// <summary>
        /// Retrieves a list of Data Types which are compatible with this data type
        /// </summary>
        /// <returns>the sorted list that contain compatible data types</returns>
        override public SortedList ReSetCompatibilityDataTypeList()
        {
            m_compatibleDataTypes.Clear();

            // Blob lists every character and graphic type as compatible, but promotes only to
            // Blob.
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CHARACTER,
                                      VSDataType.SQL_TYPE_CHARACTER);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CLOB,
                                      VSDataType.SQL_TYPE_CLOB);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_GRAPHIC,
                                      VSDataType.SQL_TYPE_GRAPHIC);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARCHAR,
                                      VSDataType.SQL_TYPE_VARCHAR);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARGRAPHIC,
                                      VSDataType.SQL_TYPE_VARGRAPHIC);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_DBCLOB,
                                      VSDataType.SQL_TYPE_DBCLOB);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_BLOB,
                                      VSDataType.SQL_TYPE_BLOB);

            return m_compatibleDataTypes;
        }

        /// <summary>
        /// build the formal declaration
        /// </summary>
        /// <param name="excludeExtra">partially declared</param>
        /// <param name="includeDefValue">need the default value or not</param>
        /// <returns>the formal declaration about the data type</returns>
        public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
        {
            // Unit must be non-empty, because its first character is read. A unit starting with
            // "B" or "b" adds no suffix. Otherwise the upper-cased first letter follows the
            // length: Length 2 with Unit "kilo" gives "BLOB ( 2K ) ", and Unit "bytes" gives "BLOB
            // ( 2 ) ".
            string formalDecl = Type + " ( " + Length;

            if (Unit.ToUpper()[0] != 'B')
            {
                formalDecl += new string(Unit.ToUpper()[0], 1);
            }

            formalDecl += " ) ";

            // The extra parts come after the closing parenthesis and before any DEFAULT clause.
            formalDecl += GetTheExtraDeclParts(excludeExtra);

            if (includeDefValue)
            {
                // The default value is appended as it is, with tabs around the keyword and no
                // quoting.
                formalDecl = formalDecl + "\tDEFAULT\t" + DefaultValue;
            }

            return formalDecl;
        }
    }

    /// <summary>
    /// DB2 Clob data type
    /// </summary>
    public class IBMDB2Clob : IBMDB2Blob
    {
        /// <summary>
        /// Constructor for objects of class IBMDB2Clob.
        /// </summary>
        public IBMDB2Clob()
        {
            // These overwrite what the IBMDB2Blob constructor has just set. Clob inherits
            // GetFormalDecl, so its declaration uses the same length-and-unit form.
            m_type = VSDataType.SQL_TYPE_CLOB;
            m_length = VSDataType.SQL_DEFAULT_CLOB_LENGTH;
            m_unit = VSDataType.SQL_DEFAULT_CLOB_UNIT;

            m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_CLOB;

            m_maxLength = VSDataType.MAX_CLOB_LENGTH;

            // The lists are rebuilt here, replacing the Blob lists that the base constructor's
            // virtual calls had already filled with Clob entries.
            m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
            m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
        }

        /// <summary>
        ///  Convert the value 
        /// </summary>
        /// <param name="val">the value to convert</param>
        /// <returns>a custom value of the type</returns>
        public override object ConvertValue(string val)
        {
            try
            {
                // Unlike Blob, the value stays a string and is not encoded to bytes.
                return val;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Retrieves a list of Data Types to which this data type can be promoted in a data comparison
        /// </summary>
        /// <returns>the sorted list that contain the promotional data types</returns>
        override public SortedList ReSetPromotionalDataTypeList()
        {
            m_PromotionalDataTypes.Clear();

            m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_CLOB,
                                       VSDataType.SQL_TYPE_CLOB);

            return m_PromotionalDataTypes;
        }

        /// <summary>
        /// Retrieves a list of Data Types which are compatible with this data type
        /// </summary>
        /// <returns>the sorted list that contain compatible data types</returns>
        override public SortedList ReSetCompatibilityDataTypeList()
        {
            m_compatibleDataTypes.Clear();

            // Clob accepts long varchar but, unlike Blob, no graphic or binary types.
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CHARACTER,
                                      VSDataType.SQL_TYPE_CHARACTER);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CLOB,
                                      VSDataType.SQL_TYPE_CLOB);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARCHAR,
                                      VSDataType.SQL_TYPE_VARCHAR);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_LONGVARCHAR,
                                      VSDataType.SQL_TYPE_LONGVARCHAR);

            return m_compatibleDataTypes;
        }
    }

    /// <summary>
    ///  DB2 LongVarChar data type
    /// </summary>
    public class IBMDB2LongVarChar : IBMBitClass
    {
        /// <summary>
        /// Constructor for objects of class IBMDB2LongVarChar
        /// </summary>
        public IBMDB2LongVarChar()
            : base()
        {
            // The length and unit are stored, but this type's declaration never prints them.
            m_type = VSDataType.SQL_TYPE_LONGVARCHAR;
            m_length = VSDataType.SQL_DEFAULT_LONG_VARCHAR_LENGTH;
            m_unit = VSDataType.SQL_DEFAULT_CLOB_UNIT;

            m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_LONGVARCHAR;

            m_maxLength = VSDataType.MAX_LONGVARCHAR_LENGTH;

            m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
            m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
        }

        /// <summary>
        /// build the formal declaration
        /// </summary>
        /// <param name="excludeExtra">partially declared</param>
        /// <param name="includeDefValue">need the default value or not</param>
        /// <returns>the formal declaration about the data type</returns>
        public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
        {
            // The declaration has no length or unit: "LONG VARCHAR"-style types are written as the
            // type name alone, followed by the extra parts.
            string formalDecl = Type + " ";

            formalDecl += GetTheExtraDeclParts(excludeExtra);

            if (includeDefValue)
            {
                formalDecl = formalDecl + "\tDEFAULT\t" + DefaultValue;
            }


            return formalDecl;
        }

        /// <summary>
        /// Retrieves a list of Data Types to which this data type can be promoted in a data comparison
        /// </summary>
        /// <returns>the sorted list that contain the promotional data types</returns>
        override public SortedList ReSetPromotionalDataTypeList()
        {
            m_PromotionalDataTypes.Clear();

            // Long varchar can be promoted to Clob as well as to itself. Clob itself promotes only
            // to Clob, so the promotion goes one way only.
            m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_CLOB,
                                       VSDataType.SQL_TYPE_CLOB);
            m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_LONGVARCHAR,
                                       VSDataType.SQL_TYPE_LONGVARCHAR);

            return m_PromotionalDataTypes;
        }

        /// <summary>
        /// Retrieves a list of Data Types which are compatible with this data type
        /// </summary>
        /// <returns>the sorted list that contain compatible data types</returns>
        override public SortedList ReSetCompatibilityDataTypeList()
        {
            m_compatibleDataTypes.Clear();

            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CHARACTER, 
                                      VSDataType.SQL_TYPE_CHARACTER);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CLOB, 
                                      VSDataType.SQL_TYPE_CLOB);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARCHAR, 
                                      VSDataType.SQL_TYPE_VARCHAR);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_LONGVARCHAR,
                                      VSDataType.SQL_TYPE_LONGVARCHAR);

            return m_compatibleDataTypes;
        }

        /// <summary>
        ///  Convert the value 
        /// </summary>
        /// <param name="val">the value to convert</param>
        /// <returns>a custom value of the type</returns>
        public override object ConvertValue(string val)
        {
            try
            {
                // Returns the text unchanged, so a null input gives null.
                return val;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// DB2 DBClob data type
    /// </summary>
    public class IBMDB2DBClob : IBMDB2Blob
    {
        /// <summary>
        /// Constructor for objects of class IBMDB2DBClob.
        /// </summary>
        public IBMDB2DBClob()
        {
            // These overwrite the Blob values. GetFormalDecl is inherited, so the unit's first
            // letter decides whether a suffix follows the length.
            m_type = VSDataType.SQL_TYPE_DBCLOB;
            m_length = VSDataType.SQL_DEFAULT_DBCLOB_LENGTH;
            m_unit = VSDataType.SQL_DEFAULT_DBCLOB_UNIT;

            m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_DBCLOB;

            m_maxLength = VSDataType.MAX_DBCLOB_LENGTH;
            
            // The lists are rebuilt after the base constructor has already filled them through the
            // virtual calls.
            m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
            m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
        }

        /// <summary>
        ///  Convert the value 
        /// </summary>
        /// <param name="val">the value to convert</param>
        /// <returns>a custom value of the type</returns>
        public override object ConvertValue(string val)
        {
            try
            {
                // The value stays a string and is not encoded to bytes like Blob.
                return val;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Retrieves a list of Data Types to which this data type can be promoted in a data comparison
        /// </summary>
        /// <returns>the sorted list that contain the promotional data types</returns>
        override public SortedList ReSetPromotionalDataTypeList()
        {
            m_PromotionalDataTypes.Clear();

            m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_DBCLOB,
                                       VSDataType.SQL_TYPE_DBCLOB);

            return m_PromotionalDataTypes;
        }

        /// <summary>
        /// Retrieves a list of Data Types which are compatible with this data type
        /// </summary>
        /// <returns>the sorted list that contain compatible data types</returns>
        override public SortedList ReSetCompatibilityDataTypeList()
        {
            m_compatibleDataTypes.Clear();

            // DBClob lists only graphic types, with no character types, and is the reverse of
            // Clob's list.
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_GRAPHIC, 
                                      VSDataType.SQL_TYPE_GRAPHIC);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_DBCLOB, 
                                      VSDataType.SQL_TYPE_DBCLOB);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARGRAPHIC, 
                                      VSDataType.SQL_TYPE_VARGRAPHIC);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_LONGVARGRAPHIC,
                                      VSDataType.SQL_TYPE_LONGVARGRAPHIC);

            return m_compatibleDataTypes;
        }
    }

    /// <summary>
    /// DB2 LongVarGraphic data type
    /// </summary>
    public class IBMDB2LongVarGraphic : IBMBitClass
    {
        /// <summary>
        /// Constructor for objects of class IBMDB2LongVarGraphic
        /// </summary>
        public IBMDB2LongVarGraphic()
            : base()
        {
            // m_length is not set, so it keeps whatever value the base constructor gave it. The
            // declaration below never prints a length anyway.
            m_type = VSDataType.SQL_TYPE_LONGVARGRAPHIC;
            m_unit = VSDataType.SQL_DEFAULT_DBCLOB_UNIT;

            // This uses the DBClob default value, not a separate long vargraphic default.
            m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_DBCLOB;

            m_maxLength = VSDataType.MAX_LONGVARGRAPHIC_LENGTH;
            
            m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
            m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
        }

        /// <summary>
        /// build the formal declaration
        /// </summary>
        /// <param name="excludeExtra">partially declared</param>
        /// <param name="includeDefValue">need the default value or not</param>
        /// <returns>the formal declaration about the data type</returns>
        public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
        {
            // Like long varchar, the type name is written alone, with no length or unit.
            string formalDecl = Type + " ";

            formalDecl += GetTheExtraDeclParts(excludeExtra);

            // Default Value 
            if (includeDefValue)
            {
                formalDecl = formalDecl + "\tDEFAULT\t" + DefaultValue;
            }

            return formalDecl;
        }

        /// <summary>
        /// Retrieves a list of Data Types to which this data type can be promoted in a data comparison
        /// </summary>
        /// <returns>the sorted list that contain the promotional data types</returns>
        override public SortedList ReSetPromotionalDataTypeList()
        {
            m_PromotionalDataTypes.Clear();

            // Long vargraphic can be promoted to DBClob. DBClob promotes only to itself, so the
            // promotion goes one way only.
            m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_DBCLOB,
                                       VSDataType.SQL_TYPE_DBCLOB);
            m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_LONGVARGRAPHIC,
                                       VSDataType.SQL_TYPE_LONGVARGRAPHIC);

            return m_PromotionalDataTypes;
        }

        /// <summary>
        /// Retrieves a list of Data Types which are compatible with this data type
        /// </summary>
        /// <returns>the sorted list that contain compatible data types</returns>
        override public SortedList ReSetCompatibilityDataTypeList()
        {
            m_compatibleDataTypes.Clear();

            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_GRAPHIC, 
                                      VSDataType.SQL_TYPE_GRAPHIC);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_DBCLOB, 
                                      VSDataType.SQL_TYPE_DBCLOB);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARGRAPHIC, 
                                      VSDataType.SQL_TYPE_VARGRAPHIC);
            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_LONGVARGRAPHIC, 
                                      VSDataType.SQL_TYPE_LONGVARGRAPHIC);

            return m_compatibleDataTypes;
        }

        /// <summary>
        ///  Convert the value 
        /// </summary>
        /// <param name="val">the value to convert</param>
        /// <returns>a custom value of the type</returns>
        public override object ConvertValue(string val)
        {
            try
            {
                // Returns the text unchanged, so a null input gives null.
                return val;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
