namespace IBM.Data.Tools.db2vcxml
{
    /// <summary>
    /// The server platform of a model connection, spelt as the providers compare it
    /// (DataConn.DbPlatformName: "UW", "OS390", "AS400").
    /// </summary>
    public enum DbPlatformName
    {
        Unknown,
        /// <summary>DB2 for Linux, UNIX and Windows.</summary>
        UW,
        /// <summary>DB2 for z/OS.</summary>
        OS390,
        /// <summary>DB2 for IBM i.</summary>
        AS400,
        DBPLATFORM_INFORMIX
    }
}
