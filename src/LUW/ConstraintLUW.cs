/*
 * Builds the Db2 for LUW catalog query that returns the check constraints of one table.
 * GetDbObjectDetails checks the schema and table name and turns them into an extra WHERE clause.
 * It then hands the text from BuildDbObjectDetailsQuery to the inherited GetSQLCommand.
 */
using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public class ConstraintLUW : VSConstraintDB2
    {
        public ConstraintLUW(VSConnection vsConnection): base(vsConnection)
        {
        }

        override public VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // Method  used to get the schema and type information about the database object
            // Switch for Trace Level
             
            string queryAdditionStr = "";
            // A null or empty schema or table name is traced and rejected with an
            // ArgumentException. Without the filter the query would list the check constraints of
            // every table.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {           
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.All).TraceError,"ArgumentException: GetDbObjectDetails");                    
                VsaiDB2Trace.FncData(549, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }
            else
            {
                // get the remaining portion of the name            
                queryAdditionStr = " and a.TABSCHEMA='"+ schemaName.Replace("'", "''")+"' and a.TABNAME = '"+uniqueName.Replace("'", "''") +"'";
            }
            // Single quotes in each name are doubled before being embedded, so a table named
            // O'NEIL becomes 'O''NEIL' and stays inside its literal.
            return base.GetSQLCommand(BuildDbObjectDetailsQuery(queryAdditionStr));            
        }

        private string BuildDbObjectDetailsQuery(string additionalCriteria)
        {            
            string query = "SELECT a.ConstName, a.TabSchema, a.TabName, b.remarks, a.text " +
                                " FROM SysCat.Checks as a, Syscat.TabConst as b " +
                                " WHERE a.TabSchema = b.TabSchema AND a.TabName = b.TabName" +
                                " AND a.type = 'C' and b.type = 'K' " +
                                " AND a.ConstName = b.ConstName ";
            // The filter begins with "and", so it extends the fixed WHERE clause that joins CHECKS
            // to TABCONST on schema, table and constraint name.
            query = query + additionalCriteria;
            query += "ORDER BY TabSchema, TabName, ConstName";
            return query;
        }
    }
}
