using System;
using System.IO;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.VSCache;

namespace IBM.Data.Tools.WebService.Common
{
    /// <summary>
    /// What the DADX web-service tasks share: whether the user has enabled the web-service runtime
    /// (the enable dialog's connection string, kept in EnableWS.txt of the cache folder), and the
    /// group and name of a deployed service, read from its URL.
    /// </summary>
    public static class IBMWSUtils
    {
        private const string EnableFileName = "EnableWS.txt";

        /// <summary>
        /// True when the runtime has been enabled. enableConn is not opened from the stored
        /// connection string here; it is always null.
        /// </summary>
        public static bool getEnableInfo(out VSConnection enableConn)
        {
            enableConn = null;
            string file = Path.Combine(Model.CacheFolder, EnableFileName);
            return File.Exists(file) && File.ReadAllText(file).Trim().Length != 0;
        }

        /// <summary>Keeps the connection string with which the user enabled the runtime.</summary>
        public static void setEnableInfo(string connectionString)
        {
            Directory.CreateDirectory(Model.CacheFolder);
            File.WriteAllText(Path.Combine(Model.CacheFolder, EnableFileName), connectionString ?? "");
        }

        /// <summary>
        /// A service's URL ends in /group/name.dadx followed by the operation or nothing; gives
        /// the group and the name (without .dadx). Both stay null for a URL without a .dadx
        /// segment: http://host:8080/db2eas/ADMIN_ORDERS/ADMIN_ORDERS.dadx/TEST gives group
        /// ADMIN_ORDERS and name ADMIN_ORDERS.
        /// </summary>
        public static void getGroupFromUrl(string url, out string group, out string serviceName)
        {
            group = null;
            serviceName = null;
            if (url == null)
                return;
            string[] segments = url.Split('/');
            for (int i = 1; i < segments.Length; i++)
            {
                if (segments[i].EndsWith(".dadx", StringComparison.OrdinalIgnoreCase))
                {
                    group = segments[i - 1];
                    serviceName = segments[i].Substring(0, segments[i].Length - ".dadx".Length);
                    return;
                }
            }
        }
    }
}
