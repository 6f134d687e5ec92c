using System.Data.Common;
using System.Globalization;
using IBM.Data.Tools.Provider.DB2.Informix;
using IBM.Data.Tools.Provider.DB2.LUW;
using IBM.Data.Tools.Provider.DB2.iSeries;
using IBM.Data.Tools.Provider.DB2.zSeries;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>
    /// Picks the VSConnection class for a server from its type and version, as the server reports
    /// them: LUW ("DB2/..."), z/OS ("DB2"), IBM i ("AS") and Informix ("IDS...").
    /// </summary>
    public class VSConnectionManager
    {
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
            VSConnection vsConnection = NewConnection(serverType, serverVersion);
            if (vsConnection == null)
                throw new CreateConnectionException("Unknown server: " + serverType + " " + serverVersion);

            vsConnection.InitializeConnection(vsProvider, dbConnection);
            vsConnection.SignUpFeatureList();
            return vsConnection;
        }

        /// <summary>A new VSConnection of the class for a server type and version; null for an unknown server.</summary>
        private static VSConnection NewConnection(string serverType, string serverVersion)
        {
            string type = (serverType ?? "").Trim().ToUpperInvariant();
            int version = VersionNumber(serverVersion);

            if (type.StartsWith("DB2/"))
            {
                if (version < 900) return new VSConnectionLUW();
                if (version < 901) return new VSConnectionLUWv9();
                if (version < 905) return new VSConnectionLUWv91();
                if (version < 907) return new VSConnectionLUWv95();
                return new VSConnectionLUWv97();
            }
            if (type == "DB2")
            {
                if (version < 600) return new VSConnectionZ();
                if (version < 700) return new VSConnectionZv6();
                if (version < 800) return new VSConnectionZv7();
                if (version < 900) return new VSConnectionZv8();
                if (version < 1000) return new VSConnectionZv9();
                return new VSConnectionZv10();
            }
            if (type == "AS")
            {
                if (version < 501) return new VSConnectionI();
                if (version < 502) return new VSConnectionIv51();
                if (version < 503) return new VSConnectionIv52();
                if (version < 504) return new VSConnectionIv53();
                if (version < 601) return new VSConnectionIv54();
                if (version < 701) return new VSConnectionIv61();
                return new VSConnectionIv71();
            }
            if (type.StartsWith("IDS") || type.StartsWith("INFORMIX"))
                return new VSConnectionIfx();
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
