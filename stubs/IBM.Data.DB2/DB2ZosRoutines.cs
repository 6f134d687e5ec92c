// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.
// The routines of a z/OS server: the SQL procedure build utility SYSPROC.DSNTPSMP, which records
// the procedure it builds in the server's catalog (SYSIBM.SYSROUTINES, SYSPARMS, SYSROUTINES_OPTS
// and the source in SYSROUTINES_SRC, or SYSPSM and SYSPSMOPTS before version 8); the WLM
// environment refresh SYSPROC.WLM_REFRESH; and the debugger's DB2DEBUG.DEBUGGERLEVEL. Only a
// server of type DB2 (z/OS) has them, and DB2DEBUG only where server.ini does not say
// "Debugger=no".

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using static IBM.Data.DB2.DB2Routines;

namespace IBM.Data.DB2
{
    /// <summary>
    /// Imitates three z/OS server routines, each registered by name with DB2Routines and run as
    /// plain SQL against the catalog tables on the caller's connection, rather than doing what the
    /// real routines do. Every call first passes through Server, which raises SQLCODE -440 when the
    /// server is not z/OS or too few arguments are given.
    /// </summary>
    internal static class DB2ZosRoutines
    {
        /// <summary>The level the build utility reports for QUERYLEVEL (its return code).</summary>
        private const string UtilityLevel = "1.21";

        internal static void Register()
        {
            DB2Routines.Register("SYSPROC.DSNTPSMP", BuildUtility);
            DB2Routines.Register("SYSPROC.WLM_REFRESH", WlmRefresh);
            DB2Routines.Register("DB2DEBUG.DEBUGGERLEVEL", DebuggerLevel);
        }

        // ---- SYSPROC.DSNTPSMP ----

        /// <summary>
        /// (action, procedure, SQL, bind, compile, precompile, prelink, link, alter, source data
        /// set, build owner, build utility, OUT return code). Returns a result set of messages,
        /// one a row; the return code is 0 on success, 8 on an error, the utility's level for
        /// QUERYLEVEL.
        /// </summary>
        private static DataSet BuildUtility(DB2RoutineCall call)
        {
            DB2Server server = Server(call, 13);
            IList<DB2Parameter> a = call.Arguments;
            string action = (Text(a[0]) ?? "").ToUpperInvariant();
            var messages = new List<string>();
            string returnCode;
            try
            {
                returnCode = RunBuildAction(call, server, action, messages);
            }
            catch (DB2Exception e)
            {
                messages.Add("SQLCODE " + e.ErrorCode.ToString(CultureInfo.InvariantCulture) + ": " + e.Message);
                returnCode = "8";
            }
            a[12].Value = returnCode;
            DataTable table = new DataTable("MESSAGES");
            table.Columns.Add("MESSAGE", typeof(string));
            foreach (string message in messages)
                table.Rows.Add(message);
            DataSet result = new DataSet();
            result.Tables.Add(table);
            return result;
        }

        private static string RunBuildAction(DB2RoutineCall call, DB2Server server, string action, List<string> messages)
        {
            IList<DB2Parameter> a = call.Arguments;
            if (action == "QUERYLEVEL")
            {
                messages.Add("DSNTPSMP level " + UtilityLevel + " on " + server.Name.ToUpperInvariant() + ".");
                return UtilityLevel;
            }

            string schema, name;
            if (!SplitName(Text(a[1]), call.Connection, out schema, out name))
            {
                messages.Add("The procedure name " + (Text(a[1]) ?? "") + " is not valid.");
                return "8";
            }
            bool exists = Exists(call.Connection, schema, name);
            string qualified = schema + "." + name;

            if (action == "DESTROY")
            {
                if (!exists)
                {
                    messages.Add("The procedure " + qualified + " does not exist.");
                    return "8";
                }
                Remove(call.Connection, schema, name);
                messages.Add("The procedure " + qualified + " was dropped.");
                return "0";
            }

            bool debug = action == "BUILD_DEBUG" || action == "ALTER_REBUILD_DEBUG";
            bool rebuild = action == "REBUILD" || action == "ALTER_REBUILD" || action == "ALTER_REBUILD_DEBUG";
            if (action != "BUILD" && action != "BUILD_DEBUG" && !rebuild)
            {
                messages.Add("The action " + action + " is not one of BUILD, BUILD_DEBUG, REBUILD, ALTER_REBUILD, ALTER_REBUILD_DEBUG, DESTROY, QUERYLEVEL.");
                return "8";
            }
            if (exists && !rebuild)
            {
                messages.Add("The procedure " + qualified + " already exists; use REBUILD.");
                return "8";
            }
            if (!exists && rebuild)
            {
                messages.Add("The procedure " + qualified + " does not exist; use BUILD.");
                return "8";
            }

            string sql = Text(a[2]) ?? "";
            ProcedureDefinition definition;
            string error = Parse(sql, call.Connection, out definition);
            if (error == null && !(definition.Schema == schema && definition.Name == name))
                error = "The statement creates " + definition.Schema + "." + definition.Name + ", not " + qualified + ".";
            if (error != null)
            {
                messages.Add("Precompile of " + qualified + " failed: " + error);
                return "8";
            }

            string owner = Text(a[10]);
            if (string.IsNullOrEmpty(owner))
                owner = server.Registers.User;
            // These precompile, compile, link and bind messages are written without any of those
            // steps being run. The real DSNTPSMP runs them and reports their output. Here a build
            // only adds or deletes catalog rows.
            messages.Add("Precompile of " + qualified + (Empty(a[5]) ? "" : " with " + Text(a[5])) + " ended.");
            messages.Add("Compile" + (Empty(a[4]) ? "" : " with " + Text(a[4])) + " and link" + (Empty(a[7]) ? "" : " with " + Text(a[7])) + " ended.");
            // A rebuild keeps the procedure's definition (parameters, WLM environment, collection,
            // external name) and replaces its source and build options.
            if (exists)
                definition.Collid = Convert.ToString(server.Query("SELECT COLLID FROM SYSIBM.SYSROUTINES WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P'", schema, name).Rows[0][0], CultureInfo.InvariantCulture);
            messages.Add("Bind of package " + definition.Collid + "." + name + (Empty(a[3]) ? "" : " with " + Text(a[3])) + " by " + owner + " ended.");
            if (exists)
                RemoveBuild(call.Connection, schema, name);
            if (debug)
                definition.DebugMode = "A";
            Record(call.Connection, server, definition, sql, owner, a, !exists);
            messages.Add("The procedure " + qualified + " was " + (rebuild ? "rebuilt" : "built") + (debug ? " for debugging" : "") + ".");
            return "0";
        }

        /// <summary>What the stand-in keeps of a CREATE PROCEDURE statement.</summary>
        private sealed class ProcedureDefinition
        {
            public string Schema;
            public string Name;
            public string Language = "SQL";
            public string Wlm;
            public string DebugWlm;
            public string Collid = "";
            public string ExternalName;
            public bool External;
            public int ResultSets;
            public int AsuTime;
            public string DebugMode = "D"; // A, D or N as the statement says (D when it says none), A when built for debugging
            public string Version;
            public readonly List<string[]> Parameters = new List<string[]>(); // mode, name, type, length, scale
        }

        /// <summary>Reads CREATE PROCEDURE name (parameters) options; an error text when it is not one.</summary>
        private static string Parse(string sql, DB2Connection connection, out ProcedureDefinition definition)
        {
            definition = new ProcedureDefinition();
            // This is only a token scan. It reads the name, the parameter list and a few options,
            // then stops at the body. A body with SQL errors still builds here, where the real
            // utility's precompile would fail.
            List<SqlToken> s = DB2SqlRewriter.Significant(DB2SqlRewriter.Tokenize(sql));
            if (s.Count < 3 || !s[0].Is("CREATE") || !s[1].Is("PROCEDURE"))
                return "The statement is not CREATE PROCEDURE.";
            int k = 2;
            string first = s[k++].Name, second = null;
            if (k + 1 < s.Count && s[k].IsPunct("."))
            {
                second = s[k + 1].Name;
                k += 2;
            }
            definition.Schema = second == null ? connection.OpenServer().Registers.SqlId : first;
            definition.Name = second ?? first;

            if (k < s.Count && s[k].IsPunct("("))
            {
                int depth = 0;
                var parameter = new List<SqlToken>();
                for (k++; k < s.Count; k++)
                {
                    if (s[k].IsPunct("(")) depth++;
                    if (s[k].IsPunct(")") && depth-- == 0)
                        break;
                    if (s[k].IsPunct(",") && depth == 0)
                    {
                        AddParameter(definition, parameter);
                        parameter.Clear();
                        continue;
                    }
                    parameter.Add(s[k]);
                }
                if (k >= s.Count)
                    return "The parameter list of " + definition.Name + " is not closed.";
                if (parameter.Count > 0)
                    AddParameter(definition, parameter);
                if (definition.Parameters.Any(p => p == null))
                    return "A parameter of " + definition.Name + " has no name or type.";
                k++;
            }
            for (; k < s.Count; k++)
            {
                if (s[k].Is("LANGUAGE") && k + 1 < s.Count)
                    definition.Language = s[k + 1].Name;
                else if (s[k].Is("RESULT") && k + 2 < s.Count && s[k + 2].Kind == SqlTokenKind.Number)
                    definition.ResultSets = int.Parse(s[k + 2].Text, CultureInfo.InvariantCulture);
                else if (s[k].Is("WLM") && k + 5 < s.Count && s[k + 1].Is("ENVIRONMENT") && s[k + 2].Is("FOR") && s[k + 3].Is("DEBUG") && s[k + 4].Is("MODE"))
                    definition.DebugWlm = s[k + 5].Name;
                else if (s[k].Is("WLM") && k + 2 < s.Count && s[k + 1].Is("ENVIRONMENT") && s[k + 2].IsIdentifier)
                    definition.Wlm = s[k + 2].Name;
                else if (s[k].Is("COLLID") && k + 1 < s.Count && !(k > 0 && s[k - 1].Is("NO")))
                    definition.Collid = s[k + 1].Name;
                else if (s[k].Is("ASUTIME") && k + 2 < s.Count && s[k + 1].Is("LIMIT") && s[k + 2].Kind == SqlTokenKind.Number)
                    definition.AsuTime = int.Parse(s[k + 2].Text, CultureInfo.InvariantCulture);
                else if ((s[k].Is("ALLOW") || s[k].Is("DISALLOW") || s[k].Is("DISABLE")) && k + 2 < s.Count && s[k + 1].Is("DEBUG") && s[k + 2].Is("MODE"))
                    definition.DebugMode = s[k].Is("ALLOW") ? "A" : s[k].Is("DISALLOW") ? "D" : "N";
                else if (s[k].Is("VERSION") && k + 1 < s.Count && s[k + 1].IsIdentifier)
                    definition.Version = s[k + 1].Name;
                else if (s[k].Is("FENCED"))
                    definition.External = true;
                else if (s[k].Is("EXTERNAL") && !(k + 1 < s.Count && s[k + 1].Is("SECURITY")))
                {
                    definition.External = true;
                    if (k + 2 < s.Count && s[k + 1].Is("NAME"))
                        definition.ExternalName = s[k + 2].Kind == SqlTokenKind.String ? s[k + 2].StringValue : s[k + 2].Name;
                }
                else if (s[k].Is("BEGIN") || s[k].Is("RETURN") || s[k].Is("SET") || s[k].Is("CALL"))
                    break;
            }
            return null;
        }

        /// <summary>[IN|OUT|INOUT] name type[(length[, scale])]; null in the list when it is not one.</summary>
        private static void AddParameter(ProcedureDefinition definition, List<SqlToken> p)
        {
            int k = 0;
            string mode = "IN";
            if (p.Count > 0 && (p[0].Is("IN") || p[0].Is("OUT") || p[0].Is("INOUT")))
                mode = p[k++].Text.ToUpperInvariant();
            if (p.Count < k + 2 || !p[k].IsIdentifier || !p[k + 1].IsIdentifier)
            {
                definition.Parameters.Add(null);
                return;
            }
            string name = p[k].Name, type = p[k + 1].Name;
            k += 2;
            if (k < p.Count && p[k].IsIdentifier && (type == "DOUBLE" || type == "CHARACTER" || type == "LONG"))
                type = type == "DOUBLE" ? "DOUBLE" : type == "CHARACTER" ? (p[k].Is("VARYING") ? "VARCHAR" : "CHAR") : "LONG" + p[k].Name;
            if (type == "INT") type = "INTEGER";
            if (type == "DEC" || type == "NUMERIC") type = "DECIMAL";
            var numbers = p.Skip(k).Where(t => t.Kind == SqlTokenKind.Number).Select(t => t.Text).ToList();
            string length = numbers.Count > 0 ? numbers[0] : DefaultLength(type);
            string scale = numbers.Count > 1 ? numbers[1] : "0";
            definition.Parameters.Add(new[] { mode, name, type, length, scale });
        }

        private static string DefaultLength(string type)
        {
            switch (type)
            {
                case "SMALLINT": return "2";
                case "INTEGER": return "4";
                case "BIGINT": return "8";
                case "REAL": return "4";
                case "DOUBLE": case "FLOAT": return "8";
                case "DECIMAL": return "5";
                case "DATE": return "4";
                case "TIME": return "3";
                case "TIMESTAMP": return "10";
                default: return "1";
            }
        }

        /// <summary>Writes the built procedure into the catalog; its definition rows only when define is set.</summary>
        private static void Record(DB2Connection connection, DB2Server server, ProcedureDefinition d, string sql, string owner, IList<DB2Parameter> a, bool define)
        {
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
            if (!define)
                Run(connection, "UPDATE SYSIBM.SYSROUTINES SET ALTEREDTS = ?, DEBUG_MODE = ?, TEXT = ? WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P'",
                    now, d.DebugMode, sql, d.Schema, d.Name);
            else
                Define(connection, server, d, sql, owner, "", now);

            bool before8 = server.ServerVersion != null && string.CompareOrdinal(server.ServerVersion, "08") < 0;
            string options = before8 ? "SYSIBM.SYSPSMOPTS (SCHEMA, PROCEDURENAME" : "SYSIBM.SYSROUTINES_OPTS (SCHEMA, ROUTINENAME";
            Run(connection, "INSERT INTO " + options + ", BUILDDATE, BUILDTIME, BUILDSCHEMA, BUILDNAME, BUILDOWNER, PRECOMPILE_OPTS, COMPILE_OPTS, "
                + "PRELINK_OPTS, LINK_OPTS, BIND_OPTS, SOURCEDSN" + (before8 ? "" : ", DEBUG_MODE") + ", IBMREQD) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?" + (before8 ? "" : ", ?") + ", 'N')",
                new object[] { d.Schema, d.Name, now.Substring(0, 10), now.Substring(11, 8), "SYSPROC", "DSNTPSMP", owner, Text(a[5]) ?? "", Text(a[4]) ?? "",
                    Text(a[6]) ?? "", Text(a[7]) ?? "", Text(a[3]) ?? "", Text(a[9]) ?? "" }.Concat(before8 ? new object[0] : new object[] { d.DebugMode }).ToArray());
            string source = before8 ? "SYSIBM.SYSPSM (SCHEMA, PROCEDURENAME, SEQNO, PROCCREATESTMT, IBMREQD)" : "SYSIBM.SYSROUTINES_SRC (SCHEMA, ROUTINENAME, SEQNO, CREATESTMT, IBMREQD)";
            for (int seq = 0, at = 0; at < sql.Length; seq++, at += 7500)
                Run(connection, "INSERT INTO " + source + " VALUES (?, ?, ?, ?, 'N')", d.Schema, d.Name, seq + 1, sql.Substring(at, Math.Min(7500, sql.Length - at)));
        }

        /// <summary>The procedure's definition rows: its routine row and its parameters, of the given version.</summary>
        private static void Define(DB2Connection connection, DB2Server server, ProcedureDefinition d, string sql, string owner, string version, string now)
        {
            // A LANGUAGE SQL procedure is external with FENCED, EXTERNAL [NAME] or a WLM ENVIRONMENT
            // that is not FOR DEBUG MODE; a native one keeps its debug environment in WLM_ENVIRONMENT.
            bool external = d.Language != "SQL" || d.External || d.Wlm != null;
            Run(connection, "INSERT INTO SYSIBM.SYSROUTINES (SCHEMA, OWNER, NAME, ROUTINETYPE, CREATEDBY, SPECIFICNAME, ORIGIN, PARM_COUNT, LANGUAGE, COLLID, "
                + "PARAMETER_STYLE, FENCED, SQL_DATA_ACCESS, WLM_ENVIRONMENT, PROGRAM_TYPE, RESULT_SETS, CREATEDTS, ALTEREDTS, EXTERNAL_NAME, "
                + "EXTERNAL_SECURITY, STAYRESIDENT, ASUTIME, VERSION, ACTIVE, DEBUG_MODE, TEXT, IBMREQD) "
                + "VALUES (?, ?, ?, 'P', ?, ?, ?, ?, ?, ?, 'D', 'Y', 'M', ?, 'M', ?, ?, ?, ?, 'D', 'N', ?, ?, 'Y', ?, ?, 'N')",
                d.Schema, owner, d.Name, server.Registers.User, d.Name, external ? "E" : "N", d.Parameters.Count, d.Language, d.Collid,
                d.Wlm ?? d.DebugWlm ?? "", d.ResultSets, now, now, d.ExternalName ?? d.Name, d.AsuTime, version, d.DebugMode, sql);
            for (int i = 0; i < d.Parameters.Count; i++)
            {
                string[] p = d.Parameters[i];
                Run(connection, "INSERT INTO SYSIBM.SYSPARMS (SCHEMA, OWNER, NAME, SPECIFICNAME, ROUTINETYPE, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, "
                    + "LENGTH, SCALE, LOCATOR, ENCODING_SCHEME, SUBTYPE, VERSION, IBMREQD) VALUES (?, ?, ?, ?, 'P', ?, ?, ?, 'SYSIBM', ?, ?, ?, 'N', 'E', ' ', ?, 'N')",
                    d.Schema, owner, d.Name, d.Name, p[1], p[0] == "IN" ? "P" : p[0] == "OUT" ? "O" : "B", i + 1, p[2],
                    int.Parse(p[3], CultureInfo.InvariantCulture), int.Parse(p[4], CultureInfo.InvariantCulture), version);
            }
        }

        /// <summary>
        /// A CREATE PROCEDURE run as a plain statement on a server of version 9 on defines a native
        /// SQL procedure, of its VERSION (V1 when it names none) and active, with no build; an existing name fails as the server fails.
        /// </summary>
        internal static bool CreateNative(DB2Server server, string sql)
        {
            ProcedureDefinition d;
            string error = Parse(sql, server.Connection, out d);
            if (error != null)
                throw new DB2Exception(-104, "42601", error, server.ServerType);
            if (Exists(server.Connection, d.Schema, d.Name))
                throw new DB2Exception(-601, "42710", "The name of the object to be created is identical to the existing name \"" + d.Schema + "." + d.Name + "\".", server.ServerType);
            Define(server.Connection, server, d, sql, server.Registers.User, d.Version ?? "V1", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture));
            return true;
        }

        private static void Remove(DB2Connection connection, string schema, string name)
        {
            Run(connection, "DELETE FROM SYSIBM.SYSPARMS WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P'", schema, name);
            Run(connection, "DELETE FROM SYSIBM.SYSROUTINES WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P'", schema, name);
            RemoveBuild(connection, schema, name);
            Run(connection, "DELETE FROM SYSIBM.SYSROUTINEAUTH WHERE SCHEMA = ? AND SPECIFICNAME = ? AND ROUTINETYPE = 'P'", schema, name);
        }

        /// <summary>The procedure's build options and source.</summary>
        private static void RemoveBuild(DB2Connection connection, string schema, string name)
        {
            Run(connection, "DELETE FROM SYSIBM.SYSROUTINES_OPTS WHERE SCHEMA = ? AND ROUTINENAME = ?", schema, name);
            Run(connection, "DELETE FROM SYSIBM.SYSROUTINES_SRC WHERE SCHEMA = ? AND ROUTINENAME = ?", schema, name);
            Run(connection, "DELETE FROM SYSIBM.SYSPSMOPTS WHERE SCHEMA = ? AND PROCEDURENAME = ?", schema, name);
            Run(connection, "DELETE FROM SYSIBM.SYSPSM WHERE SCHEMA = ? AND PROCEDURENAME = ?", schema, name);
        }

        private static bool Exists(DB2Connection connection, string schema, string name)
        {
            using (var cmd = new DB2Command("SELECT COUNT(*) FROM SYSIBM.SYSROUTINES WHERE SCHEMA = ? AND NAME = ? AND ROUTINETYPE = 'P'", connection))
            {
                cmd.Parameters.Add(new DB2Parameter("", schema));
                cmd.Parameters.Add(new DB2Parameter("", name));
                return Convert.ToInt32(cmd.ExecuteScalar(), CultureInfo.InvariantCulture) > 0;
            }
        }

        /// <summary>SCHEMA.NAME or NAME (in the current SQLID's schema), with quoted parts kept as written.</summary>
        private static bool SplitName(string text, DB2Connection connection, out string schema, out string name)
        {
            schema = name = null;
            List<SqlToken> s = DB2SqlRewriter.Significant(DB2SqlRewriter.Tokenize(text ?? ""));
            if (s.Count == 1 && s[0].IsIdentifier)
            {
                schema = connection.OpenServer().Registers.SqlId;
                name = s[0].Name;
            }
            else if (s.Count == 3 && s[0].IsIdentifier && s[1].IsPunct(".") && s[2].IsIdentifier)
            {
                schema = s[0].Name;
                name = s[2].Name;
            }
            return name != null && name.Length > 0 && !string.IsNullOrEmpty(schema);
        }

        // ---- SYSPROC.WLM_REFRESH ----

        /// <summary>
        /// (environment, subsystem, OUT message, OUT return code). An environment is known when a
        /// routine of the catalog runs in it or server.ini lists it ("WLM=ENV1,ENV2"); each refresh
        /// is counted in the server folder's wlm/ENV.refresh. A refresh that fails also returns its
        /// message as a result set OUTPUT of one row.
        /// </summary>
        private static DataSet WlmRefresh(DB2RoutineCall call)
        {
            DB2Server server = Server(call, 4);
            IList<DB2Parameter> a = call.Arguments;
            string environment = (Text(a[0]) ?? "").ToUpperInvariant();
            string message;
            int returnCode;
            if (environment.Length == 0 || environment.IndexOfAny(new[] { '/', '\\', '.', ':' }) >= 0)
            {
                message = "The WLM environment name \"" + environment + "\" is not valid.";
                returnCode = 8;
            }
            else if (!KnownEnvironment(call.Connection, server, environment))
            {
                message = "The WLM environment " + environment + " is not defined.";
                returnCode = 8;
            }
            else
            {
                // A refresh here only adds one to this counter file. Unlike the real WLM_REFRESH,
                // no WLM application environment is actually refreshed.
                string folder = Path.Combine(server.Folder, "wlm");
                string file = Path.Combine(folder, environment + ".refresh");
                int count = File.Exists(file) ? int.Parse(File.ReadAllText(file).Trim(), CultureInfo.InvariantCulture) : 0;
                Directory.CreateDirectory(folder);
                File.WriteAllText(file, (count + 1).ToString(CultureInfo.InvariantCulture));
                message = "The WLM environment " + environment + " was refreshed (refresh " + (count + 1).ToString(CultureInfo.InvariantCulture) + ").";
                returnCode = 0;
            }
            a[2].Value = message;
            a[3].Value = returnCode;
            if (returnCode == 0)
                return null;
            DataTable table = new DataTable("OUTPUT");
            table.Columns.Add("OUTPUT", typeof(string));
            table.Rows.Add(message);
            DataSet result = new DataSet();
            result.Tables.Add(table);
            return result;
        }

        private static bool KnownEnvironment(DB2Connection connection, DB2Server server, string environment)
        {
            string listed = server.Setting("WLM");
            if (listed != null && listed.Split(',').Any(e => e.Trim().Equals(environment, StringComparison.OrdinalIgnoreCase)))
                return true;
            using (var cmd = new DB2Command("SELECT COUNT(*) FROM SYSIBM.SYSROUTINES WHERE UPPER(WLM_ENVIRONMENT) = ?", connection))
            {
                cmd.Parameters.Add(new DB2Parameter("", environment));
                return Convert.ToInt32(cmd.ExecuteScalar(), CultureInfo.InvariantCulture) > 0;
            }
        }

        // ---- DB2DEBUG.DEBUGGERLEVEL ----

        /// <summary>(REQUESTXML, OUT REPLYXML): the server's platform, version and level as the debugger reports them.</summary>
        private static DataSet DebuggerLevel(DB2RoutineCall call)
        {
            DB2Server server = Server(call, 2);
            if (string.Equals(server.Setting("Debugger"), "no", StringComparison.OrdinalIgnoreCase))
                throw NoRoutine(call, server);
            string[] parts = (server.ServerVersion ?? "").Split('.');
            int major, minor;
            int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out major);
            int.TryParse(parts.Length > 1 ? parts[1] : "0", NumberStyles.Integer, CultureInfo.InvariantCulture, out minor);
            var reply = new StringBuilder();
            reply.Append("<PSMDReply><Reply rc=\"0\"><ServerInfo platform=\"zOS\" version=\"");
            reply.Append(major.ToString(CultureInfo.InvariantCulture)).Append('.').Append(minor.ToString(CultureInfo.InvariantCulture));
            reply.Append("\" level=\"").Append(System.Security.SecurityElement.Escape(server.ServerVersion ?? ""));
            reply.Append("\" build=\"").Append(System.Security.SecurityElement.Escape(server.Name.ToUpperInvariant()));
            reply.Append("\"/></Reply></PSMDReply>");
            call.Arguments[1].Value = reply.ToString();
            return null;
        }

        // ---- common ----

        /// <summary>The calling server; raises the server's error for an unknown routine off z/OS and for too few arguments.</summary>
        private static DB2Server Server(DB2RoutineCall call, int arguments)
        {
            DB2Server server = call.Connection.OpenServer();
            if (server.Platform != "zos" || call.Arguments.Count < arguments)
                throw NoRoutine(call, server);
            return server;
        }

        private static DB2Exception NoRoutine(DB2RoutineCall call, DB2Server server)
        {
            return new DB2Exception(-440, "42884", "No authorized routine named \"" + call.Name
                + "\" of type \"PROCEDURE\" having compatible arguments was found.", server.ServerType);
        }

        private static void Run(DB2Connection connection, string sql, params object[] values)
        {
            using (var cmd = new DB2Command(sql, connection))
            {
                foreach (object value in values)
                    cmd.Parameters.Add(new DB2Parameter("", value));
                cmd.ExecuteNonQuery();
            }
        }

        private static bool Empty(DB2Parameter p)
        {
            return string.IsNullOrEmpty(Text(p));
        }

    }
}
