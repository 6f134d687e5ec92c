// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace IBM.Data.DB2
{
    /// <summary>A parameter of a DB2Command. "?" markers bind positionally; @x / :x by name.</summary>
    public sealed class DB2Parameter : DbParameter
    {
        private DB2Type _db2Type = DB2Type.VarChar;
        private DbType _dbType = DbType.String;
        private bool _typeSet;
        private object _value;
        private string _name = "";
        private string _sourceColumn = "";

        public DB2Parameter()
        {
        }

        public DB2Parameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public DB2Parameter(string parameterName, DB2Type db2Type)
        {
            ParameterName = parameterName;
            DB2Type = db2Type;
        }

        public DB2Parameter(string parameterName, DB2Type db2Type, int size)
            : this(parameterName, db2Type)
        {
            Size = size;
        }

        public DB2Parameter(string parameterName, DbType dbType, int size, ParameterDirection direction, bool isNullable,
            byte precision, byte scale, string sourceColumn, DataRowVersion sourceVersion, object value)
        {
            ParameterName = parameterName;
            DbType = dbType;
            Size = size;
            Direction = direction;
            IsNullable = isNullable;
            Precision = precision;
            Scale = scale;
            SourceColumn = sourceColumn;
            SourceVersion = sourceVersion;
            Value = value;
        }

        public DB2Type DB2Type
        {
            get { return _db2Type; }
            set
            {
                _db2Type = value;
                _dbType = ToDbType(value);
                _typeSet = true;
            }
        }

        public override DbType DbType
        {
            get { return _dbType; }
            set
            {
                _dbType = value;
                _db2Type = FromDbType(value);
                _typeSet = true;
            }
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override string ParameterName
        {
            get { return _name; }
            set { _name = value ?? ""; }
        }

        public override int Size { get; set; }

        public override string SourceColumn
        {
            get { return _sourceColumn; }
            set { _sourceColumn = value ?? ""; }
        }

        public override bool SourceColumnNullMapping { get; set; }

        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

        public override object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                if (!_typeSet && value != null && !(value is DBNull))
                {
                    _db2Type = FromClrType(value.GetType());
                    _dbType = ToDbType(_db2Type);
                }
            }
        }

        public override byte Precision { get; set; }

        /// <summary>For an array argument of a procedure, the number of elements; 0 for a single value.</summary>
        public int ArrayLength { get; set; }

        public override byte Scale { get; set; }

        public override void ResetDbType()
        {
            _typeSet = false;
            _db2Type = DB2Type.VarChar;
            _dbType = DbType.String;
        }

        public override string ToString()
        {
            return ParameterName;
        }

        internal static DbType ToDbType(DB2Type type)
        {
            switch (type)
            {
                case DB2Type.SmallInt: return DbType.Int16;
                case DB2Type.Integer: return DbType.Int32;
                case DB2Type.BigInt: return DbType.Int64;
                case DB2Type.Real: return DbType.Single;
                case DB2Type.Double:
                case DB2Type.Float: return DbType.Double;
                case DB2Type.Decimal:
                case DB2Type.Numeric:
                case DB2Type.DecimalFloat: return DbType.Decimal;
                case DB2Type.Date: return DbType.Date;
                case DB2Type.Time: return DbType.Time;
                case DB2Type.Timestamp:
                case DB2Type.TimeStampWithTimeZone: return DbType.DateTime;
                case DB2Type.Char:
                case DB2Type.Graphic: return DbType.StringFixedLength;
                case DB2Type.Binary:
                case DB2Type.VarBinary:
                case DB2Type.LongVarBinary:
                case DB2Type.Blob:
                case DB2Type.RowId: return DbType.Binary;
                case DB2Type.Xml: return DbType.Xml;
                case DB2Type.Cursor: return DbType.Object;
                default: return DbType.String;
            }
        }

        internal static DB2Type FromDbType(DbType type)
        {
            switch (type)
            {
                case DbType.Boolean:
                case DbType.Byte:
                case DbType.SByte:
                case DbType.Int16: return DB2Type.SmallInt;
                case DbType.UInt16:
                case DbType.Int32: return DB2Type.Integer;
                case DbType.UInt32:
                case DbType.Int64:
                case DbType.UInt64: return DB2Type.BigInt;
                case DbType.Single: return DB2Type.Real;
                case DbType.Double: return DB2Type.Double;
                case DbType.Currency:
                case DbType.VarNumeric:
                case DbType.Decimal: return DB2Type.Decimal;
                case DbType.Date: return DB2Type.Date;
                case DbType.Time: return DB2Type.Time;
                case DbType.DateTime:
                case DbType.DateTime2: return DB2Type.Timestamp;
                case DbType.DateTimeOffset: return DB2Type.TimeStampWithTimeZone;
                case DbType.AnsiStringFixedLength:
                case DbType.StringFixedLength: return DB2Type.Char;
                case DbType.Binary: return DB2Type.VarBinary;
                case DbType.Xml: return DB2Type.Xml;
                default: return DB2Type.VarChar;
            }
        }

        internal static DB2Type FromClrType(Type type)
        {
            if (type == typeof(short) || type == typeof(byte) || type == typeof(bool)) return DB2Type.SmallInt;
            if (type == typeof(int)) return DB2Type.Integer;
            if (type == typeof(long)) return DB2Type.BigInt;
            if (type == typeof(float)) return DB2Type.Real;
            if (type == typeof(double)) return DB2Type.Double;
            if (type == typeof(decimal)) return DB2Type.Decimal;
            if (type == typeof(DateTime)) return DB2Type.Timestamp;
            if (type == typeof(TimeSpan)) return DB2Type.Time;
            if (type == typeof(byte[])) return DB2Type.VarBinary;
            return DB2Type.VarChar;
        }

        /// <summary>A catalog type name (VARCHAR, CHARACTER, LONG VARCHAR, DECFLOAT, Informix MONEY, ...) as a DB2Type.</summary>
        internal static DB2Type FromTypeName(string typeName)
        {
            string name = (typeName ?? "").Trim().ToUpperInvariant();
            int paren = name.IndexOf('(');
            if (paren >= 0) name = name.Substring(0, paren).Trim();
            switch (name)
            {
                case "CHARACTER": return DB2Type.Char;
                case "CHARACTER VARYING": return DB2Type.VarChar;
                case "INT": return DB2Type.Integer;
                case "DEC":
                case "MONEY": return DB2Type.Decimal;
                case "DECFLOAT": return DB2Type.DecimalFloat;
                case "DOUBLE PRECISION": return DB2Type.Double;
                case "TIMESTAMP WITH TIME ZONE": return DB2Type.TimeStampWithTimeZone;
                case "ROWID": return DB2Type.RowId;
            }
            DB2Type type;
            if (Enum.TryParse(name.Replace(" ", ""), true, out type) && type != DB2Type.Invalid)
            {
                return type;
            }
            return DB2Type.VarChar;
        }
    }

    /// <summary>The parameters of a DB2Command.</summary>
    public sealed class DB2ParameterCollection : DbParameterCollection
    {
        private readonly List<DB2Parameter> _items = new List<DB2Parameter>();
        private readonly object _sync = new object();

        internal DB2ParameterCollection()
        {
        }

        public new DB2Parameter this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        public new DB2Parameter this[string parameterName]
        {
            get { return (DB2Parameter)GetParameter(parameterName); }
            set { SetParameter(parameterName, value); }
        }

        /// <summary>
        /// Only this typed Add exists here; the IBM collection also has overloads taking a
        /// parameter name with a DB2Type.
        /// </summary>
        public DB2Parameter Add(DB2Parameter value)
        {
            _items.Add(value);
            return value;
        }

        public override int Add(object value)
        {
            _items.Add(Cast(value));
            return _items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values) Add(value);
        }

        public override void Clear()
        {
            _items.Clear();
        }

        public override bool Contains(object value)
        {
            return _items.Contains(value as DB2Parameter);
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) >= 0;
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public override int IndexOf(object value)
        {
            return _items.IndexOf(value as DB2Parameter);
        }

        /// <summary>Finds a parameter by name, ignoring case and a leading @ or :.</summary>
        public override int IndexOf(string parameterName)
        {
            string wanted = Bare(parameterName);
            for (int i = 0; i < _items.Count; i++)
            {
                if (string.Equals(Bare(_items[i].ParameterName), wanted, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        public override void Insert(int index, object value)
        {
            _items.Insert(index, Cast(value));
        }

        public override void Remove(object value)
        {
            _items.Remove(value as DB2Parameter);
        }

        public override void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            RemoveAt(CheckedIndex(parameterName));
        }

        public override object SyncRoot
        {
            get { return _sync; }
        }

        protected override DbParameter GetParameter(int index)
        {
            return _items[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            return _items[CheckedIndex(parameterName)];
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            _items[index] = Cast(value);
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            _items[CheckedIndex(parameterName)] = Cast(value);
        }

        internal static string Bare(string name)
        {
            name = name ?? "";
            return name.StartsWith("@") || name.StartsWith(":") ? name.Substring(1) : name;
        }

        private int CheckedIndex(string parameterName)
        {
            int index = IndexOf(parameterName);
            if (index < 0)
            {
                throw new IndexOutOfRangeException("No parameter named " + parameterName + ".");
            }
            return index;
        }

        private static DB2Parameter Cast(object value)
        {
            var p = value as DB2Parameter;
            if (p == null)
            {
                throw new InvalidCastException("Only DB2Parameter objects can be added.");
            }
            return p;
        }
    }
}
