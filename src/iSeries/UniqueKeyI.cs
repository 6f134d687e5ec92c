/*
 * Builds the catalog query that lists the unique-key constraints of one schema and table, and
 * produces the CONSTRAINT ... UNIQUE fragment of table DDL. GetDbObjectDetails checks its
 * arguments, turns them into a WHERE clause, wraps that with addResourceToSql between the shared
 * SELECT and ORDER BY text, and passes the result to the base GetSQLCommand. GetCreateDDL accepts
 * only a UniqueKey and hands it to GetUKCodeGen, which collects validation messages while it
 * builds the text and reports them at the end as one exception.
 */
using System;
using System.Data.Odbc;
using System.Xml.Serialization;

using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.Provider.DB2;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
    /// <summary>
    /// I Series Database Dependent Class for Unique Key
    /// </summary>
    public class UniqueKeyI : VSUniqueKeyDB2
    {
        //Constants for querying Unique Key information
        private static readonly string UNIQUEKEY_SELECT_SQL =
          "SELECT CONSTNAME, TABSCHEMA, TABNAME, COLNAME, COLSEQ, IDENTITY_GENERATION, TYPENAME " +
          "FROM (SELECT a.CONSTRAINT_NAME AS CONSTNAME, " +
          " a.CONSTRAINT_SCHEMA AS TABSCHEMA, a.TABLE_NAME AS TABNAME, " +
          " a.COLUMN_NAME AS COLNAME, a.ORDINAL_POSITION AS COLSEQ  " +
          ", c.DATA_TYPE as TYPENAME, c.IDENTITY_GENERATION " +
          "  FROM " +
          "QSYS2.SYSKEYCST a JOIN " +
          "QSYS2.SYSCST b ON (" +
          " a.CONSTRAINT_NAME = b.CONSTRAINT_NAME AND " +
          " a.CONSTRAINT_SCHEMA = b.CONSTRAINT_SCHEMA AND " +
          " b.CONSTRAINT_TYPE = 'UNIQUE'  AND " +
          " a.TABLE_NAME = b.TABLE_NAME AND " +
          " a.TABLE_SCHEMA = b.TABLE_SCHEMA " +
          ") LEFT OUTER JOIN " +
          "QSYS2.SYSCOLUMNS c ON  (" +
          " a.TABLE_NAME = c.TABLE_NAME AND " +
          " a.TABLE_SCHEMA = c.TABLE_SCHEMA  AND" +
          " a.COLUMN_NAME = c.COLUMN_NAME  " +
          ") ) " +
          "AS TEMP ";

        /// <summary>
        /// Sorting by constraint name, then column sequence, keeps each constraint's rows together
        /// with its columns in key order.
        /// </summary>
        private static readonly string UNIQUEKEY_ORDER_BY_NAME_COLSEQ =
          " ORDER BY CONSTNAME , COLSEQ";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vsConnection"></param>
        public UniqueKeyI(VSConnection vsConnection)
            : base(vsConnection)
        {
            base.UIMaxLength = 128;                              
        }

        /// <summary>
        /// Extract specific information for a database object
        /// </summary>
        /// <param name="schemaName">schemaName</param>
        /// <param name="uniqueName">uniqueName</param>
        /// <returns>VSCommand</returns>
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // A null or empty schema or name is traced and then rejected with ArgumentException,
            // before any SQL is built.
            if (schemaName == null || uniqueName == null || schemaName.Length == 0 || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PROVIDER_I).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(540, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }

            // Single quotes are doubled so a name with an apostrophe stays inside its SQL literal:
            // O'NEIL becomes 'O''NEIL'. The filter uses the TABSCHEMA and TABNAME aliases of the
            // TEMP derived table.
            string sqlDetails = " where TABSCHEMA ='" + schemaName.Replace("'", "''") + "'" +
              "and TABNAME = '" + uniqueName.Replace("'", "''") + "'";
            return base.GetSQLCommand(addResourceToSql(sqlDetails));
        }

        /// <summary>
        /// Append Resource to the Sql
        /// </summary>
        /// <param name="sql">actual sql string</param>
        /// <returns>appended Resource sql string</returns>
        private string addResourceToSql(string sql)
        {
            // The order matters: SELECT text, then the caller's WHERE clause, then ORDER BY.
            string resourceTobeAppend = UNIQUEKEY_SELECT_SQL +
                                       sql +
                                       UNIQUEKEY_ORDER_BY_NAME_COLSEQ;
            return resourceTobeAppend;
        }

        /// <summary>
        /// Gets the unique key create DDL.
        /// </summary>
        /// <param name="dbObject">The unique key database object.</param>
        /// <returns>The unique key create DDL.</returns>
        public override string GetCreateDDL(IUniqueKey dbObject)
        {
            // An object that is not a UniqueKey yields an empty string, whereas GetUKCodeGen
            // itself returns null for a null key.
            string codeGen = "";
            UniqueKey uk = dbObject as UniqueKey;
            if (uk != null)
            {
                codeGen = GetUKCodeGen(uk);
            }

            return codeGen;
        }

        /// <summary>
        /// Generates the Unique Key DDL
        /// </summary>
        /// <param name="uk">unique key.</param>
        /// <returns>Unique key DDL.</returns>
        public string GetUKCodeGen(UniqueKey uk)
        {
            string colScript = null, sbemsg = "", qualName= null, codeGen = null;
            IBMObjects.Table clName = null;

            try
            {
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.CREATE_DDL).TraceInfo);
                VsaiDB2Trace.FncEntry(539);
                
                // A null key returns null before any validation message is collected.
                if (uk == null)
                {
                    return null;
                }

                // A missing name is recorded as an error and replaced with an empty string, so
                // generation continues and the partial DDL can travel with the exception.
                if (!db2vcxml.StringUtil.HasValue(uk.Name))
                {
                    sbemsg +=  CNLS.loadString("USER_ERROR_UKEY_NO_NAME") + "\r\n";
                    uk.Name = "";
                }
                // Having no columns is also only recorded, so every problem is reported together
                // at the end.
                if (uk.ListOfColumns == null || uk.ListOfColumns.Count <= 0)
                {
                    sbemsg +=  CNLS.loadString("USER_ERROR_UKEY_NO_COLUMNS") + "\r\n";
                }

                colScript = uk.ToString();

                qualName = uk.Name;
                
                clName = uk.Parent as IBMObjects.Table;

                // Schema
                if (clName != null && clName.SchemaName != null && clName.SchemaName.Length != 0)
                {
                   // The name is qualified with the schema only when the parent is a Table with a
                   // non-empty schema; otherwise the bare constraint name is used.
                   qualName = db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(clName.SchemaName, uk.Name, null);
                }

                // A null column script returns null here, ahead of the message check below, so any
                // messages gathered so far are not thrown.
                if (colScript == null)
                {
                    return null;
                }
                // The fragment starts on a new tab-indented line in the form CONSTRAINT qualName
                // UNIQUE (colScript).
                codeGen = "\r\n\tCONSTRAINT " + qualName + " UNIQUE (" + colScript + ")";
            }
            catch (Exception e)
            {
                // Exceptions are traced and swallowed, and codeGen stays null if the failure came
                // before it was built.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CREATE_DDL).TraceError, e.Message);
                VsaiDB2Trace.FncData(539, 1, e.Message);
            }

            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CREATE_DDL).TraceError, codeGen);
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.CREATE_DDL).TraceInfo);

            // Any collected message raises VSCreateDDLException carrying both the messages and
            // whatever DDL was produced.
            if (sbemsg != null && sbemsg.Length != 0)
            {
                VsaiDB2Trace.FncData(539, 2, sbemsg);
                throw new VSCreateDDLException(sbemsg, codeGen);
            }
            return codeGen;            
        }
    }
}
