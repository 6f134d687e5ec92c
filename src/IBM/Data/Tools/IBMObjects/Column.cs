using System.Xml.Serialization;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A column of a table or view: its data type, nullability, default, and identity options,
    /// and the DDL that defines it.
    /// </summary>
    public class Column : ServerCore, IColumn
    {
        private string typeName = "";
        private string dataTypeSchema = "";
        private int length;
        private int scale;
        private bool nullable = true;
        private string defaultValue;
        private bool forBitData;
        private bool identity;
        private bool generatedAlways;
        private long startWith = 1;
        private long increment = 1;
        private bool cache = true;
        private int cacheSize = 20;
        private bool isPrimaryKey;
        private string units;
        private string formula;
        private int startIndex;
        private string timeQualifier;
        private string storage;
        private int reserve;

        public Column()
        {
        }

        /// <summary>The data type's name, e.g. VARCHAR.</summary>
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        /// <summary>The schema of a user-defined type; SYSIBM for a built-in type.</summary>
        public string DataTypeSchema
        {
            get { return dataTypeSchema; }
            set { dataTypeSchema = value; }
        }

        /// <summary>The length, or the precision of a DECIMAL.</summary>
        public int Length
        {
            get { return length; }
            set { length = value; }
        }

        /// <summary>The scale of a DECIMAL, or the fractional-second digits of a TIMESTAMP.</summary>
        public int Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public bool Nullable
        {
            get { return nullable; }
            set { nullable = value; }
        }

        /// <summary>The default as the DDL spells it (a literal or a special register); null for none.</summary>
        public string DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        public bool ForBitData
        {
            get { return forBitData; }
            set { forBitData = value; }
        }

        /// <summary>The column is part of its table's primary key.</summary>
        public bool IsPrimaryKey()
        {
            return isPrimaryKey;
        }

        public void SetPrimaryKey(bool value)
        {
            isPrimaryKey = value;
        }

        /// <summary>
        /// The unit of a LOB's length as the property sheet lists it (CNLS BYTES, MEGA_BYTES,
        /// GIGA_BYTES); null or BYTES for a length in bytes.
        /// </summary>
        public string Units
        {
            get { return units; }
            set { units = value; }
        }

        /// <summary>The expression of a computed column (GENERATED ALWAYS AS); null for none.</summary>
        public string Formula
        {
            get { return formula; }
            set { formula = value; }
        }

        public bool GetIdentityValue()
        {
            return identity;
        }

        public void SetIdentityValue(bool value)
        {
            identity = value;
        }

        /// <summary>GENERATED ALWAYS rather than BY DEFAULT, for an identity column.</summary>
        public bool GeneratedAlways
        {
            get { return generatedAlways; }
            set { generatedAlways = value; }
        }

        public long GetStartWith()
        {
            return startWith;
        }

        public void SetStartWith(long value)
        {
            startWith = value;
        }

        public long GetIncrement()
        {
            return increment;
        }

        public void SetIncrement(long value)
        {
            increment = value;
        }

        /// <summary>Whether identity values are cached.</summary>
        public bool GetCache()
        {
            return cache;
        }

        public void SetCache(bool value)
        {
            cache = value;
        }

        public int GetCacheSize()
        {
            return cacheSize;
        }

        public void SetCacheSize(int value)
        {
            cacheSize = value;
        }

        /// <summary>Informix: the first digit position of a DATETIME or INTERVAL qualifier's first field.</summary>
        public int StartIndex
        {
            get { return startIndex; }
            set { startIndex = value; }
        }

        /// <summary>The qualifier of a DATETIME or INTERVAL, e.g. YEAR TO SECOND.</summary>
        public string TimeQualifier
        {
            get { return timeQualifier; }
            set { timeQualifier = value; }
        }

        /// <summary>Where a BYTE or TEXT value is stored (IN TABLE or a blobspace).</summary>
        public string Storage
        {
            get { return storage; }
            set { storage = value; }
        }

        /// <summary>The reserved length of an NVARCHAR or VARCHAR (its minimum size).</summary>
        public int Reserve
        {
            get { return reserve; }
            set { reserve = value; }
        }

        /// <summary>
        /// The data type as the DDL spells it: the name, the length for the character and binary
        /// types, precision and scale for DECIMAL and MONEY, and FOR BIT DATA. With fullDataType
        /// the length of a TIMESTAMP (its fractional digits) is written too.
        /// </summary>
        public string GetDataTypeString(VSConnection connection, bool fullDataType)
        {
            string type = typeName == null ? "" : typeName.Trim();
            string upper = type.ToUpper();
            string result = type;

            if (upper == "DECIMAL" || upper == "NUMERIC" || upper == "DEC" || upper == "MONEY")
            {
                result += "(" + length + ", " + scale + ")";
            }
            else if (upper == "CHAR" || upper == "CHARACTER" || upper == "VARCHAR" || upper == "GRAPHIC" ||
                upper == "VARGRAPHIC" || upper == "BLOB" || upper == "CLOB" || upper == "DBCLOB" ||
                upper == "BINARY" || upper == "VARBINARY" || upper == "LVARCHAR" || upper == "NCHAR" || upper == "NVARCHAR")
            {
                if (length > 0)
                {
                    string unit = "";
                    if (upper == "BLOB" || upper == "CLOB" || upper == "DBCLOB")
                        unit = GetLobUnitLetter();
                    result += "(" + length + unit + ")";
                }
            }
            else if (upper == "TIMESTAMP" && fullDataType)
            {
                result += "(" + scale + ")";
            }

            if (forBitData && (upper == "CHAR" || upper == "CHARACTER" || upper == "VARCHAR"))
                result += " FOR BIT DATA";

            return result;
        }

        /// <summary>
        /// M or G for a LOB length given in megabytes or gigabytes (Units holds the property
        /// sheet's word for the unit); empty for bytes.
        /// </summary>
        private string GetLobUnitLetter()
        {
            if (units == null || units.Trim().Length == 0)
                return "";
            string unit = units.Trim();
            if (string.Compare(unit, IBM.Data.Tools.Utilities.Common.CNLS.loadString("MEGA_BYTES"), true) == 0)
                return "M";
            if (string.Compare(unit, IBM.Data.Tools.Utilities.Common.CNLS.loadString("GIGA_BYTES"), true) == 0)
                return "G";
            return "";
        }

        /// <summary>
        /// The column's definition for CREATE TABLE or ADD COLUMN: name, data type, NOT NULL, the
        /// default and the identity clause. A missing name or type is added to errors.
        /// </summary>
        public string GetColumnDDL(VSConnection connection, ref string errors)
        {
            if (Name == null || Name.Trim().Length == 0)
                errors += "A column has no name.\r\n";
            if (typeName == null || typeName.Trim().Length == 0)
                errors += "Column " + Name + " has no data type.\r\n";

            string ddl = Name + " " + GetDataTypeString(connection, false);
            if (!nullable)
                ddl += " NOT NULL";
            if (identity)
            {
                ddl += " GENERATED " + (generatedAlways ? "ALWAYS" : "BY DEFAULT") +
                    " AS IDENTITY (START WITH " + startWith + ", INCREMENT BY " + increment +
                    (cache ? ", CACHE " + cacheSize : ", NO CACHE") + ")";
            }
            else if (defaultValue != null && defaultValue.Length != 0)
            {
                ddl += " WITH DEFAULT " + defaultValue;
            }
            return ddl;
        }

        // The XmlSerializer form of the identity settings above.
        public bool Identity { get { return identity; } set { identity = value; } }
        public long StartWith { get { return startWith; } set { startWith = value; } }
        public long Increment { get { return increment; } set { increment = value; } }
        public bool Cache { get { return cache; } set { cache = value; } }
        public int CacheSize { get { return cacheSize; } set { cacheSize = value; } }
    }
}
