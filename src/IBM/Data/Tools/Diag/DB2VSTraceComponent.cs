namespace IBM.Data.Tools.Diag
{
    /// <summary>Trace components of the DB2 provider's entry points.</summary>
    public enum DB2VSTraceComponent
    {
        DB2VSEntry,
        DB2VSConnection
    }
}
