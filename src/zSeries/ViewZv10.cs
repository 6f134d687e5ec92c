/*
 * Builds DB2 for z/OS catalog queries for views, joining SYSIBM.SYSVIEWS with SYSIBM.SYSTABLES
 * rows of type 'V' on creator and name. GetDbObject adds an optional filter and an exact schema
 * and name match to fetch a view's details, while GetSourceSQL fetches only its statement text.
 * Both pass caller-supplied names through EscapeSqlLiteral before placing them in quoted literals.
 */
using System;
using System.Data.Sql;

using System.Windows.Forms;
using Microsoft.VisualStudio.Data;



using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;
namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    /// <summary>
    /// This is the Class that contains properties and methods for a DB2 View object
    /// </summary>
    public class ViewZv10 : ViewZ
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vsConnection"></param>
        public ViewZv10(VSConnection vsConnection) : base(vsConnection) { }


        /// <summary>
        /// Get Database Object Data Set
        /// </summary>
        /// <param name="schemaName"></param>
        /// <param name="uniqueName"></param>
        /// <returns></returns>
        public override VSCommand GetDbObject(string schemaName, string uniqueName)
        {
            string dbObjectSQL = null;
            if (null != base.Filter)
            {
                // The filter string is expected to carry its own WHERE keyword, since the join
                // conditions are appended to it with AND; without a filter, the else branch starts
                // the WHERE clause itself.
                dbObjectSQL = this.Filter.GetFilterString("SYSIBM.SYSVIEWS.CREATOR", "SYSIBM.SYSVIEWS.NAME");
            }

            if (dbObjectSQL != null &&
            dbObjectSQL.Length > 0)
            {
                dbObjectSQL += " and SYSIBM.SYSVIEWS.Creator= SYSIBM.SYSTABLES.Creator " +
                    "AND SYSIBM.SYSVIEWS.NAME =  SYSIBM.SYSTABLES.NAME  AND " +
                    "SYSIBM.SYSTABLES.TYPE IN ('V') ";
            }
            else
            {
                dbObjectSQL = " Where SYSIBM.SYSVIEWS.Creator= SYSIBM.SYSTABLES.Creator " +
                                      "AND SYSIBM.SYSVIEWS.NAME =  SYSIBM.SYSTABLES.NAME  " +
                                      "AND SYSIBM.SYSTABLES.TYPE IN ('V') ";
            }

            string schemaLiteral = EscapeSqlLiteral(schemaName);
            string nameLiteral = EscapeSqlLiteral(uniqueName);

            // Both catalog tables are pinned to the same schema and name. Example: schema A'B and
            // name V1 yield CREATOR = 'A''B' and NAME ='V1' in each table's condition.
            string[] txtString= new string[10]{dbObjectSQL
        ,"AND SYSIBM.SYSVIEWS.CREATOR = '",schemaLiteral,"'  and  SYSIBM.SYSTABLES.Creator ='",schemaLiteral,"'  AND SYSIBM.SYSVIEWS.NAME ='",nameLiteral,
            "' and   SYSIBM.SYSTABLES.NAME = '",nameLiteral,"'"
            };

            dbObjectSQL = String.Concat(txtString);
            // The result columns are aliased TABSCHEMA, TABNAME, VIEWCHECK, TEXT, COLCOUNT and
            // REMARKS, and rows come back ordered by name, then by schema.
            VSCommand olecmd = GetSQLCommand("SELECT RTRIM(SYSIBM.SYSVIEWS.CREATOR) as TABSCHEMA, RTRIM(SYSIBM.SYSVIEWS.NAME) as TABNAME, " +
                                             " CHECK as VIEWCHECK, STATEMENT AS TEXT, COLCOUNT, REMARKS " +
                                             " FROM SYSIBM.SYSVIEWS, SYSIBM.SYSTABLES " +
                                             dbObjectSQL + " ORDER BY TABNAME, TABSCHEMA");

            return olecmd;

        }

        /// <summary>
        /// Get Source Data Set
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="uniqueName"></param>
        /// <returns></returns>
        public override VSCommand GetSourceSQL(string owner, string uniqueName)
        {
            // No filter is applied here; only the owner and name match, plus the same join and
            // type condition, select the row.
            string strCondition = " where sysibm.systables.creator='" + EscapeSqlLiteral(owner) + "' and sysibm.systables.name = '" + EscapeSqlLiteral(uniqueName) + "' " +
                "and SYSIBM.SYSVIEWS.Creator= SYSIBM.SYSTABLES.Creator " +
                "AND SYSIBM.SYSVIEWS.NAME =  SYSIBM.SYSTABLES.NAME  AND SYSIBM.SYSTABLES.TYPE IN ('V') ";

            VSCommand olecmd = GetSQLCommand("SELECT STATEMENT AS TEXT FROM SYSIBM.SYSVIEWS, " +
                " SYSIBM.SYSTABLES " + strCondition);
            return olecmd;

        }

        /// <summary>
        /// Doubles the single quotes of a value used inside a SQL string literal
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlLiteral(string value)
        {
            // Single quotes are doubled, so O'Neil becomes O''Neil. Null passes through as null,
            // which String.Concat and + turn into an empty literal ''.
            return (value == null) ? null : value.Replace("'", "''");
        }
    }
}
