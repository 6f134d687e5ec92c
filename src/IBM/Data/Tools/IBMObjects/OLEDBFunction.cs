namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// An OLE DB table function. Its external name is "provider!source"; its RETURNS TABLE list is
    /// the ReturnsClause text ("\"COL\" TYPE, …)"). The statements that the designer builds
    /// with it follow the CREATE FUNCTION in this order: the CREATE VIEW over the function, the
    /// statements that follow the view, the CREATE TABLE, and the statements that follow the table.
    /// </summary>
    public class OLEDBFunction : UserDefinedFunction
    {
        private string createViewStatement = "";
        private string viewFollowingStatements = "";
        private string createTableStatement = "";
        private string tableFollowingStatements = "";

        public OLEDBFunction()
        {
            Language = "OLEDB";
            FunctionType = "Table";
        }

        /// <summary>"CREATE VIEW name …"; empty for none.</summary>
        public string CreateViewStatement
        {
            get { return createViewStatement; }
            set { createViewStatement = value; }
        }

        public string ViewFollowingStatements
        {
            get { return viewFollowingStatements; }
            set { viewFollowingStatements = value; }
        }

        /// <summary>"CREATE TABLE name …"; empty for none.</summary>
        public string CreateTableStatement
        {
            get { return createTableStatement; }
            set { createTableStatement = value; }
        }

        public string TableFollowingStatements
        {
            get { return tableFollowingStatements; }
            set { tableFollowingStatements = value; }
        }
    }
}
