// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace IBM.Data.DB2
{
    /// <summary>
    /// Builds the insert, update and delete statements of a DB2DataAdapter from its select
    /// statement (through the base DbCommandBuilder), with positional "?" markers; and reads a
    /// procedure's parameters from the catalog.
    /// </summary>
    public sealed class DB2CommandBuilder : DbCommandBuilder
    {
        public DB2CommandBuilder(DB2DataAdapter adapter)
        {
            QuotePrefix = "\"";
            QuoteSuffix = "\"";
            DataAdapter = adapter;
        }

        public new DB2DataAdapter DataAdapter
        {
            get { return (DB2DataAdapter)base.DataAdapter; }
            set { base.DataAdapter = value; }
        }

        public new DB2Command GetInsertCommand()
        {
            return (DB2Command)base.GetInsertCommand();
        }

        public new DB2Command GetInsertCommand(bool useColumnsForParameterNames)
        {
            return (DB2Command)base.GetInsertCommand(useColumnsForParameterNames);
        }

        public new DB2Command GetUpdateCommand()
        {
            return (DB2Command)base.GetUpdateCommand();
        }

        public new DB2Command GetUpdateCommand(bool useColumnsForParameterNames)
        {
            return (DB2Command)base.GetUpdateCommand(useColumnsForParameterNames);
        }

        public new DB2Command GetDeleteCommand()
        {
            return (DB2Command)base.GetDeleteCommand();
        }

        public new DB2Command GetDeleteCommand(bool useColumnsForParameterNames)
        {
            return (DB2Command)base.GetDeleteCommand(useColumnsForParameterNames);
        }

        public override string QuoteIdentifier(string unquotedIdentifier)
        {
            if (unquotedIdentifier == null) throw new ArgumentNullException(nameof(unquotedIdentifier));
            return "\"" + unquotedIdentifier.Replace("\"", "\"\"") + "\"";
        }

        public override string UnquoteIdentifier(string quotedIdentifier)
        {
            if (quotedIdentifier == null) throw new ArgumentNullException(nameof(quotedIdentifier));
            if (quotedIdentifier.Length >= 2 && quotedIdentifier.StartsWith("\"") && quotedIdentifier.EndsWith("\""))
            {
                return quotedIdentifier.Substring(1, quotedIdentifier.Length - 2).Replace("\"\"", "\"");
            }
            return quotedIdentifier;
        }

        /// <summary>The DB2 type, precision and scale of a column of the select's schema table.</summary>
        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
        {
            var p = (DB2Parameter)parameter;
            DataColumnCollection columns = row.Table.Columns;
            if (columns.Contains("DataTypeName") && row["DataTypeName"] is string && ((string)row["DataTypeName"]).Length > 0)
            {
                p.DB2Type = DB2Parameter.FromTypeName((string)row["DataTypeName"]);
            }
            else if (columns.Contains("DataType") && row["DataType"] is Type)
            {
                p.DB2Type = DB2Parameter.FromClrType((Type)row["DataType"]);
            }
            if (columns.Contains("NumericPrecision") && !(row["NumericPrecision"] is DBNull))
            {
                p.Precision = (byte)Math.Min(255, Convert.ToInt32(row["NumericPrecision"]));
            }
            if (columns.Contains("NumericScale") && !(row["NumericScale"] is DBNull))
            {
                p.Scale = (byte)Math.Min(255, Convert.ToInt32(row["NumericScale"]));
            }
        }

        protected override string GetParameterName(int parameterOrdinal)
        {
            return "p" + parameterOrdinal;
        }

        protected override string GetParameterName(string parameterName)
        {
            return "@" + parameterName;
        }

        protected override string GetParameterPlaceholder(int parameterOrdinal)
        {
            return "?";
        }

        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            var db2Adapter = (DB2DataAdapter)adapter;
            if (adapter == base.DataAdapter)
            {
                db2Adapter.RowUpdating -= OnRowUpdating;
            }
            else
            {
                db2Adapter.RowUpdating += OnRowUpdating;
            }
        }

        private void OnRowUpdating(object sender, DB2RowUpdatingEventArgs e)
        {
            RowUpdatingHandler(e);
        }

        /// <summary>
        /// Fills the command's parameters from the server's catalog (SYSCAT.ROUTINEPARMS on LUW,
        /// SYSIBM.SYSPARMS of the active version on z/OS, QSYS2.SYSPARMS on IBM i,
        /// informix.sysproccolumns on Informix; ROWTYPE P, O, B), after a RETURN parameter for the
        /// return status, for a stored procedure (CommandType.StoredProcedure, or CALL text). The
        /// procedure is found in the routines catalog, so one without parameters gets the return
        /// value alone. When the catalog has no such table, the parameters are left empty; an
        /// unknown procedure raises SQL0440N.
        /// </summary>
        public static void DeriveParameters(DB2Command command)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            string name = (command.CommandText ?? "").Trim();
            if (command.CommandType != CommandType.StoredProcedure)
            {
                List<SqlToken> sig = DB2SqlRewriter.Significant(DB2SqlRewriter.Tokenize(name));
                if (sig.Count < 2 || !sig[0].Is("CALL"))
                {
                    throw new InvalidOperationException("DeriveParameters needs a stored procedure command.");
                }
                int open = sig.FindIndex(t => t.IsPunct("("));
                name = DB2SqlRewriter.Join(sig.Skip(1).Take((open < 0 ? sig.Count : open) - 1));
            }
            if (command.Connection == null)
            {
                throw new InvalidOperationException("The command has no connection.");
            }
            DB2Server server = command.Connection.OpenServer();

            List<string> parts = DB2SqlRewriter.Significant(DB2SqlRewriter.Tokenize(name))
                .Where(t => t.IsIdentifier).Select(t => t.Name).ToList();
            if (parts.Count == 0) throw new InvalidOperationException("The command names no procedure.");
            string routine = parts[parts.Count - 1];
            string schema = parts.Count > 1 ? parts[parts.Count - 2] : null;

            var rows = new List<object[]>();
            try
            {
                using (var query = new DB2Command(ParameterQuery(server.Platform), command.Connection))
                {
                    query.Parameters.Add(new DB2Parameter("name", routine));
                    using (DB2DataReader reader = query.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var values = new object[reader.FieldCount];
                            reader.GetValues(values);
                            rows.Add(values);
                        }
                    }
                }
            }
            catch (DB2Exception e)
            {
                if (e.SqlCode == -204) return;
                throw;
            }

            string chosenSchema = schema;
            if (chosenSchema == null)
            {
                var preference = new[] { server.Registers.CurrentSchema, "SYSIBM", "SYSFUN", "SYSPROC", "SYSIBMADM" };
                chosenSchema = preference.FirstOrDefault(s => rows.Any(r => SameName(r[0], s)));
            }
            List<object[]> matching = rows.Where(r => SameName(r[0], chosenSchema)).ToList();
            if (matching.Count == 0)
            {
                throw new DB2Exception(-440, "42884", "No authorized routine named \"" + (schema == null ? routine : schema + "." + routine)
                    + "\" of type \"PROCEDURE\" having compatible arguments was found.", server.ServerType);
            }
            string specific = Convert.ToString(matching[0][1]);
            command.Parameters.Clear();
            // As the client does: the procedure's return status comes first, named RETURN.
            command.Parameters.Add(new DB2Parameter("RETURN", DB2Type.Integer) { Direction = ParameterDirection.ReturnValue });
            foreach (object[] r in matching.Where(r => Convert.ToString(r[1]) == specific && !(r[3] is DBNull)))
            {
                var p = new DB2Parameter();
                p.ParameterName = Convert.ToString(r[2]);
                p.DB2Type = DB2Parameter.FromTypeName(Convert.ToString(r[4]));
                if (!(r[5] is DBNull)) p.Size = Convert.ToInt32(r[5]);
                if (!(r[6] is DBNull)) p.Scale = (byte)Math.Min(255, Convert.ToInt32(r[6]));
                if (p.DB2Type == DB2Type.Decimal || p.DB2Type == DB2Type.Numeric)
                {
                    p.Precision = (byte)Math.Min(255, p.Size);
                }
                string rowType = Convert.ToString(r[7]).Trim().ToUpperInvariant();
                p.Direction = rowType == "O" ? ParameterDirection.Output
                    : rowType == "B" ? ParameterDirection.InputOutput : ParameterDirection.Input;
                command.Parameters.Add(p);
            }
        }

        /// <summary>
        /// The procedures of a name (the one argument) with their parameters, a row each (one row
        /// with NULL ORDINAL for a procedure without): schema, specific name, parameter name,
        /// ordinal, type name, length, scale, row type.
        /// </summary>
        private static string ParameterQuery(string platform)
        {
            switch (platform)
            {
                case "zos":
                    return "SELECT R.SCHEMA, R.SPECIFICNAME, P.PARMNAME, P.ORDINAL, P.TYPENAME, P.LENGTH, P.SCALE, P.ROWTYPE "
                        + "FROM SYSIBM.SYSROUTINES R LEFT OUTER JOIN SYSIBM.SYSPARMS P ON P.SCHEMA = R.SCHEMA AND P.SPECIFICNAME = R.SPECIFICNAME "
                        + "AND P.VERSION = R.VERSION AND P.ROUTINETYPE = 'P' AND P.ROWTYPE IN ('P', 'O', 'B') "
                        + "WHERE R.NAME = ? AND R.ROUTINETYPE = 'P' AND R.ACTIVE = 'Y' ORDER BY R.SCHEMA, R.SPECIFICNAME, P.ORDINAL";
                case "iseries":
                    return "SELECT R.ROUTINE_SCHEMA, R.SPECIFIC_NAME, P.PARAMETER_NAME, P.ORDINAL_POSITION, P.DATA_TYPE, "
                        + "COALESCE(P.CHARACTER_MAXIMUM_LENGTH, P.NUMERIC_PRECISION), P.NUMERIC_SCALE, "
                        + "CASE P.PARAMETER_MODE WHEN 'IN' THEN 'P' WHEN 'OUT' THEN 'O' WHEN 'INOUT' THEN 'B' END "
                        + "FROM QSYS2.SYSROUTINES R LEFT OUTER JOIN QSYS2.SYSPARMS P ON P.SPECIFIC_SCHEMA = R.SPECIFIC_SCHEMA "
                        + "AND P.SPECIFIC_NAME = R.SPECIFIC_NAME AND COALESCE(P.ROW_TYPE, 'P') = 'P' "
                        + "WHERE R.ROUTINE_NAME = ? AND R.ROUTINE_TYPE = 'PROCEDURE' ORDER BY R.ROUTINE_SCHEMA, R.SPECIFIC_NAME, P.ORDINAL_POSITION";
                case "ifx":
                    // paramattr 1 in, 2 inout, 4 out; a decimal's paramlen is precision * 256 + scale
                    return "SELECT TRIM(r.owner), r.procid, c.paramname, c.paramid, IFX_TYPE_NAME(c.paramtype, 1), "
                        + "CASE WHEN MOD(c.paramtype, 256) IN (5, 8) THEN c.paramlen / 256 ELSE c.paramlen END, "
                        + "CASE WHEN MOD(c.paramtype, 256) IN (5, 8) THEN MOD(c.paramlen, 256) ELSE 0 END, "
                        + "CASE c.paramattr WHEN 1 THEN 'P' WHEN 2 THEN 'B' WHEN 4 THEN 'O' END "
                        + "FROM informix.sysprocedures r LEFT OUTER JOIN informix.sysproccolumns c ON c.procid = r.procid AND c.paramattr IN (1, 2, 4) "
                        + "WHERE UPPER(r.procname) = UPPER(?) ORDER BY r.owner, r.procid, c.paramid";
                default:
                    return "SELECT R.ROUTINESCHEMA, R.SPECIFICNAME, P.PARMNAME, P.ORDINAL, P.TYPENAME, P.LENGTH, P.SCALE, P.ROWTYPE "
                        + "FROM SYSCAT.ROUTINES R LEFT OUTER JOIN SYSCAT.ROUTINEPARMS P ON P.ROUTINESCHEMA = R.ROUTINESCHEMA "
                        + "AND P.SPECIFICNAME = R.SPECIFICNAME AND P.ROWTYPE IN ('P', 'O', 'B') "
                        + "WHERE R.ROUTINENAME = ? AND R.ROUTINETYPE = 'P' ORDER BY R.ROUTINESCHEMA, R.SPECIFICNAME, P.ORDINAL";
            }
        }

        private static bool SameName(object value, string name)
        {
            return name != null && string.Equals(Convert.ToString(value).Trim(), name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
