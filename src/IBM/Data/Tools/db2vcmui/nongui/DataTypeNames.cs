namespace IBM.Data.Tools.db2vcmui.nongui
{
    /// <summary>The built-in DB2 and Informix data type names the designers offer.</summary>
    public static class DataTypeNames
    {
        /// <summary>Types of columns, parameters and scalar function results.</summary>
        public static readonly string[] Types = new string[]
        {
            "BIGINT", "BLOB", "CHARACTER", "CLOB", "DATE", "DBCLOB", "DECIMAL", "DOUBLE",
            "GRAPHIC", "INTEGER", "LONG VARCHAR", "LONG VARGRAPHIC", "REAL", "SMALLINT",
            "TIME", "TIMESTAMP", "VARCHAR", "VARGRAPHIC", "XML"
        };

        /// <summary>Types of the result columns of a table function: the same built-in types.</summary>
        public static readonly string[] TableUDFReturnTypes = Types;

        /// <summary>The built-in Informix types of parameters and routine results.</summary>
        public static readonly string[] IdsTypes = new string[]
        {
            "BIGINT", "BIGSERIAL", "BLOB", "BOOLEAN", "BYTE", "CHAR", "CLOB", "DATE", "DATETIME",
            "DECIMAL", "FLOAT", "INT8", "INTEGER", "INTERVAL", "LVARCHAR", "MONEY", "NCHAR",
            "NVARCHAR", "SERIAL", "SERIAL8", "SMALLFLOAT", "SMALLINT", "TEXT", "VARCHAR"
        };
    }
}
