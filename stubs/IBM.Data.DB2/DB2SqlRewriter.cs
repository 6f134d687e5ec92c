// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.
// This is the one place where DB2 syntax that SQLite lacks is rewritten, narrowly. Text inside
// quotes and comments is never touched.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace IBM.Data.DB2
{
    internal enum SqlTokenKind { Space, Comment, Word, Quoted, String, Number, Marker, Named, Punct }

    internal sealed class SqlToken
    {
        public SqlTokenKind Kind;
        public string Text;

        public SqlToken(SqlTokenKind kind, string text)
        {
            Kind = kind;
            Text = text;
        }

        public bool Is(string word)
        {
            return Kind == SqlTokenKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsPunct(string p)
        {
            return Kind == SqlTokenKind.Punct && Text == p;
        }

        public bool IsIdentifier
        {
            get { return Kind == SqlTokenKind.Word || Kind == SqlTokenKind.Quoted; }
        }

        /// <summary>The identifier's value: an ordinary word folds to upper case, a quoted one keeps its case.</summary>
        public string Name
        {
            get
            {
                if (Kind == SqlTokenKind.Quoted)
                {
                    return Text.Substring(1, Text.Length - 2).Replace("\"\"", "\"");
                }
                return Text.ToUpperInvariant();
            }
        }

        /// <summary>The value of a string literal.</summary>
        public string StringValue
        {
            get { return Text.Substring(1, Text.Length - 2).Replace("''", "'"); }
        }
    }

    /// <summary>The special register values a statement may read.</summary>
    internal sealed class SqlRegisters
    {
        public string CurrentSchema;
        public string SqlId;
        public string User;
        public string Server;
    }

    /// <summary>The result of rewriting one statement.</summary>
    internal sealed class RewrittenSql
    {
        public string Text;
        /// <summary>How many "?" markers there were; they become @db2p_1, @db2p_2, ...</summary>
        public int MarkerCount;
        /// <summary>Named markers (@x, :x) as written.</summary>
        public List<string> NamedMarkers = new List<string>();
        /// <summary>Every qualifier written as "QUALIFIER.name", upper-cased unless quoted.</summary>
        public List<string> Qualifiers = new List<string>();
        /// <summary>The schema of the object a CREATE statement makes, if any.</summary>
        public string CreatedSchema;
    }

    internal static partial class DB2SqlRewriter
    {
        internal const string MarkerPrefix = "@db2p_";

        private static readonly string[] Isolations = { "UR", "CS", "RS", "RR" };
        private static readonly string[] Registers = { "SCHEMA", "SQLID", "USER", "SERVER", "DATE", "TIME", "TIMESTAMP" };

        public static List<SqlToken> Tokenize(string sql)
        {
            var tokens = new List<SqlToken>();
            int i = 0;
            int n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < n && char.IsWhiteSpace(sql[i])) i++;
                    tokens.Add(new SqlToken(SqlTokenKind.Space, sql.Substring(start, i - start)));
                }
                else if (c == '-' && i + 1 < n && sql[i + 1] == '-')
                {
                    while (i < n && sql[i] != '\n') i++;
                    tokens.Add(new SqlToken(SqlTokenKind.Comment, sql.Substring(start, i - start)));
                }
                else if (c == '/' && i + 1 < n && sql[i + 1] == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? n : end + 2;
                    tokens.Add(new SqlToken(SqlTokenKind.Comment, sql.Substring(start, i - start)));
                }
                else if (c == '\'' || c == '"')
                {
                    i++;
                    while (i < n)
                    {
                        if (sql[i] == c)
                        {
                            if (i + 1 < n && sql[i + 1] == c) { i += 2; continue; }
                            i++;
                            break;
                        }
                        i++;
                    }
                    tokens.Add(new SqlToken(c == '\'' ? SqlTokenKind.String : SqlTokenKind.Quoted, sql.Substring(start, i - start)));
                }
                else if (IsWordStart(c))
                {
                    while (i < n && IsWordPart(sql[i])) i++;
                    tokens.Add(new SqlToken(SqlTokenKind.Word, sql.Substring(start, i - start)));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
                {
                    while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    if (i < n && (sql[i] == 'e' || sql[i] == 'E'))
                    {
                        i++;
                        if (i < n && (sql[i] == '+' || sql[i] == '-')) i++;
                        while (i < n && char.IsDigit(sql[i])) i++;
                    }
                    tokens.Add(new SqlToken(SqlTokenKind.Number, sql.Substring(start, i - start)));
                }
                else if (c == '?')
                {
                    i++;
                    tokens.Add(new SqlToken(SqlTokenKind.Marker, "?"));
                }
                else if ((c == '@' || c == ':') && i + 1 < n && IsWordStart(sql[i + 1]))
                {
                    i++;
                    while (i < n && IsWordPart(sql[i])) i++;
                    tokens.Add(new SqlToken(SqlTokenKind.Named, sql.Substring(start, i - start)));
                }
                else
                {
                    i++;
                    tokens.Add(new SqlToken(SqlTokenKind.Punct, c.ToString()));
                }
            }
            return tokens;
        }

        private static bool IsWordStart(char c)
        {
            return char.IsLetter(c) || c == '_' || c == '$' || c == '#';
        }

        private static bool IsWordPart(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#';
        }

        /// <summary>The tokens that are neither white space nor comments.</summary>
        public static List<SqlToken> Significant(List<SqlToken> tokens)
        {
            var list = new List<SqlToken>();
            foreach (SqlToken t in tokens)
            {
                if (t.Kind != SqlTokenKind.Space && t.Kind != SqlTokenKind.Comment)
                {
                    list.Add(t);
                }
            }
            return list;
        }

        public static string Join(IEnumerable<SqlToken> tokens)
        {
            var sb = new StringBuilder();
            foreach (SqlToken t in tokens) sb.Append(t.Text);
            return sb.ToString();
        }

        public static string Literal(string value)
        {
            return value == null ? "NULL" : "'" + value.Replace("'", "''") + "'";
        }

        public static string QuoteIdentifier(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        public static RewrittenSql Rewrite(string sql, SqlRegisters registers, bool informix = false)
        {
            var result = new RewrittenSql();
            List<SqlToken> tokens = Tokenize(sql);
            List<SqlToken> s = Significant(tokens);

            StripClauses(s);
            ReplaceRegisters(s, registers);
            QuoteDefaultColumn(s);
            QuoteKeywordNames(s);
            ParenthesizeInLiteral(s);
            DropTableBeforeSubquery(s);
            QualifyOrderBy(s);
            QualifyCreate(s, registers.CurrentSchema, result);

            for (int k = 0; k < s.Count; k++)
            {
                SqlToken t = s[k];
                if (t.Kind == SqlTokenKind.Marker)
                {
                    result.MarkerCount++;
                    t.Text = MarkerPrefix + result.MarkerCount.ToString(CultureInfo.InvariantCulture);
                }
                else if (t.Kind == SqlTokenKind.Named)
                {
                    result.NamedMarkers.Add(t.Text);
                }
                else if (t.IsIdentifier && k + 2 < s.Count && s[k + 1].IsPunct(".")
                    && (s[k + 2].IsIdentifier || s[k + 2].IsPunct("*")))
                {
                    result.Qualifiers.Add(t.Name);
                }
            }

            if (informix)
            {
                InformixRules(tokens, s, result);
            }

            if (s.Count > 0 && s[0].Is("VALUES"))
            {
                result.Text = ValuesToSelect(tokens, s);
            }
            else
            {
                result.Text = Join(tokens);
            }
            return result;
        }

        private static void Blank(List<SqlToken> s, int from, int count)
        {
            for (int k = from; k < from + count && k < s.Count; k++)
            {
                s[k].Text = "";
                s[k].Kind = SqlTokenKind.Space;
            }
        }

        private static bool At(List<SqlToken> s, int k, string word)
        {
            return k < s.Count && s[k].Is(word);
        }

        private static bool AtAny(List<SqlToken> s, int k, string[] words)
        {
            foreach (string w in words)
            {
                if (At(s, k, w)) return true;
            }
            return false;
        }

        /// <summary>
        /// FOR FETCH ONLY, FOR READ ONLY, WITH UR|CS|RS|RR [USE AND KEEP x LOCKS], OPTIMIZE FOR n
        /// ROWS go; FETCH FIRST n ROWS ONLY becomes LIMIT n.
        /// </summary>
        private static void StripClauses(List<SqlToken> s)
        {
            for (int k = 0; k < s.Count; k++)
            {
                if (At(s, k, "FOR") && (At(s, k + 1, "FETCH") || At(s, k + 1, "READ")) && At(s, k + 2, "ONLY"))
                {
                    Blank(s, k, 3);
                }
                else if (At(s, k, "WITH") && AtAny(s, k + 1, Isolations)
                    && !(k + 2 < s.Count && (s[k + 2].Is("AS") || s[k + 2].IsPunct("("))))
                {
                    Blank(s, k, 2);
                    if (At(s, k + 2, "USE") && At(s, k + 3, "AND") && At(s, k + 4, "KEEP") && At(s, k + 6, "LOCKS"))
                    {
                        Blank(s, k + 2, 5);
                    }
                }
                else if (At(s, k, "OPTIMIZE") && At(s, k + 1, "FOR") && k + 3 < s.Count
                    && s[k + 2].Kind == SqlTokenKind.Number && (s[k + 3].Is("ROWS") || s[k + 3].Is("ROW")))
                {
                    Blank(s, k, 4);
                }
                else if (At(s, k, "FETCH") && At(s, k + 1, "FIRST"))
                {
                    string count = "1";
                    int j = k + 2;
                    if (j < s.Count && s[j].Kind == SqlTokenKind.Number)
                    {
                        count = s[j].Text;
                        j++;
                    }
                    if ((At(s, j, "ROWS") || At(s, j, "ROW")) && At(s, j + 1, "ONLY"))
                    {
                        Blank(s, k, j + 2 - k);
                        s[k].Kind = SqlTokenKind.Word;
                        s[k].Text = "LIMIT " + count;
                    }
                }
            }
        }

        /// <summary>
        /// CURRENT SCHEMA, CURRENT SQLID, CURRENT USER, USER, CURRENT SERVER, CURRENT DATE, CURRENT
        /// TIME and CURRENT TIMESTAMP become literals with their values. After DEFAULT the date
        /// and time registers become SQLite expressions for local time, so the default is taken at
        /// insert time.
        /// </summary>
        private static void ReplaceRegisters(List<SqlToken> s, SqlRegisters registers)
        {
            DateTime now = DateTime.Now;
            for (int k = 0; k < s.Count; k++)
            {
                if (At(s, k, "CURRENT") && AtAny(s, k + 1, Registers) && !(k > 0 && s[k - 1].Is("SET")))
                {
                    string register = s[k + 1].Text.ToUpperInvariant();
                    bool inDefault = k > 0 && s[k - 1].Is("DEFAULT");
                    string text;
                    switch (register)
                    {
                        case "SCHEMA": text = Literal(registers.CurrentSchema); break;
                        case "SQLID": text = Literal(registers.SqlId); break;
                        case "USER": text = Literal(registers.User); break;
                        case "SERVER": text = Literal(registers.Server); break;
                        case "DATE": text = inDefault ? "(date('now', 'localtime'))" : Literal(now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)); break;
                        case "TIME": text = inDefault ? "(time('now', 'localtime'))" : Literal(now.ToString("HH:mm:ss", CultureInfo.InvariantCulture)); break;
                        default: text = inDefault ? "(strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'))" : Literal(now.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture)); break;
                    }
                    Blank(s, k, 2);
                    s[k].Kind = SqlTokenKind.String;
                    s[k].Text = text;
                }
                else if (At(s, k, "USER"))
                {
                    bool prevBlocks = k > 0 && (s[k - 1].IsPunct(".") || s[k - 1].Is("AS") || s[k - 1].Is("TO")
                        || s[k - 1].Is("FROM") || s[k - 1].Is("CURRENT"));
                    bool nextBlocks = k + 1 < s.Count && (s[k + 1].IsPunct(".") || s[k + 1].IsPunct("("));
                    if (!prevBlocks && !nextBlocks)
                    {
                        s[k].Kind = SqlTokenKind.String;
                        s[k].Text = Literal(registers.User);
                    }
                }
            }
        }

        /// <summary>
        /// The catalog column DEFAULT is a keyword in SQLite: in a SELECT, DEFAULT after "." or AS
        /// (an alias), or in the select list (after SELECT or a comma, before a comma, FROM or AS) is quoted.
        /// </summary>
        private static void QuoteDefaultColumn(List<SqlToken> s)
        {
            if (s.Count == 0 || !s[0].Is("SELECT")) return;
            for (int k = 1; k < s.Count; k++)
            {
                if (!s[k].Is("DEFAULT")) continue;
                bool afterDot = s[k - 1].IsPunct(".") || s[k - 1].Is("AS");
                bool inList = (s[k - 1].Is("SELECT") || s[k - 1].IsPunct(","))
                    && (k + 1 == s.Count || s[k + 1].IsPunct(",") || s[k + 1].Is("FROM") || s[k + 1].Is("AS"));
                if (afterDot || inList)
                {
                    s[k].Kind = SqlTokenKind.Quoted;
                    s[k].Text = "\"DEFAULT\"";
                }
            }
        }

        /// <summary>Words SQLite reserves that DB2's catalog and the project's column aliases use as names.</summary>
        private static readonly string[] ReservedNames = { "REFERENCES", "GROUP", "SELECT", "DELETE", "INSERT", "UPDATE", "INDEX", "ALTER", "ORDER", "PRIMARY" };

        /// <summary>
        /// A reserved word used as a name is quoted, upper-cased as DB2 folds it: after "." (as in
        /// SYSCAT.REFERENCES), and as a column alias (AS select, before a comma, FROM, UNION or the end).
        /// </summary>
        private static void QuoteKeywordNames(List<SqlToken> s)
        {
            for (int k = 1; k < s.Count; k++)
            {
                if (s[k].Kind != SqlTokenKind.Word || !AtAny(s, k, ReservedNames)) continue;
                bool afterDot = s[k - 1].IsPunct(".");
                bool alias = s[k - 1].Is("AS")
                    && (k + 1 == s.Count || s[k + 1].IsPunct(",") || s[k + 1].Is("FROM") || s[k + 1].Is("UNION"));
                if (afterDot || alias)
                {
                    s[k].Kind = SqlTokenKind.Quoted;
                    s[k].Text = QuoteIdentifier(s[k].Text.ToUpperInvariant());
                }
            }
        }

        /// <summary>
        /// DB2 reads a bare ORDER BY name as the select list's column of that name (a.TabSchema is
        /// named TABSCHEMA); SQLite matches only AS names, and finds the name in several tables.
        /// A bare name of the outer ORDER BY that is the name of a qualified, unaliased column of
        /// the outer select list gets that column's qualifier.
        /// </summary>
        private static void QualifyOrderBy(List<SqlToken> s)
        {
            var qualifiers = new Dictionary<string, string>();
            int depth = 0, orderBy = -1;
            bool inSelectList = false;
            for (int k = 0; k < s.Count; k++)
            {
                if (s[k].IsPunct("(")) depth++;
                else if (s[k].IsPunct(")")) depth--;
                if (depth != 0) continue;
                if (s[k].Is("SELECT")) inSelectList = qualifiers.Count == 0;
                else if (s[k].Is("FROM")) inSelectList = false;
                else if (At(s, k, "ORDER") && At(s, k + 1, "BY")) orderBy = k + 2;
                else if (inSelectList && s[k].IsIdentifier && k + 3 < s.Count && s[k + 1].IsPunct(".")
                    && s[k + 2].IsIdentifier && (s[k + 3].IsPunct(",") || s[k + 3].Is("FROM"))
                    && (s[k - 1].IsPunct(",") || s[k - 1].Is("SELECT")))
                {
                    qualifiers[s[k + 2].Name] = s[k].Text;
                }
            }
            if (orderBy < 0 || qualifiers.Count == 0) return;
            for (int k = orderBy; k < s.Count; k++)
            {
                string qualifier;
                bool bare = s[k].IsIdentifier && (s[k - 1].IsPunct(",") || s[k - 1].Is("BY"))
                    && (k + 1 == s.Count || s[k + 1].IsPunct(",") || s[k + 1].Is("ASC") || s[k + 1].Is("DESC"));
                if (bare && qualifiers.TryGetValue(s[k].Name, out qualifier))
                    s[k].Text = qualifier + "." + s[k].Text;
            }
        }

        /// <summary>JOIN TABLE (SELECT ...) and FROM|, TABLE (SELECT ...), a nested table expression, lose TABLE.</summary>
        private static void DropTableBeforeSubquery(List<SqlToken> s)
        {
            for (int k = 1; k + 2 < s.Count; k++)
            {
                if (At(s, k, "TABLE") && s[k + 1].IsPunct("(") && At(s, k + 2, "SELECT")
                    && (At(s, k - 1, "JOIN") || At(s, k - 1, "FROM") || s[k - 1].IsPunct(",")))
                {
                    Blank(s, k, 1);
                }
            }
        }

        /// <summary>IN 'a' (one value, no parentheses, as DB2 takes it) becomes IN ('a').</summary>
        private static void ParenthesizeInLiteral(List<SqlToken> s)
        {
            for (int k = 0; k + 1 < s.Count; k++)
            {
                if (At(s, k, "IN") && s[k + 1].Kind == SqlTokenKind.String)
                {
                    s[k + 1].Text = "(" + s[k + 1].Text + ")";
                }
            }
        }

        /// <summary>
        /// CREATE TABLE|VIEW|INDEX|TRIGGER with an unqualified name gets the current schema, so the
        /// object lands in the schema's file and not in the in-memory main database. CREATE INDEX
        /// S.I ON S.T becomes CREATE INDEX S.I ON T, as SQLite wants.
        /// </summary>
        private static void QualifyCreate(List<SqlToken> s, string currentSchema, RewrittenSql result)
        {
            if (s.Count == 0 || !s[0].Is("CREATE")) return;
            int k = 1;
            bool temporary = false;
            while (k < s.Count && (s[k].Is("UNIQUE") || s[k].Is("TEMP") || s[k].Is("TEMPORARY")))
            {
                temporary |= !s[k].Is("UNIQUE");
                k++;
            }
            if (temporary || k >= s.Count) return;
            bool isIndex = s[k].Is("INDEX");
            if (!(s[k].Is("TABLE") || s[k].Is("VIEW") || isIndex || s[k].Is("TRIGGER"))) return;
            k++;
            if (At(s, k, "IF") && At(s, k + 1, "NOT") && At(s, k + 2, "EXISTS")) k += 3;
            if (k >= s.Count || !s[k].IsIdentifier) return;

            int nameAt = k;
            bool qualified = k + 2 < s.Count && s[k + 1].IsPunct(".") && s[k + 2].IsIdentifier;
            string schema = qualified ? s[k].Name : null;
            k += qualified ? 3 : 1;

            if (isIndex && At(s, k, "ON") && k + 3 < s.Count && s[k + 1].IsIdentifier && s[k + 2].IsPunct(".") && s[k + 3].IsIdentifier)
            {
                string tableSchema = s[k + 1].Name;
                Blank(s, k + 1, 2);
                if (schema == null) schema = tableSchema;
            }
            if (!qualified)
            {
                if (schema == null) schema = currentSchema;
                s[nameAt].Text = QuoteIdentifier(schema) + "." + s[nameAt].Text;
            }
            result.CreatedSchema = schema;
        }

        /// <summary>
        /// VALUES a, b makes two rows of one column; VALUES (a, b) one row of two columns. Each
        /// row becomes a SELECT, joined by UNION ALL; the columns are named 1, 2, ... as the server
        /// names them.
        /// </summary>
        private static string ValuesToSelect(List<SqlToken> tokens, List<SqlToken> s)
        {
            int start = tokens.IndexOf(s[0]) + 1;
            List<List<SqlToken>> rows = SplitTopLevel(tokens, start, tokens.Count);
            var sb = new StringBuilder();
            foreach (List<SqlToken> row in rows)
            {
                List<SqlToken> sig = Significant(row);
                List<List<SqlToken>> columns;
                if (sig.Count >= 2 && sig[0].IsPunct("(") && sig[sig.Count - 1].IsPunct(")") && ClosesAtEnd(sig))
                {
                    int open = row.IndexOf(sig[0]);
                    int close = row.LastIndexOf(sig[sig.Count - 1]);
                    columns = SplitTopLevel(row, open + 1, close);
                }
                else
                {
                    columns = new List<List<SqlToken>> { row };
                }
                if (sb.Length > 0) sb.Append(" UNION ALL ");
                sb.Append("SELECT ");
                for (int c = 0; c < columns.Count; c++)
                {
                    if (c > 0) sb.Append(", ");
                    sb.Append(Join(columns[c]).Trim()).Append(" AS \"").Append(c + 1).Append('"');
                }
            }
            return sb.ToString();
        }

        /// <summary>True when the parenthesis opening the list closes at its last token.</summary>
        private static bool ClosesAtEnd(List<SqlToken> sig)
        {
            int depth = 0;
            for (int k = 0; k < sig.Count; k++)
            {
                if (sig[k].IsPunct("(")) depth++;
                else if (sig[k].IsPunct(")")) depth--;
                if (depth == 0) return k == sig.Count - 1;
            }
            return false;
        }

        /// <summary>The tokens split at their top-level commas (a top-level ';' left out).</summary>
        internal static List<List<SqlToken>> SplitTopLevel(List<SqlToken> tokens)
        {
            return SplitTopLevel(tokens, 0, tokens.Count);
        }

        private static List<List<SqlToken>> SplitTopLevel(List<SqlToken> tokens, int from, int to)
        {
            var parts = new List<List<SqlToken>>();
            var current = new List<SqlToken>();
            int depth = 0;
            for (int k = from; k < to; k++)
            {
                SqlToken t = tokens[k];
                if (t.IsPunct("(")) depth++;
                else if (t.IsPunct(")")) depth--;
                if (depth == 0 && t.IsPunct(","))
                {
                    parts.Add(current);
                    current = new List<SqlToken>();
                    continue;
                }
                if (depth == 0 && t.IsPunct(";")) continue;
                current.Add(t);
            }
            parts.Add(current);
            return parts;
        }

        /// <summary>
        /// Splits a script into statements at semicolons outside quotes and comments.
        /// </summary>
        public static List<string> SplitStatements(string script)
        {
            var list = new List<string>();
            var sb = new StringBuilder();
            foreach (SqlToken t in Tokenize(script))
            {
                if (t.IsPunct(";"))
                {
                    if (sb.ToString().Trim().Length > 0) list.Add(sb.ToString().Trim());
                    sb.Clear();
                }
                else if (t.Kind != SqlTokenKind.Comment)
                {
                    sb.Append(t.Text);
                }
            }
            if (sb.ToString().Trim().Length > 0) list.Add(sb.ToString().Trim());
            return list;
        }
    }
}
