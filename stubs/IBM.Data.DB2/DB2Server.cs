// Stand-in for the DB2 .NET client and the server behind it, used only so the project runs here.
// The server is a folder: server.ini names its type, version and users, and each schema is one
// SQLite file <SCHEMA>.db, attached under the schema's name to an in-memory main database.

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace IBM.Data.DB2
{
    /// <summary>One connection's session on a stand-in server folder.</summary>
    internal sealed class DB2Server
    {
        /// <summary>SQLite's limit of attached databases.</summary>
        private const int MaxAttached = 10;

        private static readonly string[] RoutinePath = { "SYSIBM", "SYSFUN", "SYSPROC", "SYSIBMADM" };

        private readonly List<string> _attached = new List<string>();
        private readonly Dictionary<string, long> _lastUse = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
        private long _useClock;
        private bool _schemaSetExplicitly;

        public string Folder;
        public string Name;
        public string ServerType;
        public string ServerVersion;
        public SqlRegisters Registers = new SqlRegisters();
        /// <summary>The other lines of server.ini (WLM=, Debugger=, WebServices=, …): what this server offers.</summary>
        public readonly Dictionary<string, string> Settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, string> OtherRegisters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public SqliteConnection Store;
        public DB2Connection Connection;

        /// <summary>A statement of the stand-in's own on this connection, its values bound in order.</summary>
        internal DataTable Query(string sql, params object[] values)
        {
            DataTable table = new DataTable();
            using (IDataReader reader = Command(sql, values).ExecuteReader())
                table.Load(reader);
            return table;
        }

        internal int Count(string from, params object[] values)
        {
            return Convert.ToInt32(Query("SELECT COUNT(*) FROM " + from, values).Rows[0][0]);
        }

        internal int Exec(string sql, params object[] values)
        {
            return Command(sql, values).ExecuteNonQuery();
        }

        private DB2Command Command(string sql, object[] values)
        {
            DB2Command command = new DB2Command(sql, Connection);
            foreach (object value in values)
                command.Parameters.Add(new DB2Parameter("", value ?? DBNull.Value));
            return command;
        }

        /// <summary>A setting of server.ini; null where the file has none.</summary>
        internal string Setting(string key)
        {
            string value;
            return Settings.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Opens a session: checks the folder, the user and password against server.ini,
        /// attaches the schema files (the current schema first) and runs the platform's catalog
        /// script.
        /// </summary>
        public static DB2Server Open(DB2Connection connection, DB2ConnectionStringBuilder settings)
        {
            string folder = settings.Database;
            // The server is a local folder taken from the Database setting, with its settings read
            // from server.ini. The real client reaches a cataloged or remote DB2 server over the
            // network instead.
            string ini = string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, "server.ini");
            if (ini == null || !File.Exists(ini))
            {
                throw new DB2Exception(-1013, "08001", "The database alias name or database name \"" + (folder ?? "")
                    + "\" could not be found.", null);
            }

            var server = new DB2Server();
            server.Connection = connection;
            server.Folder = Path.GetFullPath(folder);
            server.Name = Path.GetFileName(server.Folder.TrimEnd('/', '\\'));
            var users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string raw in File.ReadAllLines(ini))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith(";") || eq < 0) continue;
                string key = line.Substring(0, eq).Trim();
                string value = line.Substring(eq + 1).Trim();
                if (key.Equals("ServerType", StringComparison.OrdinalIgnoreCase)) server.ServerType = value;
                else if (key.Equals("ServerVersion", StringComparison.OrdinalIgnoreCase)) server.ServerVersion = value;
                else if (key.Equals("User", StringComparison.OrdinalIgnoreCase))
                {
                    int colon = value.IndexOf(':');
                    users[colon < 0 ? value : value.Substring(0, colon)] = colon < 0 ? "" : value.Substring(colon + 1);
                }
                else server.Settings[key] = value;
            }

            string user = settings.UserID;
            // When server.ini lists no User= lines, any user ID and password are accepted. A real
            // DB2 server checks the credentials under its own authentication setup.
            if (users.Count > 0)
            {
                string password;
                if (string.IsNullOrEmpty(user) || !users.TryGetValue(user, out password) || password != (settings.Password ?? ""))
                {
                    throw new DB2Exception(-30082, "08001",
                        "Security processing failed with reason \"24\" (\"USERNAME AND/OR PASSWORD INVALID\").", server.ServerType);
                }
            }

            server.Registers.User = (string.IsNullOrEmpty(user) ? Environment.UserName : user).ToUpperInvariant();
            server.Registers.SqlId = server.Registers.User;
            server._schemaSetExplicitly = !string.IsNullOrEmpty(settings.CurrentSchema);
            server.Registers.CurrentSchema = server._schemaSetExplicitly ? settings.CurrentSchema.ToUpperInvariant() : server.Registers.User;
            server.Registers.Server = server.Name.ToUpperInvariant();

            if (server.Platform == "ifx")
                IfxFunctions.Register();
            server.Store = new SqliteConnection("Data Source=:memory:");
            server.Store.Open();
            try
            {
                server.StoreNonQuery("PRAGMA busy_timeout = 10000");
                // IDS reads a table with no index in the order its rows went in (ViewIfx joins
                // view text segments by that order); SQLite's automatic indexes would reorder them.
                if (server.Platform == "ifx")
                    server.StoreNonQuery("PRAGMA automatic_index = OFF");
                server.Reattach();
                server.RunCatalogScript();
            }
            catch
            {
                server.Close();
                throw;
            }
            return server;
        }

        public void Close()
        {
            if (Store != null)
            {
                Store.Dispose();
                Store = null;
            }
            _attached.Clear();
        }

        /// <summary>luw, zos, iseries or ifx, from the server type.</summary>
        public string Platform
        {
            get
            {
                string type = ServerType ?? "";
                if (type.StartsWith("DB2/", StringComparison.OrdinalIgnoreCase)) return "luw";
                if (type.Equals("DB2", StringComparison.OrdinalIgnoreCase)) return "zos";
                if (type.StartsWith("AS", StringComparison.OrdinalIgnoreCase)) return "iseries";
                if (type.StartsWith("IDS", StringComparison.OrdinalIgnoreCase)) return "ifx";
                return null;
            }
        }

        private void RunCatalogScript()
        {
            if (Platform == null) return;
            using (Stream stream = typeof(DB2Server).Assembly.GetManifestResourceStream("catalog." + Platform + ".sql"))
            {
                if (stream == null) return;
                string script = new StreamReader(stream).ReadToEnd();
                foreach (string statement in DB2SqlRewriter.SplitStatements(script))
                {
                    using (var cmd = new DB2Command(statement, Connection))
                    {
                        Execute(cmd, CommandBehavior.Default).Close();
                    }
                }
            }
        }

        // ---- schema files ----

        private string FileOf(string schema)
        {
            return Path.Combine(Folder, schema.ToUpperInvariant() + ".db");
        }

        private bool IsAttached(string schema)
        {
            return _attached.Any(a => a.Equals(schema, StringComparison.OrdinalIgnoreCase));
        }

        private void Attach(string schema)
        {
            StoreNonQuery("ATTACH DATABASE " + DB2SqlRewriter.Literal(FileOf(schema)) + " AS "
                + DB2SqlRewriter.QuoteIdentifier(schema.ToUpperInvariant()));
            _attached.Add(schema.ToUpperInvariant());
            _lastUse[schema] = ++_useClock;
        }

        private bool Detach(string schema)
        {
            try
            {
                StoreNonQuery("DETACH DATABASE " + DB2SqlRewriter.QuoteIdentifier(schema.ToUpperInvariant()));
            }
            catch (SqliteException)
            {
                return false;
            }
            _attached.RemoveAll(a => a.Equals(schema, StringComparison.OrdinalIgnoreCase));
            return true;
        }

        /// <summary>Detaches every schema, then attaches the current schema first and the others after it.</summary>
        private void Reattach()
        {
            var before = new List<string>(_attached);
            foreach (string schema in before) Detach(schema);
            var order = new List<string>();
            if (File.Exists(FileOf(Registers.CurrentSchema))) order.Add(Registers.CurrentSchema.ToUpperInvariant());
            order.AddRange(before.Where(s => !order.Contains(s)));
            foreach (string file in Directory.GetFiles(Folder, "*.db").OrderBy(f => f, StringComparer.Ordinal))
            {
                string schema = Path.GetFileNameWithoutExtension(file).ToUpperInvariant();
                if (!order.Contains(schema)) order.Add(schema);
            }
            foreach (string schema in order)
            {
                // At most ten schema files are attached when the session opens or the schema
                // changes. The rest stay detached until a statement names them. A real DB2 server
                // has no such per-connection limit on schemas.
                if (_attached.Count >= MaxAttached) break;
                Attach(schema);
            }
        }

        /// <summary>
        /// Attaches the schemas a statement names that have a file, and creates the file of the
        /// schema a CREATE statement makes an object in. When SQLite's limit is reached, the
        /// schema used longest ago that the statement does not name is detached.
        /// </summary>
        private void EnsureAttached(IList<string> qualifiers, string createdSchema)
        {
            var wanted = new List<string>();
            foreach (string q in qualifiers)
            {
                if (!wanted.Contains(q, StringComparer.OrdinalIgnoreCase) && (IsAttached(q) || File.Exists(FileOf(q)))) wanted.Add(q);
            }
            if (createdSchema != null && !wanted.Contains(createdSchema, StringComparer.OrdinalIgnoreCase)) wanted.Add(createdSchema);

            bool currentCreated = false;
            foreach (string schema in wanted)
            {
                _lastUse[schema] = ++_useClock;
                if (IsAttached(schema)) continue;
                MakeRoom(wanted);
                if (schema.Equals(Registers.CurrentSchema, StringComparison.OrdinalIgnoreCase) && !File.Exists(FileOf(schema)))
                {
                    currentCreated = true;
                }
                Attach(schema);
            }
            if (currentCreated) Reattach();
        }

        private void MakeRoom(IList<string> keep)
        {
            while (_attached.Count >= MaxAttached)
            {
                string victim = _attached
                    .Where(a => !keep.Contains(a, StringComparer.OrdinalIgnoreCase) && !a.Equals(Registers.CurrentSchema, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(a => _lastUse.ContainsKey(a) ? _lastUse[a] : 0)
                    .FirstOrDefault();
                if (victim == null || !Detach(victim))
                {
                    // A statement that names more schemas than SQLite can attach at once fails
                    // here with -901. A real DB2 server raises no such error for this reason.
                    throw new DB2Exception(-901, "58004", "The statement names more schemas than the server can open at once.", ServerType);
                }
            }
        }

        // ---- statements ----

        /// <summary>Runs a command: a routine call, a SET of a special register, CREATE/DROP SCHEMA, or SQL for the store.</summary>
        public DbDataReader Execute(DB2Command cmd, CommandBehavior behavior)
        {
            string text = (cmd.CommandText ?? "").Trim();
            if (text.Length == 0)
            {
                throw new DB2Exception(-198, "42617", "The statement string of the PREPARE or EXECUTE IMMEDIATE statement is blank or empty.", ServerType);
            }
            if (cmd.CommandType == CommandType.StoredProcedure)
            {
                return CallRoutine(cmd, text, null, behavior);
            }

            List<SqlToken> sig = DB2SqlRewriter.Significant(DB2SqlRewriter.Tokenize(text));
            if (sig.Count > 0 && sig[sig.Count - 1].IsPunct(";")) sig.RemoveAt(sig.Count - 1);
            if (sig.Count == 0)
            {
                throw new DB2Exception(-198, "42617", "The statement string of the PREPARE or EXECUTE IMMEDIATE statement is blank or empty.", ServerType);
            }
            SqlToken first = sig[0];
            if (first.Is("CALL"))
            {
                int open = sig.FindIndex(t => t.IsPunct("("));
                string name = DB2SqlRewriter.Join(sig.Skip(1).Take((open < 0 ? sig.Count : open) - 1));
                List<List<SqlToken>> args = open < 0 ? new List<List<SqlToken>>() : SplitArguments(sig, open);
                return CallRoutine(cmd, name, args, behavior);
            }
            if (first.Is("SET"))
            {
                SetRegister(sig, cmd);
                return Empty(behavior);
            }
            if ((first.Is("CREATE") || first.Is("DROP")) && sig.Count >= 3 && sig[1].Is("SCHEMA"))
            {
                // CREATE SCHEMA AUTHORIZATION U names the schema after the user.
                string schema = sig[2].Is("AUTHORIZATION") && sig.Count > 3 ? sig[3].Name : sig[2].Name;
                if (first.Is("CREATE"))
                {
                    if (File.Exists(FileOf(schema)))
                    {
                        throw new DB2Exception(-601, "42710", "The name of the object to be created is identical to the existing name \"" + schema + "\" of type \"SCHEMA\".", ServerType);
                    }
                    EnsureAttached(new List<string>(), schema);
                }
                else
                {
                    if (!File.Exists(FileOf(schema)))
                    {
                        throw new DB2Exception(-204, "42704", "\"" + schema + "\" is an undefined name.", ServerType);
                    }
                    if (IsAttached(schema) && !Detach(schema))
                    {
                        throw new DB2Exception(-478, "42893", "The object \"" + schema + "\" cannot be dropped because it is in use.", ServerType);
                    }
                    // The schema's file is deleted along with every object it still holds, and no
                    // RESTRICT keyword is read. On DB2 for Linux, UNIX and Windows, DROP SCHEMA
                    // requires RESTRICT and refuses a schema that still contains objects.
                    File.Delete(FileOf(schema));
                }
                return Empty(behavior);
            }
            if (DB2CatalogDdl.TryRun(this, sig, text))
            {
                return Empty(behavior);
            }
            if (IfxCatalogDdl.TryRun(this, sig, text))
            {
                return Empty(behavior);
            }
            if (ZosCatalogDdl.TryRun(this, sig, text))
            {
                return Empty(behavior);
            }
            if (first.Is("COMMIT") || first.Is("ROLLBACK"))
            {
                try
                {
                    StoreNonQuery(first.Text.ToUpperInvariant());
                }
                catch (SqliteException e)
                {
                    if (e.Message.IndexOf("no transaction is active", StringComparison.OrdinalIgnoreCase) < 0) throw Translate(e, Connection);
                }
                return Empty(behavior);
            }
            return RunStore(cmd, text, sig, behavior);
        }

        /// <summary>Runs the statement in the store; sig is its significant tokens, as the statement was given.</summary>
        private DbDataReader RunStore(DB2Command cmd, string text, List<SqlToken> sig, CommandBehavior behavior)
        {
            text = DB2SqlFunctions.Inline(this, text);
            RewrittenSql sql = DB2SqlRewriter.Rewrite(text, Registers, Platform == "ifx");
            EnsureAttached(sql.Qualifiers, sql.CreatedSchema);
            SqliteCommand store = Store.CreateCommand();
            store.CommandText = sql.Text;

            List<DB2Parameter> positional = cmd.Parameters.Cast<DB2Parameter>()
                .Where(p => p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput).ToList();
            if (positional.Count < sql.MarkerCount)
            {
                throw new DB2Exception(-313, "07004", "The number of variables in the EXECUTE statement, the number of variables in the OPEN statement, or the number of arguments in an OPEN statement for a parameterized cursor is not equal to the number of values required.", ServerType);
            }
            for (int i = 0; i < sql.MarkerCount; i++)
            {
                store.Parameters.Add(new SqliteParameter(DB2SqlRewriter.MarkerPrefix + (i + 1).ToString(CultureInfo.InvariantCulture), ToStore(positional[i])));
            }
            foreach (string marker in sql.NamedMarkers.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                int index = cmd.Parameters.IndexOf(marker);
                if (index >= 0)
                {
                    store.Parameters.Add(new SqliteParameter(marker, ToStore(cmd.Parameters[index])));
                }
            }

            try
            {
                DbDataReader reader = store.ExecuteReader(behavior & ~CommandBehavior.CloseConnection);
                // DB2 folds the names that the statement does not quote; Informix keeps them
                HashSet<string> quoted = Platform == "ifx" ? null : new HashSet<string>(sig
                    .Where(t => t.Kind == SqlTokenKind.Quoted).Select(t => t.Name));
                return new DB2DataReader(reader, Connection, behavior, -1, quoted, CountColumns(sig));
            }
            catch (SqliteException e)
            {
                throw Translate(e, Connection);
            }
        }

        /// <summary>The ordinals of the query's result columns that are a COUNT, up to the first * of its select list.</summary>
        private static HashSet<int> CountColumns(List<SqlToken> s)
        {
            var counts = new HashSet<int>();
            int depth = 0, k = 0;
            for (; k < s.Count && !(depth == 0 && s[k].Is("SELECT")); k++)
                depth += s[k].IsPunct("(") ? 1 : s[k].IsPunct(")") ? -1 : 0;
            if (k + 1 < s.Count && (s[k + 1].Is("DISTINCT") || s[k + 1].Is("ALL")))
                k++;
            for (int ordinal = 0, d = 0, start = k + 1; ++k < s.Count && !(d == 0 && s[k].Is("FROM")); )
            {
                if (d == 0 && s[k].IsPunct(","))
                {
                    ordinal++;
                    start = k + 1;
                }
                else if (d == 0 && s[k].IsPunct("*") && (k == start || s[k - 1].IsPunct(".")))
                    break;
                else if (k == start && s[k].Is("COUNT") && k + 1 < s.Count && s[k + 1].IsPunct("("))
                    counts.Add(ordinal);
                d += s[k].IsPunct("(") ? 1 : s[k].IsPunct(")") ? -1 : 0;
            }
            return counts;
        }

        /// <summary>
        /// A parameter's value as the store keeps it: dates as yyyy-MM-dd, times as HH:mm:ss, timestamps as both.
        /// A text that is no number of the parameter's numeric type is refused, as the client refuses it.
        /// </summary>
        private object ToStore(DB2Parameter parameter)
        {
            object value = parameter.Value;
            if (value == null) return DBNull.Value;
            Type numeric = value is string ? DB2DataReader.NumericType(parameter.DB2Type) : null;
            try { if (numeric != null) Convert.ChangeType(value, numeric, CultureInfo.InvariantCulture); }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                throw new DB2Exception(-302, "22018", "The value \"" + value + "\" of parameter \"" + parameter.ParameterName + "\" is not valid for its type " + parameter.DB2Type.ToString().ToUpperInvariant() + ".", ServerType, e);
            }
            if (value is bool) return (bool)value ? 1 : 0;
            if (value is TimeSpan) return ((TimeSpan)value).ToString("hh\\:mm\\:ss", CultureInfo.InvariantCulture);
            if (value is DateTime && parameter.DB2Type == DB2Type.Date) return ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (value is DateTime && parameter.DB2Type == DB2Type.Time) return ((DateTime)value).ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFF", CultureInfo.InvariantCulture).TrimEnd('.');
            if (value is Enum) return value.ToString();
            return value;
        }

        private DbDataReader Empty(CommandBehavior behavior)
        {
            return new DB2DataReader(new DataTable().CreateDataReader(), Connection, behavior, -1);
        }

        internal void StoreNonQuery(string sql)
        {
            using (SqliteCommand c = Store.CreateCommand())
            {
                c.CommandText = sql;
                c.ExecuteNonQuery();
            }
        }

        /// <summary>The value of an expression, e.g. of a SET statement or a CALL argument.</summary>
        private object Evaluate(List<SqlToken> expression, DB2Command cmd, ref int markerIndex)
        {
            List<SqlToken> sig = DB2SqlRewriter.Significant(expression);
            if (sig.Count == 1 && sig[0].Kind == SqlTokenKind.Marker)
            {
                List<DB2Parameter> args = cmd.Parameters.Cast<DB2Parameter>().Where(p => p.Direction != ParameterDirection.ReturnValue).ToList();
                if (markerIndex >= args.Count)
                {
                    throw new DB2Exception(-313, "07004", "The number of host variables is not equal to the number of parameter markers.", ServerType);
                }
                return args[markerIndex++].Value;
            }
            if (sig.Count == 1 && sig[0].Kind == SqlTokenKind.Quoted) return sig[0].Name;
            if (sig.Count == 1 && sig[0].Kind == SqlTokenKind.Word && !sig[0].Is("USER") && !sig[0].Is("NULL")) return sig[0].Name;
            using (var select = new DB2Command("VALUES " + DB2SqlRewriter.Join(expression), Connection))
            using (DbDataReader r = Execute(select, CommandBehavior.Default))
            {
                return r.Read() ? r.GetValue(0) : DBNull.Value;
            }
        }

        /// <summary>
        /// SET [CURRENT] SCHEMA|SQLID|other register [=] value. The schema changes the attach order;
        /// other registers are kept by name.
        /// </summary>
        private void SetRegister(List<SqlToken> sig, DB2Command cmd)
        {
            int k = 1;
            if (k < sig.Count && sig[k].Is("CURRENT")) k++;
            int eq = sig.FindIndex(k, t => t.IsPunct("="));
            int valueAt = eq >= 0 ? eq + 1 : sig.Count - 1;
            int nameEnd = eq >= 0 ? eq : sig.Count - 1;
            if (valueAt >= sig.Count || nameEnd <= k)
            {
                throw new DB2Exception(-104, "42601", "An unexpected token was found at the end of the SET statement.", ServerType);
            }
            string name = string.Join(" ", sig.Skip(k).Take(nameEnd - k).Select(t => t.Text.ToUpperInvariant()));
            int markerIndex = 0;
            object value = Evaluate(sig.Skip(valueAt).ToList(), cmd, ref markerIndex);
            string text = value == null || value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture);

            if (name == "SCHEMA")
            {
                Registers.CurrentSchema = text;
                _schemaSetExplicitly = true;
                Reattach();
            }
            else if (name == "SQLID")
            {
                Registers.SqlId = text;
                if (!_schemaSetExplicitly)
                {
                    Registers.CurrentSchema = text;
                    Reattach();
                }
            }
            else
            {
                // Any register name other than SCHEMA or SQLID is kept as text under that name,
                // with neither the name nor the value checked. A real DB2 server rejects a SET of
                // a name that is not one of its special registers.
                OtherRegisters[name] = text;
            }
        }

        private static List<List<SqlToken>> SplitArguments(List<SqlToken> sig, int open)
        {
            var args = new List<List<SqlToken>>();
            var current = new List<SqlToken>();
            int depth = 0;
            for (int k = open + 1; k < sig.Count; k++)
            {
                SqlToken t = sig[k];
                if (t.IsPunct("(")) depth++;
                if (t.IsPunct(")"))
                {
                    if (depth == 0) break;
                    depth--;
                }
                if (depth == 0 && t.IsPunct(","))
                {
                    args.Add(current);
                    current = new List<SqlToken>();
                    continue;
                }
                current.Add(t);
            }
            if (current.Count > 0 || args.Count > 0) args.Add(current);
            return args;
        }

        private DbDataReader CallRoutine(DB2Command cmd, string name, List<List<SqlToken>> argTokens, CommandBehavior behavior)
        {
            string qualified = NormalizeRoutineName(name);
            Func<DB2RoutineCall, DataSet> handler = DB2Routines.Find(qualified);
            if (handler == null && qualified.IndexOf('.') < 0)
            {
                // An unqualified name is searched in this fixed list and then the current schema,
                // and the first name found wins whatever the arguments. A real DB2 server searches
                // its CURRENT PATH register, which SET CURRENT PATH can change, and chooses among
                // same-named procedures by their number of parameters.
                foreach (string schema in RoutinePath.Concat(new[] { Registers.CurrentSchema }))
                {
                    handler = DB2Routines.Find(schema + "." + qualified);
                    if (handler != null)
                    {
                        qualified = schema + "." + qualified;
                        break;
                    }
                }
            }
            if (handler == null)
                handler = DB2SqlProcedures.Find(this, qualified);
            if (handler == null)
            {
                throw new DB2Exception(-440, "42884", "No authorized routine named \"" + qualified
                    + "\" of type \"PROCEDURE\" having compatible arguments was found.", ServerType);
            }

            var arguments = new List<DB2Parameter>();
            if (argTokens == null)
            {
                arguments.AddRange(cmd.Parameters.Cast<DB2Parameter>().Where(p => p.Direction != ParameterDirection.ReturnValue));
            }
            else
            {
                List<DB2Parameter> bound = cmd.Parameters.Cast<DB2Parameter>().Where(p => p.Direction != ParameterDirection.ReturnValue).ToList();
                int markerIndex = 0;
                foreach (List<SqlToken> arg in argTokens)
                {
                    List<SqlToken> s = DB2SqlRewriter.Significant(arg);
                    if (s.Count == 1 && s[0].Kind == SqlTokenKind.Marker && markerIndex < bound.Count)
                    {
                        arguments.Add(bound[markerIndex++]);
                    }
                    else
                    {
                        arguments.Add(new DB2Parameter("", Evaluate(arg, cmd, ref markerIndex)));
                    }
                }
            }

            DataSet result;
            try
            {
                result = handler(new DB2RoutineCall(cmd, qualified, arguments));
            }
            catch (DB2Exception)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DB2Exception(-443, "38000", "Routine \"" + qualified + "\" returned an error: " + e.Message, ServerType, e);
            }
            DbDataReader reader = result != null && result.Tables.Count > 0 ? result.CreateDataReader() : new DataTable().CreateDataReader();
            return new DB2DataReader(reader, Connection, behavior, -1);
        }

        private static string NormalizeRoutineName(string name)
        {
            List<SqlToken> sig = DB2SqlRewriter.Significant(DB2SqlRewriter.Tokenize(name));
            return string.Join(".", sig.Where(t => t.IsIdentifier).Select(t => t.Name));
        }

        // ---- errors ----

        /// <summary>A store error as the server's SQLCODE and SQLSTATE.</summary>
        internal static DB2Exception Translate(SqliteException e, DB2Connection connection)
        {
            string message = e.Message ?? "";
            int nl = message.LastIndexOf('\n');
            if (nl >= 0) message = message.Substring(nl + 1).Trim();
            string serverType = connection != null && connection.Server != null ? connection.Server.ServerType : null;
            string lower = message.ToLowerInvariant();

            if (e.ErrorCode == SQLiteErrorCode.Constraint || lower.Contains("constraint failed"))
            {
                if (lower.Contains("not null")) return new DB2Exception(-407, "23502", "Assignment of a NULL value to a NOT NULL column is not allowed (" + message + ").", serverType, e);
                if (lower.Contains("foreign key")) return new DB2Exception(-530, "23503", "The insert or update value of the FOREIGN KEY is not equal to any value of the parent key (" + message + ").", serverType, e);
                if (lower.Contains("check")) return new DB2Exception(-545, "23513", "The requested operation is not allowed because a row does not satisfy the check constraint (" + message + ").", serverType, e);
                // Any constraint failure not recognised as NOT NULL, foreign key or check is
                // reported as a duplicate key with SQLite's message text. A real DB2 server
                // returns the SQLCODE and constraint name of the rule actually broken.
                return new DB2Exception(-803, "23505", "One or more values in the statement are not valid because they would produce duplicate rows for a table with a primary key, unique constraint, or unique index (" + message + ").", serverType, e);
            }
            if (lower.StartsWith("no such table") || lower.StartsWith("no such view") || lower.StartsWith("unknown database"))
            {
                string name = message.Substring(message.LastIndexOf(' ') + 1).Trim(':', ' ').ToUpperInvariant();
                if (serverType != null && serverType.StartsWith("IDS", StringComparison.OrdinalIgnoreCase))
                    return new DB2Exception(-206, "42S02", "The specified table (" + name.ToLowerInvariant() + ") is not in the database.", serverType, e);
                return new DB2Exception(-204, "42704", "\"" + name + "\" is an undefined name.", serverType, e);
            }
            if (lower.StartsWith("no such column"))
            {
                string name = message.Substring(message.IndexOf(':') + 1).Trim().ToUpperInvariant();
                return new DB2Exception(-206, "42703", "\"" + name + "\" is not valid in the context where it is used.", serverType, e);
            }
            if (lower.StartsWith("no such function"))
            {
                return new DB2Exception(-440, "42884", "No authorized routine having compatible arguments was found (" + message + ").", serverType, e);
            }
            if (lower.Contains("syntax error") || lower.Contains("incomplete input") || lower.Contains("unrecognized token"))
            {
                return new DB2Exception(-104, "42601", "An unexpected token was found (" + message + ").", serverType, e);
            }
            if (lower.Contains("already exists"))
            {
                return new DB2Exception(-601, "42710", "The name of the object to be created is identical to an existing name (" + message + ").", serverType, e);
            }
            if (e.ErrorCode == SQLiteErrorCode.Busy || e.ErrorCode == SQLiteErrorCode.Locked)
            {
                return new DB2Exception(-911, "40001", "The current transaction has been rolled back because of a deadlock or timeout (" + message + ").", serverType, e);
            }
            // Every store error not matched above becomes -901 with SQLite's message. A real DB2
            // server reports the specific SQLCODE for the failure instead.
            return new DB2Exception(-901, "58004", "The SQL statement failed because of a non-severe system error (" + message + ").", serverType, e);
        }
    }
}
