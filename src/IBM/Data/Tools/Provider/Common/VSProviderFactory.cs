using System;
using IBM.Data.DB2;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>What the provider learns about a server from its connection.</summary>
    public static class VSProviderFactory
    {
        /// <summary>
        /// Whether the DB2 for z/OS server of the open connection has the feature (a
        /// ProviderFeature name in upper case): identity columns, ALTER PROCEDURE versions and the
        /// XML, DECFLOAT and BINARY types come with version 9; RCHBASSUPPORTED and QUERYLEVEL8
        /// with version 10.
        /// </summary>
        public static bool isZOSFeatureSupported(DB2Connection connection, string feature)
        {
            if (connection == null || feature == null)
                return false;
            int version;
            string serverVersion = connection.ServerVersion;
            if (serverVersion == null || serverVersion.Length < 2 || !int.TryParse(serverVersion.Substring(0, 2), out version))
                return false;
            switch (feature)
            {
                case "ZOS_IDENTITY":
                case "ZOS_ALTER_PROCEDURE":
                case "XML_DATATYPE":
                case "DECFLOAT_DATATYPE":
                case "BIN_DATATYPE":
                    return version >= 9;
                case "RCHBASSUPPORTED":
                case "QUERYLEVEL8":
                    return version >= 10;
                default:
                    return false;
            }
        }
    }
}
