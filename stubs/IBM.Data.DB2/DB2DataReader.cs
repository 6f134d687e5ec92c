// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Mono.Data.Sqlite;

namespace IBM.Data.DB2
{
    /// <summary>
    /// Reads the rows of a statement. It wraps the store's reader (or a table a routine
    /// returned); store errors while reading come out as DB2Exception. A store column of a
    /// declared numeric type comes as that type (INTEGER as Int32, SMALLINT as Int16, DECIMAL as
    /// Decimal), not as SQLite's storage class, and a COUNT column as INTEGER; other columns of no
    /// declared type come as the store's value; on a DB2 server a column named by an unquoted
    /// identifier or alias comes upper-cased, as DB2 folds unquoted names.
    /// </summary>
    public sealed class DB2DataReader : DbDataReader
    {
        private readonly DbDataReader _inner;
        private readonly DB2Connection _connection;
        private readonly CommandBehavior _behavior;
        private readonly int _recordsAffected;
        /// <summary>The names that the statement quotes; null where names come as the store gives them.</summary>
        private readonly ICollection<string> _quoted;
        /// <summary>The ordinals of the statement's COUNT columns; null where none are known.</summary>
        private readonly ICollection<int> _counts;
        private bool _closed;

        internal DB2DataReader(DbDataReader inner, DB2Connection connection, CommandBehavior behavior, int recordsAffected, ICollection<string> quoted = null, ICollection<int> counts = null)
        {
            _inner = inner;
            _connection = connection;
            _behavior = behavior;
            _recordsAffected = recordsAffected;
            _quoted = quoted;
            _counts = counts;
        }

        public override object this[int ordinal] { get { return GetValue(ordinal); } }

        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

        public override int Depth { get { return _inner.Depth; } }

        public override int FieldCount { get { return _closed ? 0 : _inner.FieldCount; } }

        public override bool HasRows { get { return _inner.HasRows; } }

        public override bool IsClosed { get { return _closed; } }

        public override int RecordsAffected
        {
            get { return _recordsAffected >= 0 ? _recordsAffected : _inner.RecordsAffected; }
        }

        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }

        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            string s = GetString(ordinal);
            if (buffer == null) return s.Length;
            int count = (int)Math.Max(0, Math.Min(length, s.Length - dataOffset));
            s.CopyTo((int)dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override string GetDataTypeName(int ordinal) { return _inner.GetDataTypeName(ordinal); }

        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }

        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }

        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }

        public override Type GetFieldType(int ordinal) { return DeclaredType(ordinal) ?? _inner.GetFieldType(ordinal); }

        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }

        public override Guid GetGuid(int ordinal) { return _inner.GetGuid(ordinal); }

        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }

        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }

        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }

        public override string GetName(int ordinal) { return Fold(_inner.GetName(ordinal)); }

        public override int GetOrdinal(string name) { return _inner.GetOrdinal(name); }

        public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal)); }

        public override object GetValue(int ordinal)
        {
            object value = Guard(() => _inner.GetValue(ordinal));
            // The store reads a BOOLEAN kept as text, 't' or 'f' as Informix keeps it, as false: 't' is true (one kept as a number reads as it is).
            if (value is bool && !(bool)value && _inner is SqliteDataReader)
                try { value = _inner.GetString(ordinal) == "t"; } catch (InvalidCastException) { }
            Type type = DeclaredType(ordinal);
            return type == null || value is DBNull ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>The CLR type of a store column's declared numeric type, Int32 for a COUNT; null for others and for a routine's table.</summary>
        private Type DeclaredType(int ordinal)
        {
            if (!(_inner is SqliteDataReader))
                return null;
            return NumericType(_inner.GetDataTypeName(ordinal)) ?? (_counts != null && _counts.Contains(ordinal) ? typeof(int) : null);
        }

        /// <summary>The CLR type of a numeric type name (INTEGER Int32, SMALLINT Int16, DECIMAL Decimal, ...); null for other types.</summary>
        internal static Type NumericType(string typeName)
        {
            return string.IsNullOrEmpty(typeName) ? null : NumericType(DB2Parameter.FromTypeName(typeName));
        }

        /// <summary>The CLR type of a numeric DB2Type; null for other types.</summary>
        internal static Type NumericType(DB2Type type)
        {
            switch (DB2Parameter.ToDbType(type))
            {
                case DbType.Int16: return typeof(short);
                case DbType.Int32: return typeof(int);
                case DbType.Int64: return typeof(long);
                case DbType.Single: return typeof(float);
                case DbType.Double: return typeof(double);
                case DbType.Decimal: return typeof(decimal);
                default: return null;
            }
        }

        private string Fold(string name)
        {
            return _quoted == null || _quoted.Contains(name) ? name : name.ToUpperInvariant();
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++) values[i] = GetValue(i);
            return count;
        }

        public override bool IsDBNull(int ordinal) { return GetValue(ordinal) is DBNull; }

        public override bool NextResult() { return Guard(() => _inner.NextResult()); }

        public override bool Read() { return Guard(() => _inner.Read()); }

        public override IEnumerator GetEnumerator() { return new DbEnumerator(this, false); }

        /// <summary>
        /// The store's schema table, with the store's database name (the schema the table lives
        /// in) as BaseSchemaName and no catalog name, and the column's name and type, as a DB2
        /// server reports them; a routine's result has no base table and no key.
        /// </summary>
        public override DataTable GetSchemaTable()
        {
            DataTable table = _inner.GetSchemaTable();
            if (table == null) return null;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                table.Rows[i]["ColumnName"] = GetName(i);
                table.Rows[i]["DataType"] = GetFieldType(i);
                if (!(_inner is SqliteDataReader))
                {
                    table.Rows[i]["BaseSchemaName"] = DBNull.Value;
                    table.Rows[i]["BaseTableName"] = DBNull.Value;
                    table.Rows[i]["IsKey"] = false;
                }
            }
            DataColumn catalog = table.Columns["BaseCatalogName"];
            DataColumn schema = table.Columns["BaseSchemaName"];
            if (catalog != null && schema != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    string db = row[catalog] as string;
                    if (!string.IsNullOrEmpty(db) && !string.Equals(db, "main", StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(db, "temp", StringComparison.OrdinalIgnoreCase))
                    {
                        row[schema] = db;
                    }
                    row[catalog] = DBNull.Value;
                }
            }
            return table;
        }

        public override void Close()
        {
            if (_closed) return;
            _closed = true;
            _inner.Close();
            if ((_behavior & CommandBehavior.CloseConnection) != 0 && _connection != null)
            {
                _connection.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        private T Guard<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (SqliteException e)
            {
                throw DB2Server.Translate(e, _connection);
            }
        }
    }
}
