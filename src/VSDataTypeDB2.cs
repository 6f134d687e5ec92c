/*
 * Maps DB2 data type names to .NET types, OLE DB type names and IBM.Data.DB2 DB2Type values, and
 * holds the attributes of one DB2 column type: length, precision, scale, unit, character subtype,
 * encoding schema and CCSID. Several lookups trim and uppercase the incoming name first.
 * _ClassFactory turns a name into a subclass instance, or into a plain VSDataTypeDB2 that keeps
 * the name. The list-building methods create their entries through VSDataType.ClassFactory.
 * Attributes go out to XML through ToXML or GetXML, under the element names that
 * CopyAttributesFromXMLNode reads back, and into SQL text through GetFormalDecl,
 * GetTheExtraDeclParts and ToCharSubTypeString, while InitializeThis runs from every constructor
 * and sets the defaults the other members read.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.Xml;
using IBM.Data.DB2;
using IBM.Data.Tools;
using IBM.Data.Tools.Common.EventArgs;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	/// <summary>
	/// Common class to the all DB2 related datatypes 
	/// </summary>
	public class VSDataTypeDB2 : VSDataType
	{
		#region member fields
		/// <summary>
		/// Character count or byte size, read from the LENGTH element. For DECIMAL and FLOAT types,
		/// CopyAttributesFromXMLNode also uses it as the starting precision when no PRECISION
		/// element is present.
		/// </summary>
		protected int m_length;
		protected int m_scale;
		protected int m_precision;
		/// <summary>
		/// Null until set. ToXML and GetXML write no UNIT element while it is null, so a node read
		/// back leaves the target's unit as it was.
		/// </summary>
		protected string m_unit;
		/// <summary>
		/// Trimmed, uppercased type name fixed by InitializeThis. Only the read-only Type property
		/// exposes it, so CopyAllAttributes does not carry it to another object.
		/// </summary>
		protected string m_type;
		/// <summary>
		/// Text placed after DEFAULT by GetFormalDecl. InitializeThis sets it to the literal
		/// four-letter word NULL, not to a null reference.
		/// </summary>
		protected string m_defaultValue;
		/// <summary>
		/// Upper bound used by ValidateLength. SQL_NOT_APPLICABLE, the value InitializeThis gives
		/// it, makes every length pass.
		/// </summary>
		protected int m_maxLength;
		/// <summary>
		/// The three character-subtype flags are read directly by the NoCharSubType getter, and its
		/// setter clears them together with m_CCSID without going through the properties.
		/// </summary>
		protected bool m_forBitData = false;
		protected bool m_forSBCSData = false;
		protected bool m_forMixedData = false;
		/// <summary>
		/// Encoding schema flags. DefaultSchema reports true exactly when both of them are false,
		/// and ToEncodingSchemaString checks ASCII before EBCDIC.
		/// </summary>
		protected bool m_EBCDICSchema = false;
		protected bool m_ASCIISchema = false;
		/// <summary>
		/// Null after construction. _AreTypesTheSame compares it with string.Equals, so two types
		/// whose schema is still null match.
		/// </summary>
		protected string m_dataTypeSchema;
		protected bool m_CCSID = false;
		/// <summary>
		/// GetTheExtraDeclParts appends this length after CCSID only when the CCSID flag is set and
		/// neither the EBCDIC nor the ASCII schema flag is.
		/// </summary>
		protected int m_CCSIDLength;
		/// <summary>
		/// Keyed by type name. InitializeThis creates it empty; AssignDt and
		/// ReSetCompatibilityDataTypeList refill or empty this same instance, so a reference handed
		/// out earlier stays current.
		/// </summary>
		protected SortedList m_compatibleDataTypes; // it should contain only the Sql-92 Datatypes
		protected SortedList m_PromotionalDataTypes; // it should contain only the Sql-92 Datatypes.
		#endregion

		#region constructors & destructors

        public VSDataTypeDB2()
            : base()
        {
            // Every constructor funnels into InitializeThis. Passing null makes the type name fall
            // back to SQL_DEFAULT_TYPE.
            InitializeThis(null);
        }

		/// <summary>
		/// constructing a VSDataTypeDB2 object with the connection handle so that the type can be validated
		/// </summary>
		/// <param name="vsConn">The VSConnection pointer</param>
		public VSDataTypeDB2(VSConnection vsConn): base(vsConn)
		{
			// The connection goes to the base constructor, and the type name still defaults to
			// SQL_DEFAULT_TYPE.
			InitializeThis(null);
		}
		
		/// <summary>
		/// constructing a VSDataTypeDB2 object with the type given.
		/// </summary>
		/// <param name="type">The type required for the datatype</param>
		public VSDataTypeDB2(string type)
		{
			// No base constructor is named, so the parameterless base constructor runs first. The
			// given name is then trimmed and uppercased, so " varchar " is stored as "VARCHAR".
			InitializeThis(type);
		}

		#endregion
        /// <summary>
        /// AreTypesTheSame
        /// </summary>
        /// <param name="type1"></param>
        /// <param name="type2"></param>
        /// <returns></returns>
        public override bool _AreTypesTheSame(VSDataType type1, VSDataType type2)
        {
            // Two nulls count as the same type and one null as different; after that every
            // attribute must match, a DataTypeSchema that is still null included.
            if (type1 == null)
                return (type2 == null);
            else if (type2 == null)
                return false;
            else if (!type1.Type.Equals(type2.Type))
                return false;
            else if (!type1.ASCIISchema.Equals(type2.ASCIISchema))
                return false;
            else if (!type1.CCSID.Equals(type2.CCSID))
                return false;
            else if (!type1.CCSIDLength.Equals(type2.CCSIDLength))
                return false;
            else if (!type1.EBCDICSchema.Equals(type2.EBCDICSchema))
                return false;
            else if (!string.Equals(type1.DataTypeSchema, type2.DataTypeSchema))
                return false;
            else if (!type1.ForBitData.Equals(type2.ForBitData))
                return false;
            else if (!type1.ForMixedData.Equals(type2.ForMixedData))
                return false;
            else if (!type1.ForSBCSData.Equals(type2.ForSBCSData))
                return false;
            else if (type1.Length != type2.Length)
                return false;
            else if (type1.Precision != type2.Precision)
                return false;
            else if (type1.Scale != type2.Scale)
                return false;
            else
                return (type1.Unit == type2.Unit);
        }

        /// <summary>
        /// ClassFactory
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override VSDataType _ClassFactory(string type)
        {
            // Null maps to SQL_DEFAULT_TYPE before the name is normalized. The chain below
            // compares exact, trimmed, uppercased strings, so the case of the input and any
            // surrounding spaces do not matter, but spacing inside the name does.
            if (type == null)
                type = SQL_DEFAULT_TYPE;
            type = type.Trim().ToUpper();

            // IBM extensions
            if (type.Equals(VSDataType.SQL_TYPE_SMALLINIT))
                return new IBMDB2SmallInit();
            if (type.Equals(VSDataType.SQL_TYPE_BIGINT))
                return new IBMDB2BigInit();
            if (type.Equals(VSDataType.SQL_TYPE_VARCHAR))
                return new IBMDB2VarChar();
            if (type.Equals(VSDataType.SQL_TYPE_CHARACTER))
                return new IBMDB2Character();
            if (type.Equals(VSDataType.SQL_TYPE_CHAR))
                return new IBMDB2Character();
            if (type.Equals(VSDataType.SQL_TYPE_CHAR_VARYING))
                return new IBMDB2VarChar();
            if (type.Equals(VSDataType.SQL_TYPE_CHAR2_VARYING))
                return new IBMDB2VarChar();
            // Besides the constant, the literal spellings LONGVARCHAR and LONGVAR also select the
            // long character class, just as LONGVARGRAPHIC selects the long graphic class below.
            if ((type.Equals(VSDataType.SQL_TYPE_LONGVARCHAR)) || (type.Equals("LONGVARCHAR")) || (type.Equals("LONGVAR")))
                return new IBMDB2LongVarChar();
            if (type.Equals(VSDataType.SQL_TYPE_VARGRAPHIC))
                return new IBMDB2VarGraphic();
            if ((type.Equals(VSDataType.SQL_TYPE_LONGVARGRAPHIC)) || (type.Equals("LONGVARGRAPHIC")))
                return new IBMDB2LongVarGraphic();
            if (type.Equals(VSDataType.SQL_TYPE_GRAPHIC))
                return new IBMDB2Graphic();
            if (type.Equals(VSDataType.SQL_TYPE_DBCLOB))
                return new IBMDB2DBClob();
            if (type.Equals(VSDataType.SQL_TYPE_CLOB))
                return new IBMDB2Clob();
            if (type.Equals(VSDataType.SQL_TYPE_DOUBLE))
                return new IBMDB2Double();
            if (type.Equals(VSDataType.SQL_TYPE_DOUBLE_PRECISION))
                return new IBMDB2Double();
            if (type.Equals(VSDataType.SQL_TYPE_FLOAT))
                return new IBMDB2Float();
            if (type.Equals(VSDataType.SQL_TYPE_DECFLOAT))
                return new IBMDB2DecFloat();
            if (type.Equals(VSDataType.SQL_TYPE_REAL))
                return new IBMDB2Real();
            if (type.Equals(VSDataType.SQL_TYPE_BLOB))
                return new IBMDB2Blob();
            if (type.Equals(VSDataType.SQL_TYPE_DEC))
                return new IBMDB2Decimal();
            if (type.Equals(VSDataType.SQL_TYPE_DECIMAL))
                return new IBMDB2Decimal();
            if (type.Equals(VSDataType.SQL_TYPE_NUMERIC))
                return new IBMDB2Numeric();
            if (type.Equals(VSDataType.SQL_TYPE_DATE))
                return new IBMDB2Date();
            if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP))
                return new IBMDB2TimeStamp();
            if (type.Equals(VSDataType.SQL_TYPE_TIME))
                return new IBMDB2Time();
            if (type.Equals(VSDataType.SQL_TYPE_TIMESTMP))
                return new IBMDB2TimeStamp();
            if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE))
                return new IBMDB2TimeStampWithTimeZone();
            if (type.Equals(VSDataType.SQL_TYPE_ROWID))
                return new IBMDB2RowId();
            if (type.Equals(VSDataType.SQL_TYPE_DATALINK))
                return new IBMDB2Datalink();
            if (type.Equals(VSDataType.SQL_TYPE_VARBINARY))
            {
                IBMDB2Varbinary c = new IBMDB2Varbinary();
                return c;
            }
            // BINARY and LONG VARBINARY have no class of their own here. They are built from the
            // fixed and long character classes, and ForBitData is assigned before the object is
            // returned.
            if (type.Equals(VSDataType.SQL_TYPE_BINARY))
            {
                IBMDB2Character c = new IBMDB2Character();
                c.ForBitData = true;
                return c;
            }
            if (type.Equals(VSDataType.SQL_TYPE_LONGVARBINARY))
            {
                IBMDB2LongVarChar c = new IBMDB2LongVarChar();
                c.ForBitData = true;
                return c;
            }

            if (type.Equals(VSDataType.SQL_TYPE_IDENTITY))
                return new IBMDB2Identity();
            if (type.Equals(VSDataType.SQL_TYPE_INTEGER))
                return new IBMDB2Integer();
            if (type.Equals(VSDataType.SQL_TYPE_INT))
                return new IBMDB2Integer();

            // Complex UDT
            if (type.Equals(VSDataType.SQL_TYPE_SPECIAL_USER_DEFINED))
            	return new IBMDB2SpecialUDT(); 

            // Any name not matched above yields a plain VSDataTypeDB2 whose Type is the normalized
            // name. Every path creates a new object, so the result is never null.
            return new VSDataTypeDB2(type);
        }

        /// <summary>
        /// 	_getVSSystemEquivDataType
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override Type _GetVSSystemEquivDataType(string type)
        {
            // Maps a DB2 type name to the CLR type used for its values, after the same null
            // default and trim-and-uppercase step as _ClassFactory.
            if (type == null)
                type = SQL_DEFAULT_TYPE;
            type = type.Trim().ToUpper();
            if (type.Equals(VSDataType.SQL_TYPE_BIGINT))
                return typeof(long);
            if (type.Equals(VSDataType.SQL_TYPE_BLOB))
                return typeof(byte[]);
            if (type.Equals(VSDataType.SQL_TYPE_CHARACTER))
                return typeof(string);
            if (type.Equals(VSDataType.SQL_TYPE_CHAR))
                return typeof(string);
            if (type.Equals(VSDataType.SQL_TYPE_CHAR_VARYING))
                return typeof(string);
            if (type.Equals(VSDataType.SQL_TYPE_CHAR2_VARYING))
                return typeof(string);
            if (type.Equals(VSDataType.SQL_TYPE_CLOB))
                return typeof(string);
            if (type.Equals(VSDataType.SQL_TYPE_DATE))
                return typeof(DateTime);
            if (type.Equals(VSDataType.SQL_TYPE_DBCLOB))
                return typeof(string);
            if (type.Equals(VSDataType.SQL_TYPE_DEC))
                return typeof(decimal);
            if (type.Equals(VSDataType.SQL_TYPE_DECIMAL))
                return typeof(decimal);
            if (type.Equals(VSDataType.SQL_TYPE_DOUBLE))
                return typeof(double);
            if (type.Equals(VSDataType.SQL_TYPE_DOUBLE_PRECISION))
                return typeof(double);
            if (type.Equals(VSDataType.SQL_TYPE_LONGVARCHAR))
                return typeof(string);
            // FLOAT maps to float and REAL to Single, which is the same CLR type, while DOUBLE and
            // DOUBLE PRECISION map to double.
            if (type.Equals(VSDataType.SQL_TYPE_FLOAT))
                return typeof(float);
            if (type.Equals(VSDataType.SQL_TYPE_GRAPHIC))
                return typeof(string);
            if (type.Equals(VSDataType.SQL_TYPE_INT))
                return typeof(int);
            if (type.Equals(VSDataType.SQL_TYPE_INTEGER))
                return typeof(int);
            if (type.Equals(VSDataType.SQL_TYPE_LONGVARGRAPHIC))
                return typeof(string);
            if (type.Equals(VSDataType.SQL_TYPE_REAL))
                return typeof(Single);
            if (type.Equals(VSDataType.SQL_TYPE_SMALLINIT))
                return typeof(short);
            // TIME maps to TimeSpan, not DateTime. DATE and both timestamp spellings map to
            // DateTime, and the time-zone variant maps to DateTimeOffset.
            if (type.Equals(VSDataType.SQL_TYPE_TIME))
                return typeof(TimeSpan);
            if (type.Equals(VSDataType.SQL_TYPE_TIMESTMP))
                return typeof(DateTime);
            if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP))
                return typeof(DateTime);
            if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE))
                return typeof(DateTimeOffset);
            if (type.Equals(VSDataType.SQL_TYPE_VARCHAR))
                return typeof(string);
            if (type.Equals(VSDataType.SQL_TYPE_VARGRAPHIC))
                return typeof(string);
            // ROWID is treated as binary, like BLOB. Every name not listed here, DECFLOAT and
            // VARBINARY among them, ends as string.
            if (type.Equals(VSDataType.SQL_TYPE_ROWID))
                return typeof(byte[]);

            // Complex UDT
            if (type.Equals(VSDataType.SQL_TYPE_SPECIAL_USER_DEFINED))
                return typeof(string);
            // reach here, mostly it should not be the case.
            return typeof(string);
        }

        /// <summary>
        /// ValidCLR
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override bool _IsValidCLRDataType(string type)
        {
            // Returns true only for the ten CLR types tested below. Any exception on the way
            // leaves the result false: an empty name fails at type[0], and a name Type.GetType
            // cannot resolve leaves tType null so the first Equals call throws.
            bool valid = false;
            try
            {
                Type tType;

                // A short name gets the System prefix and an uppercased first letter. "int32"
                // becomes "System.Int32" and resolves, but a C# keyword such as "int" becomes
                // "System.Int", which does not resolve and so yields false.
                if (!type.StartsWith("System."))
                {
                    type.Trim().ToLower();
                    type = "System." + type[0].ToString().ToUpper() + type.Substring(1);
                    // by default the names for types should be uppercase as for the sys type names, we will take care of it for it.
                }
                tType = System.Type.GetType(type);
                if (tType.Equals(typeof(long)))
                {
                    valid = true;
                }
                else if (tType.Equals(typeof(System.DateTime)))
                {
                    valid = true;
                }
                else if (tType.Equals(typeof(short)))
                {
                    valid = true;
                }
                else if (tType.Equals(typeof(System.TimeSpan)))
                {
                    valid = true;
                }
                else if (tType.Equals(typeof(String)))
                {
                    valid = true;
                }
                else if (tType.Equals(typeof(int)))
                {
                    valid = true;
                }
                else if (tType.Equals(typeof(decimal)))
                {
                    valid = true;
                }
                else if (tType.Equals(typeof(float)))
                {
                    valid = true;
                }
                else if (tType.Equals(typeof(double)))
                {
                    valid = true;
                }
                else if (tType.Equals(typeof(byte[])))
                {
                    valid = true;
                }

            }
            catch (Exception e)
            {
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Returns the data types matching the given .NET type name.
        /// All known data types are returned when the name cannot be matched.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override SortedList _DotNetClassFactory(string type)
        {
            // Returns a SortedList keyed by DB2 type name, holding one candidate DB2 type object
            // per entry. A name that cannot be resolved, a CLR type not listed below, or any
            // exception returns the full list from getAllInstancesOfTheDataTypesAsArray instead.
            SortedList dtypeList = new SortedList();
            try
            {
                Type tType;
                VSDataTypeDB2 db2DT;

                // The literal "float" is left without the System prefix. Other short names are
                // prefixed and capitalized, so "string" becomes "System.String" and "byte[]"
                // becomes "System.Byte[]", both of which resolve.
                if (!type.StartsWith("System.") && !type.Equals("float"))
                {
                    type.Trim().ToLower();
                    type = "System." + type[0].ToString().ToUpper() + type.Substring(1);
                }
                tType = System.Type.GetType(type);
                if (tType == null)
                    return VSDataType.getAllInstancesOfTheDataTypesAsArray();

                if (tType.Equals(typeof(long)))
                {
                    dtypeList.Add(VSDataType.SQL_TYPE_BIGINT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_BIGINT));
                }
                else if (tType.Equals(typeof(short)))
                {
                    dtypeList.Add(VSDataType.SQL_TYPE_SMALLINIT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_SMALLINIT));
                }
                else if (tType.Equals(typeof(int)))
                {
                    dtypeList.Add(VSDataType.SQL_TYPE_INTEGER, VSDataType.ClassFactory(VSDataType.SQL_TYPE_INTEGER));
                }
                else if (tType.Equals(typeof(string)))
                {
                    // A string maps to every character and graphic type, eight entries in all.
                    // Only the VARCHAR entry gets an explicit Length, 254; the others are added as
                    // ClassFactory returns them. If the as-cast gave null, setting Length would
                    // throw, and the catch would return the full list.
                    dtypeList.Add(VSDataType.SQL_TYPE_CHARACTER, VSDataType.ClassFactory(VSDataType.SQL_TYPE_CHARACTER));
                    db2DT = VSDataType.ClassFactory(VSDataType.SQL_TYPE_VARCHAR) as VSDataTypeDB2;
                    db2DT.Length = 254;
                    dtypeList.Add(VSDataType.SQL_TYPE_VARCHAR, db2DT);
                    dtypeList.Add(VSDataType.SQL_TYPE_LONGVARCHAR, VSDataType.ClassFactory(VSDataType.SQL_TYPE_LONGVARCHAR));
                    dtypeList.Add(VSDataType.SQL_TYPE_VARGRAPHIC, VSDataType.ClassFactory(VSDataType.SQL_TYPE_VARGRAPHIC));
                    dtypeList.Add(VSDataType.SQL_TYPE_LONGVARGRAPHIC, VSDataType.ClassFactory(VSDataType.SQL_TYPE_LONGVARGRAPHIC));
                    dtypeList.Add(VSDataType.SQL_TYPE_GRAPHIC, VSDataType.ClassFactory(VSDataType.SQL_TYPE_GRAPHIC));
                    dtypeList.Add(VSDataType.SQL_TYPE_DBCLOB, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DBCLOB));
                    dtypeList.Add(VSDataType.SQL_TYPE_CLOB, VSDataType.ClassFactory(VSDataType.SQL_TYPE_CLOB));
                }
                else if (tType.Equals(typeof(byte[])))
                {
                    // byte[] yields the BLOB object plus VARCHAR, CHARACTER and LONG VARCHAR
                    // objects, each of which has ForBitData assigned before it is added under its
                    // own type key.
                    dtypeList.Add(VSDataType.SQL_TYPE_BLOB, VSDataType.ClassFactory(VSDataType.SQL_TYPE_BLOB));
                    db2DT = VSDataType.ClassFactory(VSDataType.SQL_TYPE_VARCHAR) as VSDataTypeDB2;
                    db2DT.ForBitData = true;
                    dtypeList.Add(VSDataType.SQL_TYPE_VARCHAR, db2DT);
                    db2DT = VSDataType.ClassFactory(VSDataType.SQL_TYPE_CHARACTER) as VSDataTypeDB2;
                    db2DT.ForBitData = true;
                    dtypeList.Add(VSDataType.SQL_TYPE_CHARACTER, db2DT);
                    db2DT = VSDataType.ClassFactory(VSDataType.SQL_TYPE_LONGVARCHAR) as VSDataTypeDB2;
                    db2DT.ForBitData = true;
                    dtypeList.Add(VSDataType.SQL_TYPE_LONGVARCHAR, db2DT);
                }
                else if (tType.Equals(typeof(double)))
                {
                    // double offers both DOUBLE and FLOAT, while System.Single maps to REAL alone
                    // further down.
                    dtypeList.Add(VSDataType.SQL_TYPE_DOUBLE, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DOUBLE));
                    dtypeList.Add(VSDataType.SQL_TYPE_FLOAT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_FLOAT));
                }
                else if (tType.Equals(typeof(decimal)))
                {
                    // decimal yields a single DECIMAL entry whose Precision is set to 31 before
                    // insertion, so GetFormalDecl on it prints the precision.
                    db2DT = VSDataType.ClassFactory(VSDataType.SQL_TYPE_DECIMAL) as VSDataTypeDB2;
                    db2DT.Precision = 31;
                    dtypeList.Add(VSDataType.SQL_TYPE_DECIMAL, db2DT);
                }
                else if (tType.Equals(typeof(DateTime)))
                {
                    // DateTime offers DATE and TIMESTAMP. DateTimeOffset and TimeSpan each map to
                    // their one DB2 counterpart.
                    dtypeList.Add(VSDataType.SQL_TYPE_DATE, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DATE));
                    dtypeList.Add(VSDataType.SQL_TYPE_TIMESTAMP, VSDataType.ClassFactory(VSDataType.SQL_TYPE_TIMESTAMP));
                }
                else if (tType.Equals(typeof(DateTimeOffset)))
                {
                    dtypeList.Add(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE, VSDataType.ClassFactory(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE));
                }
                else if (tType.Equals(typeof(TimeSpan)))
                {
                    dtypeList.Add(VSDataType.SQL_TYPE_TIME, VSDataType.ClassFactory(VSDataType.SQL_TYPE_TIME));
                }
                else if (tType.Equals(typeof(float)))
                {
                    dtypeList.Add(VSDataType.SQL_TYPE_REAL, VSDataType.ClassFactory(VSDataType.SQL_TYPE_REAL));
                }
                else
                {
                    return VSDataType.getAllInstancesOfTheDataTypesAsArray();
                }
                return dtypeList;
            }
            catch (Exception)
            {
                return VSDataType.getAllInstancesOfTheDataTypesAsArray();
            }
        }

        /// <summary>
        /// Return %SYSTEM% Datatype From DB2
        /// Subclasses must implement this function as per requirement.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override string _GetDB2TOVSSystemEquivDataType(string type)
        {
            // The input is a CLR type name resolved with Type.GetType, not a DB2 name. Null
            // returns SQL_DEFAULT_TYPE, and a name that resolves to a type not listed below keeps
            // the VARCHAR default held in tstr.
            if (type == null)
                return SQL_DEFAULT_TYPE;
            else
            {
                try
                {
                    Type tType;
                    string tstr = SQL_TYPE_VARCHAR;
                    // No trimming or prefixing happens here, so only names Type.GetType resolves
                    // as given can match: "System.Int64" gives BIGINT and "System.String" gives
                    // CHARACTER. An unresolved name leaves tType null, the Equals call throws, and
                    // the catch returns VARCHAR.
                    tType = System.Type.GetType(type); // xml string from the configuration file or type name directy from .NET sys types name.
                    if (tType.Equals(typeof(long)))
                        tstr = SQL_TYPE_BIGINT;
                    else if (tType.Equals(typeof(DateTime)))
                        tstr = SQL_TYPE_DATE;
                    else if (tType.Equals(typeof(short)))
                        tstr = SQL_TYPE_SMALLINIT;
                    else if (tType.Equals(typeof(TimeSpan)))
                        tstr = SQL_TYPE_TIME;
                    else if (tType.Equals(typeof(string)))
                        tstr = SQL_TYPE_CHARACTER;
                    else if (tType.Equals(typeof(int)))
                        tstr = SQL_TYPE_INTEGER;
                    else if (tType.Equals(typeof(decimal)))
                        tstr = SQL_TYPE_DECIMAL;
                    else if (tType.Equals(typeof(float)))
                        tstr = SQL_TYPE_FLOAT;
                    else if (tType.Equals(typeof(double)))
                        tstr = SQL_TYPE_DOUBLE;
                    else if (tType.Equals(typeof(byte[])))
                        tstr = SQL_TYPE_BLOB;

                    return tstr;
                }
                catch (Exception e)
                {
                    return (SQL_TYPE_VARCHAR);
                }
            }
        }

        /// <summary>
        /// Returns the name of the .NET type equivalent to the given data type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override string _GetVSSystemEquivDataTypeToString(string type)
        {
            // Returns a display name of the CLR type for a DB2 type name. The spellings are mixed,
            // C# keywords such as "long" and "int" next to framework names such as "Decimal",
            // "DateTime", "Single" and "Byte[]", so callers comparing the result must use this
            // exact text.
            if (type == null)
                type = SQL_DEFAULT_TYPE;
            type = type.Trim().ToUpper();
            if (type.Equals(VSDataType.SQL_TYPE_BIGINT))
                return "long";
            if (type.Equals(VSDataType.SQL_TYPE_INTEGER))
                return "int";
            if (type.Equals(VSDataType.SQL_TYPE_INT))
                return "int";
            if (type.Equals(VSDataType.SQL_TYPE_CLOB))
                return "string";
            if (type.Equals(VSDataType.SQL_TYPE_BLOB))
                return "Byte[]";
            if (type.Equals(VSDataType.SQL_TYPE_DBCLOB))
                return "string";
            if (type.Equals(VSDataType.SQL_TYPE_SMALLINIT))
                return "short";
            if (type.Equals(VSDataType.SQL_TYPE_CHARACTER))
                return "string";
            if (type.Equals(VSDataType.SQL_TYPE_CHAR))
                return "string";
            if (type.Equals(VSDataType.SQL_TYPE_VARCHAR))
                return "string";
            if (type.Equals(VSDataType.SQL_TYPE_CHAR_VARYING))
                return "string";
            if (type.Equals(VSDataType.SQL_TYPE_CHAR2_VARYING))
                return "string";
            if (type.Equals(VSDataType.SQL_TYPE_LONGVARCHAR))
                return "string";
            if (type.Equals(VSDataType.SQL_TYPE_GRAPHIC))
                return "string";
            if (type.Equals(VSDataType.SQL_TYPE_VARGRAPHIC))
                return "string";
            if (type.Equals(VSDataType.SQL_TYPE_LONGVARGRAPHIC))
                return "string";
            if (type.Equals(VSDataType.SQL_TYPE_DECIMAL))
                return "Decimal";
            if (type.Equals(VSDataType.SQL_TYPE_DEC))
                return "Decimal";
            if (type.Equals(VSDataType.SQL_TYPE_FLOAT))
                return "float";
            if (type.Equals(VSDataType.SQL_TYPE_DATE))
                return "DateTime";
            if (type.Equals(VSDataType.SQL_TYPE_TIME))
                return "TimeSpan";
            if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP))
                return "DateTime";
            if (type.Equals(VSDataType.SQL_TYPE_TIMESTMP))
                return "DateTime";
            if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE))
                return "DateTimeOffset";
            if (type.Equals(VSDataType.SQL_TYPE_REAL))
                return "Single";
            if (type.Equals(VSDataType.SQL_TYPE_DOUBLE))
                return "double";
            if (type.Equals(VSDataType.SQL_TYPE_DOUBLE_PRECISION))
                return "double";
            if (type.Equals(VSDataType.SQL_TYPE_ROWID))
                return "Byte[]";

            // Complex UDT
            if (type.Equals(VSDataType.SQL_TYPE_SPECIAL_USER_DEFINED))
                return "string";
            // Every unmatched name, like the user-defined marker above it, yields "string".
            return "string";
        }

        /// <summary>
        /// _GetAllInstancesOfTheDataTypesAsArray
        /// </summary>
        /// <returns></returns>
        public override SortedList _GetAllInstancesOfTheDataTypesAsArray()
        {
            // Builds a new SortedList of 19 entries keyed by DB2 type name, each value obtained
            // from VSDataType.ClassFactory. The SortedList orders them by key, not in the order
            // they are added. _DotNetClassFactory returns this list whenever it cannot narrow the
            // choice.
            SortedList dtypeList = new SortedList();
            dtypeList.Add(VSDataType.SQL_TYPE_REAL, VSDataType.ClassFactory(VSDataType.SQL_TYPE_REAL));
            dtypeList.Add(VSDataType.SQL_TYPE_TIME, VSDataType.ClassFactory(VSDataType.SQL_TYPE_TIME));
            dtypeList.Add(VSDataType.SQL_TYPE_CHARACTER, VSDataType.ClassFactory(VSDataType.SQL_TYPE_CHARACTER));
            dtypeList.Add(VSDataType.SQL_TYPE_VARCHAR, VSDataType.ClassFactory(VSDataType.SQL_TYPE_VARCHAR));
            dtypeList.Add(VSDataType.SQL_TYPE_LONGVARCHAR, VSDataType.ClassFactory(VSDataType.SQL_TYPE_LONGVARCHAR));
            dtypeList.Add(VSDataType.SQL_TYPE_VARGRAPHIC, VSDataType.ClassFactory(VSDataType.SQL_TYPE_VARGRAPHIC));
            dtypeList.Add(VSDataType.SQL_TYPE_LONGVARGRAPHIC, VSDataType.ClassFactory(VSDataType.SQL_TYPE_LONGVARGRAPHIC));
            dtypeList.Add(VSDataType.SQL_TYPE_GRAPHIC, VSDataType.ClassFactory(VSDataType.SQL_TYPE_GRAPHIC));
            dtypeList.Add(VSDataType.SQL_TYPE_DBCLOB, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DBCLOB));
            dtypeList.Add(VSDataType.SQL_TYPE_CLOB, VSDataType.ClassFactory(VSDataType.SQL_TYPE_CLOB));
            dtypeList.Add(VSDataType.SQL_TYPE_BIGINT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_BIGINT));
            dtypeList.Add(VSDataType.SQL_TYPE_INTEGER, VSDataType.ClassFactory(VSDataType.SQL_TYPE_INTEGER));
            dtypeList.Add(VSDataType.SQL_TYPE_SMALLINIT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_SMALLINIT));
            dtypeList.Add(VSDataType.SQL_TYPE_DOUBLE, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DOUBLE));
            dtypeList.Add(VSDataType.SQL_TYPE_FLOAT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_FLOAT));
            dtypeList.Add(VSDataType.SQL_TYPE_DECIMAL, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DECIMAL));
            dtypeList.Add(VSDataType.SQL_TYPE_DATE, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DATE));
            dtypeList.Add(VSDataType.SQL_TYPE_TIMESTAMP, VSDataType.ClassFactory(VSDataType.SQL_TYPE_TIMESTAMP));
            dtypeList.Add(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE, VSDataType.ClassFactory(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE));

            return dtypeList;
        }

        /// <summary>
        /// to return the IBM.Data.DB2 equivalent of the %SYSTEM% datatype
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override object _GetIBMDataDB2EquivalentDtypeEnum(string type)
        {
            // The name is trimmed and uppercased, then exact matches are tried before the pattern
            // tests on the whole declaration text further down.
            if (type != null)
                type = type.Trim().ToUpper();

            // DECIMAL gives DB2Type.Decimal while DEC gives DB2Type.Numeric, and
            // _GetDB2TypeFromIBMDataDB2DtypeEnum maps Numeric back to DEC, so each spelling
            // survives a round trip through the two methods.
            if (type.Equals(VSDataType.SQL_TYPE_BIGINT))
                return IBM.Data.DB2.DB2Type.BigInt;
            else if (type.Equals(VSDataType.SQL_TYPE_INTEGER))
                return IBM.Data.DB2.DB2Type.Integer;
            else if (type.Equals(VSDataType.SQL_TYPE_INT))
                return IBM.Data.DB2.DB2Type.Integer;
            else if (type.Equals(VSDataType.SQL_TYPE_CLOB))
                return IBM.Data.DB2.DB2Type.Clob;
            else if (type.Equals(VSDataType.SQL_TYPE_BLOB))
                return IBM.Data.DB2.DB2Type.Blob;
            else if (type.Equals(VSDataType.SQL_TYPE_DBCLOB))
                return IBM.Data.DB2.DB2Type.DbClob;
            else if (type.Equals(VSDataType.SQL_TYPE_SMALLINIT))
                return IBM.Data.DB2.DB2Type.SmallInt;
            else if (type.Equals(VSDataType.SQL_TYPE_CHARACTER))
                return IBM.Data.DB2.DB2Type.Char;
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR))
                return IBM.Data.DB2.DB2Type.Char;
            else if (type.Equals(VSDataType.SQL_TYPE_VARCHAR))
                return IBM.Data.DB2.DB2Type.VarChar;
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR_VARYING))
                return IBM.Data.DB2.DB2Type.VarChar;
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR2_VARYING))
                return IBM.Data.DB2.DB2Type.VarChar;
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARCHAR))
                return IBM.Data.DB2.DB2Type.LongVarChar;
            else if (type.Equals(VSDataType.SQL_TYPE_GRAPHIC))
                return IBM.Data.DB2.DB2Type.Graphic;
            else if (type.Equals(VSDataType.SQL_TYPE_VARGRAPHIC))
                return IBM.Data.DB2.DB2Type.VarGraphic;
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARGRAPHIC))
                return IBM.Data.DB2.DB2Type.LongVarGraphic;
            else if (type.Equals(VSDataType.SQL_TYPE_DECIMAL))
                return IBM.Data.DB2.DB2Type.Decimal;
            else if (type.Equals(VSDataType.SQL_TYPE_DEC))
                return IBM.Data.DB2.DB2Type.Numeric;
            else if (type.Equals(VSDataType.SQL_TYPE_FLOAT))
                return IBM.Data.DB2.DB2Type.Float;
            else if (type.Equals(VSDataType.SQL_TYPE_DATE))
                return IBM.Data.DB2.DB2Type.Date;
            else if (type.Equals(VSDataType.SQL_TYPE_TIME))
                return IBM.Data.DB2.DB2Type.Time;
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP))
                return IBM.Data.DB2.DB2Type.Timestamp;
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTMP))
                return IBM.Data.DB2.DB2Type.Timestamp;
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE))
                return IBM.Data.DB2.DB2Type.TimeStampWithTimeZone;
            else if (type.Equals(VSDataType.SQL_TYPE_REAL))
                return IBM.Data.DB2.DB2Type.Real;
            else if (type.Equals(VSDataType.SQL_TYPE_DOUBLE))
                return IBM.Data.DB2.DB2Type.Double;
            else if (type.Equals(VSDataType.SQL_TYPE_DOUBLE_PRECISION))
                return IBM.Data.DB2.DB2Type.Double;
            else if (type.StartsWith("LONG"))
            {
                // For names beginning with LONG, a BIT anywhere selects LongVarBinary when a
                // VARCHAR spelling also appears. Without BIT, a VARCHAR spelling gives LongVarChar
                // and a VARGRAPHIC one gives LongVarGraphic. A LONG name that matches none of
                // these falls through to the BIT tests below.
                if (type.IndexOf("BIT") != -1)
                {
                    if ((type.IndexOf(VSDataType.SQL_TYPE_VARCHAR) != -1) ||
                        (type.IndexOf(VSDataType.SQL_TYPE_CHAR_VARYING) != -1) ||
                        (type.IndexOf(VSDataType.SQL_TYPE_CHAR2_VARYING) != -1))
                        return IBM.Data.DB2.DB2Type.LongVarBinary;
                }
                else
                {
                    if ((type.IndexOf(VSDataType.SQL_TYPE_VARCHAR) != -1) ||
                        (type.IndexOf(VSDataType.SQL_TYPE_CHAR_VARYING) != -1) ||
                        (type.IndexOf(VSDataType.SQL_TYPE_CHAR2_VARYING) != -1))
                        return IBM.Data.DB2.DB2Type.LongVarChar;
                    if (type.IndexOf(VSDataType.SQL_TYPE_VARGRAPHIC) != -1)
                        return IBM.Data.DB2.DB2Type.LongVarGraphic;
                }
            }

            // For bit-data declarations not caught above, a name starting with a CHAR or CHARACTER
            // spelling gives Binary, and one starting with a VARCHAR spelling gives VarBinary. The
            // CHAR test runs first.
            if (type.IndexOf("BIT") != -1)
            {
                if (type.StartsWith(VSDataType.SQL_TYPE_CHAR) || type.StartsWith(VSDataType.SQL_TYPE_CHARACTER))
                    return IBM.Data.DB2.DB2Type.Binary;
                if (type.StartsWith(VSDataType.SQL_TYPE_VARCHAR) ||
                    type.StartsWith(VSDataType.SQL_TYPE_CHAR_VARYING) ||
                    type.StartsWith(VSDataType.SQL_TYPE_CHAR2_VARYING))
                    return IBM.Data.DB2.DB2Type.VarBinary;
            }
            // Anything still unmatched becomes DB2Type.Char, so an unknown name gives the same
            // result as CHARACTER.
            return IBM.Data.DB2.DB2Type.Char;
        }

        /// <summary>
        /// Returns the data type name for the given IBM.Data.DB2 type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override string _GetDB2TypeFromIBMDataDB2DtypeEnum(Enum type)
        {
            // Reverse lookup from a DB2Type value to a DB2 type name, but not a strict inverse.
            // Real maps to the FLOAT constant, so REAL comes back as FLOAT after a round trip, and
            // every value not listed falls back to VARCHAR. Xml and DecimalFloat are handled here
            // although the forward mapping has no entry for them.
            if (type.Equals(IBM.Data.DB2.DB2Type.BigInt))
                return VSDataType.SQL_TYPE_BIGINT;
            else if (type.Equals(IBM.Data.DB2.DB2Type.Integer))
                return VSDataType.SQL_TYPE_INTEGER;
            else if (type.Equals(IBM.Data.DB2.DB2Type.Clob))
                return VSDataType.SQL_TYPE_CLOB;
            else if (type.Equals(IBM.Data.DB2.DB2Type.Blob))
                return VSDataType.SQL_TYPE_BLOB;
            else if (type.Equals(IBM.Data.DB2.DB2Type.DbClob))
                return VSDataType.SQL_TYPE_DBCLOB;
            else if (type.Equals(IBM.Data.DB2.DB2Type.SmallInt))
                return VSDataType.SQL_TYPE_SMALLINIT;
            else if (type.Equals(IBM.Data.DB2.DB2Type.Char))
                return VSDataType.SQL_TYPE_CHARACTER;
            else if (type.Equals(IBM.Data.DB2.DB2Type.VarChar))
                return VSDataType.SQL_TYPE_VARCHAR;
            else if (type.Equals(IBM.Data.DB2.DB2Type.LongVarChar))
                return VSDataType.SQL_TYPE_LONGVARCHAR;
            else if (type.Equals(IBM.Data.DB2.DB2Type.Graphic))
                return VSDataType.SQL_TYPE_GRAPHIC;
            else if (type.Equals(IBM.Data.DB2.DB2Type.VarGraphic))
                return VSDataType.SQL_TYPE_VARGRAPHIC;
            else if (type.Equals(IBM.Data.DB2.DB2Type.LongVarGraphic))
                return VSDataType.SQL_TYPE_LONGVARGRAPHIC;
            else if (type.Equals(IBM.Data.DB2.DB2Type.VarBinary))
                return VSDataType.SQL_TYPE_VARBINARY;
            else if (type.Equals(IBM.Data.DB2.DB2Type.LongVarBinary))
                return VSDataType.SQL_TYPE_LONGVARBINARY;
            else if (type.Equals(IBM.Data.DB2.DB2Type.Decimal))
                return VSDataType.SQL_TYPE_DECIMAL;
            else if (type.Equals(IBM.Data.DB2.DB2Type.Numeric))
                return VSDataType.SQL_TYPE_DEC;
            else if (type.Equals(IBM.Data.DB2.DB2Type.Float))
                return VSDataType.SQL_TYPE_FLOAT;
            else if (type.Equals(IBM.Data.DB2.DB2Type.Date))
                return VSDataType.SQL_TYPE_DATE;
            else if (type.Equals(IBM.Data.DB2.DB2Type.Time))
                return VSDataType.SQL_TYPE_TIME;
            else if (type.Equals(IBM.Data.DB2.DB2Type.Timestamp))
                return VSDataType.SQL_TYPE_TIMESTAMP;
            else if (type.Equals(IBM.Data.DB2.DB2Type.TimeStampWithTimeZone))
                return VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE;
            else if (type.Equals(IBM.Data.DB2.DB2Type.Real))
                return VSDataType.SQL_TYPE_FLOAT;
            else if (type.Equals(IBM.Data.DB2.DB2Type.Xml))
                return VSDataType.SQL_TYPE_XML;
            else if (type.Equals(IBM.Data.DB2.DB2Type.Double))
                return VSDataType.SQL_TYPE_DOUBLE;
            else if (type.Equals(IBM.Data.DB2.DB2Type.DecimalFloat))
                return VSDataType.SQL_TYPE_DECFLOAT;
            else
                return VSDataType.SQL_TYPE_VARCHAR;
        }

        /// <summary>
        /// _GetIBMDataDB2EquivalentDtype
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override string _GetIBMDataDB2EquivalentDtype(string type)
        {
            // Gives the DB2Type member as text. The input is neither trimmed nor uppercased, so an
            // exact match needs the constant's own spelling. Exact matches return the fully
            // qualified "IBM.Data.DB2.DB2Type." form, while the LONG and BIT pattern branches
            // below return the bare member name, such as "LongVarBinary". ROWID, BINARY and
            // VARBINARY are matched here but not in the enum version.
            if (type.Equals(VSDataType.SQL_TYPE_BIGINT))
                return "IBM.Data.DB2.DB2Type.BigInt";
            else if (type.Equals(VSDataType.SQL_TYPE_INTEGER))
                return "IBM.Data.DB2.DB2Type.Integer";
            else if (type.Equals(VSDataType.SQL_TYPE_INT))
                return "IBM.Data.DB2.DB2Type.Integer";
            else if (type.Equals(VSDataType.SQL_TYPE_CLOB))
                return "IBM.Data.DB2.DB2Type.Clob";
            else if (type.Equals(VSDataType.SQL_TYPE_BLOB))
                return "IBM.Data.DB2.DB2Type.Blob";
            else if (type.Equals(VSDataType.SQL_TYPE_DBCLOB))
                return "IBM.Data.DB2.DB2Type.DbClob";
            else if (type.Equals(VSDataType.SQL_TYPE_SMALLINIT))
                return "IBM.Data.DB2.DB2Type.SmallInt";
            else if (type.Equals(VSDataType.SQL_TYPE_CHARACTER))
                return "IBM.Data.DB2.DB2Type.Char";
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR))
                return "IBM.Data.DB2.DB2Type.Char";
            else if (type.Equals(VSDataType.SQL_TYPE_VARCHAR))
                return "IBM.Data.DB2.DB2Type.VarChar";
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR_VARYING))
                return "IBM.Data.DB2.DB2Type.VarChar";
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR2_VARYING))
                return "IBM.Data.DB2.DB2Type.VarChar";
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARCHAR))
                return "IBM.Data.DB2.DB2Type.LongVarChar";
            else if (type.Equals(VSDataType.SQL_TYPE_GRAPHIC))
                return "IBM.Data.DB2.DB2Type.Graphic";
            else if (type.Equals(VSDataType.SQL_TYPE_VARGRAPHIC))
                return "IBM.Data.DB2.DB2Type.VarGraphic";
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARGRAPHIC))
                return "IBM.Data.DB2.DB2Type.LongVarGraphic";
            else if (type.Equals(VSDataType.SQL_TYPE_DECIMAL))
                return "IBM.Data.DB2.DB2Type.Decimal";
            else if (type.Equals(VSDataType.SQL_TYPE_DEC))
                return "IBM.Data.DB2.DB2Type.Numeric";
            else if (type.Equals(VSDataType.SQL_TYPE_FLOAT))
                return "IBM.Data.DB2.DB2Type.Float";
            else if (type.Equals(VSDataType.SQL_TYPE_DATE))
                return "IBM.Data.DB2.DB2Type.Date";
            else if (type.Equals(VSDataType.SQL_TYPE_TIME))
                return "IBM.Data.DB2.DB2Type.Time";
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP))
                return "IBM.Data.DB2.DB2Type.Timestamp";
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTMP))
                return "IBM.Data.DB2.DB2Type.Timestamp";
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE))
                return "IBM.Data.DB2.DB2Type.TimeStampWithTimeZone";
            else if (type.Equals(VSDataType.SQL_TYPE_REAL))
                return "IBM.Data.DB2.DB2Type.Real";
            else if (type.Equals(VSDataType.SQL_TYPE_DOUBLE))
                return "IBM.Data.DB2.DB2Type.Double";
            else if (type.Equals(VSDataType.SQL_TYPE_DOUBLE_PRECISION))
                return "IBM.Data.DB2.DB2Type.Double";
            else if (type.Equals(VSDataType.SQL_TYPE_ROWID))
                return "IBM.Data.DB2.DB2Type.RowId";
            else if (type.Equals(VSDataType.SQL_TYPE_BINARY))
                return "IBM.Data.DB2.DB2Type.Binary";
            else if (type.Equals(VSDataType.SQL_TYPE_VARBINARY))
                return "IBM.Data.DB2.DB2Type.VarBinary";
            else if (type.StartsWith("LONG"))
            {
                // Same LONG and BIT pattern tests as _GetIBMDataDB2EquivalentDtypeEnum, returning
                // text instead of enum values.
                if (type.IndexOf("BIT") != -1)
                {
                    if ((type.IndexOf(VSDataType.SQL_TYPE_VARCHAR) != -1) ||
                        (type.IndexOf(VSDataType.SQL_TYPE_CHAR_VARYING) != -1) ||
                        (type.IndexOf(VSDataType.SQL_TYPE_CHAR2_VARYING) != -1))
                        return "LongVarBinary";
                }
                else
                {
                    if ((type.IndexOf(VSDataType.SQL_TYPE_VARCHAR) != -1) ||
                        (type.IndexOf(VSDataType.SQL_TYPE_CHAR_VARYING) != -1) ||
                        (type.IndexOf(VSDataType.SQL_TYPE_CHAR2_VARYING) != -1))
                        return "LongVarChar";
                    if (type.IndexOf(VSDataType.SQL_TYPE_VARGRAPHIC) != -1)
                        return "LongVarGraphic";
                }
            }

            if (type.IndexOf("BIT") != -1)
            {
                if (type.StartsWith(VSDataType.SQL_TYPE_CHAR) || type.StartsWith(VSDataType.SQL_TYPE_CHARACTER))
                    return "Binary";
                if (type.StartsWith(VSDataType.SQL_TYPE_VARCHAR) ||
                    type.StartsWith(VSDataType.SQL_TYPE_CHAR_VARYING) ||
                    type.StartsWith(VSDataType.SQL_TYPE_CHAR2_VARYING))
                    return "VarBinary";
            }
            // The enum version defaults to Char, but an unmatched name here returns null, so
            // callers must test for it.
            return null;
        }

        /// <summary>
        /// _GetDB2EquivalentType
        /// Maps the OLEDB data type strings (DBTYPE_I2, DBTYPE_I4, DBTYPE_R4, DBTYPE_R8, ...)
        /// to the equivalent DB2 data type.
        /// </summary>
        /// <param name="dtype"></param>
        /// <returns></returns>
        public override string _GetDB2EquivalentType(string dtype)
        {
            // OLE DB type names are uppercased but not trimmed. "dbtype_i4" matches DBTYPE_I4 and
            // yields INTEGER, while " DBTYPE_I4" with a leading space falls to the VARCHAR
            // default.
            dtype = dtype.ToUpper();
            switch (dtype)
            {
                // DBTYPE_WSTR maps to GRAPHIC and DBTYPE_BYTES maps to CHARACTER. Any name without
                // a case below returns VARCHAR.
                case "DBTYPE_WSTR":
                    return SQL_TYPE_GRAPHIC;

                case "DBTYPE_I8":
                    return SQL_TYPE_BIGINT;

                case "DBTYPE_I2":
                    return SQL_TYPE_SMALLINIT;

                case "DBTYPE_I4":
                    return SQL_TYPE_INTEGER;

                case "DBTYPE_DBDATE":
                    return SQL_TYPE_DATE;

                case "DBTYPE_DBTIME":
                    return SQL_TYPE_TIME;

                case "DBTYPE_R4":
                    return SQL_TYPE_REAL;

                case "DBTYPE_R8":
                    return SQL_TYPE_DOUBLE;

                case "DBTYPE_NUMERIC":
                    return SQL_TYPE_DECIMAL;

                case "DBTYPE_DBTIMESTAMP":
                    return SQL_TYPE_TIMESTAMP;

                case "DBTYPE_DBTIMESTAMPWITHTIMEZONE":
                    return SQL_TYPE_TIMESTAMP_WITH_TIMEZONE;

                case "DBTYPE_BYTES":
                    return SQL_TYPE_CHARACTER;

                default:
                    return SQL_TYPE_VARCHAR;
            }
        }

        /// <summary>
        /// ToEncodingSchemaString
        /// </summary>
        /// <returns></returns>
        public override string ToEncodingSchemaString()
        {
            // DefaultSchema is tested first and is true exactly when neither ASCIISchema nor
            // EBCDICSchema is set. With the properties defined in this class, one of the first
            // three branches returns, and ASCII wins when both flags are set.
            if (DefaultSchema)
                return ENCODING_DEFAULT;
            else if (ASCIISchema)
                return ENCODING_ASCII;
            else if (EBCDICSchema)
                return ENCODING_EBCDIC;
            else
                return null;
        }

        /// <summary>
        /// Copy All Attributes
        /// </summary>
        /// <param name="vsdt"></param>
        /// <returns></returns>
        public override VSDataType CopyAllAttributes(VSDataType vsdt)
        {
            // Copies this object's attributes into vsdt when it is a VSDataTypeDB2, and returns
            // vsdt either way; any other VSDataType comes back untouched. Type is read-only and is
            // not copied, so the target keeps its own type name.
            VSDataTypeDB2 db2DT;
            db2DT = vsdt as VSDataTypeDB2;
            if (db2DT != null)
            {
                // Each value goes through the target's property setter, so the target holds
                // whatever those setters store, not necessarily the source's field value.
                db2DT.ASCIISchema = ASCIISchema;
                db2DT.CCSID = CCSID;
                db2DT.CCSIDLength = CCSIDLength;
                db2DT.DefaultSchema = DefaultSchema;
                db2DT.DefaultValue = DefaultValue;
                db2DT.EBCDICSchema = EBCDICSchema;
                db2DT.DataTypeSchema = DataTypeSchema;
                db2DT.ForBitData = ForBitData;
                db2DT.ForMixedData = ForMixedData;
                db2DT.ForSBCSData = ForSBCSData;
                db2DT.Length = Length;
                db2DT.NoCharSubType = NoCharSubType;
                db2DT.Precision = Precision;
                db2DT.Scale = Scale;
                db2DT.Unit = Unit;
            }

            return vsdt;
        }

        /// <summary>
        /// Check For a BIT Data if present
        /// </summary>
        /// <param name="dNode"></param>
        /// <returns></returns>
        public override bool _CheckForBitDataExistence(XmlNode dNode)
        {
            // Returns true only when a CODEPAGE child parses to 0 and TYPESCHEMA, trimmed and
            // uppercased, is SYSIBM. CODEPAGE "0" with TYPESCHEMA " sysibm " gives true. A missing
            // CODEPAGE, text int.Parse rejects, or any nonzero code page gives false.
            string s;
            int codeset = -1;
            if (dNode.SelectSingleNode("CODEPAGE") == null)
                return false;

            try
            {
                codeset = int.Parse(Utility.GetChildNodeText(dNode, "CODEPAGE"));
            }
            catch (Exception e)
            {
                codeset = -1;
                return false;
            }

            if (codeset == 0)
            {
                s = Utility.GetChildNodeText(dNode, "TYPESCHEMA");
                // The null check keeps an absent schema text from being trimmed and counts it as
                // not bit data.
                if (s != null)
                {
                    if (s.Trim().ToUpper().Equals("SYSIBM"))
                        return true;
                }
            }
            return false;
        }

        #region private methods
        /// <summary>
        /// CopyAttributesFromXMLNode
        /// this a common function, subclasses can overload this for suppliotation.
        /// </summary>
        /// <param name="aNode">an xml node, with values, defining a datatype.</param>
        /// <param name="vsdt">a valid datatype object which represents a datatype described in the Node</param>
        /// <returns>a datatype object to which all attributes of the node are supplied</returns>
        private VSDataTypeDB2 CopyAttributesFromXMLNode(XmlNode aNode, VSDataTypeDB2 vsdt)
        {
            // Each element is applied only when present, so absent elements leave vsdt's current
            // values. int.Parse and Boolean.Parse are not guarded, so malformed text such as
            // LENGTH "abc" or FOR_BIT_DATA "yes" throws a FormatException to the caller.
            // Precision, scale and unit are written to the fields directly; the other values go
            // through property setters.
            if (aNode.SelectSingleNode("LENGTH") != null)
                vsdt.Length = int.Parse(Utility.GetChildNodeText(aNode, "LENGTH"));

            if (aNode.SelectSingleNode("PRECISION") != null)
                vsdt.m_precision = int.Parse(Utility.GetChildNodeText(aNode, "PRECISION"));

            if (aNode.SelectSingleNode("SCALE") != null)
                vsdt.m_scale = int.Parse(Utility.GetChildNodeText(aNode, "SCALE"));

            if (aNode.SelectSingleNode("UNIT") != null)
                vsdt.m_unit = Utility.GetChildNodeText(aNode, "UNIT");

            // Without an explicit FOR_BIT_DATA element, the value comes from
            // CheckForBitDataExistence on the same node, so ForBitData is assigned on every call
            // either way.
            if (aNode.SelectSingleNode("FOR_BIT_DATA") != null)
                vsdt.ForBitData = Boolean.Parse(Utility.GetChildNodeText(aNode, "FOR_BIT_DATA"));
            else
                vsdt.ForBitData = CheckForBitDataExistence(aNode);

            if (aNode.SelectSingleNode("FOR_SBCS_DATA") != null)
                vsdt.ForSBCSData = Boolean.Parse(Utility.GetChildNodeText(aNode, "FOR_SBCS_DATA"));

            if (aNode.SelectSingleNode("FOR_MIXED_DATA") != null)
                vsdt.ForMixedData = Boolean.Parse(Utility.GetChildNodeText(aNode, "FOR_MIXED_DATA"));

            if (aNode.SelectSingleNode("EBCDIC_SCHEMA") != null)
                vsdt.EBCDICSchema = Boolean.Parse(Utility.GetChildNodeText(aNode, "EBCDIC_SCHEMA"));
            if (aNode.SelectSingleNode("ASCII_SCHEMA") != null)
                vsdt.ASCIISchema = Boolean.Parse(Utility.GetChildNodeText(aNode, "ASCII_SCHEMA"));
            if (aNode.SelectSingleNode("DATA_TYPE_SCHEMA") != null)
                vsdt.DataTypeSchema = Utility.GetChildNodeText(aNode, "DATA_TYPE_SCHEMA");

            // CCSID is read as a true or false flag and CCSID_LENGTH as a number, matching how
            // ToXML and GetXML write them.
            if (aNode.SelectSingleNode("CCSID") != null)
                vsdt.CCSID = Boolean.Parse(Utility.GetChildNodeText(aNode, "CCSID"));

            if (aNode.SelectSingleNode("CCSID_LENGTH") != null)
                vsdt.CCSIDLength = int.Parse(Utility.GetChildNodeText(aNode, "CCSID_LENGTH"));

            // For DECIMAL and FLOAT, the precision first takes the length and is then re-read from
            // PRECISION if present. LENGTH 10 with no PRECISION gives precision 10; LENGTH 10 with
            // PRECISION 5 gives 5. This step relies on Length having been read at the top of the
            // method.
            if (vsdt.Type.Equals(SQL_TYPE_DECIMAL) || vsdt.Type.Equals(SQL_TYPE_FLOAT))
            {
                vsdt.m_precision = vsdt.Length;
                if (aNode.SelectSingleNode("PRECISION") != null)
                    vsdt.m_precision = int.Parse(Utility.GetChildNodeText(aNode, "PRECISION"));
            }

            return vsdt;
        }
        #endregion
        /// <summary>
        /// 	ToXMLString method
        /// 	Creates and xml node
        /// </summary>
        /// <returns></returns>
        public override void ToXML(XmlNode root)
        {
            XmlNode xn;
            XmlNode xe;

            // root must be a node inside a document, since its OwnerDocument creates every
            // element. The specifics are wrapped in one DB2_DATA_TYPE_SPECIFICS element appended
            // to root.
            xn = root.OwnerDocument.CreateNode(XmlNodeType.Element, "DB2_DATA_TYPE_SPECIFICS", "");
            root.AppendChild(xn);

            // TYPENAME is written, but CopyAttributesFromXMLNode does not read it back; there the
            // type comes from the object the node is applied to.
            xe = root.OwnerDocument.CreateNode(XmlNodeType.Element, "TYPENAME", "");
            xe.InnerText = Type;
            xn.AppendChild(xe);

            // Length, precision and scale are written from the fields, so the zero defaults from
            // InitializeThis come out as "0".
            xe = root.OwnerDocument.CreateNode(XmlNodeType.Element, "LENGTH", "");
            xe.InnerText = m_length.ToString();
            xn.AppendChild(xe);

            xe = root.OwnerDocument.CreateNode(XmlNodeType.Element, "PRECISION", "");
            xe.InnerText = m_precision.ToString();
            xn.AppendChild(xe);

            xe = root.OwnerDocument.CreateNode(XmlNodeType.Element, "SCALE", "");
            xe.InnerText = m_scale.ToString();
            xn.AppendChild(xe);

            // UNIT is skipped while null, matching the present-only rule CopyAttributesFromXMLNode
            // uses when reading.
            if (m_unit != null)
            {
                xe = root.OwnerDocument.CreateNode(XmlNodeType.Element, "UNIT", "");
                xe.InnerText = m_unit.ToString();
                xn.AppendChild(xe);
            }

            // Booleans use bool.ToString, which gives "True" or "False". Boolean.Parse in
            // CopyAttributesFromXMLNode accepts both when reading back.
            xe = root.OwnerDocument.CreateNode(XmlNodeType.Element, "FOR_BIT_DATA", "");
            xe.InnerText = ForBitData.ToString();
            xn.AppendChild(xe);

            xe = root.OwnerDocument.CreateNode(XmlNodeType.Element, "FOR_SBCS_DATA", "");
            xe.InnerText = ForSBCSData.ToString();
            xn.AppendChild(xe);

            xe = root.OwnerDocument.CreateNode(XmlNodeType.Element, "FOR_MIXED_DATA", "");
            xe.InnerText = ForMixedData.ToString();
            xn.AppendChild(xe);

            xe = root.OwnerDocument.CreateNode(XmlNodeType.Element, "EBCDIC_SCHEMA", "");
            xe.InnerText = EBCDICSchema.ToString();
            xn.AppendChild(xe);

            xe = root.OwnerDocument.CreateNode(XmlNodeType.Element, "ASCII_SCHEMA", "");
            xe.InnerText = ASCIISchema.ToString();
            xn.AppendChild(xe);

            xe = root.OwnerDocument.CreateNode(XmlNodeType.Element, "DATA_TYPE_SCHEMA", "");
            xe.InnerText = DataTypeSchema;
            xn.AppendChild(xe);

            xe = root.OwnerDocument.CreateNode(XmlNodeType.Element, "CCSID", "");
            xe.InnerText = CCSID.ToString();
            xn.AppendChild(xe);

            // CCSID_LENGTH is written even when it holds SQL_NOT_APPLICABLE, and reading it back
            // passes that value to the CCSIDLength setter.
            xe = root.OwnerDocument.CreateNode(XmlNodeType.Element, "CCSID_LENGTH", "");
            xe.InnerText = CCSIDLength.ToString();
            xn.AppendChild(xe);
        }

        /// <summary>
        /// 	ToXMLString method
        /// 	Creates and xml string
        /// </summary>
        /// <returns></returns>
        public override void GetXML(XmlTextWriter writer)
        {
            // Writes the same elements, in the same order and with the same null rule for UNIT, as
            // ToXML, but to a stream. WriteEndElement below closes the wrapper, so the caller's
            // own element nesting stays balanced.
            writer.WriteStartElement("DB2_DATA_TYPE_SPECIFICS");

            writer.WriteElementString("TYPENAME", Type);
            writer.WriteElementString("LENGTH", m_length.ToString());
            writer.WriteElementString("PRECISION", m_precision.ToString());
            writer.WriteElementString("SCALE", m_scale.ToString());
            if (m_unit != null)
                writer.WriteElementString("UNIT", m_unit.ToString());

            writer.WriteElementString("FOR_BIT_DATA", ForBitData.ToString());
            writer.WriteElementString("FOR_SBCS_DATA", ForSBCSData.ToString());

            writer.WriteElementString("FOR_MIXED_DATA", ForMixedData.ToString());
            writer.WriteElementString("EBCDIC_SCHEMA", EBCDICSchema.ToString());
            writer.WriteElementString("ASCII_SCHEMA", ASCIISchema.ToString());
            writer.WriteElementString("DATA_TYPE_SCHEMA", DataTypeSchema);
            writer.WriteElementString("CCSID", CCSID.ToString());
            writer.WriteElementString("CCSID_LENGTH", CCSIDLength.ToString());

            writer.WriteEndElement();
        }


        /// <summary>
        /// 	Covert String to Encoding Schema 
        /// </summary>
        /// <returns></returns>
        public override void StringToEncodingSchema(string encoding)
        {
            // The EBCDIC and ASCII strings are matched exactly; any other text, lowercase
            // spellings included, leads to DefaultSchema = true. A null encoding throws
            // NullReferenceException from the Equals call.
            if (encoding.Equals(ENCODING_EBCDIC))
                EBCDICSchema = true;
            else if (encoding.Equals(ENCODING_ASCII))
                ASCIISchema = true;
            else
                DefaultSchema = true;
        }

        /// <summary>
        /// Returns the value that contains the .NET equivalent of the 
        /// Send value in 'val' to IBM.Data.Common.Connectivity.Param
        /// This function will be used to create a value list from the given lists of data types and values where there can
        /// be data and values are equal in number.
        /// </summary>
        /// <param name="val"></param>
        /// <returns>a value that can go as say 'System.Int64.Parse as in the value of a parameter'</returns>
        public override object ConvertValue(string val)
        {
            // Returns the text unchanged, so values handled by this class reach the parameter as
            // strings.
            return val;
        }

        /// <summary>
        /// convert to string
        /// </summary>
        /// <param name="dbParam"></param>
        /// <returns></returns>
        public override string ConvertToString(DbParameter dbParam)
        {
            // dbParam must be a DB2Parameter; any other parameter makes the as-cast yield null,
            // and reading Value then throws. A null or DBNull value gives null, and a value such
            // as 42 gives "42" through Convert.ToString. A conversion failure also gives null, so
            // callers cannot tell a failure from a database null.
            DB2Parameter param;
            string rstr;
            param = dbParam as DB2Parameter;
            if (param.Value != null)
            {
                if (!param.Value.Equals(DBNull.Value))
                {
                    try
                    {
                        rstr = Convert.ToString(param.Value);
                    }
                    catch (Exception e)
                    {
                        rstr = null;
                    }
                    return rstr;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 	ToCharSubTypeString method
        /// </summary>
        /// <returns></returns>
        public override string ToCharSubTypeString()
        {
            // Flags are checked in a fixed order: bit, then SBCS, then mixed, then CCSID. When
            // several are set, only the first in that order is reported; none set gives
            // CHAR_NO_SUBTYPE.
            if (ForBitData)
                return (CHAR_FOR_BIT_DATA);

            else if (ForSBCSData)
                return (CHAR_FOR_SBCS_DATA);

            else if (ForMixedData)
                return (CHAR_FOR_MIXED_DATA);

            else if (CCSID)
                return (CCSID_CHAR_SUBTYPE);

            else
                return (CHAR_NO_SUBTYPE);
        }

        /// <summary>
        /// StringToCharSubType method
        /// </summary>
        /// <param name="subType"></param>
        /// <returns></returns>
        public override void StringToCharSubType(string subType)
        {
            // Matches exact subtype strings. An unmatched string, or CHAR_NO_SUBTYPE itself, sets
            // NoCharSubType, whose setter clears all three subtype fields and the CCSID flag. A
            // null subType throws from Equals.
            if (subType.Equals(CHAR_FOR_MIXED_DATA))
                ForMixedData = true;

            else if (subType.Equals(CHAR_FOR_BIT_DATA))
                ForBitData = true;

            else if (subType.Equals(CCSID_CHAR_SUBTYPE))
                CCSID = true;

            else if (subType.Equals(CHAR_FOR_SBCS_DATA))
                ForSBCSData = true;

            else NoCharSubType = true;
        }

        /// <summary>
        /// New function, common for all the constructors.
        /// </summary>
        private void InitializeThis(string type)
        {
            if (m_utility == null)
                m_utility = new VSDataTypeDB2();

            // A null type name falls back to SQL_DEFAULT_TYPE, and the name is stored trimmed and
            // uppercased, the same normalization the lookups apply.
            if (type == null)
                type = SQL_DEFAULT_TYPE;
            type = type.Trim().ToUpper();
            m_type = type;

            // Numeric attributes start at zero, which GetFormalDecl treats as no precision to
            // print.
            m_length = 0;
            m_scale = 0;
            m_precision = 0;
            m_unit = null;
            // The default value is the text NULL, which GetFormalDecl writes after DEFAULT when
            // asked. A Type of INTEGER with no precision gives "INTEGER\tDEFAULT\tNULL".
            m_defaultValue = "NULL";
            // With SQL_NOT_APPLICABLE, ValidateLength accepts any length unless m_maxLength is
            // later given another value.
            m_maxLength = SQL_NOT_APPLICABLE;

            m_CCSID = false;
            m_CCSIDLength = SQL_NOT_APPLICABLE;

            // NoCharSubType = true clears the three subtype fields and m_CCSID. DefaultSchema =
            // true routes through the ASCIISchema and EBCDICSchema setters.
            NoCharSubType = true;
            DefaultSchema = true;

            // Both lists start empty and belong to this object. The ReSet and MakeThe methods
            // below clear or refill these same instances rather than replacing them.
            m_compatibleDataTypes = new SortedList();
            m_PromotionalDataTypes = new SortedList();
        }

        /// <summary>
        /// Resets the compatability list to the implemented types in the system. Child classes must override this method to 
        /// return their corresponding data types and add them to 'CompatibleDataTypes' property.
        /// </summary>
        public override SortedList ReSetCompatibilityDataTypeList() { m_compatibleDataTypes.Clear(); return m_compatibleDataTypes; }

        /// <summary>
        /// Resets the Promotional Types to all the data types supported in the System.
        /// </summary>
        public override SortedList ReSetPromotionalDataTypeList() { m_PromotionalDataTypes.Clear(); return m_PromotionalDataTypes; }

        /// <summary>
        /// Fills aList in place with 19 DB2 type names, each stored as both key and value, and
        /// returns the same list.
        /// </summary>
        private SortedList AssignDt(SortedList aList)
        {
            // Clearing first is required: SortedList.Add throws ArgumentException on a duplicate
            // key, so without it a second call on an already filled list would fail at its first
            // Add.
            aList.Clear();
            
            // this will form the super least data type that will be compatible with all the datatypes for DB2 UDB.
            aList.Add(SQL_TYPE_BIGINT, SQL_TYPE_BIGINT);
            aList.Add(SQL_TYPE_INTEGER, SQL_TYPE_INTEGER);
            aList.Add(SQL_TYPE_REAL, SQL_TYPE_REAL);
            aList.Add(SQL_TYPE_DATE, SQL_TYPE_DATE);
            aList.Add(SQL_TYPE_SMALLINIT, SQL_TYPE_SMALLINIT);
            aList.Add(SQL_TYPE_DOUBLE, SQL_TYPE_DOUBLE);
            aList.Add(SQL_TYPE_TIME, SQL_TYPE_TIME);
            aList.Add(SQL_TYPE_TIMESTAMP, SQL_TYPE_TIMESTAMP);
            aList.Add(SQL_TYPE_TIMESTAMP_WITH_TIMEZONE, SQL_TYPE_TIMESTAMP_WITH_TIMEZONE);

            aList.Add(SQL_TYPE_BLOB, SQL_TYPE_BLOB);
            aList.Add(SQL_TYPE_CLOB, SQL_TYPE_CLOB);
            aList.Add(SQL_TYPE_DBCLOB, SQL_TYPE_DBCLOB);

            aList.Add(SQL_TYPE_CHARACTER, SQL_TYPE_CHARACTER);
            aList.Add(SQL_TYPE_VARCHAR, SQL_TYPE_VARCHAR);
            aList.Add(SQL_TYPE_LONGVARCHAR, SQL_TYPE_LONGVARCHAR);
            aList.Add(SQL_TYPE_GRAPHIC, SQL_TYPE_GRAPHIC);
            aList.Add(SQL_TYPE_VARGRAPHIC, SQL_TYPE_VARGRAPHIC);
            aList.Add(SQL_TYPE_LONGVARGRAPHIC, SQL_TYPE_LONGVARGRAPHIC);

            aList.Add(SQL_TYPE_DECIMAL, SQL_TYPE_DECIMAL);

            return aList;
        }

        /// <summary>
        /// To Make The DataType Compatible With All
        /// </summary>
        /// <returns></returns>
        public override SortedList MakeTheDtypeCompatibleWithAll()
        {
            // The compatible and promotional lists get the same 19 names but stay separate
            // objects, so clearing one later leaves the other intact.
            m_compatibleDataTypes = AssignDt(m_compatibleDataTypes);

            return m_compatibleDataTypes;
        }

        /// <summary>
        /// To Make The Dtype Promotable To All.
        /// </summary>
        /// <returns></returns>
        public override SortedList MakeTheDtypePromotableToAll()
        {
            m_PromotionalDataTypes = AssignDt(m_PromotionalDataTypes);

            return m_PromotionalDataTypes;
        }

        /// <summary>
        /// returns the list of data types which are compatible with this data type.
        /// </summary>
        public override SortedList CompatibleDataTypes { get { return m_compatibleDataTypes; } }
        /// <summary>
        /// the supported id of the type to the UI.
        /// child class may override it to return Type - if for example Boolean type of say 'CMS Provider'
        /// </summary>
        public override string DisplayID { get { return Type; } }
        // override this property if the subclass intends to support this functionality
        /// <summary>
        /// returns the list of types which are promotional to this data type
        /// </summary>
        public override SortedList PromotionalDataTypes { get { return m_PromotionalDataTypes; } }
        /// <summary>
        /// function to check whether the CCSIS datatype is supported by the relational DBMS being implemented
        /// this is a generalised function of the CCSID framework
        /// Child Class Must overload the Function.
        /// </summary>
        public override bool CCSID { get { return m_CCSID; } set { m_CCSID = false; } }
        /// <summary>
        /// function to check whether the CCSIS data type is supported by the relational DBMS being implemented
        /// Child Classes must overload the Function.
        /// </summary>
        public override int CCSIDLength { get { return m_CCSIDLength; } set { m_CCSIDLength = SQL_NOT_APPLICABLE; } }
        /// <summary>
        /// to validate the length of the given data type given the max length size that the type supports
        /// Child Classes must overload the Function.
        /// </summary>
        public override bool ValidateLength(int length)
        {
            // this type does not apply to length
            if (m_maxLength == SQL_NOT_APPLICABLE) return true;

            // A length equal to the maximum passes: with m_maxLength 254, a length of 254 is valid
            // and 255 is not. Zero and negative lengths are not rejected here.
            return (length <= m_maxLength);
        }

        /// <summary>
        /// return the type name
        /// </summary>
        public override string Type { get { return m_type; } }
        /// <summary>
        /// to return a formal declaration removing extra parts.
        /// Child Classes must overload the function.
        /// </summary>
        /// <param name="excludeExtra"></param>
        /// <param name="includeDefValue"></param>
        /// <returns></returns>
        public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
        {
            // Builds the type name, plus a bracketed precision when Precision is positive and
            // extras are wanted. Type DECIMAL with Precision 31 gives "DECIMAL ( 31 )". With
            // includeDefValue, "\tDEFAULT\t" and the default value are appended, tab-separated.
            string str = "";
            str += Type;

            if ((Precision > 0) && (excludeExtra == false))
            {
                // The time-zone timestamp spellings (the constant, TIMESTAMPWITHTIMEZONE or
                // TIMESTZ) replace the whole string. Precision 6 gives " TIMESTAMP (6) WITH TIME
                // ZONE", with a leading space and without the stored type name.
                if (this.Type.Equals(SQL_TYPE_TIMESTAMP_WITH_TIMEZONE) || (this.Type.ToUpper().Equals("TIMESTAMPWITHTIMEZONE")) || (this.Type.Equals("TIMESTZ")))
                {
                    str = " TIMESTAMP (" + Precision + ") WITH TIME ZONE";
                }
                else
                {
                    str = str + " ( " + Precision + " )";
                }
            }
            // add the default value.
            // note : this is not supported in DB2 OLEDB connection string, so be careful.
            if (includeDefValue == true)
            {
                str = str + "\tDEFAULT\t" + DefaultValue;
            }
            return str;
        }

        #region Common Attributes
        /// <summary>
        /// Length of data type
        /// </summary>
        public override int Length { get { return m_length; } set { m_length = value; } }
        /// <summary>
        /// Scale of data type
        /// </summary>
        public override int Scale { get { return m_scale; } set { m_scale = value; } }
        /// <summary>
        /// property for 'Precision'
        /// </summary>
        public override int Precision { get { return m_precision; } set { m_precision = value; } }
        /// <summary>
        /// property for 'Unit'
        /// </summary>
        public override string Unit { get { return m_unit; } set { m_unit = value; } }
        /// <summary>
        /// Default value of datatype. Set 'NULL' by default.
        /// </summary>
        public override string DefaultValue
        {
            get { return m_defaultValue; }
            set { m_defaultValue = value; }
        }
        #endregion // Common Attributes

        #region DB2 Data type Attributes
        /// <summary>
        /// used to vary between Default Schema, ASCII Schema, EBCDIC Schema
        /// </summary>
        public override bool DefaultSchema
        {
            // Derived rather than stored: true exactly when neither ASCIISchema nor EBCDICSchema
            // is true.
            get
            { return !(ASCIISchema || EBCDICSchema); }
            // Assigning false is ignored. Assigning true routes through the ASCIISchema and
            // EBCDICSchema setters.
            set
            {
                if (value == true)
                {
                    ASCIISchema = false;
                    EBCDICSchema = false;
                }

            }
        }
        /// <summary>
        /// ASCII Schema
        /// </summary>
        public override bool ASCIISchema { get { return m_ASCIISchema; } set { m_ASCIISchema = false; } }
        /// <summary>
        /// EBCDIC Schema
        /// </summary>
        public override bool EBCDICSchema { get { return m_EBCDICSchema; } set { m_EBCDICSchema = false; } }
        /// <summary>
        /// 'Data Type Schema'
        /// </summary>
        public override string DataTypeSchema { get { return m_dataTypeSchema; } set { m_dataTypeSchema = Utility.ReplaceQuotesWithEscapedSingleQuotes(value); } }
        /// <summary>
        /// 'For SBCS Data'
        /// </summary>
        public override bool ForSBCSData { get { return m_forSBCSData; } set { m_forSBCSData = false; } }

        public override bool ForMixedData { get { return m_forMixedData; } set { m_forMixedData = false; } }
        public override bool ForBitData { get { return m_forBitData; } set { m_forBitData = false; } }

        public override bool NoCharSubType
        {
            // Only the three subtype fields are read, so a type with just the CCSID flag set still
            // reports true here, while ToCharSubTypeString would report CCSID_CHAR_SUBTYPE for it.
            get
            {
                if (m_forSBCSData ||
                    m_forMixedData ||
                    m_forBitData)
                    return false;

                return true;
            }
            // Assigning false is ignored. Assigning true clears the three subtype fields and
            // m_CCSID directly, without going through the property setters.
            set
            {
                if (value == true)
                {
                    m_forBitData = false;
                    m_forMixedData = false;
                    m_forSBCSData = false;
                    m_CCSID = false;
                }
            }
        }

        /// <summary>
        ///  return the extra declarations for the given datatype entry. All subclasses must override this method.
        ///  this method will remove all the parameters and extra attributes associated with it.
        /// </summary>
        /// <param name="excludeForBitData"></param>
        /// <returns></returns>
        public override string GetTheExtraDeclParts(bool excludeForBitData)
        {
            // str starts as null, and C# string concatenation treats null as empty. With nothing
            // set, the result is null; with ForMixedData and EBCDICSchema set, it is " FOR MIXED
            // DATA CCSID EBCDIC". Each part begins with a space so it can follow the type
            // declaration.
            string str = null;

            // The character subtype part and the encoding part are chosen independently, each
            // first match wins. When ForBitData is set and excludeForBitData is true, no subtype
            // text is added, even if SBCS or mixed is also set.
            if (ForBitData)
            {
                if (!excludeForBitData)
                    str += (" FOR BIT DATA");
            }
            else if (ForSBCSData)
                str = str + " FOR SBCS DATA";

            else if (ForMixedData)
                str = str + " FOR MIXED DATA";

            // The EBCDIC or ASCII schema takes precedence over a numeric CCSID. With only CCSID
            // set and CCSIDLength 1208, " CCSID 1208" is appended.
            if (EBCDICSchema)
                str = str + " CCSID EBCDIC";

            else if (ASCIISchema)
                str = str + " CCSID ASCII";

            else if (CCSID)
                str = str + " CCSID " + CCSIDLength;

            return str;
        }
        #endregion // DB2 Data type Attributes
        #region private & helper methods
        private void RaiseTheMaxValueErrorLength()
        {
            // Builds event args whose source is this type and whose EventDataObject is
            // m_maxLength, then raises them through RaiseTheOnLengthMaxErrorLengthEvent.
            IBMVSNetEventArgs e = new IBMVSNetEventArgs(this);
            e.EventDataObject = m_maxLength;
            RaiseTheOnLengthMaxErrorLengthEvent(this, e);
        }
        #endregion
    }
}
