// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.
// A CALL of a user procedure that no stand-in routine handles runs the procedure's text as the
// server's catalog records it (SYSCAT.ROUTINES, SYSIBM.SYSROUTINES, QSYS2.SYSROUTINES, or
// informix.sysprocbody), narrowly: each SELECT of the body that returns rows to the caller is one
// result set, in order: a cursor declared WITH RETURN ... FOR SELECT ..., or a SELECT statement of
// the body itself that has no INTO. The procedure's parameters named in a SELECT take the call's
// values. A procedure whose body returns nothing returns no result set; one the server has no text
// of is not found.

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace IBM.Data.DB2
{
    internal static class DB2SqlProcedures
    {
        /// <summary>The routine that runs the procedure's text; null where the catalog has no text for it.</summary>
        internal static Func<DB2RoutineCall, DataSet> Find(DB2Server server, string qualified)
        {
            int dot = qualified.LastIndexOf('.');
            string schema = dot < 0 ? server.Registers.CurrentSchema : qualified.Substring(0, dot);
            string name = qualified.Substring(dot + 1);
            string text;
            try
            {
                text = Text(server, schema, name);
            }
            catch (DB2Exception)
            {
                return null;
            }
            if (string.IsNullOrEmpty(text))
                return null;
            return call => Run(call, text);
        }

        private static string Text(DB2Server server, string schema, string name)
        {
            string sql;
            switch (server.Platform)
            {
                case "luw":
                    sql = "SELECT TEXT FROM SYSCAT.ROUTINES WHERE ROUTINESCHEMA = ? AND ROUTINENAME = ? AND ROUTINETYPE = 'P'";
                    break;
                case "zos":
                    sql = "SELECT TEXT FROM SYSIBM.SYSROUTINES WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P'";
                    break;
                case "iseries":
                    sql = "SELECT ROUTINE_DEFINITION FROM QSYS2.SYSROUTINES WHERE ROUTINE_SCHEMA = ? AND ROUTINE_NAME = ? AND ROUTINE_TYPE = 'PROCEDURE'";
                    break;
                case "ifx":
                    sql = "SELECT b.data FROM informix.sysprocedures p, informix.sysprocbody b WHERE p.procid = b.procid"
                        + " AND UPPER(TRIM(p.owner)) = UPPER(?) AND UPPER(p.procname) = UPPER(?) AND b.datakey = 'T' ORDER BY b.seqno";
                    break;
                default:
                    return null;
            }
            string text = "";
            using (var cmd = new DB2Command(sql, server.Connection))
            {
                cmd.Parameters.Add(new DB2Parameter("", schema));
                cmd.Parameters.Add(new DB2Parameter("", name));
                using (DB2DataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        text += reader.IsDBNull(0) ? "" : Convert.ToString(reader.GetValue(0), CultureInfo.InvariantCulture);
                }
            }
            return text;
        }

        /// <summary>Runs the SELECTs that the body returns, one result set each.</summary>
        private static DataSet Run(DB2RoutineCall call, string text)
        {
            List<SqlToken> tokens = DB2SqlRewriter.Tokenize(text);
            List<string> parameters;
            int body = Header(tokens, out parameters);
            DataSet result = new DataSet();
            foreach (List<SqlToken> select in ReturnedSelects(tokens, body))
            {
                using (var cmd = new DB2Command("", call.Connection))
                {
                    var sql = new System.Text.StringBuilder();
                    SqlToken previous = null;
                    foreach (SqlToken t in select)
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

        /// <summary>
        /// The parameter names of CREATE PROCEDURE name (...), in order, upper-cased; the index of
        /// the first token after the parameter list (after the name where there is none).
        /// </summary>
        private static int Header(List<SqlToken> tokens, out List<string> parameters)
        {
            parameters = new List<string>();
            int i = tokens.FindIndex(t => t.Is("PROCEDURE"));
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
