// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.
// On an LUW server the user objects live in the catalog rows: DDL that SQLite can't run on them
// (ALTER and RENAME TABLE, CREATE and DROP INDEX, VIEW, TRIGGER, PROCEDURE and FUNCTION, GRANT,
// REVOKE, CREATE ROLE, COMMENT ON) is recorded in those rows, narrowly, or fails as the server fails.
// On an IBM i server ALTER PROCEDURE and an SQL scalar function's CREATE FUNCTION are recorded in
// the routine's QSYS2 rows in the same way.

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IBM.Data.DB2
{
    internal sealed class DB2CatalogDdl
    {
        private readonly DB2Server _server;
        private readonly List<SqlToken> _s;
        private readonly string _text;
        private int _k;

        /// <summary>The compile mode that SYSPROC.PSMD_SET_COMPILEMODE set, per server folder: 1 builds routines for debugging.</summary>
        private static readonly Dictionary<string, int> s_compileMode = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers the server routine that sets the compile mode.</summary>
        internal static void Register()
        {
            DB2Routines.Register("SYSPROC.PSMD_SET_COMPILEMODE", call =>
            {
                lock (s_compileMode) s_compileMode[call.Connection.Server.Folder] = Convert.ToInt32(call.Arguments[0].Value);
                return null;
            });
        }

        private DB2CatalogDdl(DB2Server server, List<SqlToken> s, string text)
        {
            _server = server;
            _s = s;
            _text = text;
        }

        /// <summary>Records the statement when it is DDL on catalog objects; false leaves it to the store.</summary>
        public static bool TryRun(DB2Server server, List<SqlToken> s, string text)
        {
            if (s.Count < 3 || (server.Platform != "luw" && server.Platform != "iseries")) return false;
            return new DB2CatalogDdl(server, s, text).Run();
        }

        private bool Run()
        {
            string w0 = _s[0].Name, w1 = _s[1].Name;
            _k = 2;
            // IBM i records only its ALTER PROCEDURE and CREATE FUNCTION here.
            if (_server.Platform == "iseries")
                return _s[0].Is("ALTER") && _s[1].Is("PROCEDURE") ? AlterProcedureI() : _s[0].Is("CREATE") && _s[1].Is("FUNCTION") && CreateFunctionI();
            if (w0 == "CREATE" && w1 == "OR" && At("REPLACE")) { _k = 4; w1 = _s[3].Name + " REPLACE"; }
            if (w0 == "CREATE" && w1 == "UNIQUE" && At("INDEX")) { _k = 3; w1 = "INDEX"; }
            switch (w0 + " " + w1)
            {
                case "RENAME TABLE": return Rename();
                case "ALTER TABLE": return IsTable(PeekName()) && Alter();
                case "CREATE INDEX": return CreateIndex();
                case "DROP INDEX": return Drop("SYSCAT.INDEXES", "INDSCHEMA", "INDNAME", PeekName()) && DropIndexRows(Name());
                case "CREATE VIEW": case "CREATE VIEW REPLACE": return CreateView(w1.EndsWith("REPLACE"));
                case "DROP VIEW": return IsTable(PeekName()) && Drop("SYSCAT.VIEWS", "VIEWSCHEMA", "VIEWNAME", PeekName()) && Drop("SYSCAT.TABLES", "TABSCHEMA", "TABNAME", Name());
                case "CREATE TRIGGER": return CreateTrigger();
                case "DROP TRIGGER": return Drop("SYSCAT.TRIGGERS", "TRIGSCHEMA", "TRIGNAME", Name());
                case "CREATE PROCEDURE": case "CREATE PROCEDURE REPLACE": return CreateRoutine("P", w1.EndsWith("REPLACE"));
                case "CREATE FUNCTION": case "CREATE FUNCTION REPLACE": return CreateRoutine("F", w1.EndsWith("REPLACE"));
                case "DROP PROCEDURE": case "DROP FUNCTION": case "DROP SPECIFIC": return DropRoutine();
                case "ALTER MODULE": return AlterModule();
                case "CREATE ROLE": return CreateRole();
                case "COMMENT ON": return Comment();
            }
            if (w0 == "GRANT" || w0 == "REVOKE") return Authorize(w0 == "GRANT");
            return false;
        }

        // ---- tables ----

        private bool Rename()
        {
            string[] old = Name();
            Expect("TO");
            string name = _s[_k].Name;
            Require(IsTable(old), old);
            // The table's rows in every listed catalog table, triggers and references included,
            // move to the new name. DB2 instead refuses to rename a table that a view, trigger or
            // constraint references, and it rejects a new name that is already taken, which is not
            // checked here.
            foreach (string table in new[] { "TABLES", "COLUMNS", "INDEXES", "TABCONST", "KEYCOLUSE", "CHECKS", "REFERENCES", "TRIGGERS", "TABAUTH" })
                _server.Exec("UPDATE SYSCAT." + table + " SET TABNAME = ? WHERE TABSCHEMA = ? AND TABNAME = ?", name, old[0], old[1]);
            return true;
        }

        /// <summary>ALTER TABLE with its clauses one after another: ADD [COLUMN], ADD [CONSTRAINT n] key or check, ALTER [COLUMN] c SET DATA TYPE, DROP ....</summary>
        private bool Alter()
        {
            string[] t = Name();
            while (_k < _s.Count)
            {
                string verb = _s[_k++].Name;
                List<SqlToken> clause = Clause();
                string first = clause.Count > 0 ? clause[0].Name : "";
                if (verb == "ADD" && (first == "CONSTRAINT" || first == "PRIMARY" || first == "UNIQUE" || first == "CHECK" || first == "FOREIGN"))
                    AddConstraint(t, clause);
                else if (verb == "ADD")
                    AddColumn(t, first == "COLUMN" ? clause.Skip(1).ToList() : clause);
                else if (verb == "ALTER")
                {
                    int i = first == "COLUMN" ? 1 : 0;
                    int type = clause.FindIndex(x => x.Is("TYPE"));
                    Require(_server.Count("SYSCAT.COLUMNS WHERE TABSCHEMA = ? AND TABNAME = ? AND COLNAME = ?", t[0], t[1], clause[i].Name) > 0, new[] { t[1], clause[i].Name });
                    if (type > 0)
                    {
                        object[] dt = DataType(clause, type + 1);
                        _server.Exec("UPDATE SYSCAT.COLUMNS SET TYPENAME = ?, LENGTH = ?, SCALE = ? WHERE TABSCHEMA = ? AND TABNAME = ? AND COLNAME = ?", dt[0], dt[1], dt[2], t[0], t[1], clause[i].Name);
                    }
                }
                else if (verb == "DROP" && first == "PRIMARY")
                {
                    string name = Scalar("SELECT CONSTNAME FROM SYSCAT.TABCONST WHERE TABSCHEMA = ? AND TABNAME = ? AND TYPE = 'P'", t[0], t[1]);
                    Require(name != null, new[] { t[1], "PRIMARY KEY" });
                    DropConstraint(t, name);
                }
                else if (verb == "DROP" && first == "COLUMN")
                    _server.Exec("DELETE FROM SYSCAT.COLUMNS WHERE TABSCHEMA = ? AND TABNAME = ? AND COLNAME = ?", t[0], t[1], clause[1].Name);
                else if (verb == "DROP")
                {
                    string name = clause[clause.Count - 1].Name;
                    Require(_server.Count("SYSCAT.TABCONST WHERE TABSCHEMA = ? AND TABNAME = ? AND CONSTNAME = ?", t[0], t[1], name) > 0, new[] { t[1], name });
                    DropConstraint(t, name);
                }
                else
                    throw Error(-104, "42601", "An unexpected token \"" + verb + "\" was found.");
            }
            return true;
        }

        /// <summary>The tokens up to the next ADD, ALTER or DROP outside parentheses.</summary>
        private List<SqlToken> Clause()
        {
            var clause = new List<SqlToken>();
            for (int depth = 0; _k < _s.Count; _k++)
            {
                SqlToken t = _s[_k];
                if (depth == 0 && (t.Is("ADD") || t.Is("ALTER") || (t.Is("DROP") && !_s[_k - 1].Is("ON")))) break;
                if (t.IsPunct("(")) depth++;
                if (t.IsPunct(")")) depth--;
                clause.Add(t);
            }
            return clause;
        }

        private void AddColumn(string[] t, List<SqlToken> c)
        {
            string name = c[0].Name;
            if (_server.Count("SYSCAT.COLUMNS WHERE TABSCHEMA = ? AND TABNAME = ? AND COLNAME = ?", t[0], t[1], name) > 0)
                throw Error(-612, "42711", "\"" + name + "\" is a duplicate name.");
            object[] dt = DataType(c, 1);
            int def = c.FindIndex(x => x.Is("DEFAULT"));
            string defaultText = def > 0 && !c[def - 1].Is("BY") ? DB2SqlRewriter.Join(c.Skip(def + 1).TakeWhile(x => !x.Is("NOT") && !x.Is("GENERATED")).Select(x => new SqlToken(x.Kind, x.Text + " "))).Trim() : null;
            _server.Exec("INSERT INTO SYSCAT.COLUMNS (TABSCHEMA, TABNAME, COLNAME, COLNO, TYPESCHEMA, TYPENAME, LENGTH, SCALE, NULLS, IDENTITY, GENERATED, HIDDEN, \"DEFAULT\") " +
                "VALUES (?, ?, ?, (SELECT COUNT(*) FROM SYSCAT.COLUMNS WHERE TABSCHEMA = ? AND TABNAME = ?), 'SYSIBM', ?, ?, ?, ?, ?, ?, ' ', ?)",
                t[0], t[1], name, t[0], t[1], dt[0], dt[1], dt[2], c.Any(x => x.Is("NOT")) ? "N" : "Y", c.Any(x => x.Is("IDENTITY")) ? "Y" : "N",
                c.Any(x => x.Is("ALWAYS")) ? "A" : c.Any(x => x.Is("GENERATED")) ? "D" : " ", defaultText);
        }

        private void AddConstraint(string[] t, List<SqlToken> c)
        {
            int i = 0;
            string name = c[0].Is("CONSTRAINT") ? c[1].Name : "SQL" + DateTime.Now.ToString("yyMMddHHmmssfff");
            if (c[0].Is("CONSTRAINT")) i = 2;
            if (_server.Count("SYSCAT.TABCONST WHERE TABSCHEMA = ? AND TABNAME = ? AND CONSTNAME = ?", t[0], t[1], name) > 0)
                throw Error(-601, "42710", "The name of the object to be created is identical to the existing name \"" + name + "\" of type \"CONSTRAINT\".");
            string type = c[i].Is("PRIMARY") ? "P" : c[i].Is("UNIQUE") ? "U" : c[i].Is("CHECK") ? "K" : "F";
            if (type == "P" && _server.Count("SYSCAT.TABCONST WHERE TABSCHEMA = ? AND TABNAME = ? AND TYPE = 'P'", t[0], t[1]) > 0)
                throw Error(-624, "42889", "The table \"" + t[1] + "\" cannot have more than one primary key.");
            _server.Exec("INSERT INTO SYSCAT.TABCONST (CONSTNAME, TABSCHEMA, TABNAME, OWNER, DEFINER, TYPE, ENFORCED) VALUES (?, ?, ?, ?, ?, ?, 'Y')", name, t[0], t[1], User, User, type);
            int open = c.FindIndex(x => x.IsPunct("("));
            if (type == "K")
            {
                // TEXT here is the condition's tokens joined by single spaces, whereas DB2 keeps
                // the check condition as it was written.
                _server.Exec("INSERT INTO SYSCAT.CHECKS (CONSTNAME, OWNER, DEFINER, TABSCHEMA, TABNAME, QUALIFIER, TYPE, TEXT) VALUES (?, ?, ?, ?, ?, ?, 'C', ?)",
                    name, User, User, t[0], t[1], t[0], Between(c, open));
                return;
            }
            List<string> columns = Names(c, open);
            for (int n = 0; n < columns.Count; n++)
                _server.Exec("INSERT INTO SYSCAT.KEYCOLUSE (CONSTNAME, TABSCHEMA, TABNAME, COLNAME, COLSEQ) VALUES (?, ?, ?, ?, ?)", name, t[0], t[1], columns[n], n + 1);
            if (type == "F")
            {
                int refs = c.FindIndex(x => x.Is("REFERENCES"));
                bool qualified = c[refs + 2].IsPunct(".");
                string refSchema = qualified ? c[refs + 1].Name : _server.Registers.CurrentSchema, refTable = c[refs + (qualified ? 3 : 1)].Name;
                Require(IsTable(new[] { refSchema, refTable }), new[] { refSchema, refTable });
                int delete = c.FindIndex(x => x.Is("DELETE"));
                // UPDATERULE is always A here, where DB2 records R for ON UPDATE RESTRICT. A
                // missing or unrecognised delete rule also gives A.
                _server.Exec("INSERT INTO SYSCAT.REFERENCES (CONSTNAME, TABSCHEMA, TABNAME, OWNER, DEFINER, REFKEYNAME, REFTABSCHEMA, REFTABNAME, COLCOUNT, DELETERULE, UPDATERULE, FK_COLNAMES, PK_COLNAMES) " +
                    "VALUES (?, ?, ?, ?, ?, (SELECT CONSTNAME FROM SYSCAT.TABCONST WHERE TABSCHEMA = ? AND TABNAME = ? AND TYPE = 'P'), ?, ?, ?, ?, 'A', ?, ?)",
                    name, t[0], t[1], User, User, refSchema, refTable, refSchema, refTable, columns.Count,
                    delete < 0 ? "A" : c[delete + 1].Is("CASCADE") ? "C" : c[delete + 1].Is("SET") ? "N" : c[delete + 1].Is("RESTRICT") ? "R" : "A",
                    " " + string.Join(" ", columns), " " + string.Join(" ", Names(c, c.FindIndex(refs, x => x.IsPunct("(")))));
            }
        }

        private void DropConstraint(string[] t, string name)
        {
            foreach (string table in new[] { "TABCONST", "KEYCOLUSE", "CHECKS", "REFERENCES" })
                _server.Exec("DELETE FROM SYSCAT." + table + " WHERE TABSCHEMA = ? AND TABNAME = ? AND CONSTNAME = ?", t[0], t[1], name);
        }

        // ---- indexes, views, triggers ----

        private bool CreateIndex()
        {
            string[] i = Name();
            Expect("ON");
            string[] t = Name();
            if (!IsTable(t)) return false;
            if (_server.Count("SYSCAT.INDEXES WHERE INDSCHEMA = ? AND INDNAME = ?", i[0], i[1]) > 0)
                throw Error(-601, "42710", "The name of the object to be created is identical to the existing name \"" + i[0] + "." + i[1] + "\" of type \"INDEX\".");
            var columns = new List<string>();
            var orders = new List<string>();
            foreach (List<SqlToken> part in Parts(_s, _k))
            {
                columns.Add(part[0].Name);
                orders.Add(part.Count > 1 && part[1].Is("DESC") ? "D" : "A");
            }
            // The options after the key: CLUSTER, PCTFREE n, MINPCTUSED n, ALLOW|DISALLOW REVERSE SCANS,
            // or for an XML index GENERATE KEY USING XMLPATTERN 'pattern' AS SQL type.
            List<SqlToken> options = _s.Skip(_s.FindIndex(_k, x => x.IsPunct(")")) + 1).ToList();
            int pctFree = options.FindIndex(x => x.Is("PCTFREE")), minPctUsed = options.FindIndex(x => x.Is("MINPCTUSED")), pattern = options.FindIndex(x => x.Is("XMLPATTERN"));
            _server.Exec("INSERT INTO SYSCAT.INDEXES (INDSCHEMA, INDNAME, OWNER, DEFINER, TABSCHEMA, TABNAME, COLNAMES, UNIQUERULE, COLCOUNT, INDEXTYPE, PCTFREE, MINPCTUSED, REVERSE_SCANS, USER_DEFINED) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, 1)",
                i[0], i[1], User, User, t[0], t[1], string.Concat(columns.Select((c, n) => (orders[n] == "D" ? "-" : "+") + c)), _s[1].Is("UNIQUE") ? "U" : "D", columns.Count,
                pattern >= 0 ? "XVIL" : options.Any(x => x.Is("CLUSTER")) ? "CLUS" : "REG", pctFree >= 0 ? int.Parse(options[pctFree + 1].Text) : 10,
                minPctUsed >= 0 ? int.Parse(options[minPctUsed + 1].Text) : 0, options.Any(x => x.Is("DISALLOW")) ? "N" : "Y");
            if (pattern >= 0)
                _server.Exec("INSERT INTO SYSIBM.SYSINDEXXMLPATTERNS (INDSCHEMA, INDNAME, PINDNAME, PATTERN, DATATYPE) VALUES (?, ?, ?, ?, ?)", i[0], i[1], i[1],
                    options[pattern + 1].StringValue, string.Concat(options.Skip(options.FindIndex(x => x.Is("SQL")) + 1).Select(x => x.Text)));
            for (int n = 0; n < columns.Count; n++)
                _server.Exec("INSERT INTO SYSCAT.INDEXCOLUSE (INDSCHEMA, INDNAME, COLNAME, COLSEQ, COLORDER) VALUES (?, ?, ?, ?, ?)", i[0], i[1], columns[n], n + 1, orders[n]);
            return true;
        }

        /// <summary>The dropped index's columns and XML pattern.</summary>
        private bool DropIndexRows(string[] i)
        {
            _server.Exec("DELETE FROM SYSCAT.INDEXCOLUSE WHERE INDSCHEMA = ? AND INDNAME = ?", i[0], i[1]);
            _server.Exec("DELETE FROM SYSIBM.SYSINDEXXMLPATTERNS WHERE INDSCHEMA = ? AND INDNAME = ?", i[0], i[1]);
            return true;
        }

        private bool CreateView(bool replace)
        {
            string[] v = Name();
            if (_server.Count("SYSCAT.SCHEMATA WHERE SCHEMANAME = ?", v[0]) == 0) return false;
            if (IsTable(v) && !replace)
                throw Error(-601, "42710", "The name of the object to be created is identical to the existing name \"" + v[0] + "." + v[1] + "\" of type \"VIEW\".");
            _server.Exec("DELETE FROM SYSCAT.TABLES WHERE TABSCHEMA = ? AND TABNAME = ?", v[0], v[1]);
            _server.Exec("DELETE FROM SYSCAT.VIEWS WHERE VIEWSCHEMA = ? AND VIEWNAME = ?", v[0], v[1]);
            _server.Exec("INSERT INTO SYSCAT.TABLES (TABSCHEMA, TABNAME, OWNER, DEFINER, TYPE, STATUS, CREATE_TIME) VALUES (?, ?, ?, ?, 'V', 'N', ?)", v[0], v[1], User, User, DateTime.Now);
            // VIEWCHECK is C whenever a CHECK word appears, so WITH LOCAL CHECK OPTION gives C
            // where DB2 records L. READONLY is always N, where DB2 records Y for a view it cannot
            // update.
            _server.Exec("INSERT INTO SYSCAT.VIEWS (VIEWSCHEMA, VIEWNAME, OWNER, DEFINER, SEQNO, VIEWCHECK, READONLY, VALID, QUALIFIER, TEXT) VALUES (?, ?, ?, ?, 1, ?, 'N', 'Y', ?, ?)",
                v[0], v[1], User, User, _s.Any(x => x.Is("CHECK")) ? "C" : "N", _server.Registers.CurrentSchema, _text.Trim());
            return true;
        }

        private bool CreateTrigger()
        {
            string[] tr = Name();
            int on = _s.FindIndex(_k, x => x.Is("ON"));
            _k = on + 1;
            string[] t = Name();
            if (!IsTable(t)) return false;
            if (_server.Count("SYSCAT.TRIGGERS WHERE TRIGSCHEMA = ? AND TRIGNAME = ?", tr[0], tr[1]) > 0)
                throw Error(-601, "42710", "The name of the object to be created is identical to the existing name \"" + tr[0] + "." + tr[1] + "\" of type \"TRIGGER\".");
            List<SqlToken> head = _s.Take(on).ToList();
            _server.Exec("INSERT INTO SYSCAT.TRIGGERS (TRIGSCHEMA, TRIGNAME, OWNER, DEFINER, TABSCHEMA, TABNAME, TRIGTIME, TRIGEVENT, GRANULARITY, VALID, CREATE_TIME, QUALIFIER, TEXT) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, 'Y', ?, ?, ?)",
                tr[0], tr[1], User, User, t[0], t[1], head.Any(x => x.Is("BEFORE")) ? "B" : head.Any(x => x.Is("AFTER")) ? "A" : "I",
                head.Any(x => x.Is("INSERT")) ? "I" : head.Any(x => x.Is("UPDATE")) ? "U" : "D", _s.Any(x => x.Is("STATEMENT")) ? "S" : "R", DateTime.Now, _server.Registers.CurrentSchema, _text.Trim());
            return true;
        }

        // ---- routines ----

        private bool CreateRoutine(string type, bool replace)
        {
            string[] r = Name();
            int parms = _k < _s.Count && _s[_k].IsPunct("(") ? Parts(_s, _k).Count(p => p.Count > 0) : 0;
            int specific = _s.FindIndex(x => x.Is("SPECIFIC"));
            if (specific > 0 && specific + 2 < _s.Count && _s[specific + 2].IsPunct(".")) specific += 2;
            string specificName = specific > 0 ? _s[specific + 1].Name : "SQL" + DateTime.Now.ToString("yyMMddHHmmssfff");
            // Only schema, name, routine type and parameter count identify an existing routine.
            // DB2 also tells functions with the same count apart by their parameter types, so two
            // such functions clash here but not on the server.
            string existing = Scalar("SELECT SPECIFICNAME FROM SYSCAT.ROUTINES WHERE ROUTINESCHEMA = ? AND ROUTINENAME = ? AND ROUTINETYPE = ? AND PARM_COUNT = ?", r[0], r[1], type, parms);
            if (existing != null && !replace)
                throw Error(-454, "42723", "A routine with the same signature already exists in the schema, module, or compound block where it is defined (" + r[0] + "." + r[1] + ").");
            if (existing != null)
                DeleteRoutine(r[0], existing, true);
            int language = _s.FindIndex(x => x.Is("LANGUAGE"));
            int mode;
            lock (s_compileMode) s_compileMode.TryGetValue(_server.Folder, out mode);
            _server.Exec("INSERT INTO SYSCAT.ROUTINES (ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE, OWNER, DEFINER, SPECIFICNAME, ORIGIN, PARM_COUNT, LANGUAGE, VALID, CREATE_TIME, DEBUG_MODE, TEXT) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, 'Y', ?, ?, ?)",
                r[0], r[1], type, User, User, specificName, language < 0 || _s[language + 1].Is("SQL") ? "Q" : "E", parms, language < 0 ? "SQL" : _s[language + 1].Name, DateTime.Now, mode == 1 ? "ALLOW" : "DISALLOW", _text.Trim());
            // This PROCEDURES row always says LANGUAGE SQL and ORIGIN Q, even when the LANGUAGE
            // clause names another language. DB2 records the real language and origin here, as the
            // ROUTINES row above does.
            if (type == "P")
                _server.Exec("INSERT INTO SYSCAT.PROCEDURES (PROCSCHEMA, PROCNAME, SPECIFICNAME, DEFINER, PARM_COUNT, ORIGIN, CREATE_TIME, LANGUAGE, VALID, TEXT) VALUES (?, ?, ?, ?, ?, 'Q', ?, 'SQL', 'Y', ?)",
                    r[0], r[1], specificName, User, parms, DateTime.Now, _text.Trim());
            else
            {
                string functionType = _s.Any(x => x.Is("TABLE")) ? "T" : "S";
                _server.Exec("INSERT INTO SYSCAT.FUNCTIONS (METHOD, FUNCSCHEMA, FUNCNAME, SPECIFICNAME, DEFINER, ORIGIN, TYPE, PARM_COUNT, CREATE_TIME, LANGUAGE) VALUES ('N', ?, ?, ?, ?, 'Q', ?, ?, ?, ?)",
                    r[0], r[1], specificName, User, functionType, parms, DateTime.Now, language < 0 ? "SQL" : _s[language + 1].Name);
                _server.Exec("UPDATE SYSCAT.ROUTINES SET ASSIGN_FUNCTION = 'N', FUNCTIONTYPE = ? WHERE ROUTINESCHEMA = ? AND SPECIFICNAME = ?", functionType, r[0], specificName);
            }
            AddParameters(r, type, specificName, parms > 0 ? _k : -1);
            // A replaced routine keeps its grants, as a 9.7 server does.
            if (existing != null)
                _server.Exec("UPDATE SYSCAT.ROUTINEAUTH SET SPECIFICNAME = ? WHERE SCHEMA = ? AND SPECIFICNAME = ?", specificName, r[0], existing);
            return true;
        }

        /// <summary>
        /// The routine's parameter rows (P for IN, O for OUT, B for INOUT) and a function's result
        /// rows (C for a scalar result, R for each column of a returned table), in the catalog
        /// tables that the providers read.
        /// </summary>
        private void AddParameters(string[] r, string type, string specificName, int open)
        {
            var rows = new List<object[]>();
            if (open >= 0)
                foreach (List<SqlToken> p in Parts(_s, open).Where(p => p.Count > 0))
                {
                    int i = p[0].Is("IN") || p[0].Is("OUT") || p[0].Is("INOUT") ? 1 : 0;
                    rows.Add(new object[] { p[i].Name, i == 0 || p[0].Is("IN") ? "P" : p[0].Is("OUT") ? "O" : "B", rows.Count + 1, DataType(p, i + 1) });
                }
            int returns = _s.FindIndex(x => x.Is("RETURNS"));
            if (type == "F" && returns > 0 && At(returns + 1, "TABLE"))
                foreach (List<SqlToken> c in Parts(_s, returns + 2).Where(c => c.Count > 1))
                    rows.Add(new object[] { c[0].Name, "R", rows.Count(x => (string)x[1] == "R") + 1, DataType(c, 1) });
            else if (type == "F" && returns > 0)
                rows.Add(new object[] { null, "C", 0, DataType(_s, returns + 1) });
            _server.Exec("UPDATE SYSCAT.ROUTINES SET RESULT_COLS = ? WHERE ROUTINESCHEMA = ? AND SPECIFICNAME = ?", Math.Max(1, rows.Count(x => (string)x[1] == "R")), r[0], specificName);
            foreach (object[] row in rows)
            {
                object[] dt = (object[])row[3];
                _server.Exec("INSERT INTO SYSCAT.ROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES (?, ?, ?, ?, ?, ?, 'SYSIBM', ?, ?, ?)",
                    r[0], r[1], specificName, row[0], row[1], row[2], dt[0], dt[1], dt[2]);
                _server.Exec("INSERT INTO SYSIBM.SYSROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES (?, ?, ?, ?, ?, ?, ?, 'SYSIBM', ?, ?, ?)",
                    r[0], r[1], type, specificName, row[0], row[1], row[2], dt[0], dt[1], dt[2]);
                if (type == "P")
                    _server.Exec("INSERT INTO SYSCAT.PROCPARMS (PROCSCHEMA, PROCNAME, SPECIFICNAME, ORDINAL, PARMNAME, TYPESCHEMA, TYPENAME, LENGTH, SCALE, PARM_MODE) VALUES (?, ?, ?, ?, ?, 'SYSIBM', ?, ?, ?, ?)",
                        r[0], r[1], specificName, row[2], row[0], dt[0], dt[1], dt[2], (string)row[1] == "P" ? "IN" : (string)row[1] == "O" ? "OUT" : "INOUT");
                else
                    _server.Exec("INSERT INTO SYSCAT.FUNCPARMS (FUNCSCHEMA, FUNCNAME, SPECIFICNAME, ROWTYPE, ORDINAL, PARMNAME, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES (?, ?, ?, ?, ?, ?, 'SYSIBM', ?, ?, ?)",
                        r[0], r[1], specificName, row[1], row[2], row[0], dt[0], dt[1], dt[2]);
            }
        }

        private bool DropRoutine()
        {
            bool specific = _s[1].Is("SPECIFIC");
            string type = _s[specific ? 2 : 1].Is("PROCEDURE") ? "P" : "F";
            _k = specific ? 3 : 2;
            string[] r = Name();
            // Without SPECIFIC, the first routine of that name is taken. DB2 instead rejects the
            // drop when more than one routine has the name.
            string name = specific ? r[1] : Scalar("SELECT SPECIFICNAME FROM SYSCAT.ROUTINES WHERE ROUTINESCHEMA = ? AND ROUTINENAME = ? AND ROUTINETYPE = ?", r[0], r[1], type);
            Require(name != null && _server.Count("SYSCAT.ROUTINES WHERE ROUTINESCHEMA = ? AND SPECIFICNAME = ?", r[0], name) > 0, r);
            DeleteRoutine(r[0], name);
            return true;
        }

        /// <summary>ALTER MODULE m DROP PROCEDURE|FUNCTION name: the module's routine of that name; other forms are left to the store.</summary>
        private bool AlterModule()
        {
            string[] m = Name();
            if (!At("DROP") || !(At(_k + 1, "PROCEDURE") || At(_k + 1, "FUNCTION"))) return false;
            string type = _s[_k + 1].Name.Substring(0, 1), name = _s[_k + 2].Name;
            string specificName = Scalar("SELECT SPECIFICNAME FROM SYSCAT.ROUTINES WHERE ROUTINESCHEMA = ? AND ROUTINEMODULENAME = ? AND ROUTINENAME = ? AND ROUTINETYPE = ?", m[0], m[1], name, type);
            Require(specificName != null, new[] { m[0], m[1], name });
            DeleteRoutine(m[0], specificName);
            return true;
        }

        private void DeleteRoutine(string schema, string specificName, bool keepGrants = false)
        {
            _server.Exec("DELETE FROM SYSCAT.ROUTINES WHERE ROUTINESCHEMA = ? AND SPECIFICNAME = ?", schema, specificName);
            _server.Exec("DELETE FROM SYSCAT.PROCEDURES WHERE PROCSCHEMA = ? AND SPECIFICNAME = ?", schema, specificName);
            _server.Exec("DELETE FROM SYSCAT.FUNCTIONS WHERE FUNCSCHEMA = ? AND SPECIFICNAME = ?", schema, specificName);
            if (!keepGrants)
                _server.Exec("DELETE FROM SYSCAT.ROUTINEAUTH WHERE SCHEMA = ? AND SPECIFICNAME = ?", schema, specificName);
            foreach (string table in new[] { "SYSCAT.ROUTINEPARMS", "SYSIBM.SYSROUTINEPARMS" })
                _server.Exec("DELETE FROM " + table + " WHERE ROUTINESCHEMA = ? AND SPECIFICNAME = ?", schema, specificName);
            _server.Exec("DELETE FROM SYSCAT.PROCPARMS WHERE PROCSCHEMA = ? AND SPECIFICNAME = ?", schema, specificName);
            _server.Exec("DELETE FROM SYSCAT.FUNCPARMS WHERE FUNCSCHEMA = ? AND SPECIFICNAME = ?", schema, specificName);
        }

        /// <summary>
        /// IBM i: ALTER PROCEDURE name [(types)] [REPLACE [(parameters)]] [RESULT SETS n] [ALLOW|DISALLOW|DISABLE DEBUG MODE] [BEGIN ... END]:
        /// the procedure's parameters, options and body in its QSYS2 rows, in place; its other rows stay.
        /// </summary>
        private bool AlterProcedureI()
        {
            string[] r = Name();
            List<string> types = _k < _s.Count && _s[_k].IsPunct("(") ? PartsAt(_s, ref _k).Select(p => (string)DataType(p, 0)[0]).ToList() : null;
            List<string[]> found = _server.Query("SELECT SPECIFIC_SCHEMA, SPECIFIC_NAME FROM QSYS2.SYSROUTINES WHERE ROUTINE_SCHEMA = ? AND ROUTINE_NAME = ? AND ROUTINE_TYPE = 'PROCEDURE'", r[0], r[1]).Rows.Cast<DataRow>()
                .Select(x => new[] { Convert.ToString(x[0]).Trim(), Convert.ToString(x[1]).Trim() })
                .Where(n => types == null || ParameterTypesI(n[0], n[1]).SequenceEqual(types)).ToList();
            Require(found.Count > 0, r);
            if (found.Count > 1) throw Error(-476, "42725", "Reference to routine " + r[0] + "." + r[1] + " was not unique.");
            string[] sp = found[0];
            if (At("REPLACE"))
            {
                _k++;
                List<List<SqlToken>> parms = PartsAt(_s, ref _k);
                _server.Exec("DELETE FROM QSYS2.SYSPARMS WHERE SPECIFIC_SCHEMA = ? AND SPECIFIC_NAME = ?", sp[0], sp[1]);
                var modes = new List<string>();
                foreach (List<SqlToken> p in parms)
                {
                    int i = p[0].Is("IN") || p[0].Is("OUT") || p[0].Is("INOUT") ? 1 : 0;
                    modes.Add(i == 0 ? "IN" : p[0].Name);
                    AddParameterI(sp, modes.Count, modes[modes.Count - 1], p[i].Name, DataType(p, i + 1), "P");
                }
                object[] counts = { modes.Count(m => m == "IN"), modes.Count(m => m == "OUT"), modes.Count(m => m == "INOUT"), sp[0], sp[1] };
                _server.Exec("UPDATE QSYS2.SYSPROCS SET IN_PARMS = ?, OUT_PARMS = ?, INOUT_PARMS = ? WHERE SPECIFIC_SCHEMA = ? AND SPECIFIC_NAME = ?", counts);
                _server.Exec("UPDATE QSYS2.SYSROUTINE SET IN_PARMS = ?, OUT_PARMS = ?, INOUT_PARMS = ? WHERE SPECSCHEMA = ? AND SPECNAME = ?", counts);
            }
            // The options that the catalog keeps, up to the body.
            for (; _k < _s.Count && !At("BEGIN"); _k++)
            {
                if (At("RESULT") && At(_k + 1, "SETS") && _k + 2 < _s.Count)
                {
                    _server.Exec("UPDATE QSYS2.SYSPROCS SET RESULT_SETS = ? WHERE SPECIFIC_SCHEMA = ? AND SPECIFIC_NAME = ?", int.Parse(_s[_k + 2].Text), sp[0], sp[1]);
                    _server.Exec("UPDATE QSYS2.SYSROUTINE SET RESULTS = ? WHERE SPECSCHEMA = ? AND SPECNAME = ?", int.Parse(_s[_k + 2].Text), sp[0], sp[1]);
                }
                else if ((At("ALLOW") || At("DISALLOW") || At("DISABLE")) && At(_k + 1, "DEBUG"))
                    _server.Exec("UPDATE QSYS2.SYSROUTINE SET DEBUG_MODE = ? WHERE SPECSCHEMA = ? AND SPECNAME = ?", _s[_k].Name, sp[0], sp[1]);
            }
            if (_k < _s.Count)
                _server.Exec("UPDATE QSYS2.SYSROUTINES SET ROUTINE_DEFINITION = ? WHERE SPECIFIC_SCHEMA = ? AND SPECIFIC_NAME = ?", From(_k), sp[0], sp[1]);
            return true;
        }

        /// <summary>
        /// IBM i: CREATE FUNCTION name (parameters) RETURNS type [SPECIFIC s] ... RETURN expression (or BEGIN ... END),
        /// an SQL scalar function: its SYSFUNCS and SYSROUTINES rows (the body as ROUTINE_DEFINITION) and its
        /// parameters and result (ROW_TYPE R) in SYSPARMS. Without SPECIFIC the specific name is the name, or
        /// when that is taken its first five characters and a number, as the server makes one; other functions
        /// are left to the store.
        /// </summary>
        private bool CreateFunctionI()
        {
            string[] r = Name();
            List<List<SqlToken>> parms = PartsAt(_s, ref _k);
            int returns = _s.FindIndex(x => x.Is("RETURNS")), body = returns < 0 ? -1 : _s.FindIndex(returns, x => x.Is("RETURN") || x.Is("BEGIN"));
            if (body < 0 || At(returns + 1, "TABLE")) return false;
            List<object[]> dataTypes = parms.Select(p => DataType(p, 1)).ToList();
            List<string> types = dataTypes.Select(t => (string)t[0]).ToList();
            if (_server.Query("SELECT SPECIFIC_NAME FROM QSYS2.SYSFUNCS WHERE ROUTINE_SCHEMA = ? AND ROUTINE_NAME = ?", r[0], r[1]).Rows.Cast<DataRow>()
                .Any(f => ParameterTypesI(r[0], Convert.ToString(f[0]).Trim()).SequenceEqual(types)))
                throw Error(-454, "42723", "Function or procedure " + r[1] + " in " + r[0] + " with the same signature already exists.");
            int specific = _s.FindIndex(0, body, x => x.Is("SPECIFIC"));
            if (specific > 0 && _s[specific + 2].IsPunct(".")) specific += 2;
            string[] sp = { r[0], specific > 0 ? _s[specific + 1].Name : r[1] };
            for (int n = 1; specific < 0 && _server.Count("QSYS2.SYSROUTINES WHERE SPECIFIC_SCHEMA = ? AND SPECIFIC_NAME = ?", sp[0], sp[1]) > 0; n++)
                sp[1] = r[1].Substring(0, Math.Min(5, r[1].Length)) + n.ToString("00000");
            int deterministic = _s.FindIndex(0, body, x => x.Is("DETERMINISTIC"));
            _server.Exec("INSERT INTO QSYS2.SYSFUNCS (SPECIFIC_SCHEMA, SPECIFIC_NAME, ROUTINE_SCHEMA, ROUTINE_NAME, ROUTINE_DEFINER, IN_PARMS, IS_DETERMINISTIC, PARAMETER_STYLE, SQL_DATA_ACCESS, FUNCTION_ORIGIN, " +
                "FUNCTION_TYPE, IS_NULL_CALL, FINAL_CALL, EXTERNAL_ACTION, NUMBER_OF_RESULTS, PARALLELIZABLE) VALUES (?, ?, ?, ?, ?, ?, ?, 'SQL', 'CONTAINS', 'Q', 'S', 'YES', 'NO', 'NO', 1, 'YES')",
                sp[0], sp[1], r[0], r[1], User, parms.Count, deterministic > 0 && !At(deterministic - 1, "NOT") ? "YES" : "NO");
            _server.Exec("INSERT INTO QSYS2.SYSROUTINES (SPECIFIC_SCHEMA, SPECIFIC_NAME, ROUTINE_SCHEMA, ROUTINE_NAME, ROUTINE_TYPE, ROUTINE_DEFINITION) VALUES (?, ?, ?, ?, 'FUNCTION', ?)", sp[0], sp[1], r[0], r[1], From(body));
            for (int i = 0; i < parms.Count; i++)
                AddParameterI(sp, i + 1, "IN", parms[i][0].Name, dataTypes[i], "P");
            AddParameterI(sp, parms.Count + 1, null, null, DataType(_s, returns + 1), "R");
            return true;
        }

        /// <summary>The data types of an IBM i routine's parameters (ROW_TYPE P, or none given), in order: its signature.</summary>
        private IEnumerable<string> ParameterTypesI(string schema, string specificName)
        {
            return _server.Query("SELECT DATA_TYPE FROM QSYS2.SYSPARMS WHERE SPECIFIC_SCHEMA = ? AND SPECIFIC_NAME = ? AND COALESCE(ROW_TYPE, 'P') = 'P' ORDER BY ORDINAL_POSITION",
                schema, specificName).Rows.Cast<DataRow>().Select(x => Convert.ToString(x[0]).Trim());
        }

        /// <summary>An IBM i routine's parameter row (ROW_TYPE P) or a function's result row (R, no mode or name) in QSYS2.SYSPARMS.</summary>
        private void AddParameterI(string[] sp, int ordinal, string mode, string name, object[] dt, string rowType)
        {
            string type = (string)dt[0];
            object precision = type == "INTEGER" ? 10 : type == "SMALLINT" ? 5 : type == "BIGINT" ? 19 : type == "DECIMAL" || type == "NUMERIC" ? ((int)dt[1] == 0 ? 5 : dt[1]) : null;
            _server.Exec("INSERT INTO QSYS2.SYSPARMS (SPECIFIC_SCHEMA, SPECIFIC_NAME, ORDINAL_POSITION, PARAMETER_MODE, PARAMETER_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE, IS_NULLABLE, AS_LOCATOR, ROW_TYPE) " +
                "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, 'YES', 'NO', ?)", sp[0], sp[1], ordinal, mode, name, type,
                type.Contains("CHAR") || type.EndsWith("LOB") ? dt[1] : null, precision, precision == null ? null : dt[2], rowType);
        }

        /// <summary>The statement's text from the significant token at k on, as written.</summary>
        private string From(int k)
        {
            List<SqlToken> all = DB2SqlRewriter.Tokenize(_text);
            return DB2SqlRewriter.Join(all.Skip(all.IndexOf(DB2SqlRewriter.Significant(all)[k]))).Trim();
        }

        // ---- authorization and comments ----

        private bool CreateRole()
        {
            string role = _s[2].Name;
            if (_server.Count("SYSCAT.ROLES WHERE ROLENAME = ?", role) > 0)
                throw Error(-601, "42710", "The name of the object to be created is identical to the existing name \"" + role + "\" of type \"ROLE\".");
            _server.Exec("INSERT INTO SYSCAT.ROLES (ROLENAME, CREATE_TIME) VALUES (?, ?)", role, DateTime.Now);
            return true;
        }

        /// <summary>GRANT|REVOKE privileges ON [TABLE] t or ON [SPECIFIC] PROCEDURE|FUNCTION r TO|FROM [USER|GROUP|ROLE] name, ... [WITH GRANT OPTION].</summary>
        private bool Authorize(bool grant)
        {
            int on = _s.FindIndex(x => x.Is("ON"));
            if (on < 0) return false;
            List<string> privileges = Parts(_s, 0, on).Select(p => p[p.Count - 1].Name).ToList();
            if (privileges.Count == 1 && _s[1].Is("ALL")) privileges = new List<string> { "ALTER", "DELETE", "INDEX", "INSERT", "SELECT", "REFERENCES", "UPDATE" };
            _k = on + 1;
            bool specific = At(_k, "SPECIFIC");
            string routine = At(_k + (specific ? 1 : 0), "PROCEDURE") ? "P" : At(_k + (specific ? 1 : 0), "FUNCTION") ? "F" : null;
            if (routine != null || At(_k, "TABLE")) _k += routine != null ? (specific ? 2 : 1) : 1;
            string[] o = Name();
            if (_k < _s.Count && _s[_k].IsPunct("(")) _k = _s.FindIndex(_k, x => x.IsPunct(")")) + 1;
            string specificName = routine == null ? null : specific ? o[1] : Scalar("SELECT SPECIFICNAME FROM SYSCAT.ROUTINES WHERE ROUTINESCHEMA = ? AND ROUTINENAME = ? AND ROUTINETYPE = ?", o[0], o[1], routine);
            if (routine == null && !IsTable(o)) return false;
            Require(routine == null || (specificName != null && _server.Count("SYSCAT.ROUTINES WHERE ROUTINESCHEMA = ? AND SPECIFICNAME = ?", o[0], specificName) > 0), o);
            _k++;
            string value = grant ? (_s.Any(x => x.Is("OPTION")) ? "G" : "Y") : "N";
            for (; _k < _s.Count && !_s[_k].Is("WITH") && !_s[_k].Is("BY"); _k++)
            {
                if (_s[_k].IsPunct(",")) continue;
                string kind = _s[_k].Is("USER") ? "U" : _s[_k].Is("GROUP") ? "G" : _s[_k].Is("ROLE") ? "R" : null;
                if (kind != null) _k++;
                string grantee = _s[_k].Name;
                if (routine != null)
                {
                    _server.Exec("DELETE FROM SYSCAT.ROUTINEAUTH WHERE GRANTEE = ? AND SCHEMA = ? AND SPECIFICNAME = ?", grantee, o[0], specificName);
                    if (grant)
                        _server.Exec("INSERT INTO SYSCAT.ROUTINEAUTH (GRANTOR, GRANTEE, GRANTEETYPE, SCHEMA, SPECIFICNAME, ROUTINETYPE, EXECUTEAUTH) VALUES (?, ?, ?, ?, ?, ?, ?)", User, grantee, kind ?? "U", o[0], specificName, routine, value);
                    continue;
                }
                if (_server.Count("SYSCAT.TABAUTH WHERE GRANTEE = ? AND TABSCHEMA = ? AND TABNAME = ?", grantee, o[0], o[1]) == 0)
                    _server.Exec("INSERT INTO SYSCAT.TABAUTH (GRANTOR, GRANTEE, GRANTEETYPE, TABSCHEMA, TABNAME, CONTROLAUTH, ALTERAUTH, DELETEAUTH, INDEXAUTH, INSERTAUTH, SELECTAUTH, REFAUTH, UPDATEAUTH) VALUES (?, ?, ?, ?, ?, 'N', 'N', 'N', 'N', 'N', 'N', 'N', 'N')", User, grantee, kind ?? "U", o[0], o[1]);
                foreach (string privilege in privileges)
                    _server.Exec("UPDATE SYSCAT.TABAUTH SET " + (privilege == "REFERENCES" ? "REF" : privilege) + "AUTH = ? WHERE GRANTEE = ? AND TABSCHEMA = ? AND TABNAME = ?", value, grantee, o[0], o[1]);
            }
            return true;
        }

        /// <summary>COMMENT ON TABLE|VIEW|COLUMN|INDEX|TRIGGER|CONSTRAINT|[SPECIFIC] PROCEDURE|FUNCTION name IS 'text': the REMARKS of its row.</summary>
        private bool Comment()
        {
            string kind = _s[2].Name;
            _k = 3;
            if (kind == "SPECIFIC") { kind = "SPECIFIC " + _s[3].Name; _k = 4; }
            List<string> parts = new List<string>();
            for (; _k < _s.Count && !_s[_k].Is("IS"); _k++)
                if (_s[_k].IsIdentifier) parts.Add(_s[_k].Name);
                else if (_s[_k].IsPunct("(")) _k = _s.FindIndex(_k, x => x.IsPunct(")"));
            string text = _s[_s.Count - 1].StringValue;
            if (parts.Count == 1 || (parts.Count == 2 && (kind == "COLUMN" || kind == "CONSTRAINT"))) parts.Insert(0, _server.Registers.CurrentSchema);
            int rows;
            switch (kind)
            {
                case "TABLE": case "VIEW": rows = _server.Exec("UPDATE SYSCAT.TABLES SET REMARKS = ? WHERE TABSCHEMA = ? AND TABNAME = ?", text, parts[0], parts[1]); break;
                case "COLUMN": rows = _server.Exec("UPDATE SYSCAT.COLUMNS SET REMARKS = ? WHERE TABSCHEMA = ? AND TABNAME = ? AND COLNAME = ?", text, parts[0], parts[1], parts[2]); break;
                case "CONSTRAINT": rows = _server.Exec("UPDATE SYSCAT.TABCONST SET REMARKS = ? WHERE TABSCHEMA = ? AND TABNAME = ? AND CONSTNAME = ?", text, parts[0], parts[1], parts[2]); break;
                case "INDEX": rows = _server.Exec("UPDATE SYSCAT.INDEXES SET REMARKS = ? WHERE INDSCHEMA = ? AND INDNAME = ?", text, parts[0], parts[1]); break;
                case "TRIGGER": rows = _server.Exec("UPDATE SYSCAT.TRIGGERS SET REMARKS = ? WHERE TRIGSCHEMA = ? AND TRIGNAME = ?", text, parts[0], parts[1]); break;
                case "PROCEDURE": case "FUNCTION":
                    rows = _server.Exec("UPDATE SYSCAT.ROUTINES SET REMARKS = ? WHERE ROUTINESCHEMA = ? AND ROUTINENAME = ? AND ROUTINETYPE = ?", text, parts[0], parts[1], kind.Substring(0, 1)); break;
                case "SPECIFIC PROCEDURE": case "SPECIFIC FUNCTION":
                    rows = _server.Exec("UPDATE SYSCAT.ROUTINES SET REMARKS = ? WHERE ROUTINESCHEMA = ? AND SPECIFICNAME = ?", text, parts[0], parts[1]); break;
                default: return false;
            }
            Require(rows > 0, parts.ToArray());
            return true;
        }

        // ---- helpers ----

        private string User
        {
            get { return _server.Registers.User; }
        }

        private bool At(string word)
        {
            return At(_k, word);
        }

        private bool At(int k, string word)
        {
            return k < _s.Count && _s[k].Is(word);
        }

        private void Expect(string word)
        {
            if (!At(word)) throw Error(-104, "42601", "An unexpected token was found; expected \"" + word + "\".");
            _k++;
        }

        /// <summary>[schema.]name at the position; the current schema when unqualified.</summary>
        private string[] Name()
        {
            string[] name = PeekName();
            _k += _k + 1 < _s.Count && _s[_k + 1].IsPunct(".") ? 3 : 1;
            return name;
        }

        private string[] PeekName()
        {
            bool qualified = _k + 2 < _s.Count && _s[_k + 1].IsPunct(".");
            return qualified ? new[] { _s[_k].Name, _s[_k + 2].Name } : new[] { _server.Registers.CurrentSchema, _s[_k].Name };
        }

        /// <summary>A data type at the position: name, length (or precision) and scale.</summary>
        internal static object[] DataType(List<SqlToken> c, int i)
        {
            string name = c[i].Name;
            // Lengths are filled in only for INTEGER, SMALLINT, BIGINT, DATE and TIMESTAMP. Any
            // other type without a written length gets 0, such as CHAR, DECIMAL or DOUBLE, where
            // DB2 records 1, precision 5 and 8 respectively.
            int length = name == "INTEGER" || name == "INT" ? 4 : name == "SMALLINT" ? 2 : name == "BIGINT" ? 8 : name == "DATE" ? 4 : name == "TIMESTAMP" ? 10 : 0, scale = 0;
            if (i + 2 < c.Count && c[i + 1].IsPunct("(") && c[i + 2].Kind == SqlTokenKind.Number)
            {
                // A length written with K, M or G is stored as the bare number, so CLOB(1M) gives
                // 1, where DB2 records 1048576.
                length = int.Parse(c[i + 2].Text.TrimEnd('K', 'M', 'G'));
                if (i + 4 < c.Count && c[i + 3].IsPunct(",")) scale = int.Parse(c[i + 4].Text);
            }
            return new object[] { name == "INT" ? "INTEGER" : name, length, scale };
        }

        /// <summary>The non-empty parts of the parentheses at k, and k past them; none when k is not at a parenthesis.</summary>
        internal static List<List<SqlToken>> PartsAt(List<SqlToken> c, ref int k)
        {
            if (k >= c.Count || !c[k].IsPunct("(")) return new List<List<SqlToken>>();
            int close = Close(c, k);
            List<List<SqlToken>> parts = Parts(c, k + 1, close).Where(p => p.Count > 0).ToList();
            k = close + 1;
            return parts;
        }

        /// <summary>The comma-separated parts inside the parentheses that open at or after the position (or between from and to).</summary>
        private static List<List<SqlToken>> Parts(List<SqlToken> c, int open)
        {
            open = c.FindIndex(open, x => x.IsPunct("("));
            return Parts(c, open + 1, Close(c, open));
        }

        private static List<List<SqlToken>> Parts(List<SqlToken> c, int from, int to)
        {
            var parts = new List<List<SqlToken>> { new List<SqlToken>() };
            for (int k = from, depth = 0; k < to; k++)
            {
                if (c[k].IsPunct("(")) depth++;
                if (c[k].IsPunct(")")) depth--;
                if (depth == 0 && c[k].IsPunct(",")) parts.Add(new List<SqlToken>());
                else if (!(k == from && (c[k].Is("GRANT") || c[k].Is("REVOKE")))) parts[parts.Count - 1].Add(c[k]);
            }
            return parts;
        }

        /// <summary>The position of the parenthesis that closes the one at open.</summary>
        private static int Close(List<SqlToken> c, int open)
        {
            int close = open;
            for (int depth = 0; close < c.Count; close++)
            {
                if (c[close].IsPunct("(")) depth++;
                if (c[close].IsPunct(")") && --depth == 0) break;
            }
            return close;
        }

        private static List<string> Names(List<SqlToken> c, int open)
        {
            return c.Skip(open + 1).TakeWhile(x => !x.IsPunct(")")).Where(x => x.IsIdentifier).Select(x => x.Name).ToList();
        }

        /// <summary>The text inside the parentheses that open at the position, as written.</summary>
        private static string Between(List<SqlToken> c, int open)
        {
            var inner = new List<SqlToken>();
            for (int k = open + 1, depth = 1; k < c.Count; k++)
            {
                if (c[k].IsPunct("(")) depth++;
                if (c[k].IsPunct(")") && --depth == 0) break;
                inner.Add(c[k]);
            }
            return string.Join(" ", inner.Select(x => x.Text));
        }

        private bool IsTable(string[] t)
        {
            return _server.Count("SYSCAT.TABLES WHERE TABSCHEMA = ? AND TABNAME = ?", t[0], t[1]) > 0;
        }

        private bool Drop(string table, string schemaColumn, string nameColumn, string[] name)
        {
            Require(_server.Exec("DELETE FROM " + table + " WHERE " + schemaColumn + " = ? AND " + nameColumn + " = ?", name[0], name[1]) > 0, name);
            return true;
        }

        private void Require(bool found, string[] name)
        {
            if (!found) throw Error(-204, "42704", "\"" + string.Join(".", name) + "\" is an undefined name.");
        }

        private DB2Exception Error(int code, string state, string text)
        {
            return new DB2Exception(code, state, text, _server.ServerType);
        }

        private string Scalar(string sql, params object[] values)
        {
            DataTable table = _server.Query(sql, values);
            return table.Rows.Count == 0 || table.Rows[0].IsNull(0) ? null : Convert.ToString(table.Rows[0][0]).Trim();
        }

    }
}
