namespace IBM.Data.Tools.db2vcxml
{
    /// <summary>
    /// The statement terminator that the user chose for generated scripts. None is chosen until
    /// StatementTerminator is set; the callers then fall back to their own default.
    /// </summary>
    public static class ScriptSettings
    {
        private static string statementTerminator;

        public static string StatementTerminator
        {
            get { return statementTerminator; }
            set { statementTerminator = value; }
        }

        public static bool TryGetStatementTerminator(out string terminator)
        {
            terminator = statementTerminator;
            return terminator != null && terminator.Length != 0;
        }
    }
}
