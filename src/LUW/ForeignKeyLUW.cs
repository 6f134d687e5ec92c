/*
 * Reads the foreign key definitions of one Db2 for LUW table from the catalog and maps the stored
 * rule codes back to SQL keywords. GetDbObjectDetails validates and quote-escapes the schema and
 * table name. It places them inside the subquery built by BuildDbObjectDetailsQuery and returns
 * the inherited GetSQLCommand for that text. The two Convert methods work apart from the query and
 * turn one-letter delete and update rule codes into clause text.
 */
using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public class ForeignKeyLUW : VSForeignKeyDB2 
    {
        public ForeignKeyLUW (VSConnection vsConnection): base(vsConnection)
        {
        }

        override public VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // Method  used to get the schema and type information about the database object
            // Switch for Trace Level

            string queryAdditionStr = "";
            // Null or empty names are traced and rejected with an ArgumentException rather than
            // producing an unfiltered query over every foreign key.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {      
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.All).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(552, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");                
            }
            else
            {
                // get the remaining portion of the name            
                queryAdditionStr = " and a.tabschema='"+ schemaName.Replace("'", "''")+"' and a.tabname = '"+uniqueName.Replace("'", "''") +"'";
            }                                           
            // Doubling single quotes keeps each name inside its literal; the filter targets alias
            // a, the REFERENCES table inside the subquery.
            return base.GetSQLCommand(BuildDbObjectDetailsQuery(queryAdditionStr));            
        }

        private string BuildDbObjectDetailsQuery(string additionalCriteria)
        {           
            // T1 joins REFERENCES to KEYCOLUSE to list each foreign key column of the filtered
            // table with its position. The outer join then finds the column at the same position
            // in the referenced table's key named by REFKEYNAME. For a key (A, B) pointing at (X,
            // Y) this yields two rows: A with X at sequence 1, and B with Y at sequence 2.
            string query = "SELECT T1.CONSTNAME, T1.TABSCHEMA, T1.TABNAME, " +
                                " T1.REFTABSCHEMA, T1.REFTABNAME, T1.REFKEYNAME, T1.DELETE_RULE," +
                                "T1.UPDATE_RULE, " +
                                " T1.FKCOLUMN_NAME ,T1.FKCOLSEQ, T2.COLNAME as PKCOLUMN_NAME ,T2.COLSEQ " +
                                " as PKCOLSEQ FROM (SELECT a.CONSTNAME, a.TABSCHEMA, a.TABNAME, a.REFKEYNAME, " +
                                " a.REFTABSCHEMA, a.REFTABNAME, a.DELETERULE as DELETE_RULE,a.UPDATERULE as UPDATE_RULE, " +
                                " b.COLNAME as FKCOLUMN_NAME ,b.COLSEQ as FKCOLSEQ FROM " +
                                " SysCat.REFERENCES a ,SYsCAT.KEYCOLUSE b " +
                                " where (a.CONSTNAME = b.CONSTNAME and a.TABSCHEMA = b.TABSCHEMA " +
                                " and a.TABNAME = b.TABNAME " + additionalCriteria + " )) AS T1, SYSCAT.KEYCOLUSE T2 " +
                                " where (T1.REFTABSCHEMA = T2.TABSCHEMA and " +
                                " T1.REFTABNAME = T2.TABNAME and T1.FKCOLSEQ=T2.COLSEQ and T1.REFKEYNAME = T2.CONSTNAME )";
                                
            
            // Sorting ends with FKCOLSEQ so each constraint's rows arrive together and in column
            // order.
            string tmpAdditionalString = " ORDER BY T1.TABSCHEMA, T1.TABNAME, T1.CONSTNAME, T1.FKCOLSEQ";

            return query + tmpAdditionalString;
        }

        /// <summary>
        /// Convert the catalog ON DELETE rule code to its SQL text 
        /// </summary>
        /// <param name="catalogStr">catalog rule code</param>
        override public string ConvertOnDeleteRuleToString(string catalogStr)
        {
            string returnVal = "";
            // Null, empty or blank codes return an empty string without tracing.
            if( catalogStr == null || catalogStr.Trim().Length == 0) 
            {
                return returnVal;
            }

            try
            { 
                char[] charStr = catalogStr.ToCharArray();
                // Only the first character is read, and it is not trimmed: 'C' and 'CASCADE' both
                // give CASCADE, while ' C' falls to the default and gives an empty string.
                switch (charStr[0])
                {
                    case 'A':// no action
                        returnVal = "NO ACTION";
                        break;
                    // Code B yields an empty string, the same result as any unrecognised code.
                    case 'B': // NO Action
                        returnVal = "";
                        break;
                    case 'R': //- RESTRICT
                        returnVal = "RESTRICT";
                        break;
                    case 'C': // cascade 
                        returnVal = "CASCADE";
                        break;
                    case 'N': // SET NULL
                        returnVal = "SET NULL";
                        break;                    
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception is traced under the ForeignKey switch, and returnVal keeps
                // whatever value it last held.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ForeignKey).TraceError, "Error converting onDelete to string");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ForeignKey).TraceError, ex.Message);
                VsaiDB2Trace.FncData(551, 1, ex.Message);
            }
            
            return returnVal;
        }

        /// <summary>
        /// Convert the catalog ON UPDATE rule code to its SQL text 
        /// </summary>
        /// <param name="catalogStr">catalog rule code</param>
        public override string ConvertOnUpdateRuleToString(string catalogStr)
        {
            string returnVal = "";
            // Same checks as ConvertOnDeleteRuleToString, but only A, B and R are recognised here;
            // codes such as C or N return an empty string.
            if( catalogStr == null || catalogStr.Trim().Length == 0) 
            {
                return returnVal;
            }

            try
            { 
                
                  char[] charStr = catalogStr.ToCharArray();
                  switch (charStr[0])
                  {
                    case 'A':// no action
                        returnVal = "NO ACTION";
                        break;
                    case 'B': // NO Action - txt be null as default is no action
                        returnVal = "";
                        break; 
                    case 'R': //- RESTRICT
                        returnVal = "RESTRICT";
                        break;                  
                    default:
                        break;
                  }                  
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ForeignKey).TraceError, "Error converting onUpdate to string");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ForeignKey).TraceError, ex.Message);
                // Failures are recorded with id 550, rather than the 551 used for delete rules.
                VsaiDB2Trace.FncData(550, 1, ex.Message);               
            }

            return returnVal;
        }
    }
}
