// Stand-in for the DB2 for z/OS server behind the DB2 .NET client stand-in, used only so the project runs here.
// What the designers' DDL does to the SYSIBM catalog, narrowly: CREATE PROCEDURE on a 9 or later
// server defines a native SQL procedure (DB2ZosRoutines); ALTER PROCEDURE on a native SQL
// procedure adds, replaces, alters, activates or drops a version (a row of SYSROUTINES each, its
// parameters in SYSPARMS); ALTER PROCEDURE on an external one records its options; CREATE FUNCTION
// of an SQL scalar function records its routine row, parameters and text; GRANT and
// REVOKE of EXECUTE on a routine or of table privileges record them in SYSROUTINEAUTH and
// SYSTABAUTH (a user's GRANTEETYPE blank; the catalog compares it blank-padded, as the server
// compares CHAR); COMMENT ON a table, view, column or routine records it in REMARKS. A statement
// on an object the catalog lacks fails as the server fails.

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IBM.Data.DB2
{
    /// <summary>
    /// Records what z/OS DDL does to the SYSIBM catalog tables through the server's Query and Exec.
    /// TryRun picks a handler by the statement's first words. Each handler reads the token list
    /// from the shared cursor _k onward, and a false result leaves the statement to the store. No
    /// authority of the current user is checked here, unlike DB2 for z/OS, which fails a statement
    /// the user may not issue.
    /// </summary>
    internal sealed class ZosCatalogDdl
    {
        private static readonly string[] TablePrivileges = { "ALTER", "DELETE", "INDEX", "INSERT", "SELECT", "UPDATE", "REFERENCES", "TRIGGER" };

        private readonly DB2Server _server;
        private readonly List<SqlToken> _s;
        private readonly string _text;
        private int _k;

        private ZosCatalogDdl(DB2Server server, List<SqlToken> s, string text)
        {
            _server = server;
            _s = s;
            _text = text;
        }

        /// <summary>Records the statement when it is such DDL on a z/OS server; false leaves it to the store.</summary>
        public static bool TryRun(DB2Server server, List<SqlToken> s, string text)
        {
            if (server.Platform != "zos" || s.Count < 4) return false;
            var ddl = new ZosCatalogDdl(server, s, text);
            ddl._k = 2;
            if (s[0].Is("ALTER") && s[1].Is("PROCEDURE"))
                return ddl.AlterProcedure();
            if (s[0].Is("CREATE") && s[1].Is("PROCEDURE") && string.CompareOrdinal(server.ServerVersion, "09") >= 0)
                return DB2ZosRoutines.CreateNative(server, text);
            if (s[0].Is("CREATE") && s[1].Is("FUNCTION"))
                return ddl.CreateFunction();
            if (s[0].Is("COMMENT") && s[1].Is("ON"))
                return ddl.Comment();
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

        /// <summary>[schema.]name at _k: schema (the current one if not given) and name.</summary>
        private string[] Name()
        {
            string schema = _server.Registers.CurrentSchema, name = _s[_k++].Name;
            if (_k + 1 < _s.Count && _s[_k].IsPunct(".") && _s[_k + 1].IsIdentifier)
            {
                schema = name;
                name = _s[_k + 1].Name;
                _k += 2;
            }
            return new[] { schema, name };
        }

        private DB2Exception Undefined(string name)
        {
            return new DB2Exception(-204, "42704", name + " is an undefined name.", _server.ServerType);
        }

        // ---- ALTER PROCEDURE ----

        private bool AlterProcedure()
        {
            string[] name = Name();
            string full = name[0] + "." + name[1];
            DataTable active = _server.Query("SELECT SPECIFICNAME, VERSION, ORIGIN FROM SYSIBM.SYSROUTINES WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P' AND ACTIVE = 'Y'", name[0], name[1]);
            if (active.Rows.Count == 0) throw Undefined(full);
            string activeVersion = Convert.ToString(active.Rows[0]["VERSION"]).Trim();
            if (At("ADD") && _k + 2 < _s.Count && _s[_k + 1].Is("VERSION"))
            {
                string version = _s[_k + 2].Name;
                if (Versions(name, version) > 0)
                    throw new DB2Exception(-601, "42710", "The name of the object to be created is identical to the existing name \"" + full + " VERSION " + version + "\".", _server.ServerType);
                // The new version takes its options from the active version's row, and in the next
                // insert its parameters from the active version's SYSPARMS rows. DB2 reads both
                // from the ADD VERSION statement itself.
                _server.Exec("INSERT INTO SYSIBM.SYSROUTINES (SCHEMA, OWNER, NAME, ROUTINETYPE, CREATEDBY, SPECIFICNAME, ORIGIN, FUNCTION_TYPE, PARM_COUNT, LANGUAGE, COLLID, PARAMETER_STYLE, FENCED, SQL_DATA_ACCESS, "
                    + "DETERMINISTIC, WLM_ENVIRONMENT, RESULT_SETS, CREATEDTS, EXTERNAL_NAME, VERSION, ACTIVE, TEXT, REMARKS) SELECT SCHEMA, OWNER, NAME, ROUTINETYPE, ?, SPECIFICNAME, ORIGIN, "
                    + "FUNCTION_TYPE, PARM_COUNT, LANGUAGE, COLLID, PARAMETER_STYLE, FENCED, SQL_DATA_ACCESS, DETERMINISTIC, WLM_ENVIRONMENT, RESULT_SETS, ?, EXTERNAL_NAME, ?, 'N', ?, REMARKS "
                    + "FROM SYSIBM.SYSROUTINES WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P' AND ACTIVE = 'Y'", _server.Registers.User, Now(), version, _text, name[0], name[1]);
                _server.Exec("INSERT INTO SYSIBM.SYSPARMS (SCHEMA, OWNER, NAME, SPECIFICNAME, ROUTINETYPE, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, DATATYPEID, SOURCETYPEID, LENGTH, SCALE, LOCATOR, "
                    + "ENCODING_SCHEME, SUBTYPE, VERSION) SELECT SCHEMA, OWNER, NAME, SPECIFICNAME, ROUTINETYPE, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, DATATYPEID, SOURCETYPEID, LENGTH, "
                    + "SCALE, LOCATOR, ENCODING_SCHEME, SUBTYPE, ? FROM SYSIBM.SYSPARMS WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P' AND VERSION = ?", version, name[0], name[1], activeVersion);
                return true;
            }
            if (At("DROP", "ACTIVATE") && _k + 2 < _s.Count && _s[_k + 1].Is("VERSION"))
            {
                bool drop = At("DROP");
                string version = _s[_k + 2].Name;
                if (Versions(name, version) == 0) throw Undefined(full + " VERSION " + version);
                if (drop && version == activeVersion)
                    throw new DB2Exception(-478, "42893", "The active version " + version + " of " + full + " cannot be dropped.", _server.ServerType);
                if (drop)
                {
                    _server.Exec("DELETE FROM SYSIBM.SYSPARMS WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P' AND VERSION = ?", name[0], name[1], version);
                    _server.Exec("DELETE FROM SYSIBM.SYSROUTINES WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P' AND VERSION = ?", name[0], name[1], version);
                }
                else
                    _server.Exec("UPDATE SYSIBM.SYSROUTINES SET ACTIVE = CASE WHEN VERSION = ? THEN 'Y' ELSE 'N' END WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P'", version, name[0], name[1]);
                return true;
            }
            // REPLACE or ALTER of the active version or a named one; an external procedure is altered as a whole.
            string target = activeVersion;
            bool replace = At("REPLACE");
            if (At("REPLACE", "ALTER"))
            {
                _k++;
                if (At("ACTIVE")) _k += 2;
                else if (At("VERSION") && _k + 1 < _s.Count) { target = _s[_k + 1].Name; _k += 2; }
                if (Versions(name, target) == 0) throw Undefined(full + " VERSION " + target);
            }
            if (replace)
                _server.Exec("UPDATE SYSIBM.SYSROUTINES SET TEXT = ?, ALTEREDTS = ? WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P' AND VERSION = ?", _text, Now(), name[0], name[1], target);
            // The options that the catalog keeps, as the statement names them.
            for (; _k < _s.Count && !At("BEGIN"); _k++)
            {
                // Only ASUTIME, WLM ENVIRONMENT, COLLID and RESULT SETS are recorded; any other
                // option in the statement is passed over, whereas the server records those in its
                // catalog as well.
                if (At("ASUTIME") && _k + 2 < _s.Count)
                    Set(name, target, "ASUTIME", _s[_k + 1].Is("NO") ? 0 : Convert.ToInt32(_s[_k + 2].Text));
                else if (At("WLM") && _k + 2 < _s.Count && _s[_k + 1].Is("ENVIRONMENT"))
                    Set(name, target, "WLM_ENVIRONMENT", _s[_k + (_s[_k + 2].Is("FOR") ? 5 : 2)].Name);
                else if (At("COLLID") && _k + 1 < _s.Count)
                    Set(name, target, "COLLID", _s[_k + 1].Name);
                else if (At("RESULT") && _k + 2 < _s.Count && _s[_k + 1].Is("SETS"))
                    Set(name, target, "RESULT_SETS", Convert.ToInt32(_s[_k + 2].Text));
            }
            return true;
        }

        private int Versions(string[] name, string version)
        {
            return Convert.ToInt32(_server.Query("SELECT COUNT(*) FROM SYSIBM.SYSROUTINES WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P' AND VERSION = ?", name[0], name[1], version).Rows[0][0]);
        }

        private void Set(string[] name, string version, string column, object value)
        {
            _server.Exec("UPDATE SYSIBM.SYSROUTINES SET " + column + " = ?, ALTEREDTS = ? WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P' AND VERSION = ?", value, Now(), name[0], name[1], version);
        }

        // ---- CREATE FUNCTION ----

        /// <summary>
        /// CREATE FUNCTION name (parameters) RETURNS type [SPECIFIC s] ... RETURN expression, an SQL scalar
        /// function: its SYSROUTINES row, its parameters and result (ROWTYPE C) in SYSPARMS and its text in
        /// SYSVIEWS (TYPE F, under the specific name). Without SPECIFIC the specific name is the name, or
        /// SQL and a timestamp when that is taken, as the server makes one; other functions are left to the store.
        /// </summary>
        private bool CreateFunction()
        {
            string[] name = Name();
            List<List<SqlToken>> parms = DB2CatalogDdl.PartsAt(_s, ref _k);
            int returns = _s.FindIndex(x => x.Is("RETURNS")), body = returns < 0 ? -1 : _s.FindIndex(returns, x => x.Is("RETURN"));
            // The RETURN expression is stored as text without being checked, unlike DB2, which
            // validates the function body when the function is created.
            if (body < 0 || _s[returns + 1].Is("TABLE")) return false;
            List<object[]> dataTypes = parms.Select(p => DB2CatalogDdl.DataType(p, 1)).ToList();
            List<string> types = dataTypes.Select(t => (string)t[0]).ToList();
            if (_server.Query("SELECT SPECIFICNAME FROM SYSIBM.SYSROUTINES WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'F'", name[0], name[1]).Rows.Cast<DataRow>()
                .Any(f => _server.Query("SELECT TYPENAME FROM SYSIBM.SYSPARMS WHERE SCHEMA = ? AND SPECIFICNAME = ? AND ROWTYPE = 'P' ORDER BY ORDINAL", name[0], f[0]).Rows.Cast<DataRow>()
                    .Select(x => Convert.ToString(x[0]).Trim()).SequenceEqual(types)))
                throw new DB2Exception(-454, "42723", "The signature provided in the CREATE FUNCTION statement for " + name[0] + "." + name[1] + " matches the signature of some other function already existing in the schema.", _server.ServerType);
            int specific = _s.FindIndex(0, body, x => x.Is("SPECIFIC"));
            if (specific > 0 && _s[specific + 2].IsPunct(".")) specific += 2;
            string specificName = specific > 0 ? _s[specific + 1].Name
                : _server.Query("SELECT 1 FROM SYSIBM.SYSROUTINES WHERE SCHEMA = ? AND SPECIFICNAME = ?", name[0], name[1]).Rows.Count == 0 ? name[1] : "SQL" + DateTime.Now.ToString("yyMMddHHmmssfff");
            int deterministic = _s.FindIndex(0, body, x => x.Is("DETERMINISTIC"));
            string user = _server.Registers.User, text = _text.Trim();
            _server.Exec("INSERT INTO SYSIBM.SYSROUTINES (SCHEMA, OWNER, NAME, ROUTINETYPE, CREATEDBY, SPECIFICNAME, ORIGIN, FUNCTION_TYPE, PARM_COUNT, LANGUAGE, PARAMETER_STYLE, FENCED, SQL_DATA_ACCESS, "
                + "DETERMINISTIC, RESULT_SETS, RESULT_COLS, CREATEDTS, VERSION, ACTIVE, TEXT) VALUES (?, ?, ?, 'F', ?, ?, 'Q', 'S', ?, 'SQL', ' ', 'N', 'C', ?, 0, 1, ?, '', 'Y', ?)",
                name[0], user, name[1], user, specificName, parms.Count, deterministic > 0 && !_s[deterministic - 1].Is("NOT") ? "Y" : "N", Now(), text);
            var rows = parms.Select((p, i) => new object[] { p[0].Name, "P", i + 1, dataTypes[i] }).ToList();
            rows.Add(new object[] { "", "C", 0, DB2CatalogDdl.DataType(_s, returns + 1) });
            foreach (object[] row in rows)
            {
                object[] dt = (object[])row[3];
                _server.Exec("INSERT INTO SYSIBM.SYSPARMS (SCHEMA, OWNER, NAME, SPECIFICNAME, ROUTINETYPE, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE, LOCATOR, ENCODING_SCHEME, SUBTYPE, VERSION) "
                    + "VALUES (?, ?, ?, ?, 'F', ?, ?, ?, 'SYSIBM', ?, ?, ?, 'N', 'E', ' ', '')", name[0], user, name[1], specificName, row[0], row[1], row[2], dt[0], dt[1], dt[2]);
            }
            _server.Exec("INSERT INTO SYSIBM.SYSVIEWS (NAME, CREATOR, SEQNO, TYPE, OWNER, TEXT) VALUES (?, ?, 1, 'F', ?, ?)", specificName, name[0], user, text);
            return true;
        }

        // ---- COMMENT ON ----

        private bool Comment()
        {
            string kind = _s[_k++].Text.ToUpperInvariant();
            if (kind == "SPECIFIC") kind = _s[_k++].Text.ToUpperInvariant();
            if (kind != "TABLE" && kind != "COLUMN" && kind != "PROCEDURE" && kind != "FUNCTION") return false;
            string[] name = Name();
            string column = null;
            if (kind == "COLUMN")
            {
                // schema.table.column, or table.column in the current schema
                if (_k + 1 < _s.Count && _s[_k].IsPunct("."))
                {
                    column = _s[_k + 1].Name;
                    _k += 2;
                }
                else
                {
                    column = name[1];
                    name = new[] { _server.Registers.CurrentSchema, name[0] };
                }
            }
            if (!At("IS") || _k + 1 >= _s.Count) return false;
            string remarks = _s[_k + 1].StringValue;
            int rows = kind == "TABLE" ? _server.Exec("UPDATE SYSIBM.SYSTABLES SET REMARKS = ? WHERE CREATOR = ? AND NAME = ?", remarks, name[0], name[1])
                : kind == "COLUMN" ? _server.Exec("UPDATE SYSIBM.SYSCOLUMNS SET REMARKS = ? WHERE TBCREATOR = ? AND TBNAME = ? AND NAME = ?", remarks, name[0], name[1], column)
                : _server.Exec("UPDATE SYSIBM.SYSROUTINES SET REMARKS = ? WHERE SCHEMA = ? AND (NAME = ? OR SPECIFICNAME = ?) AND ROUTINETYPE = ?", remarks, name[0], name[1], name[1], kind == "PROCEDURE" ? "P" : "F");
            if (rows == 0) throw Undefined(name[0] + "." + name[1] + (column == null ? "" : "." + column));
            return true;
        }

        // ---- GRANT and REVOKE ----

        private bool Authorize(bool grant)
        {
            var privileges = new List<string>();
            for (; _k < _s.Count && !At("ON"); _k++)
                if (_s[_k].Kind == SqlTokenKind.Word && !At("PRIVILEGES")) privileges.Add(_s[_k].Text.ToUpperInvariant());
            if (_k++ >= _s.Count) return false;
            bool specific = At("SPECIFIC");
            if (specific) _k++;
            string routineType = At("PROCEDURE") ? "P" : At("FUNCTION") ? "F" : null;
            if (routineType != null || At("TABLE")) _k++;
            else if (_k + 1 < _s.Count && !_s[_k + 1].IsPunct(".") && !At("TO", "FROM") && _s[_k].Kind == SqlTokenKind.Word && _s[_k + 1].IsIdentifier)
                return false; // a database, plan, package, …: not recorded here
            string[] name = Name();
            if (!At(grant ? "TO" : "FROM")) return false;
            _k++;
            var grantees = new List<string>();
            for (; _k < _s.Count && !At("WITH", "BY", "RESTRICT"); _k++)
                if (!_s[_k].IsPunct(",")) grantees.Add(_s[_k].Name);
            string value = At("WITH") ? "G" : "Y";
            if (routineType != null)
            {
                DataTable routine = _server.Query("SELECT SPECIFICNAME FROM SYSIBM.SYSROUTINES WHERE SCHEMA = ? AND " + (specific ? "SPECIFICNAME" : "NAME") + " = ? AND ROUTINETYPE = ?", name[0], name[1], routineType);
                if (routine.Rows.Count == 0) throw Undefined(name[0] + "." + name[1]);
                string specificName = Convert.ToString(routine.Rows[0][0]).Trim();
                foreach (string grantee in grantees)
                {
                    // A REVOKE here deletes the grantee's row whoever granted it, and nothing
                    // cascades to privileges the grantee passed on. DB2 revokes only what the
                    // revoker granted unless BY names other grantors.
                    _server.Exec("DELETE FROM SYSIBM.SYSROUTINEAUTH WHERE GRANTEE = ? AND SCHEMA = ? AND SPECIFICNAME = ? AND ROUTINETYPE = ?", grantee, name[0], specificName, routineType);
                    if (grant)
                        _server.Exec("INSERT INTO SYSIBM.SYSROUTINEAUTH (GRANTOR, GRANTEE, SCHEMA, SPECIFICNAME, ROUTINETYPE, GRANTEETYPE, AUTHHOWGOT, EXECUTEAUTH) VALUES (?, ?, ?, ?, ?, ' ', ' ', ?)",
                            _server.Registers.User, grantee, name[0], specificName, routineType, value);
                }
                return true;
            }
            if (_server.Query("SELECT 1 FROM SYSIBM.SYSTABLES WHERE CREATOR = ? AND NAME = ?", name[0], name[1]).Rows.Count == 0) throw Undefined(name[0] + "." + name[1]);
            IEnumerable<string> granted = privileges.Contains("ALL") ? TablePrivileges : privileges.Where(p => TablePrivileges.Contains(p));
            foreach (string grantee in grantees)
            {
                if (_server.Query("SELECT 1 FROM SYSIBM.SYSTABAUTH WHERE GRANTEE = ? AND TCREATOR = ? AND TTNAME = ?", grantee, name[0], name[1]).Rows.Count == 0)
                    _server.Exec("INSERT INTO SYSIBM.SYSTABAUTH (GRANTOR, GRANTEE, GRANTEETYPE, TCREATOR, TTNAME, SCREATOR, STNAME, AUTHHOWGOT, UPDATECOLS, ALTERAUTH, DELETEAUTH, INDEXAUTH, INSERTAUTH, "
                        + "SELECTAUTH, UPDATEAUTH, REFERENCESAUTH, TRIGGERAUTH) VALUES (?, ?, ' ', ?, ?, ?, ?, ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ')",
                        _server.Registers.User, grantee, name[0], name[1], name[0], name[1]);
                foreach (string privilege in granted)
                    _server.Exec("UPDATE SYSIBM.SYSTABAUTH SET " + privilege + "AUTH = ? WHERE GRANTEE = ? AND TCREATOR = ? AND TTNAME = ?", grant ? value : " ", grantee, name[0], name[1]);
            }
            return true;
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ffffff", System.Globalization.CultureInfo.InvariantCulture);
        }

    }
}
