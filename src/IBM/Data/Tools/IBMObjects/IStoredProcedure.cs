namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A stored procedure that also knows its module (DB2 9.7 on).
    /// </summary>
    public interface IStoredProcedure : IProcedure
    {
        string GetModuleName();
    }
}
