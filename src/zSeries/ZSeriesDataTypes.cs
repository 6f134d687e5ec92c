namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    /// <summary>The built-in data type names of DB2 for z/OS that the column designer offers.</summary>
    public static class ZSeriesDataTypes
    {
        public static readonly string[] Names = new string[]
        {
            "BLOB", "CHARACTER", "CLOB", "DATE", "DBCLOB", "DECIMAL", "DOUBLE", "FLOAT",
            "GRAPHIC", "INTEGER", "LONG VARCHAR", "LONG VARGRAPHIC", "REAL", "ROWID", "SMALLINT",
            "TIME", "TIMESTAMP", "VARCHAR", "VARGRAPHIC"
        };
    }
}
