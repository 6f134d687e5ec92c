/*
 * Turns SQL type names into type descriptor objects and maps them, through long if-else chains
 * over the SQL_TYPE_ constants, to .NET System.Type values, C# type spellings, IBM.Data.DB2
 * DB2Type values and the qualified names of those values. Most string lookups first normalize the
 * name with Trim and ToUpper, then take the first constant that matches exactly, with a fixed
 * fallback when none does. _DotNetClassFactory works in the other direction. It goes from a .NET
 * type name to a SortedList of candidate descriptors built through VSDataType.ClassFactory, and
 * falls back to getAllInstancesOfTheDataTypesAsArray when it finds nothing. Each instance carries
 * four extra attributes (reserve, serial start index, storage and time qualifier). These take part
 * in _AreTypesTheSame, CopyAllAttributes and both XML writers. Constructing any instance resets
 * two static default lengths shared by every VSDataType, and installs a VSDataTypeDB2 as the
 * shared m_utility if none is set yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// Overrides the underscore-prefixed lookup methods of VSDataTypeDB2 and adds four attributes,
    /// kept in the protected fields below. For most recognized names, _ClassFactory returns IBMDB2
    /// or IBMIfx classes rather than this one; a plain VSDataTypeIfx comes back only for a name
    /// that no branch recognizes.
    /// </summary>
    public class VSDataTypeIfx : VSDataTypeDB2
    {
        /// <summary>
        /// Backing value for ReserveForNVarchar. init sets it to 0. It is serialized as RESERVE and
        /// compared in _AreTypesTheSame.
        /// </summary>
        protected int m_reserve;
        /// <summary>
        /// Backing value for StartIndexForSerial. init sets it to 1, not 0, so a new descriptor
        /// reports a start index of 1 until a caller changes it.
        /// </summary>
        protected int m_startIndex;
        /// <summary>
        /// Backing value for StorageForTextByte. It starts as an empty string. Once set through the
        /// property, it holds the form returned by Utility.ReplaceQuotesWithEscapedSingleQuotes.
        /// </summary>
        protected string m_storage;
        /// <summary>
        /// Backing value for TimeQualifierForDateTime. It starts empty, goes through the same quote
        /// escaping in its setter, and is serialized as TIMEQUALIFIER.
        /// </summary>
        protected string m_timeQualifier;

        /// <summary>
        /// The base constructor runs first, so the assignments in init overwrite whatever the base
        /// set for type, length, scale, precision, unit and default value.
        /// </summary>
        public VSDataTypeIfx() 
            : base()
        {
            // Passing null makes init fall back to VSDataType.SQL_DEFAULT_TYPE as the type name.
            init(null);
        }

        /// <summary>
        /// The connection goes only to the base constructor. init then still resets the type name
        /// to the default type.
        /// </summary>
        public VSDataTypeIfx(VSConnection vsConn)
            : base(vsConn)
        {
            init(null);
        }

        /// <summary>
        /// There is no explicit base call, so the parameterless base constructor runs before init.
        /// _ClassFactory uses this constructor for unrecognized names, and the instance keeps the
        /// trimmed, uppercased name.
        /// </summary>
        public VSDataTypeIfx(string type)
        {
            init(type);
        }

        /// <summary>
        /// Resets every per-instance field to its starting state and normalizes the type name. All
        /// three constructors call it as their last step, so these values are what every new
        /// instance starts with.
        /// </summary>
        private void init(string type)
        {
            m_reserve = 0;
            m_startIndex = 1;
            m_storage = "";
            m_timeQualifier = "";

            // Both fields are static. Constructing any VSDataTypeIfx therefore sets the default
            // VARCHAR length to 255 and the default CHARACTER length to 1 for every VSDataType in
            // the process, not only for this instance.
            VSDataType.SQL_DEFAULT_VARCHAR_LENGTH = 255;
            VSDataType.SQL_DEFAULT_CHARACTER_LENGTH = 1;

            // The shared helper is created only while it is still null. A helper installed earlier
            // elsewhere is left in place, and later constructions skip this step.
            if (VSDataType.m_utility == null)
                        VSDataType.m_utility = new VSDataTypeDB2();

            if (type == null)
                type = VSDataType.SQL_DEFAULT_TYPE;

            // Example: " decimal " becomes "DECIMAL". An empty string stays empty and becomes the
            // stored type name.
            type = type.Trim().ToUpper();
            this.m_type = type;
            // Length, scale and precision start at 0 and m_unit at null. The XML writers emit the
            // three numbers as they are and leave out UNIT while m_unit is null.
            this.m_length = 0;
            this.m_scale = 0;
            this.m_precision = 0;
            this.m_unit = null;
            // The default value is the four-letter text NULL, not a null reference.
            this.m_defaultValue = "NULL";
            m_maxLength = VSDataType.SQL_NOT_APPLICABLE;
            //CCSID
            m_CCSID = false;
            m_CCSIDLength = VSDataType.SQL_NOT_APPLICABLE;
            //The following are specific to DB2
            NoCharSubType = true;
            DefaultSchema = true;

            //Compatible Data types
            m_compatibleDataTypes = new SortedList();

            //Promoted Data Types
            m_PromotionalDataTypes = new SortedList();
        }

        /// <summary>
        /// Field-by-field equality of two descriptors; the instance it is called on plays no part.
        /// Two nulls count as equal and exactly one null as unequal, so the member accesses below
        /// never run on a null argument. Every listed attribute must match, including the four
        /// added by this class. DefaultValue, DefaultSchema, NoCharSubType and MaxLength are not
        /// part of the test, so descriptors differing only in those still compare equal.
        /// </summary>
        public override bool _AreTypesTheSame(VSDataType type1, VSDataType type2)
        {
            if (type1 == null && type2 == null)
                return true;
            if (type1 == null || type2 == null)
                return false;
            // string.Equals is used for DataTypeSchema so that a null schema on either side
            // compares without calling a method on null. The other attributes are compared through
            // their own Equals or with ==.
            return (type1.Type.Equals(type2.Type)
                && type1.ASCIISchema.Equals(type2.ASCIISchema)
                && type1.CCSID.Equals(type2.CCSID)
                && type1.CCSIDLength.Equals(type2.CCSIDLength)
                && type1.EBCDICSchema.Equals(type2.EBCDICSchema)
                && string.Equals(type1.DataTypeSchema, type2.DataTypeSchema)
                && type1.ForBitData.Equals(type2.ForBitData)
                && type1.ForMixedData.Equals(type2.ForMixedData)
                && type1.ForSBCSData.Equals(type2.ForSBCSData)
                && type1.Length == type2.Length
                && type1.Precision == type2.Precision
                && type1.Scale == type2.Scale
                && type1.Unit == type2.Unit
                && type1.ReserveForNVarchar == type2.ReserveForNVarchar
                && type1.StartIndexForSerial == type2.StartIndexForSerial
                && type1.StorageForTextByte.Equals(type2.StorageForTextByte)
                && type1.TimeQualifierForDateTime.Equals(type2.TimeQualifierForDateTime)
                );

        }

        /// <summary>
        /// Maps a type name to a new descriptor object. The name is trimmed and uppercased, then
        /// compared for exact equality against each constant in turn, and the first match wins.
        /// Several spellings share a class. SQL_TYPE_VARCHAR, SQL_TYPE_CHAR_VARYING and
        /// SQL_TYPE_CHAR2_VARYING all yield IBMDB2VarChar, and SQL_TYPE_DEC and SQL_TYPE_DECIMAL
        /// both yield IBMDB2Decimal. Every call builds a fresh object, so a caller may change the
        /// result without affecting other callers.
        /// </summary>
        public override VSDataType _ClassFactory(string type)
        {
            // A null name is treated as the default type rather than rejected, so this method
            // returns a descriptor for null input.
            if (type == null)
                type = VSDataType.SQL_DEFAULT_TYPE;

            type = type.Trim().ToUpper();

            if (type.Equals(VSDataType.SQL_TYPE_CHAR))
            {
                return new IBMDB2Character();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_VARCHAR))
            {
                return new IBMDB2VarChar();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR_VARYING))
            {
                return new IBMDB2VarChar();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR2_VARYING))
            {
                return new IBMDB2VarChar();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARCHAR))
            {
                return new IBMDB2LongVarChar();
            }
            else if (type.Equals("LONGVAR"))
            {
                // Literal alias checked besides SQL_TYPE_LONGVARCHAR. The LONGVARCHAR literal in
                // the next branch is another alias, and all three produce IBMDB2LongVarChar.
                return new IBMDB2LongVarChar();
            }
            else if (type.Equals("LONGVARCHAR"))
            {
                return new IBMDB2LongVarChar();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_VARGRAPHIC))
            {
                return new IBMDB2VarGraphic();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARGRAPHIC))
            {
                return new IBMDB2LongVarGraphic();
            }
            else if (type.Equals("LONGVARGRAPHIC"))
            {
                // Literal alias producing the same class as SQL_TYPE_LONGVARGRAPHIC.
                return new IBMDB2LongVarGraphic();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_GRAPHIC))
            {
                return new IBMDB2Graphic();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DBCLOB))
            {
                return new IBMDB2DBClob();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CLOB))
            {
                return new IBMDB2Clob();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHARACTER))
            {
                return new IBMDB2Character();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_NCHAR))
            {
                // IBMIfx classes are returned for SQL_TYPE_NCHAR, NVARCHAR, BIGSERIAL, INT8,
                // INTERVAL, DATETIME, SERIAL, SERIAL8, DOUBLE_PRECISION, SMALLFLOAT, TEXT, MONEY,
                // BYTE, LVARCHAR and BOOLEAN. Every other recognized name reuses an IBMDB2 class.
                return new IBMIfxNChar();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_NVARCHAR))
            {
                return new IBMIfxNVarchar();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BLOB))
            {
                return new IBMDB2Blob();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BIGINT))
            {
                return new IBMDB2BigInit();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BIGSERIAL))
            {
                return new IBMIfxBigSerial();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INT8))
            {
                return new IBMIfxInt8();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INTERVAL))
            {
                return new IBMIfxInterval();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP))
            {
                return new IBMDB2TimeStamp();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTMP))
            {
                // SQL_TYPE_TIMESTAMP and SQL_TYPE_TIMESTMP both yield IBMDB2TimeStamp, while
                // SQL_TYPE_DATETIME gets its own class in the next branch.
                return new IBMDB2TimeStamp();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DATETIME))
            {
                return new IBMIfxDateTime();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_ROWID))
            {
                return new IBMDB2RowId();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DATE))
            {
                return new IBMDB2Date();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIME))
            {
                return new IBMDB2Time();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INTEGER))
            {
                return new IBMDB2Integer();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_IDENTITY))
            {
                return new IBMDB2Identity();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INT))
            {
                return new IBMDB2Integer();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SERIAL))
            {
                return new IBMIfxSerial();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SERIAL8))
            {
                return new IBMIfxSerial8();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DOUBLE))
            {
                return new IBMDB2Double();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DOUBLE_PRECISION))
            {
                // SQL_TYPE_DOUBLE and SQL_TYPE_DOUBLE_PRECISION get different classes,
                // IBMDB2Double and IBMIfxDoublePrecision, although _GetVSSystemEquivDataType maps
                // both to System.Double.
                return new IBMIfxDoublePrecision();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_FLOAT))
            {
                return new IBMDB2Float();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_REAL))
            {
                return new IBMDB2Real();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SMALLFLOAT))
            {
                // SQL_TYPE_REAL and SQL_TYPE_SMALLFLOAT likewise get separate classes, IBMDB2Real
                // and IBMIfxSmallFloat.
                return new IBMIfxSmallFloat();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SMALLINIT))
            {
                return new IBMDB2SmallInit();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DEC))
            {
                return new IBMDB2Decimal();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DECIMAL))
            {
                return new IBMDB2Decimal();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DECFLOAT))
            {
                return new IBMDB2DecFloat();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_NUMERIC))
            {
                return new IBMDB2Numeric();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DATALINK))
            {
                return new IBMDB2Datalink();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BINARY))
            {
                // SQL_TYPE_BINARY has no class of its own. It becomes a fixed-length character
                // descriptor with ForBitData set, the same pairing _DotNetClassFactory builds for
                // byte arrays.
                VSDataTypeDB2 vsDataType = new IBMDB2Character();
                vsDataType.ForBitData = true;
                return vsDataType;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_VARBINARY))
            {
                // Unlike BINARY and LONGVARBINARY, SQL_TYPE_VARBINARY has a dedicated class, so no
                // ForBitData flag is set here.
                VSDataTypeDB2 vsDataType = new IBMDB2Varbinary();
                return vsDataType;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARBINARY))
            {
                // SQL_TYPE_LONGVARBINARY reuses the long varchar class with ForBitData set, in the
                // same way as BINARY above.
                VSDataTypeDB2 vsDataType = new IBMDB2LongVarChar();
                vsDataType.ForBitData = true;
                return vsDataType;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TEXT))
            {
                return new IBMIfxText();
            }
            
            else if (type.Equals(VSDataType.SQL_TYPE_SPECIAL_USER_DEFINED))
            {
                return new IBMDB2SpecialUDT();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_MONEY))
            {
                return new IBMIfxMoney();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BYTE))
            {
                return new IBMIfxByte();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LVARCHAR))
            {
                return new IBMIfxLVarchar();
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BOOLEAN))
            {
                return new IBMIfxBoolean();
            }

            // No branch matched. A generic VSDataTypeIfx keeps the normalized name with zero
            // length, precision and scale, so an unknown name still yields a descriptor rather
            // than null.
            return new VSDataTypeIfx(type);
        }

        /// <summary>
        /// Maps a type name to the .NET System.Type used for its values, with the same
        /// normalization and first-exact-match rule as _ClassFactory. Every branch asks
        /// System.Type.GetType for a core library type by its full name. For example,
        /// SQL_TYPE_SERIAL gives System.Int32 and SQL_TYPE_SERIAL8 gives System.Int64. Names not
        /// listed, such as SQL_TYPE_VARBINARY or SQL_TYPE_DECFLOAT, fall through to System.String.
        /// </summary>
        public override System.Type _GetVSSystemEquivDataType(string type)
        {
            if (type == null)
                type = VSDataType.SQL_DEFAULT_TYPE;

            type = type.Trim().ToUpper();

            if (type.Equals(VSDataType.SQL_TYPE_CHAR))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_VARCHAR))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR_VARYING))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR2_VARYING))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARCHAR))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_VARGRAPHIC))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARGRAPHIC))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_GRAPHIC))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DBCLOB))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CLOB))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHARACTER))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_NCHAR))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_NVARCHAR))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INTERVAL))
            {
                // SQL_TYPE_INTERVAL is carried as text. SQL_TYPE_TIME is the only constant in this
                // method that maps to TimeSpan.
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BLOB))
            {
                // SQL_TYPE_BLOB, SQL_TYPE_ROWID and SQL_TYPE_BYTE are the names here that map to
                // byte arrays.
                return System.Type.GetType("System.Byte[]");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BIGINT))
            {
                return System.Type.GetType("System.Int64");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BIGSERIAL))
            {
                return System.Type.GetType("System.Int64");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INT8))
            {
                return System.Type.GetType("System.Int64");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SERIAL))
            {
                return System.Type.GetType("System.Int32");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SERIAL8))
            {
                return System.Type.GetType("System.Int64");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP))
            {
                return System.Type.GetType("System.DateTime");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTMP))
            {
                return System.Type.GetType("System.DateTime");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DATETIME))
            {
                // DATETIME, TIMESTAMP, TIMESTMP and DATE all map to System.DateTime, so the .NET
                // type alone cannot tell them apart.
                return System.Type.GetType("System.DateTime");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_ROWID))
            {
                return System.Type.GetType("System.Byte[]");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DATE))
            {
                return System.Type.GetType("System.DateTime");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIME))
            {
                return System.Type.GetType("System.TimeSpan");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INTEGER))
            {
                return System.Type.GetType("System.Int32");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INT))
            {
                return System.Type.GetType("System.Int32");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DOUBLE))
            {
                return System.Type.GetType("System.Double");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DOUBLE_PRECISION))
            {
                return System.Type.GetType("System.Double");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_FLOAT))
            {
                return System.Type.GetType("System.Double");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_REAL))
            {
                return System.Type.GetType("System.Single");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SMALLFLOAT))
            {
                return System.Type.GetType("System.Single");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SMALLINIT))
            {
                return System.Type.GetType("System.Int16");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DEC))
            {
                return System.Type.GetType("System.Decimal");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DECIMAL))
            {
                return System.Type.GetType("System.Decimal");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TEXT))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SPECIAL_USER_DEFINED))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_MONEY))
            {
                return System.Type.GetType("System.Decimal");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BYTE))
            {
                return System.Type.GetType("System.Byte[]");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LVARCHAR))
            {
                return System.Type.GetType("System.String");
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BOOLEAN))
            {
                // SQL_TYPE_BOOLEAN maps to Int16 here, and _GetIBMDataDB2EquivalentDtypeEnum
                // returns SmallInt for it.
                return System.Type.GetType("System.Int16");
            }

            // Any name not matched above, including the empty string, is treated as text.
            return System.Type.GetType("System.String");
        }

        /// <summary>
        /// Reverse lookup from a .NET type name to the SQL types that can hold its values, keyed by
        /// type constant. The name is expanded to a System-qualified form, resolved with
        /// System.Type.GetType and compared against core types one branch at a time. Each branch
        /// fills the list with fresh descriptors from VSDataType.ClassFactory. If nothing is added,
        /// or anything inside the try block throws, the caller gets
        /// getAllInstancesOfTheDataTypesAsArray instead of a partial list.
        /// </summary>
        public override SortedList _DotNetClassFactory(string type)
        {
            // SortedList orders entries by key, so enumeration follows the sorted constant names,
            // not the order of the Add calls. Add throws on a duplicate key. That exception is
            // caught below and replaces the whole result with the full list.
            SortedList returnType = new SortedList();

            try
            {
                // Example: "int32" becomes "System.Int32" and "Byte[]" becomes "System.Byte[]". A
                // name already starting with System. is kept. The literal float is left as it is,
                // so Type.GetType returns null for it. A null name throws at StartsWith and an
                // empty one at type[0], and both go to the catch.
                if (!type.StartsWith("System.") && !type.Equals("float"))
                    type = "System." + type[0].ToString().ToUpper() + type.Substring(1);

                // GetType returns null for a name it cannot resolve. The Equals call on the next
                // line then throws, which sends such names to the catch fallback.
                System.Type vsDataType = System.Type.GetType(type);

                // At most one branch runs, matched by type identity. A resolved type with no
                // branch, such as System.Boolean, leaves the list empty and reaches the Count
                // check after the try.
                if (vsDataType.Equals(typeof(System.String)))
                {
                    returnType.Add(VSDataType.SQL_TYPE_CHARACTER, VSDataType.ClassFactory(VSDataType.SQL_TYPE_CHARACTER));
                    // The casts to VSDataTypeIfx depend on the runtime type ClassFactory returns.
                    // An InvalidCastException would also end in the catch fallback. The VARCHAR
                    // candidate is offered with a length of 254, while every other string
                    // candidate keeps its class defaults.
                    VSDataTypeIfx varchar = (VSDataTypeIfx)VSDataType.ClassFactory(VSDataType.SQL_TYPE_VARCHAR);
                    varchar.Length = 254;
                    returnType.Add(VSDataType.SQL_TYPE_VARCHAR, varchar);
                    returnType.Add(VSDataType.SQL_TYPE_LONGVARCHAR, VSDataType.ClassFactory(VSDataType.SQL_TYPE_LONGVARCHAR));
                    returnType.Add(VSDataType.SQL_TYPE_VARGRAPHIC, VSDataType.ClassFactory(VSDataType.SQL_TYPE_VARGRAPHIC));
                    returnType.Add(VSDataType.SQL_TYPE_LONGVARGRAPHIC, VSDataType.ClassFactory(VSDataType.SQL_TYPE_LONGVARGRAPHIC));
                    returnType.Add(VSDataType.SQL_TYPE_GRAPHIC, VSDataType.ClassFactory(VSDataType.SQL_TYPE_GRAPHIC));
                    returnType.Add(VSDataType.SQL_TYPE_DBCLOB, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DBCLOB));
                    returnType.Add(VSDataType.SQL_TYPE_CLOB, VSDataType.ClassFactory(VSDataType.SQL_TYPE_CLOB));
                    returnType.Add(VSDataType.SQL_TYPE_LVARCHAR, VSDataType.ClassFactory(VSDataType.SQL_TYPE_LVARCHAR));
                    returnType.Add(VSDataType.SQL_TYPE_TEXT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_TEXT));
                    returnType.Add(VSDataType.SQL_TYPE_NCHAR, VSDataType.ClassFactory(VSDataType.SQL_TYPE_NCHAR));
                    returnType.Add(VSDataType.SQL_TYPE_NVARCHAR, VSDataType.ClassFactory(VSDataType.SQL_TYPE_NVARCHAR));
                    returnType.Add(VSDataType.SQL_TYPE_INTERVAL, VSDataType.ClassFactory(VSDataType.SQL_TYPE_INTERVAL));
                    returnType.Add(VSDataType.SQL_TYPE_BOOLEAN, VSDataType.ClassFactory(VSDataType.SQL_TYPE_BOOLEAN));
                }
                else if (vsDataType.Equals(typeof(System.Byte[])))
                {

                    returnType.Add(VSDataType.SQL_TYPE_BLOB, VSDataType.ClassFactory(VSDataType.SQL_TYPE_BLOB));
                    // For byte arrays, the VARCHAR, CHARACTER and LONGVARCHAR keys hold character
                    // descriptors with ForBitData set. The same keys therefore mean bit-data
                    // variants here and text variants in the string branch.
                    VSDataTypeIfx varbinary = (VSDataTypeIfx)VSDataType.ClassFactory(VSDataType.SQL_TYPE_VARCHAR);
                    varbinary.ForBitData = true;
                    returnType.Add(VSDataType.SQL_TYPE_VARCHAR, varbinary);
                    VSDataTypeIfx binary = (VSDataTypeIfx)VSDataType.ClassFactory(VSDataType.SQL_TYPE_CHARACTER);
                    binary.ForBitData = true;
                    returnType.Add(VSDataType.SQL_TYPE_CHARACTER, binary);
                    VSDataTypeIfx longVarbinary = (VSDataTypeIfx)VSDataType.ClassFactory(VSDataType.SQL_TYPE_LONGVARCHAR);
                    longVarbinary.ForBitData = true;
                    returnType.Add(VSDataType.SQL_TYPE_LONGVARCHAR, longVarbinary);
                    returnType.Add(VSDataType.SQL_TYPE_BYTE, VSDataType.ClassFactory(VSDataType.SQL_TYPE_BYTE));
                }
                else if (vsDataType.Equals(typeof(System.Int64)))
                {
                    returnType.Add(VSDataType.SQL_TYPE_BIGINT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_BIGINT));
                    returnType.Add(VSDataType.SQL_TYPE_SERIAL8, VSDataType.ClassFactory(VSDataType.SQL_TYPE_SERIAL8));
                    returnType.Add(VSDataType.SQL_TYPE_INT8, VSDataType.ClassFactory(VSDataType.SQL_TYPE_INT8));
                }
                else if (vsDataType.Equals(typeof(System.TimeSpan)))
                {
                    // TimeSpan offers only SQL_TYPE_TIME. SQL_TYPE_TIME is not among the DateTime
                    // candidates below.
                    returnType.Add(VSDataType.SQL_TYPE_TIME, VSDataType.ClassFactory(VSDataType.SQL_TYPE_TIME));
                }
                else if (vsDataType.Equals(typeof(System.Int32)))
                {
                    returnType.Add(VSDataType.SQL_TYPE_INTEGER, VSDataType.ClassFactory(VSDataType.SQL_TYPE_INTEGER));
                    returnType.Add(VSDataType.SQL_TYPE_SERIAL, VSDataType.ClassFactory(VSDataType.SQL_TYPE_SERIAL));
                }
                else if (vsDataType.Equals(typeof(System.DateTime)))
                {
                    returnType.Add(VSDataType.SQL_TYPE_DATE, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DATE));
                    returnType.Add(VSDataType.SQL_TYPE_TIMESTAMP, VSDataType.ClassFactory(VSDataType.SQL_TYPE_TIMESTAMP));
                    returnType.Add(VSDataType.SQL_TYPE_DATETIME, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DATETIME));
                }
                else if (vsDataType.Equals(typeof(System.Decimal)))
                {
                    VSDataTypeIfx decimalDataType = (VSDataTypeIfx)VSDataType.ClassFactory(VSDataType.SQL_TYPE_DECIMAL);
                    // The decimal candidate gets precision 31. The MONEY candidate beside it keeps
                    // the defaults of its own class.
                    decimalDataType.Precision = 31;
                    returnType.Add(VSDataType.SQL_TYPE_DECIMAL, decimalDataType);
                    returnType.Add(VSDataType.SQL_TYPE_MONEY, VSDataType.ClassFactory(VSDataType.SQL_TYPE_MONEY));
                }
                else if (vsDataType.Equals(typeof(System.Double)))
                {
                    returnType.Add(VSDataType.SQL_TYPE_DOUBLE, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DOUBLE));
                    returnType.Add(VSDataType.SQL_TYPE_FLOAT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_FLOAT));
                    // Double offers DOUBLE, FLOAT and SMALLFLOAT. Single, in a later branch,
                    // offers only REAL.
                    returnType.Add(VSDataType.SQL_TYPE_SMALLFLOAT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_SMALLFLOAT));
                }
                else if (vsDataType.Equals(typeof(System.Int16)))
                {
                    returnType.Add(VSDataType.SQL_TYPE_SMALLINIT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_SMALLINIT));
                }
                else if (vsDataType.Equals(typeof(System.Single)))
                {
                    returnType.Add(VSDataType.SQL_TYPE_REAL, VSDataType.ClassFactory(VSDataType.SQL_TYPE_REAL));
                }

            }
            catch (System.Exception)
            {
                // Any exception from name expansion, type resolution, a cast or a duplicate key
                // discards the partial list and returns the full set instead.
                return getAllInstancesOfTheDataTypesAsArray();
            }

            // A resolved type with no matching branch ends here with an empty list and also gets
            // the full set.
            if (returnType.Count == 0)
                return getAllInstancesOfTheDataTypesAsArray();

            return returnType;
        }

        /// <summary>
        /// Builds a fresh descriptor for each of the listed type constants, keyed by that constant,
        /// with ClassFactory defaults and no length or precision changes. Only one spelling per
        /// type is used as a key, so aliases such as SQL_TYPE_CHAR, SQL_TYPE_INT and SQL_TYPE_DEC
        /// do not appear. Add throws on a duplicate key and there is no catch here, so every
        /// constant listed must be distinct. The result is sorted by key, whatever the order of the
        /// calls.
        /// </summary>
        public override SortedList _GetAllInstancesOfTheDataTypesAsArray()
        {
            SortedList returnType = new SortedList();
            returnType.Add(VSDataType.SQL_TYPE_REAL, VSDataType.ClassFactory(VSDataType.SQL_TYPE_REAL));
            returnType.Add(VSDataType.SQL_TYPE_TIME, VSDataType.ClassFactory(VSDataType.SQL_TYPE_TIME));
            returnType.Add(VSDataType.SQL_TYPE_CHARACTER, VSDataType.ClassFactory(VSDataType.SQL_TYPE_CHARACTER));
            returnType.Add(VSDataType.SQL_TYPE_VARCHAR, VSDataType.ClassFactory(VSDataType.SQL_TYPE_VARCHAR));
            returnType.Add(VSDataType.SQL_TYPE_LONGVARCHAR, VSDataType.ClassFactory(VSDataType.SQL_TYPE_LONGVARCHAR));
            returnType.Add(VSDataType.SQL_TYPE_VARGRAPHIC, VSDataType.ClassFactory(VSDataType.SQL_TYPE_VARGRAPHIC));
            returnType.Add(VSDataType.SQL_TYPE_LONGVARGRAPHIC, VSDataType.ClassFactory(VSDataType.SQL_TYPE_LONGVARGRAPHIC));
            returnType.Add(VSDataType.SQL_TYPE_GRAPHIC, VSDataType.ClassFactory(VSDataType.SQL_TYPE_GRAPHIC));
            returnType.Add(VSDataType.SQL_TYPE_DBCLOB, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DBCLOB));
            returnType.Add(VSDataType.SQL_TYPE_CLOB, VSDataType.ClassFactory(VSDataType.SQL_TYPE_CLOB));
            returnType.Add(VSDataType.SQL_TYPE_BIGINT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_BIGINT));
            returnType.Add(VSDataType.SQL_TYPE_INTEGER, VSDataType.ClassFactory(VSDataType.SQL_TYPE_INTEGER));
            returnType.Add(VSDataType.SQL_TYPE_SMALLINIT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_SMALLINIT));
            returnType.Add(VSDataType.SQL_TYPE_DOUBLE, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DOUBLE));
            returnType.Add(VSDataType.SQL_TYPE_FLOAT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_FLOAT));
            returnType.Add(VSDataType.SQL_TYPE_DECIMAL, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DECIMAL));
            returnType.Add(VSDataType.SQL_TYPE_DATE, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DATE));
            returnType.Add(VSDataType.SQL_TYPE_TIMESTAMP, VSDataType.ClassFactory(VSDataType.SQL_TYPE_TIMESTAMP));
            returnType.Add(VSDataType.SQL_TYPE_LVARCHAR, VSDataType.ClassFactory(VSDataType.SQL_TYPE_LVARCHAR));
            returnType.Add(VSDataType.SQL_TYPE_TEXT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_TEXT));
            returnType.Add(VSDataType.SQL_TYPE_INT8, VSDataType.ClassFactory(VSDataType.SQL_TYPE_INT8));
            returnType.Add(VSDataType.SQL_TYPE_SMALLFLOAT, VSDataType.ClassFactory(VSDataType.SQL_TYPE_SMALLFLOAT));
            returnType.Add(VSDataType.SQL_TYPE_MONEY, VSDataType.ClassFactory(VSDataType.SQL_TYPE_MONEY));
            returnType.Add(VSDataType.SQL_TYPE_BYTE, VSDataType.ClassFactory(VSDataType.SQL_TYPE_BYTE));
            returnType.Add(VSDataType.SQL_TYPE_DATETIME, VSDataType.ClassFactory(VSDataType.SQL_TYPE_DATETIME));
            returnType.Add(VSDataType.SQL_TYPE_SERIAL, VSDataType.ClassFactory(VSDataType.SQL_TYPE_SERIAL));
            returnType.Add(VSDataType.SQL_TYPE_SERIAL8, VSDataType.ClassFactory(VSDataType.SQL_TYPE_SERIAL8));
            returnType.Add(VSDataType.SQL_TYPE_BIGSERIAL, VSDataType.ClassFactory(VSDataType.SQL_TYPE_BIGSERIAL));
            returnType.Add(VSDataType.SQL_TYPE_NCHAR, VSDataType.ClassFactory(VSDataType.SQL_TYPE_NCHAR));
            returnType.Add(VSDataType.SQL_TYPE_NVARCHAR, VSDataType.ClassFactory(VSDataType.SQL_TYPE_NVARCHAR));
            returnType.Add(VSDataType.SQL_TYPE_INTERVAL, VSDataType.ClassFactory(VSDataType.SQL_TYPE_INTERVAL));
            returnType.Add(VSDataType.SQL_TYPE_BOOLEAN, VSDataType.ClassFactory(VSDataType.SQL_TYPE_BOOLEAN));
            return returnType;
        }

        /// <summary>
        /// Maps a type name to a C# spelling of its .NET type as text, for places where a type is
        /// written out rather than loaded. It uses the same normalization and first-match order as
        /// the other lookups, and unmatched names give "string". Most results are keywords such as
        /// int, long and short. Byte[], DateTime, TimeSpan, Decimal and Single are type names, and
        /// SQL_TYPE_DOUBLE_PRECISION yields the two words double precision.
        /// </summary>
        public override string _GetVSSystemEquivDataTypeToString(string type)
        {
            if (type == null)
                type = VSDataType.SQL_DEFAULT_TYPE;

            type = type.Trim().ToUpper();

            if (type.Equals(VSDataType.SQL_TYPE_CHAR))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_VARCHAR))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR_VARYING))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR2_VARYING))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARCHAR))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_VARGRAPHIC))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARGRAPHIC))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_GRAPHIC))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DBCLOB))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CLOB))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHARACTER))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_NCHAR))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_NVARCHAR))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INTERVAL))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BLOB))
            {
                return "Byte[]";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BIGINT))
            {
                return "long";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BIGSERIAL))
            {
                return "long";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INT8))
            {
                return "long";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SERIAL))
            {
                return "int";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SERIAL8))
            {
                return "long";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP))
            {
                return "DateTime";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTMP))
            {
                return "DateTime";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DATETIME))
            {
                return "DateTime";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_ROWID))
            {
                return "Byte[]";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DATE))
            {
                return "DateTime";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIME))
            {
                return "TimeSpan";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INTEGER))
            {
                return "int";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INT))
            {
                return "int";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DOUBLE))
            {
                return "double";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DOUBLE_PRECISION))
            {
                return "double precision";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_FLOAT))
            {
                return "float";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_REAL))
            {
                return "Single";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SMALLFLOAT))
            {
                // SQL_TYPE_SMALLFLOAT yields float here, while SQL_TYPE_REAL yields Single.
                return "float";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SMALLINIT))
            {
                return "short";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DEC))
            {
                return "Decimal";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DECIMAL))
            {
                return "Decimal";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TEXT))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SPECIAL_USER_DEFINED))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_MONEY))
            {
                return "Decimal";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BYTE))
            {
                return "Byte[]";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LVARCHAR))
            {
                return "string";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BOOLEAN))
            {
                return "boolean";
            }

            return "string";
        }

        /// <summary>
        /// Maps a type name to a boxed IBM.Data.DB2.DB2Type value. The name must be non-null: it is
        /// trimmed and uppercased only when non-null, and the first Equals call needs an instance.
        /// Exact matches come first. Constants with no DB2Type of their own map to a near member:
        /// SQL_TYPE_SERIAL to Integer, SQL_TYPE_MONEY to Decimal, SQL_TYPE_TEXT to Clob and
        /// SQL_TYPE_BYTE to Blob. Unmatched names are then tested by prefix and substring, and
        /// anything still unmatched becomes Char.
        /// </summary>
        public override Object _GetIBMDataDB2EquivalentDtypeEnum(string type)
        {
            if (type != null)
                type = type.Trim().ToUpper();

            if (type.Equals(VSDataType.SQL_TYPE_BIGINT))
            {
                return IBM.Data.DB2.DB2Type.BigInt;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INTEGER))
            {
                return IBM.Data.DB2.DB2Type.Integer;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INT))
            {
                return IBM.Data.DB2.DB2Type.Integer;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CLOB))
            {
                return IBM.Data.DB2.DB2Type.Clob;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BLOB))
            {
                return IBM.Data.DB2.DB2Type.Blob;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DBCLOB))
            {
                return IBM.Data.DB2.DB2Type.DbClob;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SMALLINIT))
            {
                return IBM.Data.DB2.DB2Type.SmallInt;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHARACTER))
            {
                return IBM.Data.DB2.DB2Type.Char;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR))
            {
                return IBM.Data.DB2.DB2Type.Char;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_VARCHAR))
            {
                return IBM.Data.DB2.DB2Type.VarChar;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR_VARYING))
            {
                return IBM.Data.DB2.DB2Type.VarChar;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR2_VARYING))
            {
                return IBM.Data.DB2.DB2Type.VarChar;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARCHAR))
            {
                return IBM.Data.DB2.DB2Type.LongVarChar;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_GRAPHIC))
            {
                return IBM.Data.DB2.DB2Type.Graphic;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_VARGRAPHIC))
            {
                return IBM.Data.DB2.DB2Type.VarGraphic;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARGRAPHIC))
            {
                return IBM.Data.DB2.DB2Type.LongVarGraphic;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DECIMAL))
            {
                return IBM.Data.DB2.DB2Type.Decimal;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DEC))
            {
                // SQL_TYPE_DEC maps to Numeric while SQL_TYPE_DECIMAL maps to Decimal.
                // _GetDB2TypeFromIBMDataDB2DtypeEnum maps Numeric back to SQL_TYPE_DEC, so both
                // survive a round trip.
                return IBM.Data.DB2.DB2Type.Numeric;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_FLOAT))
            {
                return IBM.Data.DB2.DB2Type.Float;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DATE))
            {
                return IBM.Data.DB2.DB2Type.Date;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIME))
            {
                return IBM.Data.DB2.DB2Type.Time;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP))
            {
                return IBM.Data.DB2.DB2Type.Timestamp;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTMP))
            {
                return IBM.Data.DB2.DB2Type.Timestamp;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_REAL))
            {
                return IBM.Data.DB2.DB2Type.Real;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DOUBLE))
            {
                return IBM.Data.DB2.DB2Type.Double;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DOUBLE_PRECISION))
            {
                return IBM.Data.DB2.DB2Type.Double;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LVARCHAR))
            {
                return IBM.Data.DB2.DB2Type.VarChar;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TEXT))
            {
                // SQL_TYPE_TEXT goes to Clob and SQL_TYPE_LVARCHAR, just above, to VarChar. This
                // matches their string .NET type in _GetVSSystemEquivDataType.
                return IBM.Data.DB2.DB2Type.Clob;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INT8))
            {
                return IBM.Data.DB2.DB2Type.BigInt;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SMALLFLOAT))
            {
                return IBM.Data.DB2.DB2Type.Real;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_MONEY))
            {
                return IBM.Data.DB2.DB2Type.Decimal;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BYTE))
            {
                return IBM.Data.DB2.DB2Type.Blob;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DATETIME))
            {
                return IBM.Data.DB2.DB2Type.Timestamp;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SERIAL))
            {
                return IBM.Data.DB2.DB2Type.Integer;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SERIAL8))
            {
                return IBM.Data.DB2.DB2Type.BigInt;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BIGSERIAL))
            {
                return IBM.Data.DB2.DB2Type.BigInt;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_NCHAR))
            {
                return IBM.Data.DB2.DB2Type.Char;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_NVARCHAR))
            {
                return IBM.Data.DB2.DB2Type.VarChar;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INTERVAL))
            {
                // SQL_TYPE_INTERVAL maps to VarChar, in line with its string .NET type, and
                // SQL_TYPE_BOOLEAN maps to SmallInt, in line with Int16.
                return IBM.Data.DB2.DB2Type.VarChar;
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BOOLEAN))
            {
                return IBM.Data.DB2.DB2Type.SmallInt;
            }
            else if (type.StartsWith("LONG"))
            {
                // This is reached only by names that begin with LONG but equal no constant above.
                // With BIT anywhere in the name, LongVarBinary is returned only if one of the
                // three VARCHAR spellings also appears. Without BIT, a VARCHAR spelling gives
                // LongVarChar and the VARGRAPHIC constant gives LongVarGraphic. Matching is by
                // substring, so extra words between or after them do not matter.
                if (type.IndexOf("BIT") != -1)
                {
                    if (type.IndexOf(VSDataType.SQL_TYPE_VARCHAR) != -1
                        || type.IndexOf(VSDataType.SQL_TYPE_CHAR_VARYING) != -1
                        || type.IndexOf(VSDataType.SQL_TYPE_CHAR2_VARYING) != -1)
                    {
                        return IBM.Data.DB2.DB2Type.LongVarBinary;
                    }
                }
                else
                {
                    if (type.IndexOf(VSDataType.SQL_TYPE_VARCHAR) != -1
                        || type.IndexOf(VSDataType.SQL_TYPE_CHAR_VARYING) != -1
                        || type.IndexOf(VSDataType.SQL_TYPE_CHAR2_VARYING) != -1)
                    {
                        return IBM.Data.DB2.DB2Type.LongVarChar;
                    }
                    if (type.IndexOf(VSDataType.SQL_TYPE_VARGRAPHIC) != -1)
                    {
                        return IBM.Data.DB2.DB2Type.LongVarGraphic;
                    }
                }
            }

            // Any name still unmatched, including a LONG name that missed above, reaches this
            // test. With BIT in the name, a leading CHAR or CHARACTER constant gives Binary and a
            // leading VARCHAR spelling gives VarBinary. The CHAR test runs first, so a name that
            // starts with both constants returns Binary.
            if (type.IndexOf("BIT") != -1)
            {
                if (type.StartsWith(VSDataType.SQL_TYPE_CHAR) || type.StartsWith(VSDataType.SQL_TYPE_CHARACTER))
                {
                    return IBM.Data.DB2.DB2Type.Binary;
                }
                if (type.StartsWith(VSDataType.SQL_TYPE_VARCHAR)
                    || type.StartsWith(VSDataType.SQL_TYPE_CHAR_VARYING)
                    || type.StartsWith(VSDataType.SQL_TYPE_CHAR2_VARYING))
                {
                    return IBM.Data.DB2.DB2Type.VarBinary;
                }
            }

            // Everything else, including any name without BIT, defaults to Char.
            return IBM.Data.DB2.DB2Type.Char;
        }

        /// <summary>
        /// Turns a DB2Type value back into a type constant. Equals on a boxed enum matches only the
        /// same enum type and value, so an Enum of any other type, or a DB2Type member not listed,
        /// falls through to SQL_TYPE_VARCHAR. The argument must be non-null. The forward mapping is
        /// many-to-one, so a round trip need not return the original: SQL_TYPE_SERIAL gives Integer
        /// and comes back as SQL_TYPE_INTEGER, SQL_TYPE_MONEY comes back as SQL_TYPE_DECIMAL, and
        /// SQL_TYPE_TEXT comes back as SQL_TYPE_CLOB.
        /// </summary>
        public override string _GetDB2TypeFromIBMDataDB2DtypeEnum(System.Enum type)
        {
            if (type.Equals(IBM.Data.DB2.DB2Type.BigInt))
            {
                return VSDataType.SQL_TYPE_BIGINT;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.Integer))
            {
                return VSDataType.SQL_TYPE_INTEGER;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.Clob))
            {
                return VSDataType.SQL_TYPE_CLOB;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.Blob))
            {
                return VSDataType.SQL_TYPE_BLOB;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.DbClob))
            {
                return VSDataType.SQL_TYPE_DBCLOB;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.SmallInt))
            {
                return VSDataType.SQL_TYPE_SMALLINIT;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.Char))
            {
                // Char comes back as SQL_TYPE_CHARACTER, so SQL_TYPE_CHAR and SQL_TYPE_NCHAR both
                // round-trip to that constant.
                return VSDataType.SQL_TYPE_CHARACTER;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.VarChar))
            {
                return VSDataType.SQL_TYPE_VARCHAR;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.LongVarChar))
            {
                return VSDataType.SQL_TYPE_LONGVARCHAR;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.Graphic))
            {
                return VSDataType.SQL_TYPE_GRAPHIC;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.VarGraphic))
            {
                return VSDataType.SQL_TYPE_VARGRAPHIC;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.LongVarGraphic))
            {
                return VSDataType.SQL_TYPE_LONGVARGRAPHIC;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.VarBinary))
            {
                // VarBinary and LongVarBinary come back as the VARBINARY and LONGVARBINARY
                // constants, which _ClassFactory turns into binary descriptors.
                return VSDataType.SQL_TYPE_VARBINARY;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.LongVarBinary))
            {
                return VSDataType.SQL_TYPE_LONGVARBINARY;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.Decimal))
            {
                return VSDataType.SQL_TYPE_DECIMAL;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.Numeric))
            {
                return VSDataType.SQL_TYPE_DEC;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.Float))
            {
                return VSDataType.SQL_TYPE_FLOAT;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.Date))
            {
                return VSDataType.SQL_TYPE_DATE;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.Time))
            {
                return VSDataType.SQL_TYPE_TIME;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.Timestamp))
            {
                return VSDataType.SQL_TYPE_TIMESTAMP;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.Real))
            {
                return VSDataType.SQL_TYPE_REAL;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.Double))
            {
                return VSDataType.SQL_TYPE_DOUBLE;
            }
            else if (type.Equals(IBM.Data.DB2.DB2Type.DecimalFloat))
            {
                // DecimalFloat maps to SQL_TYPE_DECFLOAT, which _ClassFactory turns into
                // IBMDB2DecFloat.
                return VSDataType.SQL_TYPE_DECFLOAT;
            }

            // Values not listed default to the VARCHAR constant.
            return VSDataType.SQL_TYPE_VARCHAR;
        }

        /// <summary>
        /// Gives the same targets as _GetIBMDataDB2EquivalentDtypeEnum, but as text naming the
        /// DB2Type member: for example, SQL_TYPE_INT8 gives "IBM.Data.DB2.DB2Type.BigInt". The name
        /// is used as given, with no Trim or ToUpper, so it must already match the constants' case
        /// and must not be null. It also covers SQL_TYPE_ROWID, SQL_TYPE_BINARY and
        /// SQL_TYPE_VARBINARY by exact match.
        /// </summary>
        public override string _GetIBMDataDB2EquivalentDtype(string type)
        {
            if (type.Equals(VSDataType.SQL_TYPE_CHAR))
            {
                return "IBM.Data.DB2.DB2Type.Char";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_VARCHAR))
            {
                return "IBM.Data.DB2.DB2Type.VarChar";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR_VARYING))
            {
                return "IBM.Data.DB2.DB2Type.VarChar";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHAR2_VARYING))
            {
                return "IBM.Data.DB2.DB2Type.VarChar";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARCHAR))
            {
                return "IBM.Data.DB2.DB2Type.LongVarChar";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_VARGRAPHIC))
            {
                return "IBM.Data.DB2.DB2Type.VarGraphic";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LONGVARGRAPHIC))
            {
                return "IBM.Data.DB2.DB2Type.LongVarGraphic";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_GRAPHIC))
            {
                return "IBM.Data.DB2.DB2Type.Graphic";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DBCLOB))
            {
                return "IBM.Data.DB2.DB2Type.DbClob";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CLOB))
            {
                return "IBM.Data.DB2.DB2Type.Clob";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_CHARACTER))
            {
                return "IBM.Data.DB2.DB2Type.Char";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_NCHAR))
            {
                return "IBM.Data.DB2.DB2Type.Char";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BLOB))
            {
                return "IBM.Data.DB2.DB2Type.Blob";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BIGINT))
            {
                return "IBM.Data.DB2.DB2Type.BigInt";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INT8))
            {
                return "IBM.Data.DB2.DB2Type.BigInt";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTAMP))
            {
                return "IBM.Data.DB2.DB2Type.Timestamp";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIMESTMP))
            {
                return "IBM.Data.DB2.DB2Type.Timestamp";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DATE))
            {
                return "IBM.Data.DB2.DB2Type.Date";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TIME))
            {
                return "IBM.Data.DB2.DB2Type.Time";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INTEGER))
            {
                return "IBM.Data.DB2.DB2Type.Integer";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INT))
            {
                return "IBM.Data.DB2.DB2Type.Integer";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SERIAL))
            {
                return "IBM.Data.DB2.DB2Type.Integer";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SERIAL8))
            {
                return "IBM.Data.DB2.DB2Type.BigInt";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DOUBLE))
            {
                return "IBM.Data.DB2.DB2Type.Double";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DOUBLE_PRECISION))
            {
                return "IBM.Data.DB2.DB2Type.Double";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_FLOAT))
            {
                return "IBM.Data.DB2.DB2Type.Float";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_REAL))
            {
                return "IBM.Data.DB2.DB2Type.Real";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SMALLFLOAT))
            {
                return "IBM.Data.DB2.DB2Type.Real";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_SMALLINIT))
            {
                return "IBM.Data.DB2.DB2Type.SmallInt";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DEC))
            {
                return "IBM.Data.DB2.DB2Type.Numeric";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DECIMAL))
            {
                return "IBM.Data.DB2.DB2Type.Decimal";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_ROWID))
            {
                return "IBM.Data.DB2.DB2Type.RowId";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BINARY))
            {
                return "IBM.Data.DB2.DB2Type.Binary";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_VARBINARY))
            {
                return "IBM.Data.DB2.DB2Type.VarBinary";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_TEXT))
            {
                return "IBM.Data.DB2.DB2Type.Clob";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_MONEY))
            {
                return "IBM.Data.DB2.DB2Type.Decimal";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BYTE))
            {
                return "IBM.Data.DB2.DB2Type.Blob";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_LVARCHAR))
            {
                return "IBM.Data.DB2.DB2Type.VarChar";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_NVARCHAR))
            {
                return "IBM.Data.DB2.DB2Type.VarChar";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_DATETIME))
            {
                return "IBM.Data.DB2.DB2Type.Timestamp";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_INTERVAL))
            {
                return "IBM.Data.DB2.DB2Type.VarChar";
            }
            else if (type.Equals(VSDataType.SQL_TYPE_BOOLEAN))
            {
                return "IBM.Data.DB2.DB2Type.SmallInt";
            }
            else if (type.StartsWith("LONG"))
            {
                // Same substring rules as the enum version. The results in these fallbacks are
                // bare member names such as LongVarBinary, without the IBM.Data.DB2.DB2Type prefix
                // used by the exact matches.
                if (type.IndexOf("BIT") != -1)
                {
                    if (type.IndexOf(VSDataType.SQL_TYPE_VARCHAR) != -1
                        || type.IndexOf(VSDataType.SQL_TYPE_CHAR_VARYING) != -1
                        || type.IndexOf(VSDataType.SQL_TYPE_CHAR2_VARYING) != -1)
                    {
                        return "LongVarBinary";
                    }
                }
                else
                {
                    if (type.IndexOf(VSDataType.SQL_TYPE_VARCHAR) != -1
                        || type.IndexOf(VSDataType.SQL_TYPE_CHAR_VARYING) != -1
                        || type.IndexOf(VSDataType.SQL_TYPE_CHAR2_VARYING) != -1)
                    {
                        return "LongVarChar";
                    }
                    if (type.IndexOf(VSDataType.SQL_TYPE_VARGRAPHIC) != -1)
                    {
                        return "LongVarGraphic";
                    }
                }
            }

            if (type.IndexOf("BIT") != -1)
            {
                // As in the enum version, the CHAR and CHARACTER test runs before the VARCHAR
                // spellings, and both require BIT somewhere in the name.
                if (type.StartsWith(VSDataType.SQL_TYPE_CHAR) || type.StartsWith(VSDataType.SQL_TYPE_CHARACTER))
                {
                    return "Binary";
                }
                if (type.StartsWith(VSDataType.SQL_TYPE_VARCHAR)
                    || type.StartsWith(VSDataType.SQL_TYPE_CHAR_VARYING)
                    || type.StartsWith(VSDataType.SQL_TYPE_CHAR2_VARYING))
                {
                    return "VarBinary";
                }
            }

            // There is no Char default here, unlike the enum version, so callers must handle a
            // null result for unmatched names.
            return null;
        }

        /// <summary>
        /// Copies this instance's attributes onto vsdt and returns that same object, not a copy.
        /// Only a VSDataTypeIfx target is written; any other target comes back untouched. The type
        /// name and MaxLength are not copied, so the target keeps its own type. Storage and time
        /// qualifier pass through the target's property setters, so
        /// Utility.ReplaceQuotesWithEscapedSingleQuotes runs on values that were already stored
        /// through the setters here.
        /// </summary>
        public override VSDataType CopyAllAttributes(VSDataType vsdt)
        {
            VSDataTypeIfx destinationDataType = vsdt as VSDataTypeIfx;

            //For Types which do not have Length parameter I can simply call return vsdt.
            if (destinationDataType == null)
                return vsdt;

            destinationDataType.ASCIISchema = ASCIISchema;
            destinationDataType.CCSID = CCSID;
            destinationDataType.CCSIDLength = CCSIDLength;
            // DefaultSchema, DefaultValue and NoCharSubType are copied although _AreTypesTheSame
            // ignores them.
            destinationDataType.DefaultSchema = DefaultSchema;
            destinationDataType.DefaultValue = DefaultValue;
            destinationDataType.EBCDICSchema = EBCDICSchema;
            destinationDataType.DataTypeSchema = DataTypeSchema;
            destinationDataType.ForBitData = ForBitData;
            destinationDataType.ForMixedData = ForMixedData;
            destinationDataType.ForSBCSData = ForSBCSData;
            destinationDataType.Length = Length;
            destinationDataType.NoCharSubType = NoCharSubType;
            destinationDataType.Precision = Precision;
            destinationDataType.Scale = Scale;
            destinationDataType.Unit = Unit;
            destinationDataType.ReserveForNVarchar = ReserveForNVarchar;
            destinationDataType.StartIndexForSerial = StartIndexForSerial;
            destinationDataType.StorageForTextByte = StorageForTextByte;
            destinationDataType.TimeQualifierForDateTime = TimeQualifierForDateTime;

            return vsdt;
        }

        /// <summary>
        /// Appends a DB2_DATA_TYPE_SPECIFICS element to root and gives it one child element per
        /// attribute, in the same order that GetXML writes them. Every node is created through
        /// root.OwnerDocument, so root must belong to a document; an XmlDocument passed as root
        /// itself has a null OwnerDocument. Values go through ToString, so ForBitData, for one,
        /// comes out as True or False.
        /// </summary>
        public override void ToXML(XmlNode root)
        {
            // The parent element is attached to root first, and each child is appended to it as it
            // is built.
            XmlNode newParentNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "DB2_DATA_TYPE_SPECIFICS", "");
            root.AppendChild(newParentNode);

            XmlNode newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "TYPENAME", "");
            newChildNode.InnerText = Type;
            newParentNode.AppendChild(newChildNode);

            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "LENGTH", "");
            newChildNode.InnerText = m_length.ToString();
            newParentNode.AppendChild(newChildNode);

            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "PRECISION", "");
            newChildNode.InnerText = m_precision.ToString();
            newParentNode.AppendChild(newChildNode);

            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "SCALE", "");
            newChildNode.InnerText = m_scale.ToString();
            newParentNode.AppendChild(newChildNode);

            // UNIT is left out while m_unit is null, so the number of children differs by one
            // between descriptors with and without a unit. Every other child is written each time.
            if (m_unit != null)
            {
                newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "UNIT", "");
                newChildNode.InnerText = m_unit.ToString();
                newParentNode.AppendChild(newChildNode);
            }

            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "FOR_BIT_DATA", "");
            newChildNode.InnerText = ForBitData.ToString();
            newParentNode.AppendChild(newChildNode);

            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "FOR_SBCS_DATA", "");
            newChildNode.InnerText = ForSBCSData.ToString();
            newParentNode.AppendChild(newChildNode);

            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "FOR_MIXED_DATA", "");
            newChildNode.InnerText = ForMixedData.ToString();
            newParentNode.AppendChild(newChildNode);

            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "EBCDIC_SCHEMA", "");
            newChildNode.InnerText = EBCDICSchema.ToString();
            newParentNode.AppendChild(newChildNode);

            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "ASCII_SCHEMA", "");
            newChildNode.InnerText = ASCIISchema.ToString();
            newParentNode.AppendChild(newChildNode);

            // DATA_TYPE_SCHEMA takes the schema string directly as InnerText, as do STORAGE and
            // TIMEQUALIFIER below, which hold the escaped forms stored by their setters.
            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "DATA_TYPE_SCHEMA", "");
            newChildNode.InnerText = DataTypeSchema;
            newParentNode.AppendChild(newChildNode);

            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "CCSID", "");
            newChildNode.InnerText = CCSID.ToString();
            newParentNode.AppendChild(newChildNode);

            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "CCSID_LENGTH", "");
            newChildNode.InnerText = CCSIDLength.ToString();
            newParentNode.AppendChild(newChildNode);

            // The four attributes added by this class come last, in the order RESERVE, STORAGE,
            // STARTINDEX, TIMEQUALIFIER.
            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "RESERVE", "");
            newChildNode.InnerText = ReserveForNVarchar.ToString();
            newParentNode.AppendChild(newChildNode);

            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "STORAGE", "");
            newChildNode.InnerText = StorageForTextByte;
            newParentNode.AppendChild(newChildNode);

            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "STARTINDEX", "");
            newChildNode.InnerText = StartIndexForSerial.ToString();
            newParentNode.AppendChild(newChildNode);

            newChildNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "TIMEQUALIFIER", "");
            newChildNode.InnerText = TimeQualifierForDateTime;
            newParentNode.AppendChild(newChildNode);
        }

        /// <summary>
        /// Streams the same DB2_DATA_TYPE_SPECIFICS element as ToXML to an XmlTextWriter, with one
        /// WriteElementString per attribute in the same order. It closes with WriteEndElement, so
        /// the writer ends at the depth where it started. The writer must be in a state that
        /// accepts an element, such as inside an open parent element.
        /// </summary>
        public override void GetXML(XmlTextWriter writer)
        {
            writer.WriteStartElement("DB2_DATA_TYPE_SPECIFICS");

            writer.WriteElementString("TYPENAME", Type);
            writer.WriteElementString("LENGTH", m_length.ToString());
            writer.WriteElementString("PRECISION", m_precision.ToString());
            writer.WriteElementString("SCALE", m_scale.ToString());
            // As in ToXML, UNIT is written only while m_unit is set.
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
            // The added attributes close the element in the same order as in ToXML, so output from
            // either writer has the same element sequence.
            writer.WriteElementString("RESERVE", ReserveForNVarchar.ToString());
            writer.WriteElementString("STORAGE", StorageForTextByte.ToString());
            writer.WriteElementString("STARTINDEX", StartIndexForSerial.ToString());
            writer.WriteElementString("TIMEQUALIFIER", TimeQualifierForDateTime.ToString());

            writer.WriteEndElement();
        }

        /// <summary>
        /// Text attribute serialized as STORAGE and compared in _AreTypesTheSame. The setter stores
        /// the value after Utility.ReplaceQuotesWithEscapedSingleQuotes, so the getter returns the
        /// escaped form rather than necessarily the string that was assigned.
        /// </summary>
        public override string StorageForTextByte
        {
            get { return m_storage; }
            set
            {
                m_storage = Utility.ReplaceQuotesWithEscapedSingleQuotes(value);
            }
        }

        /// <summary>
        /// Same escaping rule for the time qualifier, which is serialized as TIMEQUALIFIER and
        /// compared in _AreTypesTheSame.
        /// </summary>
        public override string TimeQualifierForDateTime
        {
            get { return m_timeQualifier; }
            set
            {
                m_timeQualifier = Utility.ReplaceQuotesWithEscapedSingleQuotes(value);
            }
        }

        /// <summary>
        /// Plain integer with no range check. Any value, including a negative one, is stored and
        /// serialized as RESERVE.
        /// </summary>
        public override int ReserveForNVarchar
        {
            get { return m_reserve; }
            set { m_reserve = value; }
        }

        /// <summary>
        /// Starts at 1 from init. The setter stores any value without validation, and the value is
        /// serialized as STARTINDEX and compared in _AreTypesTheSame.
        /// </summary>
        public override int StartIndexForSerial
        {
            get { return m_startIndex; }
            set
            {
                m_startIndex = value;
            }
        }
    }
}
