namespace IBM.Data.Tools.db2vcxml
{
    /// <summary>
    /// The user's settings for DB2 for z/OS: the stored procedure that builds SQL procedures
    /// (e.g. SYSPROC.DSNTPSMP) and the host and port of the debugger's session manager. None is
    /// set until the options are filled in; the callers then fall back to their own defaults.
    /// </summary>
    public static class OS390Settings
    {
        private static string buildUtility;
        private static string daemonHost;
        private static ushort daemonPort;

        public static string BuildUtility
        {
            get { return buildUtility; }
            set { buildUtility = value; }
        }

        public static string DaemonHost
        {
            get { return daemonHost; }
            set { daemonHost = value; }
        }

        /// <summary>0 for none.</summary>
        public static ushort DaemonPort
        {
            get { return daemonPort; }
            set { daemonPort = value; }
        }

        public static bool TryGetBuildUtility(out string utility)
        {
            utility = buildUtility;
            return StringUtil.HasValue(utility);
        }

        public static bool TryGetDaemonHost(out string host)
        {
            host = daemonHost;
            return StringUtil.HasValue(host);
        }

        public static bool TryGetDaemonPort(out ushort port)
        {
            port = daemonPort;
            return port != 0;
        }
    }
}
