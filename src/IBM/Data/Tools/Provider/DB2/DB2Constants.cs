namespace IBM.Data.Tools.Provider.DB2
{
    /// <summary>Text pieces that the DB2 statement builders put together.</summary>
    public static class DB2Constants
    {
        /// <summary>What follows each item of a privilege list while it is built: "SELECT, INSERT, ".</summary>
        public const string COMMASEPARATOR = ", ";
    }
}
