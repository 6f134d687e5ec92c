/*
 * Fetches the primary key of one Db2 for LUW table, one row per key column with its data type
 * name. GetDbObjectDetails validates and quote-escapes the schema and table name into a filter.
 * BuildDbObjectDetailsQuery appends that filter to a join of TABCONST, KEYCOLUSE and COLUMNS, and
 * the inherited GetSQLCommand wraps the result.
 */
using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public class PrimaryKeyLUW : VSPrimaryKeyDB2
    { 
        public PrimaryKeyLUW (VSConnection vsConnection): base(vsConnection)
        {
        }

        override public VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            string queryAdditionStr = "";
            // Null or empty names are traced under id 561 and rejected with an ArgumentException.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {                
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.All).TraceError, "ArgumentException: GetDbObjectDetails");                    
                VsaiDB2Trace.FncData(561, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");                
            }
            else
            {
                // get the remaining portion of the name            
                queryAdditionStr = " and a.TABSCHEMA='" + schemaName.Replace("'", "''") + "'and a.TABNAME = '" + uniqueName.Replace("'", "''") + "'";            
            }

            return base.GetSQLCommand(BuildDbObjectDetailsQuery(queryAdditionStr));                        
        }

        private string BuildDbObjectDetailsQuery(string additionalCriteria)
        {
            // COLUMNS is joined on schema, table and column name so each key column picks up its
            // TYPENAME; only constraints of type P are kept.
            string query = "SELECT a.CONSTNAME, a.TABSCHEMA, a.TABNAME, " +
                                    " a.DEFINER, a.TYPE, a.REMARKS, b.COLNAME, b.COLSEQ, c.TYPENAME " +
                                    " FROM SysCat.TABCONST a, SysCat.KEYCOLUSE b , SysCat.COLUMNS c WHERE a.TABSCHEMA = b.TABSCHEMA AND " +
                                    " a.TABNAME = b.TABNAME " +
                                    " AND  a.CONSTNAME = b.CONSTNAME AND a.TYPE IN ('P')" +
                                    " AND b.TABNAME = c.TABNAME AND b.COLNAME = c.COLNAME AND b.TABSCHEMA = c.TABSCHEMA ";
                                    
            // Sorting by constraint name and then COLSEQ returns the key columns in their declared
            // order.
            string additional = " ORDER BY a.CONSTNAME, COLSEQ";
            // Build fully qualified string

            return query + additionalCriteria + additional;
        }        
    }
}
