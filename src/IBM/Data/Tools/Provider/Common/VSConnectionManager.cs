using System;
using System.Data.Common;
using System.Globalization;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>
    /// Picks the VSConnection class for a server from its type and version, as the server reports
    /// them: LUW ("DB2/..."), z/OS ("DB2"), IBM i ("AS") and Informix ("IDS...").
    /// </summary>
    public class VSConnectionManager
    {
        private const string DB2Namespace = "IBM.Data.Tools.Provider.DB2.";
        private static readonly VSConnectionManager s_manager = new VSConnectionManager();

        public static VSConnectionManager GetManager()
        {
            return s_manager;
        }

        /// <summary>
        /// Creates the VSConnection of the server, initializes it on the DbConnection and signs up
        /// its features.
        /// </summary>
        public VSConnection GetConnection(string serverType, string serverVersion, VSProvider vsProvider, DbConnection dbConnection)
        {
            string className = GetConnectionClassName(serverType, serverVersion);
            if (className == null)
                throw new CreateConnectionException("Unknown server: " + serverType + " " + serverVersion);

            Type connectionType = typeof(VSConnectionManager).Assembly.GetType(DB2Namespace + className);
            if (connectionType == null)
                throw new CreateConnectionException("The connection class " + className + " for " + serverType + " " + serverVersion + " is not in this build");

            VSConnection vsConnection = (VSConnection)Activator.CreateInstance(connectionType);
            vsConnection.InitializeConnection(vsProvider, dbConnection);
            vsConnection.SignUpFeatureList();
            return vsConnection;
        }

        /// <summary>The class, under IBM.Data.Tools.Provider.DB2, for a server type and version.</summary>
        public static string GetConnectionClassName(string serverType, string serverVersion)
        {
            string type = (serverType ?? "").Trim().ToUpperInvariant();
            int version = VersionNumber(serverVersion);

            if (type.StartsWith("DB2/"))
            {
                if (version < 900) return "LUW.VSConnectionLUW";
                if (version < 901) return "LUW.VSConnectionLUWv9";
                if (version < 905) return "LUW.VSConnectionLUWv91";
                if (version < 907) return "LUW.VSConnectionLUWv95";
                return "LUW.VSConnectionLUWv97";
            }
            if (type == "DB2")
            {
                if (version < 600) return "zSeries.VSConnectionZ";
                if (version < 700) return "zSeries.VSConnectionZv6";
                if (version < 800) return "zSeries.VSConnectionZv7";
                if (version < 900) return "zSeries.VSConnectionZv8";
                if (version < 1000) return "zSeries.VSConnectionZv9";
                return "zSeries.VSConnectionZv10";
            }
            if (type == "AS")
            {
                if (version < 501) return "iSeries.VSConnectionI";
                if (version < 502) return "iSeries.VSConnectionIv51";
                if (version < 503) return "iSeries.VSConnectionIv52";
                if (version < 504) return "iSeries.VSConnectionIv53";
                if (version < 601) return "iSeries.VSConnectionIv54";
                if (version < 701) return "iSeries.VSConnectionIv61";
                return "iSeries.VSConnectionIv71";
            }
            if (type.StartsWith("IDS") || type.StartsWith("INFORMIX"))
                return "Informix.VSConnectionIfx";
            return null;
        }

        /// <summary>"09.07.0000" gives 907: the major version times 100 plus the minor one.</summary>
        private static int VersionNumber(string serverVersion)
        {
            string[] parts = (serverVersion ?? "").Split('.');
            int major, minor = 0;
            if (!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out major))
                return 0;
            if (parts.Length > 1)
                int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out minor);
            return major * 100 + minor;
        }
    }
}
