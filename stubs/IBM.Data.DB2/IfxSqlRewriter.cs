// Stand-in for the Informix server behind the DB2 .NET client stand-in, used only so the project runs here.
// The Informix syntax that SQLite lacks and that the Informix classes send, rewritten narrowly on
// IDS servers only: SELECT ... INTO TEMP, old-style OUTER joins, TRIM(TRAILING c FROM x), x::type,
// SUM over strings and the routine type lists ifx_param_types, ifx_param_ids, ifx_ret_types and
// ifx_ret_ids. Text inside quotes and comments is never touched.

using System;
using System.Collections.Generic;
using System.Linq;

namespace IBM.Data.DB2
{
    internal static partial class DB2SqlRewriter
    {
        private static readonly string[] RoutineLists = { "IFX_PARAM_TYPES", "IFX_PARAM_IDS", "IFX_RET_TYPES", "IFX_RET_IDS" };
        private static readonly string[] TrimWhere = { "LEADING", "TRAILING", "BOTH" };
        private static readonly string[] ClauseWords = { "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "INTO", "LEFT", "INNER", "JOIN", "CROSS", "ON", "OUTER", "LIMIT" };

        private static void InformixRules(List<SqlToken> tokens, List<SqlToken> s, RewrittenSql result)
        {
            if (RoutineListsToSubqueries(tokens, s))
            {
                result.Qualifiers.Add("INFORMIX");
            }
            TrimFromToFunctions(tokens, s);
            DropCasts(s, result);
            SumOfStrings(s);
            OuterJoins(tokens, s);
            IntoTemp(tokens, s);
        }

        /// <summary>Puts text into the statement just before the significant token s[k].</summary>
        private static void InsertBefore(List<SqlToken> tokens, SqlToken at, string text)
        {
            tokens.Insert(tokens.IndexOf(at), new SqlToken(SqlTokenKind.Space, text));
        }

        private static void InsertAfter(List<SqlToken> tokens, SqlToken at, string text)
        {
            tokens.Insert(tokens.IndexOf(at) + 1, new SqlToken(SqlTokenKind.Space, text));
        }

        /// <summary>The index of the parenthesis closing the one at open; -1 if none does.</summary>
        private static int Closing(List<SqlToken> s, int open)
        {
            int depth = 0;
            for (int k = open; k < s.Count; k++)
            {
                if (s[k].IsPunct("(")) depth++;
                else if (s[k].IsPunct(")") && --depth == 0) return k;
            }
            return -1;
        }

        /// <summary>
        /// ifx_param_types(id), ifx_param_ids(id), ifx_ret_types(id) and ifx_ret_ids(id): the
        /// routine's parameters (IN, INOUT, OUT) or return values, in paramid order from
        /// informix.sysproccolumns, as a comma-separated list of type names (with "out " or
        /// "inout " before a parameter of that mode) or of type codes; '' when there are none.
        /// A bare column argument is qualified with the first table of the query around it.
        /// </summary>
        private static bool RoutineListsToSubqueries(List<SqlToken> tokens, List<SqlToken> s)
        {
            bool any = false;
            for (int k = 0; k + 1 < s.Count; k++)
            {
                if (s[k].Kind != SqlTokenKind.Word || !AtAny(s, k, RoutineLists) || !s[k + 1].IsPunct("(")) continue;
                int close = Closing(s, k + 1);
                if (close < 0) continue;
                string name = s[k].Text.ToUpperInvariant();
                string value = name.EndsWith("TYPES") ? "ifx_type_name(ifx_l.paramtype, ifx_l.paramattr)" : "ifx_l.paramtype";
                string modes = name.StartsWith("IFX_RET") ? "3, 5" : "0, 1, 2, 4";
                if (close == k + 3 && s[k + 2].Kind == SqlTokenKind.Word)
                {
                    string table = FirstTableOf(s, k);
                    if (table != null) s[k + 2].Text = table + "." + s[k + 2].Text;
                }
                s[k].Text = "(SELECT coalesce(group_concat(" + value + ", ','), '') FROM (SELECT paramtype, paramattr"
                    + " FROM informix.sysproccolumns ifx_c WHERE ifx_c.procid = ";
                InsertAfter(tokens, s[close], " AND ifx_c.paramattr IN (" + modes + ") ORDER BY ifx_c.paramid) ifx_l)");
                any = true;
            }
            return any;
        }

        /// <summary>The alias, or the name, of the first table of the FROM clause of the select around s[k].</summary>
        private static string FirstTableOf(List<SqlToken> s, int k)
        {
            int depth = 0, select = -1;
            for (int j = k - 1; j >= 0 && select < 0; j--)
            {
                if (s[j].IsPunct(")")) depth++;
                else if (s[j].IsPunct("(") && depth > 0) depth--;
                else if (depth == 0 && s[j].Is("SELECT")) select = j;
            }
            if (select < 0) return null;
            depth = 0;
            for (int j = select + 1; j < s.Count; j++)
            {
                if (s[j].IsPunct("(")) depth++;
                else if (s[j].IsPunct(")") && depth-- == 0) return null;
                else if (depth == 0 && s[j].Is("FROM"))
                {
                    int n = j + 1;
                    if (n >= s.Count || !s[n].IsIdentifier) return null;
                    if (n + 2 < s.Count && s[n + 1].IsPunct(".") && s[n + 2].IsIdentifier) n += 2;
                    string table = s[n].Text;
                    if (At(s, n + 1, "AS")) n++;
                    if (n + 1 < s.Count && s[n + 1].IsIdentifier && !AtAny(s, n + 1, ClauseWords)) table = s[n + 1].Text;
                    return table;
                }
            }
            return null;
        }

        /// <summary>TRIM(LEADING|TRAILING|BOTH [c] FROM x) becomes ltrim|rtrim|trim(x, c); c is a blank if not given.</summary>
        private static void TrimFromToFunctions(List<SqlToken> tokens, List<SqlToken> s)
        {
            for (int k = 0; k + 2 < s.Count; k++)
            {
                if (!At(s, k, "TRIM") || !s[k + 1].IsPunct("(") || !AtAny(s, k + 2, TrimWhere)) continue;
                int close = Closing(s, k + 1);
                int from = k + 3;
                string pad = "' '";
                if (from < close && s[from].Kind == SqlTokenKind.String) pad = s[from++].Text;
                if (close < 0 || !At(s, from, "FROM")) continue;
                s[k].Text = s[k + 2].Is("LEADING") ? "ltrim" : s[k + 2].Is("TRAILING") ? "rtrim" : "trim";
                Blank(s, k + 2, from - k - 1);
                InsertBefore(tokens, s[close], ", " + pad);
            }
        }

        /// <summary>x::type (a cast, as to lvarchar) leaves x as it is.</summary>
        private static void DropCasts(List<SqlToken> s, RewrittenSql result)
        {
            for (int k = 0; k + 1 < s.Count; k++)
            {
                if (s[k].IsPunct(":") && s[k + 1].Kind == SqlTokenKind.Named && s[k + 1].Text.StartsWith(":"))
                {
                    result.NamedMarkers.Remove(s[k + 1].Text);
                    Blank(s, k, 2);
                }
            }
        }

        /// <summary>SUM(x) becomes ifx_sum(x), which adds numbers and joins strings as a plus function over lvarchar does.</summary>
        private static void SumOfStrings(List<SqlToken> s)
        {
            for (int k = 0; k + 1 < s.Count; k++)
            {
                if (At(s, k, "SUM") && s[k + 1].IsPunct("(")) s[k].Text = "ifx_sum";
            }
        }

        /// <summary>
        /// FROM a, OUTER b x, OUTER c y WHERE ... (the outermost select's): each OUTER table becomes
        /// LEFT JOIN b x ON (...), with the conditions of the WHERE clause that name its alias (the
        /// last OUTER table a condition names takes it); a condition moved away leaves 1 in its place.
        /// </summary>
        private static void OuterJoins(List<SqlToken> tokens, List<SqlToken> s)
        {
            var outers = new List<int>();
            var aliases = new List<int>();
            int depth = 0, where = -1, end = s.Count;
            bool inFrom = false;
            for (int k = 0; k < s.Count; k++)
            {
                if (s[k].IsPunct("(")) depth++;
                else if (s[k].IsPunct(")")) depth--;
                if (depth != 0) continue;
                if (s[k].Is("FROM") && where < 0) inFrom = true;
                else if (s[k].Is("WHERE") && inFrom) { inFrom = false; where = k; }
                else if (AtAny(s, k, new[] { "GROUP", "ORDER", "HAVING", "UNION", "INTO" }) || s[k].IsPunct(";"))
                {
                    inFrom = false;
                    if (where >= 0 && end == s.Count) end = k;
                }
                else if (inFrom && s[k].IsPunct(",") && At(s, k + 1, "OUTER") && k + 2 < s.Count && s[k + 2].IsIdentifier)
                {
                    int n = k + 2;
                    if (n + 2 < s.Count && s[n + 1].IsPunct(".") && s[n + 2].IsIdentifier) n += 2;
                    if (At(s, n + 1, "AS")) n++;
                    if (n + 1 < s.Count && s[n + 1].IsIdentifier && !AtAny(s, n + 1, ClauseWords)) n++;
                    outers.Add(k);
                    aliases.Add(n);
                }
            }
            if (outers.Count == 0) return;

            var conditions = outers.Select(o => new List<string>()).ToList();
            if (where >= 0)
            {
                int start = where + 1;
                depth = 0;
                for (int k = where + 1; k <= end; k++)
                {
                    if (k < end && s[k].IsPunct("(")) depth++;
                    else if (k < end && s[k].IsPunct(")")) depth--;
                    if (k < end && !(depth == 0 && s[k].Is("AND"))) continue;
                    MoveCondition(tokens, s, start, k, aliases, conditions);
                    start = k + 1;
                }
            }
            for (int i = 0; i < outers.Count; i++)
            {
                Blank(s, outers[i], 1);
                s[outers[i] + 1].Text = "LEFT JOIN";
                InsertAfter(tokens, s[aliases[i]], " ON " + (conditions[i].Count == 0 ? "1" : "(" + string.Join(") AND (", conditions[i]) + ")") + " ");
            }
        }

        /// <summary>Moves the condition s[from..to) to the ON list of the last OUTER table it names.</summary>
        private static void MoveCondition(List<SqlToken> tokens, List<SqlToken> s, int from, int to, List<int> aliases, List<List<string>> conditions)
        {
            int owner = -1;
            for (int k = from; k + 1 < to; k++)
            {
                if (!s[k].IsIdentifier || !s[k + 1].IsPunct(".")) continue;
                for (int i = 0; i < aliases.Count; i++)
                {
                    if (string.Equals(s[aliases[i]].Name, s[k].Name, StringComparison.Ordinal)) owner = Math.Max(owner, i);
                }
            }
            if (owner < 0 || from >= to) return;
            int first = tokens.IndexOf(s[from]), last = tokens.IndexOf(s[to - 1]);
            conditions[owner].Add(Join(tokens.GetRange(first, last - first + 1)).Trim());
            for (int t = first; t <= last; t++)
            {
                tokens[t].Kind = SqlTokenKind.Space;
                tokens[t].Text = "";
            }
            tokens[first].Kind = SqlTokenKind.Number;
            tokens[first].Text = "1";
        }

        /// <summary>SELECT ... INTO TEMP t [WITH NO LOG] becomes CREATE TEMP TABLE t AS SELECT ....</summary>
        private static void IntoTemp(List<SqlToken> tokens, List<SqlToken> s)
        {
            if (s.Count == 0 || !s[0].Is("SELECT")) return;
            int depth = 0;
            for (int k = 0; k + 2 < s.Count; k++)
            {
                if (s[k].IsPunct("(")) depth++;
                else if (s[k].IsPunct(")")) depth--;
                if (depth != 0 || !At(s, k, "INTO") || !At(s, k + 1, "TEMP") || !s[k + 2].IsIdentifier) continue;
                string table = s[k + 2].Text;
                int count = 3;
                if (At(s, k + 3, "WITH") && At(s, k + 4, "NO") && At(s, k + 5, "LOG")) count = 6;
                Blank(s, k, count);
                InsertBefore(tokens, s[0], "CREATE TEMP TABLE " + table + " AS ");
                return;
            }
        }
    }
}
