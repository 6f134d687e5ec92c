/*
 * Gives a server family's data types a shared base: type-name texts, the default, maximum and
 * default-value texts that declarations use, and abstract members for lookups, conversions,
 * declarations, compatibility and attributes that each family fills in. The constructors keep one
 * instance in the static m_utility, and three static members forward to it, so some type object
 * must be built before any of them is called. A subclass reports a length past its maximum through
 * RaiseTheOnLengthMaxErrorLengthEvent, which passes its sender and event data on to the
 * OnLengthMaxErrorLength handlers.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.Xml;
using IBM.Data.Tools.Common.EventArgs;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.DataType.Common
{
    /// <summary>
    /// A server data type: its name, its size rules and its conversions. The static members route
    /// to m_utility, the type object of the family in use: the first type object made, until a
    /// connection makes its own, which then takes over.
    /// </summary>
    public abstract class VSDataType
    {
        #region type names
        public const string SQL_TYPE_SMALLINIT = "SMALLINT";
        public const string SQL_TYPE_INTEGER = "INTEGER";
        /// <summary>
        /// Short and long spellings of one type are separate constants (INT and INTEGER, DEC and
        /// DECIMAL, CHAR and CHARACTER), so text compared against only one spelling misses the
        /// other.
        /// </summary>
        public const string SQL_TYPE_INT = "INT";
        public const string SQL_TYPE_BIGINT = "BIGINT";
        public const string SQL_TYPE_IDENTITY = "IDENTITY";
        public const string SQL_TYPE_REAL = "REAL";
        public const string SQL_TYPE_DOUBLE = "DOUBLE";
        /// <summary>
        /// Several names hold blanks (DOUBLE PRECISION, CHAR VARYING, TIMESTAMP WITH TIME ZONE), so
        /// splitting a declaration on spaces would break them apart.
        /// </summary>
        public const string SQL_TYPE_DOUBLE_PRECISION = "DOUBLE PRECISION";
        public const string SQL_TYPE_FLOAT = "FLOAT";
        public const string SQL_TYPE_DECFLOAT = "DECFLOAT";
        public const string SQL_TYPE_DEC = "DEC";
        public const string SQL_TYPE_DECIMAL = "DECIMAL";
        public const string SQL_TYPE_NUMERIC = "NUMERIC";
        public const string SQL_TYPE_CHARACTER = "CHARACTER";
        public const string SQL_TYPE_CHAR = "CHAR";
        public const string SQL_TYPE_VARCHAR = "VARCHAR";
        public const string SQL_TYPE_CHAR_VARYING = "CHAR VARYING";
        public const string SQL_TYPE_CHAR2_VARYING = "CHARACTER VARYING";
        public const string SQL_TYPE_LONGVARCHAR = "LONG VARCHAR";
        public const string SQL_TYPE_GRAPHIC = "GRAPHIC";
        public const string SQL_TYPE_VARGRAPHIC = "VARGRAPHIC";
        public const string SQL_TYPE_LONGVARGRAPHIC = "LONG VARGRAPHIC";
        public const string SQL_TYPE_BINARY = "BINARY";
        public const string SQL_TYPE_VARBINARY = "VARBINARY";
        // The DB2Type member name, as the provider's data type list holds it.
        public const string SQL_TYPE_LONGVARBINARY = "LONGVARBINARY";
        public const string SQL_TYPE_BLOB = "BLOB";
        public const string SQL_TYPE_CLOB = "CLOB";
        public const string SQL_TYPE_DBCLOB = "DBCLOB";
        public const string SQL_TYPE_DATE = "DATE";
        public const string SQL_TYPE_TIME = "TIME";
        public const string SQL_TYPE_TIMESTAMP = "TIMESTAMP";
        // The z/OS catalog's spelling of TIMESTAMP.
        public const string SQL_TYPE_TIMESTMP = "TIMESTMP";
        public const string SQL_TYPE_TIMESTAMP_WITH_TIMEZONE = "TIMESTAMP WITH TIME ZONE";
        public const string SQL_TYPE_ROWID = "ROWID";
        public const string SQL_TYPE_DATALINK = "DATALINK";
        public const string SQL_TYPE_XML = "XML";
        public const string SQL_TYPE_BINARYXML = "BINARYXML";
        public const string SQL_TYPE_DYNARRAY = "DYNARRAY";
        public const string SQL_TYPE_CURSOR = "CURSOR";
        // A user-defined type that the type lists treat as matching every type.
        public const string SQL_TYPE_SPECIAL_USER_DEFINED = "SPECIAL USER DEFINED";

        // Informix
        public const string SQL_TYPE_NCHAR = "NCHAR";
        public const string SQL_TYPE_NVARCHAR = "NVARCHAR";
        public const string SQL_TYPE_LVARCHAR = "LVARCHAR";
        public const string SQL_TYPE_TEXT = "TEXT";
        public const string SQL_TYPE_BYTE = "BYTE";
        public const string SQL_TYPE_SERIAL = "SERIAL";
        public const string SQL_TYPE_SERIAL8 = "SERIAL8";
        public const string SQL_TYPE_BIGSERIAL = "BIGSERIAL";
        public const string SQL_TYPE_INT8 = "INT8";
        public const string SQL_TYPE_SMALLFLOAT = "SMALLFLOAT";
        public const string SQL_TYPE_MONEY = "MONEY";
        public const string SQL_TYPE_DATETIME = "DATETIME";
        public const string SQL_TYPE_INTERVAL = "INTERVAL";
        public const string SQL_TYPE_BOOLEAN = "BOOLEAN";

        /// <summary>
        /// The fallback type is VARCHAR, so its default length below, 254 until a family changes
        /// it, comes with it.
        /// </summary>
        public const string SQL_DEFAULT_TYPE = SQL_TYPE_VARCHAR;
        #endregion

        #region lengths, precisions and units
        // Not applicable: a type with this maximum length takes any length.
        public const int SQL_NOT_APPLICABLE = -1;

        // Each family sets these to its server's defaults when it makes a type object.
        public static int SQL_DEFAULT_CHARACTER_LENGTH = 1;
        /// <summary>
        /// These are shared statics, not constants: code that reads them before any family sets
        /// them gets the values written here, and a later assignment replaces an earlier one for
        /// every reader.
        /// </summary>
        public static int SQL_DEFAULT_VARCHAR_LENGTH = 254;
        public static int SQL_DEFAULT_LONG_VARCHAR_LENGTH = 32700;

        public const int SQL_DEFAULT_GRAPHIC_LENGTH = 1;
        /// <summary>
        /// A graphic length counts double-byte characters, so 127 of them fill the same 254 bytes
        /// as the VARCHAR default.
        /// </summary>
        public const int SQL_DEFAULT_VARGRAPHIC_LENGTH = 127;
        public const int SQL_DEFAULT_VARBINARY_LENGTH = 254;
        public const int SQL_DEFAULT_DATALINK_LENGTH = 200;
        /// <summary>
        /// Read with the units below, a default LOB is declared with length 1 and unit M, as in
        /// CLOB(1M).
        /// </summary>
        public const int SQL_DEFAULT_BLOB_LENGTH = 1;
        public const int SQL_DEFAULT_CLOB_LENGTH = 1;
        public const int SQL_DEFAULT_DBCLOB_LENGTH = 1;
        // A LOB length counts units: the first letter of the unit follows the length in the
        // declaration, and a unit starting with B (bytes) adds nothing.
        public const string SQL_DEFAULT_BLOB_UNIT = "M";
        public const string SQL_DEFAULT_CLOB_UNIT = "M";
        public const string SQL_DEFAULT_DBCLOB_UNIT = "M";

        // Storage lengths, as the catalog gives them.
        public const int SQL_DEFAULT_SMALLINT_LENGTH = 2;
        public const int SQL_DEFAULT_INTEGER_LENGTH = 4;
        public const int SQL_DEFAULT_BIGINT_LENGTH = 8;
        public const int SQL_DEFAULT_REAL_LENGTH = 4;
        public const int SQL_DEFAULT_DOUBLE_LENGTH = 8;
        public const int SQL_DEFAULT_DATE_LENGTH = 4;
        public const int SQL_DEFAULT_TIME_LENGTH = 3;
        public const int SQL_DEFAULT_TIMESTAMP_LENGTH = 10;
        public const int SQL_DEFAULT_TIMESTAMP_WITH_TIMEZONE_LENGTH = 12;
        public const int SQL_DEFAULT_ROWID_LENGTH = 40;

        /// <summary>
        /// DECIMAL with no precision or scale given stands for DECIMAL(5,0).
        /// </summary>
        public const int SQL_DEFAULT_DECIMAL_PRECISION = 5;
        public const int SQL_DEFAULT_DECIMAL_SCALE = 0;
        /// <summary>
        /// FLOAT(53) is the double-precision float; DECFLOAT's default is the larger of its two
        /// precisions, 16 and 34.
        /// </summary>
        public const int SQL_DEFAULT_FLOAT_PRECISION = 53;
        public const int SQL_DEFAULT_DECFLOAT_PRECISION = 34;

        public const bool SQL_DEFAULT_FORBITDATA_CHAR = false;
        public const bool SQL_DEFAULT_FORBITDATA_VARCHAR = false;

        public const int MAX_CHARACTER_LENGTH = 254;
        public const int MAX_VARCHAR_LENGTH = 32672;
        public const int MAX_LONGVARCHAR_LENGTH = 32700;
        /// <summary>
        /// The graphic maxima halve the character ones: 254 / 2 = 127, 32672 / 2 = 16336, 32700 / 2
        /// = 16350.
        /// </summary>
        public const int MAX_GRAPHIC_LENGTH = 127;
        public const int MAX_VARGRAPHIC_LENGTH = 16336;
        public const int MAX_LONGVARGRAPHIC_LENGTH = 16350;
        public const int MAX_BLOB_LENGTH = 2147483647;
        public const int MAX_CLOB_LENGTH = 2147483647;
        /// <summary>
        /// BLOB and CLOB may reach int.MaxValue, 2147483647 bytes; a DBCLOB counts double-byte
        /// characters, so its limit is 2147483647 / 2 = 1073741823.
        /// </summary>
        public const int MAX_DBCLOB_LENGTH = 1073741823;

        // The range of a coded character set identifier.
        public const int MIN_CCSID_LENGTH = 1;
        public const int MAX_CCSID_LENGTH = 65535;
        #endregion

        #region default values
        // The text that follows DEFAULT in a declaration: what the server puts in a column
        // declared WITH DEFAULT.
        public const string SQL_DEFAULT_VALUE_SMALLINIT = "0";
        public const string SQL_DEFAULT_VALUE_INTEGER = "0";
        public const string SQL_DEFAULT_VALUE_BIGINIT = "0";
        public const string SQL_DEFAULT_VALUE_REAL = "0";
        public const string SQL_DEFAULT_VALUE_DOUBLE = "0";
        public const string SQL_DEFAULT_VALUE_FLOAT = "0";
        public const string SQL_DEFAULT_VALUE_DECIMAL = "0";
        public const string SQL_DEFAULT_VALUE_DECFLOAT = "0";
        /// <summary>
        /// These are SQL literals with their quotes: a fixed-length CHAR gets one blank, which the
        /// server pads to the column length, and a VARCHAR gets the empty string; GRAPHIC and
        /// VARGRAPHIC do the same with a G prefix.
        /// </summary>
        public const string SQL_DEFAULT_VALUE_CHARACTER = "' '";
        public const string SQL_DEFAULT_VALUE_VARCHAR = "''";
        public const string SQL_DEFAULT_VALUE_LONGVARCHAR = "''";
        public const string SQL_DEFAULT_VALUE_GRAPHIC = "G' '";
        public const string SQL_DEFAULT_VALUE_VARGRAPHIC = "G''";
        public const string SQL_DEFAULT_VALUE_BLOB = "BLOB('')";
        public const string SQL_DEFAULT_VALUE_CLOB = "CLOB('')";
        public const string SQL_DEFAULT_VALUE_DBCLOB = "DBCLOB('')";
        /// <summary>
        /// Date and time defaults are special registers, not literals, so they carry no quotes.
        /// </summary>
        public const string SQL_DEFAULT_VALUE_DATE = "CURRENT DATE";
        public const string SQL_DEFAULT_VALUE_TIME = "CURRENT TIME";
        public const string SQL_DEFAULT_VALUE_TIMESTAMP = "CURRENT TIMESTAMP";
        public const string SQL_DEFAULT_VALUE_TIMESTAMP_WITH_TIMEZONE = "CURRENT TIMESTAMP WITH TIME ZONE";
        public const string SQL_DEFAULT_VALUE_ROWID = "NULL";
        /// <summary>
        /// Informix's DATETIME takes the single keyword CURRENT, so it has its own constant.
        /// </summary>
        public const string SQL_DEFAULT_IDS_VALUE_DATETIME = "CURRENT";
        #endregion

        #region encoding schemas and character sub-types
        public const string ENCODING_DEFAULT = "DEFAULT";
        public const string ENCODING_ASCII = "ASCII";
        public const string ENCODING_EBCDIC = "EBCDIC";

        // Shown in the property grids, so they come from the string table.
        public static readonly string CHAR_NO_SUBTYPE = CNLS.loadString("CHAR_NO_SUBTYPE");
        public static readonly string CHAR_FOR_BIT_DATA = CNLS.loadString("CHAR_FOR_BIT_DATA");
        public static readonly string CHAR_FOR_SBCS_DATA = CNLS.loadString("CHAR_FOR_SBCS_DATA");
        public static readonly string CHAR_FOR_MIXED_DATA = CNLS.loadString("CHAR_FOR_MIXED_DATA");
        public static readonly string CCSID_CHAR_SUBTYPE = CNLS.loadString("CCSID_CHAR_SUBTYPE");
        #endregion

        // The type object that the static members route to.
        protected static VSDataType m_utility;

        /// <summary>
        /// Only the connection constructor sets this; an object made with the parameterless
        /// constructor has none.
        /// </summary>
        private VSConnection m_vsConnection;

        /// <summary>
        /// Raised when a length goes past the type's maximum; the event data holds the maximum.
        /// </summary>
        public event EventHandler OnLengthMaxErrorLength;

        #region constructors
        /// <summary>
        /// For example, if a family builds objects A and then B this way, m_utility stays A.
        /// </summary>
        protected VSDataType()
        {
            // Set before the subclasses run, so that their own check of m_utility finds it and
            // makes no further type object.
            if (m_utility == null)
                m_utility = this;
        }

        /// <summary>
        /// The type object of a connection: the static members route to it from now on.
        /// </summary>
        protected VSDataType(VSConnection vsConn)
        {
            m_vsConnection = vsConn;
            // The replacement is unconditional, even over another connection's object, so with two
            // connections open the static members follow whichever built its type object last.
            m_utility = this;
        }
        #endregion

        #region static members routed to the type object in use
        /// <summary>
        /// With m_utility still null, this and the two forwarders below throw
        /// NullReferenceException, so a type object must exist before any of them is called.
        /// </summary>
        public static VSDataType ClassFactory(string type)
        {
            return m_utility._ClassFactory(type);
        }

        public static SortedList getAllInstancesOfTheDataTypesAsArray()
        {
            return m_utility._GetAllInstancesOfTheDataTypesAsArray();
        }

        public static bool CheckForBitDataExistence(XmlNode dNode)
        {
            return m_utility._CheckForBitDataExistence(dNode);
        }
        #endregion

        /// <summary>
        /// A null check leaves an event without handlers quiet; the sender goes through as given,
        /// not as this, so a subclass may name another object as the sender.
        /// </summary>
        protected void RaiseTheOnLengthMaxErrorLengthEvent(object sender, IBMVSNetEventArgs e)
        {
            if (OnLengthMaxErrorLength != null)
                OnLengthMaxErrorLength(sender, e);
        }

        #region the family's lookups
        /// <summary>
        /// ClassFactory, getAllInstancesOfTheDataTypesAsArray and CheckForBitDataExistence above
        /// call _ClassFactory, _GetAllInstancesOfTheDataTypesAsArray and _CheckForBitDataExistence
        /// on m_utility; each family supplies these bodies.
        /// </summary>
        public abstract bool _AreTypesTheSame(VSDataType type1, VSDataType type2);
        public abstract VSDataType _ClassFactory(string type);
        public abstract Type _GetVSSystemEquivDataType(string type);
        public abstract bool _IsValidCLRDataType(string type);
        public abstract SortedList _DotNetClassFactory(string type);
        public abstract string _GetDB2TOVSSystemEquivDataType(string type);
        public abstract string _GetVSSystemEquivDataTypeToString(string type);
        public abstract SortedList _GetAllInstancesOfTheDataTypesAsArray();
        public abstract object _GetIBMDataDB2EquivalentDtypeEnum(string type);
        public abstract string _GetDB2TypeFromIBMDataDB2DtypeEnum(Enum type);
        public abstract string _GetIBMDataDB2EquivalentDtype(string type);
        public abstract string _GetDB2EquivalentType(string dtype);
        public abstract bool _CheckForBitDataExistence(XmlNode dNode);
        #endregion

        #region conversions and declarations
        public abstract object ConvertValue(string val);
        public abstract string ConvertToString(DbParameter dbParam);
        public abstract string GetFormalDecl(bool excludeExtra, bool includeDefValue);
        public abstract string GetTheExtraDeclParts(bool excludeForBitData);
        public abstract bool ValidateLength(int length);
        public abstract VSDataType CopyAllAttributes(VSDataType vsdt);
        public abstract void ToXML(XmlNode root);
        public abstract void GetXML(XmlTextWriter writer);
        public abstract string ToEncodingSchemaString();
        public abstract void StringToEncodingSchema(string encoding);
        public abstract string ToCharSubTypeString();
        public abstract void StringToCharSubType(string subType);
        #endregion

        #region compatible and promotable types
        public abstract SortedList ReSetCompatibilityDataTypeList();
        public abstract SortedList ReSetPromotionalDataTypeList();
        public abstract SortedList MakeTheDtypeCompatibleWithAll();
        public abstract SortedList MakeTheDtypePromotableToAll();
        public abstract SortedList CompatibleDataTypes { get; }
        public abstract SortedList PromotionalDataTypes { get; }
        #endregion

        #region attributes
        public abstract string Type { get; }
        public abstract string DisplayID { get; }
        public abstract int Length { get; set; }
        public abstract int Scale { get; set; }
        public abstract int Precision { get; set; }
        public abstract string Unit { get; set; }
        public abstract string DefaultValue { get; set; }
        public abstract bool DefaultSchema { get; set; }
        public abstract bool ASCIISchema { get; set; }
        public abstract bool EBCDICSchema { get; set; }
        public abstract string DataTypeSchema { get; set; }
        public abstract bool ForSBCSData { get; set; }
        public abstract bool ForMixedData { get; set; }
        public abstract bool ForBitData { get; set; }
        public abstract bool NoCharSubType { get; set; }
        public abstract bool CCSID { get; set; }
        public abstract int CCSIDLength { get; set; }

        // Informix attributes: types of other servers have none, so they read empty or zero and
        // keep nothing that is set.
        public virtual string StorageForTextByte { get { return ""; } set { } }
        public virtual string TimeQualifierForDateTime { get { return ""; } set { } }
        public virtual int ReserveForNVarchar { get { return 0; } set { } }
        /// <summary>
        /// A subclass that overrides none of these gives back the default whatever was set: after
        /// StartIndexForSerial = 100, reading it still gives 0.
        /// </summary>
        public virtual int StartIndexForSerial { get { return 0; } set { } }
        #endregion
    }
}
