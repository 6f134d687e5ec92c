namespace IBM.Data.Tools.db2vcxml
{
    /// <summary>
    /// Where the routine debugger's session manager listens when the user stored no host or port:
    /// this machine, on the session manager's usual port.
    /// </summary>
    public static class DebuggingSettings
    {
        public const ushort DefaultDaemonPort = 4553;

        public static string DefaultDaemonHost
        {
            get { return System.Net.Dns.GetHostName(); }
        }
    }
}
