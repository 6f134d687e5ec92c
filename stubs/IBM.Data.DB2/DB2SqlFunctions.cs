// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.
// A statement that calls a user SQL scalar function, schema.name(arguments), runs the function as
// the server's catalog records it (QSYS2.SYSROUTINES and QSYS2.SYSPARMS on IBM i, SYSCAT.ROUTINES
// and SYSCAT.ROUTINEPARMS on LUW, SYSIBM.SYSROUTINES and SYSIBM.SYSPARMS on z/OS), narrowly: a function whose body is RETURN expression is called
// by putting the expression where the call stands, in a query, as a subquery over one row of its
// parameters: each argument once, assigned to the parameter's declared type, and the value assigned
// to the declared return type, as the server assigns (a DECIMAL truncates to its scale, an INTEGER
// drops the fraction; other types cast to the store's type). A
// call of a function the server has no such text of is refused as the server refuses a routine it
// does not find.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace IBM.Data.DB2
{
    internal static class DB2SqlFunctions
    {
        /// <summary>The statement with each call of a user SQL scalar function replaced by its expression.</summary>
        internal static string Inline(DB2Server server, string text)
        {
            if ((server.Platform != "iseries" && server.Platform != "luw" && server.Platform != "zos") || text.IndexOf('(') < 0)
                return text;
            List<SqlToken> tokens = DB2SqlRewriter.Tokenize(text);
            List<int> sig = new List<int>();
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].Kind != SqlTokenKind.Space && tokens[i].Kind != SqlTokenKind.Comment)
                    sig.Add(i);
            }
            // Only a query calls functions; in other statements S.T ( names a table and its columns.
            if (sig.Count == 0 || !(tokens[sig[0]].Is("SELECT") || tokens[sig[0]].Is("VALUES") || tokens[sig[0]].Is("WITH")))
                return text;
            StringBuilder sql = new StringBuilder();
            int next = 0;
            bool changed = false;
            for (int p = 0; p + 3 < sig.Count; p++)
            {
                SqlToken schema = tokens[sig[p]], name = tokens[sig[p + 2]];
                if (!schema.IsIdentifier || !tokens[sig[p + 1]].IsPunct(".") || !name.IsIdentifier || !tokens[sig[p + 3]].IsPunct("(")
                    || (p > 0 && (tokens[sig[p - 1]].IsPunct(".") || tokens[sig[p - 1]].Is("TABLE"))) || IsCatalog(schema.Name))
                    continue;
                List<string> arguments = new List<string>();
                int close = Arguments(tokens, sig[p + 3], arguments);
                if (close < 0)
                    continue;
                List<string[]> parameters;
                string[] result;
                List<SqlToken> expression = Expression(server, schema.Name, name.Name, arguments.Count, out parameters, out result);
                if (expression == null)
                    throw new DB2Exception(-440, "42884", "No authorized routine named \"" + schema.Name + "." + name.Name
                        + "\" of type \"FUNCTION\" having compatible arguments was found.", server.ServerType);
                for (int k = next; k < sig[p]; k++)
                    sql.Append(tokens[k].Text);
                // In parentheses twice, so that VALUES reads the subquery as one value.
                string value = DB2SqlRewriter.Join(expression);
                sql.Append("((SELECT ").Append(result == null ? value : Assign(value, result[0], result[1]));
                for (int i = 0; i < parameters.Count; i++)
                {
                    sql.Append(i == 0 ? " FROM (SELECT " : ", ").Append(Assign(arguments[i], parameters[i][1], parameters[i][2]))
                        .Append(" AS \"").Append(parameters[i][0]).Append('"');
                }
                sql.Append(parameters.Count == 0 ? "))" : ")))");
                next = close + 1;
                changed = true;
                while (p + 1 < sig.Count && sig[p + 1] <= close)
                    p++;
            }
            if (!changed)
                return text;
            for (int k = next; k < tokens.Count; k++)
                sql.Append(tokens[k].Text);
            return sql.ToString();
        }

        private static bool IsCatalog(string schema)
        {
            return schema == "SYSIBM" || schema == "SYSCAT" || schema == "QSYS2" || schema == "SYSFUN" || schema == "SYSPROC" || schema == "SYSTOOLS";
        }

        /// <summary>The arguments' text between the parenthesis at open and its match; the match's index, -1 when none.</summary>
        private static int Arguments(List<SqlToken> tokens, int open, List<string> arguments)
        {
            int depth = 0;
            StringBuilder argument = new StringBuilder();
            for (int k = open + 1; k < tokens.Count; k++)
            {
                SqlToken t = tokens[k];
                if (depth == 0 && (t.IsPunct(",") || t.IsPunct(")")))
                {
                    if (argument.ToString().Trim().Length > 0 || t.IsPunct(","))
                        arguments.Add(argument.ToString().Trim());
                    argument.Length = 0;
                    if (t.IsPunct(")"))
                        return k;
                    continue;
                }
                if (t.IsPunct("("))
                    depth++;
                else if (t.IsPunct(")"))
                    depth--;
                argument.Append(t.Text);
            }
            return -1;
        }

        /// <summary>
        /// The RETURN expression of the schema's SQL scalar function of that name and number of
        /// parameters, its parameters' names, declared types and scales in order, and its return
        /// type and scale (null when the catalog has no result row); null where the catalog has none.
        /// </summary>
        private static List<SqlToken> Expression(DB2Server server, string schema, string name, int count, out List<string[]> parameters, out string[] result)
        {
            parameters = null;
            result = null;
            string routines, parms;
            if (server.Platform == "iseries")
            {
                routines = "SELECT SPECIFIC_NAME, ROUTINE_DEFINITION FROM QSYS2.SYSROUTINES WHERE ROUTINE_SCHEMA = ? AND ROUTINE_NAME = ? AND ROUTINE_TYPE = 'FUNCTION'";
                parms = "SELECT PARAMETER_NAME, DATA_TYPE, NUMERIC_SCALE, ROW_TYPE FROM QSYS2.SYSPARMS WHERE SPECIFIC_SCHEMA = ? AND SPECIFIC_NAME = ? AND ROW_TYPE IN ('P', 'R') ORDER BY ORDINAL_POSITION";
            }
            else if (server.Platform == "zos")
            {
                routines = "SELECT SPECIFICNAME, TEXT FROM SYSIBM.SYSROUTINES WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'F'";
                parms = "SELECT PARMNAME, TYPENAME, SCALE, ROWTYPE FROM SYSIBM.SYSPARMS WHERE SCHEMA = ? AND SPECIFICNAME = ? AND ROWTYPE IN ('P', 'C') ORDER BY ORDINAL";
            }
            else
            {
                routines = "SELECT SPECIFICNAME, TEXT FROM SYSCAT.ROUTINES WHERE ROUTINESCHEMA = ? AND ROUTINENAME = ? AND ROUTINETYPE = 'F'";
                parms = "SELECT PARMNAME, TYPENAME, SCALE, ROWTYPE FROM SYSCAT.ROUTINEPARMS WHERE ROUTINESCHEMA = ? AND SPECIFICNAME = ? AND ROWTYPE IN ('P', 'B', 'C') ORDER BY ORDINAL";
            }
            try
            {
                foreach (string[] routine in Rows(server, routines, schema, name))
                {
                    List<string[]> names = new List<string[]>();
                    string[] returns = null;
                    foreach (string[] parm in Rows(server, parms, schema, routine[0]))
                    {
                        string[] row = { (parm[0] ?? "").Trim().ToUpperInvariant(), (parm[1] ?? "").Trim().ToUpperInvariant(), parm[2] };
                        if ((parm[3] ?? "").Trim() == "C" || (parm[3] ?? "").Trim() == "R")
                            returns = new[] { row[1], row[2] };
                        else
                            names.Add(row);
                    }
                    List<SqlToken> expression = names.Count == count ? ReturnExpression(routine[1]) : null;
                    if (expression != null)
                    {
                        parameters = names;
                        result = returns;
                        return expression;
                    }
                }
            }
            catch (DB2Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// The value assigned to a declared type of that scale: a DECIMAL truncates to its scale (rounded
        /// first at 9 places, so that the store's binary fraction of 0.29 * 100 stays 29), an INTEGER
        /// drops its fraction, other types are cast to the store's type.
        /// </summary>
        private static string Assign(string value, string type, string scale)
        {
            int digits;
            if ((type.StartsWith("DEC") || type == "NUMERIC") && int.TryParse(scale, NumberStyles.Integer, CultureInfo.InvariantCulture, out digits) && digits >= 0)
            {
                string power = "1" + new string('0', digits);
                return "CAST(CAST(ROUND(CAST((" + value + ") AS REAL) * " + power + ", 9) AS INTEGER) AS REAL) / " + power;
            }
            string store = StoreType(type);
            return store == null ? "(" + value + ")" : "CAST((" + value + ") AS " + store + ")";
        }

        /// <summary>
        /// The store's type of a declared type: exact and floating numbers as REAL, so that decimal
        /// arithmetic keeps its fraction; null (no cast) for binary types.
        /// </summary>
        private static string StoreType(string type)
        {
            if (type == "SMALLINT" || type == "INTEGER" || type == "INT" || type == "BIGINT")
                return "INTEGER";
            if (type.StartsWith("DEC") || type == "NUMERIC" || type == "REAL" || type.StartsWith("DOUBLE") || type == "FLOAT")
                return "REAL";
            return type.Contains("BLOB") || type.Contains("BINARY") ? null : "TEXT";
        }

        /// <summary>The tokens after the body's RETURN up to its end, a ";" or the END of its block.</summary>
        private static List<SqlToken> ReturnExpression(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            List<SqlToken> tokens = DB2SqlRewriter.Tokenize(text);
            int start = tokens.FindIndex(t => t.Is("RETURN"));
            if (start < 0)
                return null;
            List<SqlToken> expression = new List<SqlToken>();
            int depth = 0;
            for (int k = start + 1; k < tokens.Count; k++)
            {
                SqlToken t = tokens[k];
                if (depth == 0 && (t.IsPunct(";") || t.Is("END")))
                    break;
                if (t.IsPunct("("))
                    depth++;
                else if (t.IsPunct(")"))
                    depth--;
                expression.Add(t);
            }
            return DB2SqlRewriter.Significant(expression).Count == 0 ? null : expression;
        }

        private static List<string[]> Rows(DB2Server server, string sql, string first, string second)
        {
            List<string[]> rows = new List<string[]>();
            using (var cmd = new DB2Command(sql, server.Connection))
            {
                cmd.Parameters.Add(new DB2Parameter("", first));
                cmd.Parameters.Add(new DB2Parameter("", second));
                using (DB2DataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string[] row = new string[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                            row[i] = reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }
    }
}
