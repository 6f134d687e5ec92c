// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.
// A CALL of a user procedure that no stand-in routine handles runs the procedure's text as the
// server's catalog records it (SYSCAT.ROUTINES, SYSIBM.SYSROUTINES, QSYS2.SYSROUTINES, or
// informix.sysprocbody), narrowly: each SELECT of the body that returns rows to the caller is one
// result set, in order: a cursor declared WITH RETURN ... FOR SELECT ..., or a SELECT statement of
// the body itself that has no INTO. The procedure's parameters named in a SELECT take the call's
// values. A procedure whose body returns nothing returns no result set; one the server has no text
// of is not found, and a call whose number of arguments is that of no procedure of the name is
// refused as the server refuses it. An Informix SPL routine with RETURNING returns the rows of its
// RETURN statements as one result set typed by that clause: a RETURN of expressions gives one row
// (and ends the routine unless WITH RESUME), a RETURN inside FOREACH SELECT ... INTO variables one
// row for each row of that SELECT.

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace IBM.Data.DB2
{
    internal static class DB2SqlProcedures
    {
        /// <summary>
        /// The routine that runs the text of the procedure of that name whose number of parameters
        /// is the call's number of arguments; null where the catalog has no text for the name.
        /// </summary>
        internal static Func<DB2RoutineCall, DataSet> Find(DB2Server server, string qualified)
        {
            int dot = qualified.LastIndexOf('.');
            string schema = dot < 0 ? server.Registers.CurrentSchema : qualified.Substring(0, dot);
            string name = qualified.Substring(dot + 1);
            List<KeyValuePair<string, int?>> texts;
            try
            {
                texts = Texts(server, schema, name);
            }
            catch (DB2Exception)
            {
                return null;
            }
            if (!texts.Any(t => !string.IsNullOrEmpty(t.Key)))
                return null;
            return call =>
            {
                // A count the catalog does not record matches any call.
                string text = texts.Where(t => t.Value == null || t.Value == call.Arguments.Count).Select(t => t.Key).FirstOrDefault();
                if (text == null && server.Platform == "ifx")
                    throw new DB2Exception(-674, "42884", "Routine (" + name.ToLowerInvariant() + ") can not be resolved.", server.ServerType);
                if (text == null)
                    throw new DB2Exception(-440, "42884", "No authorized routine named \"" + qualified
                        + "\" of type \"PROCEDURE\" having compatible arguments was found.", server.ServerType);
                return Run(call, text);
            };
        }

        /// <summary>The text and number of parameters of each procedure of the name (the active version first on z/OS).</summary>
        private static List<KeyValuePair<string, int?>> Texts(DB2Server server, string schema, string name)
        {
            string sql;
            switch (server.Platform)
            {
                case "luw":
                    sql = "SELECT TEXT, PARM_COUNT, SPECIFICNAME FROM SYSCAT.ROUTINES WHERE ROUTINESCHEMA = ? AND ROUTINENAME = ? AND ROUTINETYPE = 'P'";
                    break;
                case "zos":
                    sql = "SELECT TEXT, PARM_COUNT, VERSION FROM SYSIBM.SYSROUTINES WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P' ORDER BY ACTIVE DESC";
                    break;
                case "iseries":
                    sql = "SELECT ROUTINE_DEFINITION, (SELECT IN_PARMS + OUT_PARMS + INOUT_PARMS FROM QSYS2.SYSPROCS P WHERE P.SPECIFIC_SCHEMA = R.SPECIFIC_SCHEMA"
                        + " AND P.SPECIFIC_NAME = R.SPECIFIC_NAME), SPECIFIC_NAME FROM QSYS2.SYSROUTINES R WHERE ROUTINE_SCHEMA = ? AND ROUTINE_NAME = ? AND ROUTINE_TYPE = 'PROCEDURE'";
                    break;
                case "ifx":
                    sql = "SELECT b.data, p.numargs, p.procid FROM informix.sysprocedures p, informix.sysprocbody b WHERE p.procid = b.procid"
                        + " AND UPPER(TRIM(p.owner)) = UPPER(?) AND UPPER(p.procname) = UPPER(?) AND b.datakey = 'T' ORDER BY p.procid, b.seqno";
                    break;
                default:
                    return new List<KeyValuePair<string, int?>>();
            }
            // Rows of one routine (an Informix body in pieces) follow each other under one key.
            var texts = new List<KeyValuePair<string, int?>>();
            object key = null;
            using (var cmd = new DB2Command(sql, server.Connection))
            {
                cmd.Parameters.Add(new DB2Parameter("", schema));
                cmd.Parameters.Add(new DB2Parameter("", name));
                using (DB2DataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string text = reader.IsDBNull(0) ? "" : Convert.ToString(reader.GetValue(0), CultureInfo.InvariantCulture);
                        int? count = reader.IsDBNull(1) ? null : Convert.ToInt32(reader.GetValue(1), CultureInfo.InvariantCulture);
                        if (texts.Count > 0 && Equals(reader.GetValue(2), key))
                            texts[texts.Count - 1] = new KeyValuePair<string, int?>(texts[texts.Count - 1].Key + text, count);
                        else
                            texts.Add(new KeyValuePair<string, int?>(text, count));
                        key = reader.GetValue(2);
                    }
                }
            }
            return texts;
        }

        /// <summary>Runs the SELECTs that the body returns, one result set each, or the rows that an SPL routine with RETURNING returns.</summary>
        private static DataSet Run(DB2RoutineCall call, string text)
        {
            List<SqlToken> tokens = DB2SqlRewriter.Tokenize(text);
            List<string> parameters;
            int body = Header(tokens, out parameters);
            DataSet result = new DataSet();
            DataTable returned = Returning(tokens, ref body);
            if (returned != null)
            {
                AddReturnedRows(call, tokens, body, parameters, returned);
                result.Tables.Add(returned);
                return result;
            }
            foreach (List<SqlToken> select in ReturnedSelects(tokens, body))
            {
                using (DB2Command cmd = Command(call, select, parameters))
                {
                    DataTable table = new DataTable("ResultSet" + (result.Tables.Count + 1).ToString(CultureInfo.InvariantCulture));
                    using (DB2DataReader reader = cmd.ExecuteReader())
                    {
                        table.Load(reader);
                    }
                    result.Tables.Add(table);
                }
            }
            return result;
        }

        /// <summary>A command of the tokens, each of the procedure's parameters named in them bound to the call's value.</summary>
        private static DB2Command Command(DB2RoutineCall call, List<SqlToken> tokens, List<string> parameters)
        {
            var cmd = new DB2Command("", call.Connection);
            var sql = new System.Text.StringBuilder();
            SqlToken previous = null;
            foreach (SqlToken t in tokens)
            {
                int index = t.Kind == SqlTokenKind.Word && (previous == null || !previous.IsPunct(".")) ? parameters.IndexOf(t.Name) : -1;
                if (index >= 0 && index < call.Arguments.Count)
                {
                    sql.Append('?');
                    cmd.Parameters.Add(new DB2Parameter("", call.Arguments[index].Value ?? DBNull.Value));
                }
                else
                {
                    sql.Append(t.Text);
                }
                if (t.Kind != SqlTokenKind.Space && t.Kind != SqlTokenKind.Comment)
                    previous = t;
            }
            cmd.CommandText = sql.ToString();
            return cmd;
        }

        private static readonly string[] BodyStarts = { "DEFINE", "LET", "RETURN", "FOREACH", "FOR", "WHILE", "IF", "ON", "BEGIN", "SPECIFIC", "WITH", "SELECT", "INSERT", "UPDATE", "DELETE", "CALL", "EXECUTE", "SYSTEM", "TRACE", "RAISE" };

        /// <summary>
        /// The result set of a RETURNING (or RETURNS) clause at body: a column per value, named by
        /// its AS name or (expression), of the value's type; body moves past the clause. Null where
        /// the routine has no such clause.
        /// </summary>
        private static DataTable Returning(List<SqlToken> tokens, ref int body)
        {
            int k = body;
            while (k < tokens.Count && (tokens[k].Kind == SqlTokenKind.Space || tokens[k].Kind == SqlTokenKind.Comment))
                k++;
            if (k == tokens.Count || !(tokens[k].Is("RETURNING") || tokens[k].Is("RETURNS")))
                return null;
            // the clause ends at its ';', or where the body starts without one
            List<SqlToken> clause = Statement(tokens, k + 1);
            int end = clause.FindIndex(t => BodyStarts.Any(t.Is));
            if (end >= 0)
                clause = clause.GetRange(0, end);
            body = k + 1 + clause.Count;
            DataTable table = new DataTable("ResultSet1");
            foreach (List<SqlToken> value in DB2SqlRewriter.SplitTopLevel(DB2SqlRewriter.Significant(clause)))
            {
                int asAt = value.FindIndex(t => t.Is("AS"));
                string name = asAt > 0 && asAt + 1 < value.Count ? IfxCatalogDdl.NameOf(value[asAt + 1]) : "(expression)";
                string type = string.Join(" ", value.Take(asAt > 0 ? asAt : value.Count).Select(t => t.Text));
                table.Columns.Add(table.Columns.Contains(name) ? name + (table.Columns.Count + 1) : name, DB2DataReader.NumericType(type) ?? typeof(string));
            }
            return table;
        }

        /// <summary>Adds the rows of the body's RETURN statements (from token index start) to the table.</summary>
        private static void AddReturnedRows(DB2RoutineCall call, List<SqlToken> tokens, int start, List<string> parameters, DataTable table)
        {
            List<SqlToken> loop = null;
            SqlToken previous = null;
            for (int k = start; k < tokens.Count; k++)
            {
                SqlToken t = tokens[k];
                if (t.Kind == SqlTokenKind.Space || t.Kind == SqlTokenKind.Comment)
                    continue;
                if (t.Is("FOREACH"))
                {
                    // FOREACH [cursor FOR] SELECT ... INTO ...; END FOREACH ends the loop
                    int select = tokens.FindIndex(k, w => w.Is("SELECT"));
                    loop = previous != null && previous.Is("END") || select < 0 ? null : Statement(tokens, select);
                    int inner = loop == null ? -1 : loop.FindIndex(w => w.Is("RETURN"));
                    if (inner >= 0)
                        loop = loop.GetRange(0, inner);
                    if (loop != null)
                        k = select + loop.Count - 1;
                }
                else if (t.Is("RETURN"))
                {
                    List<SqlToken> values = Statement(tokens, k + 1);
                    k += values.Count;
                    List<SqlToken> sig = DB2SqlRewriter.Significant(values);
                    bool resume = sig.Count >= 2 && sig[sig.Count - 2].Is("WITH") && sig[sig.Count - 1].Is("RESUME");
                    if (resume)
                        values = values.GetRange(0, values.IndexOf(sig[sig.Count - 2]));
                    AddRows(call, ReturnQuery(values, loop), parameters, table);
                    if (!resume)
                        return;
                }
                previous = t;
            }
        }

        /// <summary>
        /// SELECT values; inside a FOREACH, SELECT values FROM (the loop's SELECT, each value of its
        /// INTO list as the variable's name).
        /// </summary>
        private static List<SqlToken> ReturnQuery(List<SqlToken> values, List<SqlToken> loop)
        {
            var query = new List<SqlToken> { new SqlToken(SqlTokenKind.Space, "SELECT ") };
            query.AddRange(values);
            if (loop == null)
                return query;
            int into = loop.FindIndex(w => w.Is("INTO"));
            int from = into < 0 ? -1 : loop.FindIndex(into, w => w.Is("FROM"));
            query.Add(new SqlToken(SqlTokenKind.Space, " FROM ("));
            if (from < 0)
            {
                query.AddRange(loop);
            }
            else
            {
                List<List<SqlToken>> items = DB2SqlRewriter.SplitTopLevel(loop.GetRange(1, into - 1)), variables = DB2SqlRewriter.SplitTopLevel(DB2SqlRewriter.Significant(loop.GetRange(into + 1, from - into - 1)));
                query.Add(new SqlToken(SqlTokenKind.Space, "SELECT "));
                for (int i = 0; i < items.Count; i++)
                {
                    query.AddRange(items[i]);
                    query.Add(new SqlToken(SqlTokenKind.Space, i < variables.Count ? " AS " + variables[i][0].Text + (i + 1 < items.Count ? ", " : " ") : " "));
                }
                query.AddRange(loop.Skip(from));
            }
            query.Add(new SqlToken(SqlTokenKind.Space, ") AS foreach_rows"));
            return query;
        }

        private static void AddRows(DB2RoutineCall call, List<SqlToken> query, List<string> parameters, DataTable table)
        {
            using (DB2Command cmd = Command(call, query, parameters))
            using (DB2DataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    table.Rows.Add(values);
                }
            }
        }

        /// <summary>
        /// The parameter names of CREATE PROCEDURE name (...), in order, upper-cased; the index of
        /// the first token after the parameter list (after the name where there is none).
        /// </summary>
        private static int Header(List<SqlToken> tokens, out List<string> parameters)
        {
            parameters = new List<string>();
            int i = tokens.FindIndex(t => t.Is("PROCEDURE") || t.Is("FUNCTION"));
            if (i < 0)
                return 0;
            int open = -1;
            for (int k = i + 1; k < tokens.Count; k++)
            {
                if (tokens[k].IsPunct("("))
                {
                    open = k;
                    break;
                }
                if (tokens[k].Kind != SqlTokenKind.Space && tokens[k].Kind != SqlTokenKind.Comment && !tokens[k].IsIdentifier && !tokens[k].IsPunct("."))
                    return k;
            }
            if (open < 0)
                return tokens.Count;
            int depth = 0;
            bool atStart = true;
            for (int k = open + 1; k < tokens.Count; k++)
            {
                SqlToken t = tokens[k];
                if (t.Kind == SqlTokenKind.Space || t.Kind == SqlTokenKind.Comment)
                    continue;
                if (t.IsPunct("("))
                    depth++;
                else if (t.IsPunct(")") && depth-- == 0)
                    return k + 1;
                else if (depth == 0 && t.IsPunct(","))
                    atStart = true;
                else if (atStart && t.IsIdentifier && !(t.Is("IN") || t.Is("OUT") || t.Is("INOUT")))
                {
                    parameters.Add(t.Name);
                    atStart = false;
                }
            }
            return tokens.Count;
        }

        /// <summary>The SELECTs of the body (from token index start) that return rows to the caller, each as its tokens.</summary>
        private static List<List<SqlToken>> ReturnedSelects(List<SqlToken> tokens, int start)
        {
            var selects = new List<List<SqlToken>>();
            var statement = new List<SqlToken>();
            int depth = 0;
            for (int k = start; k < tokens.Count; k++)
            {
                SqlToken t = tokens[k];
                if (t.Kind == SqlTokenKind.Space || t.Kind == SqlTokenKind.Comment)
                    continue;
                if (t.IsPunct("("))
                    depth++;
                else if (t.IsPunct(")"))
                    depth--;
                if (depth == 0 && (t.IsPunct(";") || t.Is("BEGIN") || t.Is("END")))
                {
                    statement.Clear();
                    continue;
                }
                if (depth != 0 || !t.Is("SELECT"))
                {
                    statement.Add(t);
                    continue;
                }
                // A cursor declared WITH RETURN, or a SELECT that starts a statement.
                bool returned = statement.Count > 0 && statement[0].Is("DECLARE") && statement[statement.Count - 1].Is("FOR")
                    && statement.Exists(w => w.Is("RETURN"));
                bool own = statement.Count == 0 || !statement.Exists(w => w.Kind == SqlTokenKind.Punct || w.Is("DECLARE") || w.Is("FOR")
                    || w.Is("SET") || w.Is("INSERT") || w.Is("IF") || w.Is("RETURN") || w.Is("AS") || w.Is("FOREACH"));
                List<SqlToken> select = Statement(tokens, k);
                if ((returned || own) && !Significant(select).Exists(w => w.Is("INTO")))
                    selects.Add(select);
                k += select.Count - 1;
                statement.Clear();
            }
            return selects;
        }

        /// <summary>The tokens from start up to the end of the statement (a ';' or an END at its depth, or the text's end).</summary>
        private static List<SqlToken> Statement(List<SqlToken> tokens, int start)
        {
            var select = new List<SqlToken>();
            int depth = 0;
            for (int k = start; k < tokens.Count; k++)
            {
                SqlToken t = tokens[k];
                if (t.IsPunct("("))
                    depth++;
                else if (t.IsPunct(")"))
                    depth--;
                if (depth == 0 && (t.IsPunct(";") || t.Is("END")))
                    break;
                select.Add(t);
            }
            return select;
        }

        private static List<SqlToken> Significant(List<SqlToken> tokens)
        {
            // INTO inside a sub-select is not the statement's own
            var list = new List<SqlToken>();
            int depth = 0;
            foreach (SqlToken t in DB2SqlRewriter.Significant(tokens))
            {
                if (t.IsPunct("("))
                    depth++;
                else if (t.IsPunct(")"))
                    depth--;
                else if (depth == 0)
                    list.Add(t);
            }
            return list;
        }
    }
}
