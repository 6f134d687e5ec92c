using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>Helpers the designers and property sheets share.</summary>
    public static class UIUtilities
    {
        private static readonly Dictionary<string, int> nameCounters = new Dictionary<string, int>();

        /// <summary>
        /// A default name short enough for servers with 8-character object names (z/OS keys):
        /// the prefix cut so that it and its number fit in 8 characters.
        /// </summary>
        public static string GetANewName_ShortVersion(string prefix)
        {
            string name = GetANewName(prefix);
            if (name.Length <= 8 || prefix == null)
                return name;
            string number = name.Substring(prefix.Length);
            return prefix.Substring(0, Math.Max(0, 8 - number.Length)) + number;
        }

        /// <summary>
        /// A default name for a new object: the prefix followed by the next number counted for
        /// that prefix in this process (KEY1, KEY2, ...).
        /// </summary>
        public static string GetANewName(string prefix)
        {
            if (prefix == null)
                prefix = "";
            lock (nameCounters)
            {
                int next;
                nameCounters.TryGetValue(prefix, out next);
                next++;
                nameCounters[prefix] = next;
                return prefix + next;
            }
        }

        /// <summary>
        /// Major and minor version of a server version string as DB2 reports it ("09.07.0000" gives
        /// 9 and 7; "SQL09074" gives 9 and 7). Parts that do not parse give 0.
        /// </summary>
        public static void getDBMajorMinorVersion(string serverVersion, out int major, out int minor)
        {
            major = 0;
            minor = 0;
            if (string.IsNullOrEmpty(serverVersion))
                return;
            string v = serverVersion.Trim();
            if (v.Length >= 7 && char.IsLetter(v[0]) && v.IndexOf('.') < 0)
            {
                // product signature form: SQLvvrrm
                string digits = v.Substring(3);
                int.TryParse(digits.Substring(0, 2), out major);
                int.TryParse(digits.Substring(2, 2), out minor);
                return;
            }
            string[] parts = v.Split('.');
            int.TryParse(parts[0], out major);
            if (parts.Length > 1)
                int.TryParse(parts[1], out minor);
        }

        /// <summary>
        /// True when the user changed the property: null and empty count as the same value.
        /// </summary>
        public static bool IsPropertyChanged(string oldValue, string newValue)
        {
            return !string.Equals(oldValue ?? "", newValue ?? "", StringComparison.Ordinal);
        }

        /// <summary>
        /// The schemas of the server behind the connection, sorted, for the schema choices of a
        /// sheet. Null when there is no open connection; a failing query leaves what was read.
        /// </summary>
        public static void GetListOfSchemas(DataConn dataConn, out ArrayList schemaList)
        {
            schemaList = null;
            if (dataConn == null || dataConn.VsConnInst == null || dataConn.VsConnInst.DbConnectionInst == null)
                return;
            DbConnection conn = dataConn.VsConnInst.DbConnectionInst;
            if (conn.State != ConnectionState.Open)
                return;
            schemaList = new ArrayList();
            try
            {
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = SchemaQuery(dataConn.ServerPlatform);
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (!reader.IsDBNull(0))
                                schemaList.Add(reader.GetString(0).Trim());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, ex.Message);
            }
        }

        private static string SchemaQuery(string platform)
        {
            string p = (platform ?? "").ToUpperInvariant();
            if (p.StartsWith("IDS"))
                return "SELECT DISTINCT owner FROM informix.systables ORDER BY 1";
            if (p.StartsWith("AS") || p.StartsWith("QSQ"))
                return "SELECT DISTINCT TABLE_SCHEMA FROM QSYS2.SYSTABLES ORDER BY 1";
            if (p == "DB2" || p.StartsWith("DSN"))
                return "SELECT DISTINCT CREATOR FROM SYSIBM.SYSTABLES ORDER BY 1";
            return "SELECT SCHEMANAME FROM SYSCAT.SCHEMATA ORDER BY 1";
        }
    }
}
