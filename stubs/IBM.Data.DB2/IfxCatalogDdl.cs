// Stand-in for the Informix server behind the DB2 .NET client stand-in, used only so the project runs here.
// On an IDS server routines live in the informix catalog: CREATE [DBA] PROCEDURE|FUNCTION (SPL or
// external) records the routine, its parameters, return values and text there; DROP [SPECIFIC]
// PROCEDURE|FUNCTION|ROUTINE removes them, or fails as the server fails. GRANT and REVOKE of
// privileges on a routine or a table record them in sysprocauth and systabauth. CREATE and DROP
// TRIGGER record the trigger in systriggers and systrigbody; ALTER TABLE ADD CONSTRAINT FOREIGN KEY
// and DROP CONSTRAINT record the key in sysconstraints, sysreferences and sysindexes; ALTER
// PROCEDURE|FUNCTION|ROUTINE ... WITH (ADD|MODIFY|DROP modifier) records the routine's modifiers.

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IBM.Data.DB2
{
    /// <summary>
    /// Turns routine, privilege, trigger and foreign-key DDL into rows of the informix catalog
    /// tables, but only when the server platform is "ifx" and the statement has at least three
    /// tokens. It reads and writes those tables through the server's Query, Exec and Count calls,
    /// and gives each new procid, trigid and constrid as the current maximum plus one. TryRun picks
    /// a handler from the first two tokens and sets the cursor _k past them. Each handler then
    /// walks the token list by moving _k, so the helpers that read names and lists must be called
    /// in statement order. Returning false, as TryRun does for any other statement, leaves the
    /// statement to the store; a statement that matches but is wrong raises a DB2Exception carrying
    /// the server's error code.
    /// </summary>
    internal sealed class IfxCatalogDdl
    {
        private static readonly string[] RoutineKinds = { "PROCEDURE", "FUNCTION", "ROUTINE" };
        private static readonly string[] Modes = { "IN", "OUT", "INOUT" };

        private readonly DB2Server _server;
        private readonly List<SqlToken> _s;
        private readonly string _text;
        private int _k;

        private IfxCatalogDdl(DB2Server server, List<SqlToken> s, string text)
        {
            _server = server;
            _s = s;
            _text = text;
        }

        /// <summary>Records the statement when it is routine DDL on an IDS server; false leaves it to the store.</summary>
        public static bool TryRun(DB2Server server, List<SqlToken> s, string text)
        {
            if (server.Platform != "ifx" || s.Count < 3) return false;
            var ddl = new IfxCatalogDdl(server, s, text);
            if (s[1].Is("TRIGGER") && (s[0].Is("CREATE") || s[0].Is("DROP")))
            {
                ddl._k = 2;
                return s[0].Is("CREATE") ? ddl.CreateTrigger() : ddl.DropTrigger();
            }
            if (s[0].Is("ALTER") && s[1].Is("TABLE"))
            {
                ddl._k = 2;
                return ddl.AlterTable();
            }
            if (s[0].Is("ALTER") || s[0].Is("DROP"))
            {
                ddl._k = 1;
                bool specific = ddl.At("SPECIFIC");
                if (specific) ddl._k++;
                return ddl.At(RoutineKinds) && (s[0].Is("ALTER") ? ddl.AlterRoutine(specific) : ddl.Drop(specific));
            }
            if (s[0].Is("CREATE"))
            {
                ddl._k = s[1].Is("DBA") ? 2 : 1;
                return ddl.At("PROCEDURE", "FUNCTION") && ddl.Create(s[1].Is("DBA"));
            }
            if (s[0].Is("GRANT") || s[0].Is("REVOKE"))
            {
                ddl._k = 1;
                return ddl.Authorize(s[0].Is("GRANT"));
            }
            return false;
        }

        private bool At(params string[] words)
        {
            return _k < _s.Count && words.Any(w => _s[_k].Is(w));
        }

        /// <summary>An Informix name: quoted as written, otherwise lower case.</summary>
        internal static string NameOf(SqlToken t)
        {
            return t.Kind == SqlTokenKind.Quoted ? t.Name : t.Text.ToLowerInvariant();
        }

        /// <summary>[owner.]name at _k: owner (null if not given) and name.</summary>
        private string[] Name()
        {
            string owner = null, name = NameOf(_s[_k++]);
            if (_k + 1 < _s.Count && _s[_k].IsPunct(".") && _s[_k + 1].IsIdentifier)
            {
                owner = name;
                name = NameOf(_s[_k + 1]);
                _k += 2;
            }
            return new[] { owner, name };
        }

        // ---- CREATE ----

        private bool Create(bool dba)
        {
            bool isProcedure = _s[_k++].Is("PROCEDURE");
            string[] name = Name();
            string owner = name[0] ?? _server.Registers.User.ToLowerInvariant();
            var columns = new List<object[]>();
            if (_k < _s.Count && _s[_k].IsPunct("("))
            {
                foreach (List<SqlToken> parameter in List())
                {
                    int i = 0;
                    int mode = 1;
                    if (parameter.Count > 1 && (parameter[0].Is("OUT") || parameter[0].Is("INOUT") || parameter[0].Is("IN")))
                        mode = parameter[i++].Is("IN") ? 1 : parameter[0].Is("OUT") ? 4 : 2;
                    string parmName = "";
                    if (i + 1 < parameter.Count && parameter[i + 1].IsIdentifier)
                        parmName = NameOf(parameter[i++]);
                    columns.Add(Column(parmName, parameter, i, mode));
                }
            }
            int numargs = columns.Count;
            string specific = null, external = null, language = null, document = null;
            bool variant = true, inBody = false;
            // The routine text is only scanned for these clauses and then stored as written;
            // nothing after the header is compiled or checked. An IDS server compiles an SPL
            // routine at CREATE time and rejects one with a syntax error, which this stub does not
            // do.
            for (; _k < _s.Count; _k++)
            {
                if (At("DOCUMENT") && _k + 1 < _s.Count && _s[_k + 1].Kind == SqlTokenKind.String)
                    document = _s[++_k].StringValue;
                else if (inBody || _s[_k].IsPunct(";"))
                    inBody = true;
                else if (At("RETURNS", "RETURNING"))
                {
                    _k++;
                    foreach (List<SqlToken> value in Returns())
                    {
                        int asAt = value.FindIndex(t => t.Is("AS"));
                        columns.Add(Column(asAt > 0 && asAt + 1 < value.Count ? NameOf(value[asAt + 1]) : "", value, 0, 5));
                    }
                    _k--;
                }
                else if (At("SPECIFIC") && _k + 1 < _s.Count && _s[_k + 1].IsIdentifier)
                {
                    _k++;
                    specific = Name()[1];
                    _k--;
                }
                else if (At("EXTERNAL") && _k + 2 < _s.Count && _s[_k + 1].Is("NAME") && _s[_k + 2].Kind == SqlTokenKind.String)
                    external = _s[_k += 2].StringValue;
                else if (At("LANGUAGE") && _k + 1 < _s.Count)
                    language = _s[++_k].Text;
                else if (At("NOT") && _k + 1 < _s.Count && _s[_k + 1].Is("VARIANT"))
                    variant = false;
            }
            if (language == null) language = external == null ? "SPL" : "C";

            string types = string.Join(",", columns.Take(numargs).Select(c => Convert.ToString(c[4])));
            foreach (DataRow row in _server.Query("SELECT procid FROM informix.sysprocedures WHERE rtrim(owner) = ? AND procname = ?", owner, name[1]).Rows)
            {
                if (ParamTypes(Convert.ToInt32(row[0])) == types || (specific != null && _server.Count("informix.sysprocedures WHERE specificname = ?", specific) > 0))
                    throw new DB2Exception(-674, "42710", "Routine (" + name[1] + ") already exists in the database.", _server.ServerType);
            }

            int procid = Convert.ToInt32(_server.Query("SELECT coalesce(max(procid), 0) + 1 FROM informix.sysprocedures").Rows[0][0]);
            object langid = _server.Query("SELECT langid FROM informix.sysroutinelangs WHERE lower(rtrim(langname)) = lower(?)", language).Rows.Cast<DataRow>().Select(r => r[0]).FirstOrDefault()
                ?? (language.Equals("C", StringComparison.OrdinalIgnoreCase) ? 1 : language.Equals("JAVA", StringComparison.OrdinalIgnoreCase) ? 3 : 2);
            _server.Exec("INSERT INTO informix.sysprocedures (procname, owner, procid, mode, numargs, isproc, specificname, externalname, paramstyle, langid, variant, paramtypes)"
                + " VALUES (?, ?, ?, ?, ?, ?, ?, ?, 'I', ?, ?, ?)",
                name[1], owner, procid, dba ? "D" : "O", numargs, isProcedure ? "t" : "f", specific, external, langid, variant ? "t" : "f", types);
            for (int i = 0; i < columns.Count; i++)
            {
                _server.Exec("INSERT INTO informix.sysproccolumns (procid, paramid, paramname, paramtype, paramlen, paramattr) VALUES (?, ?, ?, ?, ?, ?)",
                    procid, i + 1, columns[i][0], columns[i][1], columns[i][2], columns[i][3]);
            }
            for (int at = 0, seqno = 1; at < _text.Length; at += 256, seqno++)
            {
                _server.Exec("INSERT INTO informix.sysprocbody (procid, datakey, seqno, data) VALUES (?, 'T', ?, ?)", procid, seqno, _text.Substring(at, Math.Min(256, _text.Length - at)));
            }
            if (document != null)
                _server.Exec("INSERT INTO informix.sysprocbody (procid, datakey, seqno, data) VALUES (?, 'D', 1, ?)", procid, document);
            _server.Exec("INSERT INTO informix.sysprocauth (grantor, grantee, procid, procauth) VALUES (?, 'public', ?, 'e')", owner, procid);
            return true;
        }

        /// <summary>The parenthesized list at _k, split at its top-level commas; _k moves past it.</summary>
        private List<List<SqlToken>> List()
        {
            var items = new List<List<SqlToken>>();
            var item = new List<SqlToken>();
            int depth = 0;
            for (_k++; _k < _s.Count; _k++)
            {
                if (_s[_k].IsPunct("(")) depth++;
                else if (_s[_k].IsPunct(")") && depth-- == 0) break;
                if (depth == 0 && _s[_k].IsPunct(","))
                {
                    items.Add(item);
                    item = new List<SqlToken>();
                    continue;
                }
                item.Add(_s[_k]);
            }
            _k++;
            if (item.Count > 0) items.Add(item);
            return items;
        }

        /// <summary>The RETURNS/RETURNING list at _k: type [(n[, s])] [AS name], ...; _k moves past it.</summary>
        private List<List<SqlToken>> Returns()
        {
            var values = new List<List<SqlToken>>();
            while (_k < _s.Count && _s[_k].Kind == SqlTokenKind.Word)
            {
                var value = new List<SqlToken> { _s[_k++] };
                if (_k < _s.Count && _s[_k].Kind == SqlTokenKind.Word && (value[0].Is("DOUBLE") || value[0].Is("CHARACTER")))
                    value.Add(_s[_k++]);
                if (_k < _s.Count && _s[_k].IsPunct("("))
                {
                    while (_k < _s.Count && !_s[_k].IsPunct(")")) value.Add(_s[_k++]);
                    if (_k < _s.Count) value.Add(_s[_k++]);
                }
                if (_k + 1 < _s.Count && _s[_k].Is("AS"))
                {
                    value.Add(_s[_k++]);
                    value.Add(_s[_k++]);
                }
                values.Add(value);
                if (_k < _s.Count && _s[_k].IsPunct(",")) _k++;
                else break;
            }
            return values;
        }

        /// <summary>A sysproccolumns row (name, type code, length, mode) and its ifx_param_types name, of the type at t[i].</summary>
        private static object[] Column(string name, List<SqlToken> t, int i, int mode)
        {
            string type = i < t.Count ? NameOf(t[i]) : "";
            if (type == "double" || type == "character") type += i + 1 < t.Count && t[i + 1].Kind == SqlTokenKind.Word ? " " + t[i + 1].Text.ToLowerInvariant() : "";
            var sizes = new List<int>();
            int open = t.FindIndex(i, x => x.IsPunct("("));
            for (int j = open + 1; open > 0 && j < t.Count && !t[j].IsPunct(")"); j++)
            {
                if (t[j].Kind == SqlTokenKind.Number) sizes.Add(int.Parse(t[j].Text));
            }
            int code = TypeCode(type);
            int length;
            switch (code)
            {
                case 1: length = 2; break;
                case 2: case 4: case 6: case 7: length = 4; break;
                case 3: case 17: case 18: case 52: case 53: length = 8; break;
                case 5: case 8: length = sizes.Count == 0 ? (16 << 8) + 255 : (sizes[0] << 8) + (sizes.Count > 1 ? sizes[1] : code == 8 ? 2 : 255); break;
                case 0: case 15: length = sizes.Count > 0 ? sizes[0] : 1; break;
                case 13: case 16: length = sizes.Count > 0 ? sizes[0] : 1; break;
                case 40: length = sizes.Count > 0 ? sizes[0] : 2048; break;
                default: length = sizes.Count > 0 ? sizes[0] : 0; break;
            }
            string listed;
            IfxFunctions.TypeNames.TryGetValue(code, out listed);
            return new object[] { name, code, length, mode, mode == 2 ? "inout " + listed : mode == 4 ? "out " + listed : listed };
        }

        /// <summary>The Informix type code of a type name; its synonyms as the server takes them.</summary>
        private static int TypeCode(string type)
        {
            switch (type)
            {
                case "int": return 2;
                case "character": return 0;
                case "dec": case "numeric": return 5;
                case "double precision": case "double": return 3;
                case "real": return 4;
                case "character varying": return 13;
                case "clob": return 41;
            }
            foreach (KeyValuePair<int, string> name in IfxFunctions.TypeNames)
            {
                if (name.Value == type) return name.Key;
            }
            throw new DB2Exception(-201, "42601", "A syntax error has occurred (unknown type " + type + ").", null);
        }

        // ---- DROP ----

        private bool Drop(bool specific)
        {
            // Any user may drop any routine here, because neither ownership nor DBA privilege is
            // checked. An IDS server lets only the owner or a DBA drop a routine. In the same way,
            // Create records a DBA routine for any user, while the server requires DBA privilege
            // for one.
            int procid = Routine(specific);
            foreach (string table in new[] { "sysproccolumns", "sysprocbody", "sysprocauth", "sysprocedures" })
                _server.Exec("DELETE FROM informix." + table + " WHERE procid = ?", procid);
            return true;
        }

        /// <summary>The procid of the routine named at _k: PROCEDURE|FUNCTION|ROUTINE name [(types)], or its specific name.</summary>
        private int Routine(bool specific)
        {
            string kind = _s[_k++].Text.ToUpperInvariant();
            string[] name = Name();
            string types = null;
            if (!specific && _k < _s.Count && _s[_k].IsPunct("("))
            {
                types = string.Join(",", List().Select(t =>
                {
                    int mode = t.Count > 1 && t[0].Is("OUT") ? 4 : t.Count > 1 && t[0].Is("INOUT") ? 2 : 1;
                    return Convert.ToString(Column("", t, mode == 1 ? 0 : 1, mode)[4]);
                }));
            }
            string sql = "SELECT procid FROM informix.sysprocedures WHERE " + (specific ? "specificname" : "procname") + " = ?"
                + (name[0] != null ? " AND rtrim(owner) = ?" : "")
                + (kind == "PROCEDURE" ? " AND isproc = 't'" : kind == "FUNCTION" ? " AND isproc = 'f'" : "");
            List<int> found = _server.Query(sql, name[0] != null ? new object[] { name[1], name[0] } : new object[] { name[1] }).Rows.Cast<DataRow>()
                .Select(r => Convert.ToInt32(r[0])).Where(id => types == null || ParamTypes(id) == types).ToList();
            if (found.Count != 1)
            {
                throw new DB2Exception(-9700, "42884", "Routine (" + name[1] + ") can not be resolved.", _server.ServerType);
            }
            return found[0];
        }

        // ---- ALTER ----

        /// <summary>The sysprocedures column of each routine modifier: a flag ('t' or 'f') or one that takes the value after =.</summary>
        private static readonly Dictionary<string, string> Modifiers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "VARIANT", "variant" }, { "HANDLESNULLS", "handlesnulls" }, { "ITERATOR", "iterator" }, { "INTERNAL", "internal" }, { "PARALLELIZABLE", "parallelizable" },
            { "PERCALL_COST", "percallcost" }, { "SELCONST", "selconst" }, { "STACK", "stack" }, { "CLASS", "class" }, { "COSTFUNC", "costfunc" },
            { "NEGATOR", "negator" }, { "COMMUTATOR", "commutator" }, { "SELFUNC", "selfunc" }, { "EXTERNAL", "externalname" }
        };
        private static readonly string[] Flags = { "variant", "handlesnulls", "iterator", "internal", "parallelizable" };

        /// <summary>ALTER [SPECIFIC] PROCEDURE|FUNCTION|ROUTINE name [(types)] WITH (ADD|MODIFY|DROP modifier, ...): the modifiers of its sysprocedures row.</summary>
        private bool AlterRoutine(bool specific)
        {
            int procid = Routine(specific);
            if (!At("WITH") || _k + 1 >= _s.Count || !_s[_k + 1].IsPunct("("))
                throw new DB2Exception(-201, "42601", "A syntax error has occurred.", _server.ServerType);
            _k++;
            foreach (List<SqlToken> item in List())
            {
                bool drop = item.Count > 0 && item[0].Is("DROP"), not = item.Count > 2 && item[1].Is("NOT");
                int eq = item.FindIndex(t => t.IsPunct("="));
                string column = null;
                if (item.Count > (not ? 2 : 1) && (drop || item[0].Is("ADD") || item[0].Is("MODIFY")))
                    Modifiers.TryGetValue(item[not ? 2 : 1].Text, out column);
                bool flag = Flags.Contains(column);
                if (column == null || (not && column != "variant") || (flag ? eq >= 0 : !drop && (eq < 0 || eq + 1 == item.Count)))
                    throw new DB2Exception(-201, "42601", "A syntax error has occurred.", _server.ServerType);
                // A dropped flag goes back to its default (a routine is VARIANT unless declared NOT VARIANT), a dropped value to none.
                object value = flag ? (drop ? (column == "variant" ? "t" : "f") : not ? "f" : "t") : drop ? null
                    : item[eq + 1].Kind == SqlTokenKind.String ? item[eq + 1].StringValue : item[eq + 1].Kind == SqlTokenKind.Number ? item[eq + 1].Text : NameOf(item[eq + 1]);
                _server.Exec("UPDATE informix.sysprocedures SET " + column + " = ? WHERE procid = ?", value, procid);
            }
            return true;
        }

        // ---- GRANT / REVOKE ----

        /// <summary>The letter of each table privilege and its place in systabauth.tabauth.</summary>
        private static readonly string[] TablePrivileges = { "SELECT", "UPDATE", "", "INSERT", "DELETE", "INDEX", "ALTER", "REFERENCES", "UNDER" };
        private const string TableLetters = "su*idxarn";

        /// <summary>GRANT|REVOKE privileges ON [SPECIFIC] routine | [TABLE] table TO|FROM grantees [WITH GRANT OPTION].</summary>
        private bool Authorize(bool grant)
        {
            var privileges = new List<string>();
            for (int depth = 0; _k < _s.Count && (depth > 0 || !At("ON")); _k++)
            {
                if (_s[_k].IsPunct("(")) depth++;
                else if (_s[_k].IsPunct(")")) depth--;
                else if (depth == 0 && _s[_k].Kind == SqlTokenKind.Word && !At("PRIVILEGES")) privileges.Add(_s[_k].Text.ToUpperInvariant());
            }
            if (_k++ >= _s.Count) return false;
            bool specific = At("SPECIFIC");
            if (specific) _k++;
            bool routine = At(RoutineKinds);
            int id;
            if (routine)
                id = Routine(specific);
            else
            {
                if (At("TABLE")) _k++;
                id = TableId(Name(), "42704");
            }
            if (!At(grant ? "TO" : "FROM"))
                throw new DB2Exception(-201, "42601", "A syntax error has occurred.", _server.ServerType);
            var grantees = new List<string>();
            for (_k++; _k < _s.Count && !At("WITH", "AS", "CASCADE", "RESTRICT"); _k++)
            {
                if (!_s[_k].IsPunct(",")) grantees.Add(NameOf(_s[_k]));
            }
            bool withGrant = At("WITH");
            // The current user's own privileges are never checked, so anyone can grant or revoke
            // here. An IDS server requires the grantor to own the object, be a DBA, or hold the
            // privilege WITH GRANT OPTION.
            string grantor = _server.Registers.User.ToLowerInvariant();
            foreach (string grantee in grantees)
            {
                if (routine)
                {
                    if (!privileges.All(p => p == "EXECUTE" || p == "ALL"))
                        throw new DB2Exception(-201, "42601", "A syntax error has occurred (" + string.Join(", ", privileges) + " on a routine).", _server.ServerType);
                    _server.Exec("DELETE FROM informix.sysprocauth WHERE procid = ? AND grantee = ?", id, grantee);
                    if (grant)
                        _server.Exec("INSERT INTO informix.sysprocauth (grantor, grantee, procid, procauth) VALUES (?, ?, ?, ?)", grantor, grantee, id, withGrant ? "E" : "e");
                    continue;
                }
                DataTable held = _server.Query("SELECT grantor, tabauth FROM informix.systabauth WHERE tabid = ? AND grantee = ?", id, grantee);
                char[] auth = (held.Rows.Count > 0 ? Convert.ToString(held.Rows[0][1]) : "").PadRight(9, '-').ToCharArray();
                for (int i = 0; i < TableLetters.Length; i++)
                {
                    if (TablePrivileges[i].Length == 0 || !privileges.Contains(TablePrivileges[i]) && !(privileges.Contains("ALL") && i < 8)) continue;
                    auth[i] = !grant ? '-' : withGrant ? char.ToUpperInvariant(TableLetters[i]) : auth[i] == char.ToUpperInvariant(TableLetters[i]) ? auth[i] : TableLetters[i];
                }
                _server.Exec("DELETE FROM informix.systabauth WHERE tabid = ? AND grantee = ?", id, grantee);
                if (new string(auth).Trim('-').Length != 0)
                    _server.Exec("INSERT INTO informix.systabauth (grantor, grantee, tabid, tabauth) VALUES (?, ?, ?, ?)",
                        held.Rows.Count > 0 ? held.Rows[0][0] : grantor, grantee, id, new string(auth));
            }
            return true;
        }

        // ---- triggers ----

        /// <summary>CREATE TRIGGER [owner.]name [INSTEAD OF] event [OF columns] ON table [REFERENCING OLD|NEW [AS] name ...] action.</summary>
        private bool CreateTrigger()
        {
            string[] name = Name();
            bool instead = At("INSTEAD");
            if (instead) _k += 2;
            string trigEvent = At("INSERT") ? "I" : At("DELETE") ? "D" : At("UPDATE") ? "U" : At("SELECT") ? "S" : null;
            int on = _s.FindIndex(_k, t => t.Is("ON"));
            if (trigEvent == null || on < 0)
                throw new DB2Exception(-201, "42601", "A syntax error has occurred.", _server.ServerType);
            _k = on + 1;
            int tabid = TableId(Name());
            string oldName = null, newName = null;
            if (At("REFERENCING"))
            {
                for (_k++; At("OLD", "NEW"); _k++)
                {
                    bool old = At("OLD");
                    if (++_k < _s.Count && At("AS")) _k++;
                    if (_k >= _s.Count) break;
                    if (old) oldName = NameOf(_s[_k]);
                    else newName = NameOf(_s[_k]);
                }
            }
            if (!At("BEFORE", "FOR", "AFTER"))
                throw new DB2Exception(-201, "42601", "A syntax error has occurred.", _server.ServerType);
            if (_server.Count("informix.systriggers WHERE trigname = ?", name[1]) > 0)
                throw new DB2Exception(-601, "42710", "Trigger (" + name[1] + ") already exists in the database.", _server.ServerType);

            int trigid = Convert.ToInt32(_server.Query("SELECT coalesce(max(trigid), 0) + 1 FROM informix.systriggers").Rows[0][0]);
            _server.Exec("INSERT INTO informix.systriggers (trigid, trigname, owner, tabid, event, old, new) VALUES (?, ?, ?, ?, ?, ?, ?)",
                trigid, name[1], name[0] ?? _server.Registers.User.ToLowerInvariant(), tabid, instead ? trigEvent.ToLowerInvariant() : trigEvent, oldName, newName);
            // The header (D) is the text before the action's first word, the action (A) the rest.
            List<SqlToken> all = DB2SqlRewriter.Tokenize(_text);
            int split = all.IndexOf(DB2SqlRewriter.Significant(all)[_k]);
            Body(trigid, "D", DB2SqlRewriter.Join(all.Take(split)).Trim());
            Body(trigid, "A", DB2SqlRewriter.Join(all.Skip(split)).Trim().TrimEnd(';'));
            return true;
        }

        /// <summary>Trigger text in systrigbody rows of 256 characters at most.</summary>
        private void Body(int trigid, string datakey, string text)
        {
            for (int at = 0, seqno = 0; at < text.Length; at += 256, seqno++)
                _server.Exec("INSERT INTO informix.systrigbody (trigid, datakey, seqno, data) VALUES (?, ?, ?, ?)", trigid, datakey, seqno, text.Substring(at, Math.Min(256, text.Length - at)));
        }

        /// <summary>DROP TRIGGER [owner.]name.</summary>
        private bool DropTrigger()
        {
            string[] name = Name();
            DataTable found = _server.Query("SELECT trigid FROM informix.systriggers WHERE trigname = ?" + (name[0] != null ? " AND rtrim(owner) = ?" : ""),
                name[0] != null ? new object[] { name[1], name[0] } : new object[] { name[1] });
            if (found.Rows.Count == 0)
                throw new DB2Exception(-204, "42704", "Trigger (" + name[1] + ") not found.", _server.ServerType);
            _server.Exec("DELETE FROM informix.systrigbody WHERE trigid = ?", found.Rows[0][0]);
            _server.Exec("DELETE FROM informix.systriggers WHERE trigid = ?", found.Rows[0][0]);
            return true;
        }

        // ---- foreign keys ----

        /// <summary>
        /// ALTER TABLE table ADD CONSTRAINT foreign key | (foreign keys), or DROP CONSTRAINT name | (names);
        /// other ALTER TABLE statements are left to the store.
        /// </summary>
        private bool AlterTable()
        {
            string[] table = Name();
            if (!At("ADD", "DROP") || _k + 1 >= _s.Count || !_s[_k + 1].Is("CONSTRAINT")) return false;
            bool add = At("ADD");
            _k += 2;
            List<List<SqlToken>> items;
            if (_k < _s.Count && _s[_k].IsPunct("("))
                items = List();
            else
            {
                items = new List<List<SqlToken>> { _s.Skip(_k).ToList() };
                _k = _s.Count;
            }
            if (_k < _s.Count || (add && !items.All(t => t.Count > 1 && t[0].Is("FOREIGN") && t[1].Is("KEY")))) return false;
            int tabid = TableId(table);
            foreach (List<SqlToken> item in items)
            {
                if (add) AddForeignKey(tabid, item);
                else DropConstraint(tabid, NameOf(item[0]));
            }
            return true;
        }

        /// <summary>FOREIGN KEY (columns) REFERENCES [owner.]table [(columns)] [ON DELETE CASCADE] [CONSTRAINT name].</summary>
        private void AddForeignKey(int tabid, List<SqlToken> item)
        {
            int refs = item.FindIndex(t => t.Is("REFERENCES"));
            if (refs < 0 || refs + 1 >= item.Count)
                throw new DB2Exception(-201, "42601", "A syntax error has occurred.", _server.ServerType);
            List<int> columns = ColumnNumbers(tabid, item, 2);
            int at = refs + 1;
            bool qualified = at + 2 < item.Count && item[at + 1].IsPunct(".");
            int ptabid = TableId(qualified ? new[] { NameOf(item[at]), NameOf(item[at + 2]) } : new[] { null, NameOf(item[at]) });
            at += qualified ? 3 : 1;
            List<int> refColumns = at < item.Count && item[at].IsPunct("(") ? ColumnNumbers(ptabid, item, at) : null;
            int named = item.FindIndex(refs, t => t.Is("CONSTRAINT"));
            int delete = item.FindIndex(refs, t => t.Is("DELETE"));

            // The referenced key: the primary key, or the primary or unique key on the columns named.
            object primary = null;
            List<int> key = null;
            foreach (DataRow row in _server.Query("SELECT k.constrid, k.constrtype, i.* FROM informix.sysconstraints k, informix.sysindexes i "
                + "WHERE k.tabid = ? AND k.constrtype IN ('P', 'U') AND i.idxname = k.idxname AND i.tabid = k.tabid", ptabid).Rows)
            {
                List<int> parts = IndexParts(row);
                if (refColumns == null ? Convert.ToString(row[1]) == "P" : parts.SequenceEqual(refColumns))
                {
                    primary = row[0];
                    key = parts;
                }
            }
            // Only the number of columns is matched against the referenced key, and rows already
            // in the table are not checked. An IDS server also requires compatible column types
            // and, by default, rejects a foreign key that the existing rows violate.
            if (primary == null || key.Count != columns.Count)
                throw new DB2Exception(-573, "42890", "The referenced columns are not a primary or unique key of the referenced table.", _server.ServerType);

            int constrid = Convert.ToInt32(_server.Query("SELECT coalesce(max(constrid), 0) + 1 FROM informix.sysconstraints").Rows[0][0]);
            string name = named > 0 && named + 1 < item.Count ? NameOf(item[named + 1]) : "r" + tabid + "_" + constrid;
            if (_server.Count("informix.sysconstraints WHERE constrname = ?", name) > 0)
                throw new DB2Exception(-601, "42710", "Constraint (" + name + ") already exists in the database.", _server.ServerType);
            string owner = _server.Registers.User.ToLowerInvariant(), index = " " + tabid + "_" + constrid;
            var indexParts = new object[16];
            for (int i = 0; i < 16; i++) indexParts[i] = i < columns.Count ? columns[i] : 0;
            _server.Exec("INSERT INTO informix.sysindexes (idxname, owner, tabid, idxtype, clustered, part1, part2, part3, part4, part5, part6, part7, part8, "
                + "part9, part10, part11, part12, part13, part14, part15, part16) VALUES (?, ?, ?, 'D', ' ', ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                new object[] { index, owner, tabid }.Concat(indexParts).ToArray());
            _server.Exec("INSERT INTO informix.sysconstraints (constrid, constrname, owner, tabid, constrtype, idxname) VALUES (?, ?, ?, ?, 'R', ?)", constrid, name, owner, tabid, index);
            _server.Exec("INSERT INTO informix.sysreferences (constrid, \"primary\", ptabid, updrule, delrule, matchtype, pendant) VALUES (?, ?, ?, 'R', ?, 'N', 'N')",
                constrid, primary, ptabid, delete > 0 && delete + 1 < item.Count && item[delete + 1].Is("CASCADE") ? "C" : "R");
        }

        /// <summary>The column numbers of the parenthesized names at t[open].</summary>
        private List<int> ColumnNumbers(int tabid, List<SqlToken> t, int open)
        {
            var numbers = new List<int>();
            for (int i = open + 1; open < t.Count && t[open].IsPunct("(") && i < t.Count && !t[i].IsPunct(")"); i++)
            {
                if (t[i].IsPunct(",")) continue;
                DataTable found = _server.Query("SELECT colno FROM informix.syscolumns WHERE tabid = ? AND colname = ?", tabid, NameOf(t[i]));
                if (found.Rows.Count == 0)
                    throw new DB2Exception(-217, "42703", "Column (" + NameOf(t[i]) + ") not found in any table in the query (or SLV is undefined).", _server.ServerType);
                numbers.Add(Convert.ToInt32(found.Rows[0][0]));
            }
            return numbers;
        }

        /// <summary>The column numbers of an index row's parts, up to the first empty part.</summary>
        private static List<int> IndexParts(DataRow row)
        {
            var parts = new List<int>();
            for (int i = 1; i <= 16 && !row.IsNull("part" + i) && Convert.ToInt32(row["part" + i]) != 0; i++)
                parts.Add(Math.Abs(Convert.ToInt32(row["part" + i])));
            return parts;
        }

        /// <summary>DROP CONSTRAINT name: the constraint, its reference or check rows, and the index made for it.</summary>
        private void DropConstraint(int tabid, string name)
        {
            DataTable found = _server.Query("SELECT constrid, idxname FROM informix.sysconstraints WHERE tabid = ? AND constrname = ?", tabid, name);
            if (found.Rows.Count == 0)
                throw new DB2Exception(-623, "42704", "Unable to find CONSTRAINT (" + name + ").", _server.ServerType);
            object constrid = found.Rows[0][0], index = found.Rows[0][1];
            foreach (string table in new[] { "sysreferences", "syschecks", "sysconstraints" })
                _server.Exec("DELETE FROM informix." + table + " WHERE constrid = ?", constrid);
            if (index is string && ((string)index).StartsWith(" ") && _server.Count("informix.sysconstraints WHERE idxname = ?", index) == 0)
                _server.Exec("DELETE FROM informix.sysindexes WHERE idxname = ? AND tabid = ?", index, tabid);
        }

        /// <summary>The tabid of [owner.]table, or the server's error (of the given SQLSTATE) for a table that is not there.</summary>
        private int TableId(string[] name, string state = "42S02")
        {
            DataTable found = _server.Query("SELECT tabid FROM informix.systables WHERE tabname = ?" + (name[0] != null ? " AND rtrim(owner) = ?" : ""),
                name[0] != null ? new object[] { name[1], name[0] } : new object[] { name[1] });
            if (found.Rows.Count == 0)
                throw new DB2Exception(-206, state, "The specified table (" + name[1] + ") is not in the database.", _server.ServerType);
            return Convert.ToInt32(found.Rows[0][0]);
        }

        /// <summary>The routine's parameter types as ifx_param_types lists them.</summary>
        private string ParamTypes(int procid)
        {
            return Convert.ToString(_server.Query("SELECT ifx_param_types(?)", procid).Rows[0][0]);
        }
    }
}
