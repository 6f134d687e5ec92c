/*
 * Builds SQL commands that read web-service rows from the SYSWS.DTWSPRJ95 catalog table and shapes
 * the resulting DataTables. Every query comes from SQLFunctionColumns, which returns the same
 * column list and optionally appends a WHERE clause. The lookup methods build that clause from a
 * schema and a unique name after escaping quotes, and they reject null or empty names with a trace
 * entry and an ArgumentException. The customize methods add the columns the query does not return
 * and fill the existing rows with empty strings.
 */
using System;
using System.Data;
using System.Data.Common;
using common = IBM.Data.Tools.Provider.Common;
using utilCommon = IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public class WebServiceLUW : VSWebServiceDB2
    {
        /// <summary>
        /// WebServiceLUW constructor
        /// </summary>
        /// <param name="vsConnection">connection Object</param>
        public WebServiceLUW(common.VSConnection vsConnection): base(vsConnection)
        {
        }

        /// <summary>
        /// No WHERE clause is passed, so every row of the table is returned.
        /// </summary>
        public override common.VSCommand GetDbObject()
        {
            return base.GetSQLCommand(SQLFunctionColumns(null));
        }

        public override common.VSCommand GetTableFunctionColumns(string schemaName, string uniqueName)
        {
            string sql;

            // Both names must be non-empty. A missing one is traced, logged and rejected before
            // any SQL is built, which also keeps EscapeLiteral from receiving null.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                utilCommon.VSTrace.WriteLineIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceError, "ArgumentException: GetTableFunctionColumns");
                utilCommon.VsaiDB2Trace.FncData(604, 1, "ArgumentException: GetTableFunctionColumns"); 
                throw new ArgumentException("GetTableFunctionColumns");
            }

            // RTRIM strips the padding of fixed-width catalog columns so they match untrimmed
            // names; schemaName is matched against ID and uniqueName against SVCNAME.
            sql = " where RTRIM(SVCNAME) = '" + EscapeLiteral(uniqueName) + "' and RTRIM(ID) = '" + EscapeLiteral(schemaName) + "'";
            return base.GetSQLCommand(SQLFunctionColumns(sql));
        }

        public override common.VSCommand GetFunctionDetails(string schemaName, string uniqueName)
        {
            string sql;

            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                utilCommon.VSTrace.WriteLineIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceError, "ArgumentException: GetFunctionDetails");
                utilCommon.VsaiDB2Trace.FncData(603, 1, "ArgumentException: GetFunctionDetails");
                throw new ArgumentException("GetFunctionDetails");
            }

            // schemaName is matched against ID and uniqueName against SVCNAME.
            sql = " where RTRIM(SVCNAME) = '" + EscapeLiteral(uniqueName) + "' and RTRIM(ID) = '" + EscapeLiteral(schemaName) + "'";
            // For the same arguments this produces the same command as GetTableFunctionColumns.
            return base.GetSQLCommand(SQLFunctionColumns(sql));
        }

        protected override void customizeVSDataTable(ref DataTable dt)
        {
            if (dt == null)
                throw new ArgumentException("customizeVSDataTable");

            base.customizeVSDataTable(ref dt);

            // Each column is added only if it is absent, so columns already present keep their
            // values; a new column gets an empty string in every existing row.
            if (dt.Columns["CLASS"] == null)
            {
                dt.Columns.Add("CLASS");
                foreach (DataRow row in dt.Rows)
                {
                    row["CLASS"] = "";
                }
            }
            if (dt.Columns["JAR_ID"] == null)
            {
                dt.Columns.Add("JAR_ID");
                foreach (DataRow row in dt.Rows)
                {
                    row["JAR_ID"] = "";                    
                }
            }
            if (dt.Columns["REMARKS"] == null)
            {
                dt.Columns.Add("REMARKS");
                foreach (DataRow row in dt.Rows)
                {
                    row["REMARKS"] = "";
                }
            }
        }

        protected override void customizeVSDataTableDetails(ref DataTable dt)
        {
            if (dt == null)
                throw new ArgumentException("customizeVSDataTable");

            base.customizeVSDataTableDetails(ref dt);

            // This follows the same pattern as customizeVSDataTable, for the SOURCETYPE column
            // only.
            if (dt.Columns["SOURCETYPE"] == null)
            {
                dt.Columns.Add("SOURCETYPE");
                foreach (DataRow row in dt.Rows)
                {
                    row["SOURCETYPE"] = "";
                }
            }
        }

        public override common.VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            string sql;

            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                utilCommon.VSTrace.WriteLineIf(utilCommon.VSTrace.GetTraceSwitch(utilCommon.VSComponent.DataSourceDb2).TraceError, "ArgumentException: GetDbObjectDetails");
                utilCommon.VsaiDB2Trace.FncData(602, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }

            // This is the same filter as the other lookups: for schema "a" and name "b", the
            // clause is " where RTRIM(SVCNAME) = 'b' and RTRIM(ID) = 'a'".
            sql = " where RTRIM(SVCNAME) = '" + EscapeLiteral(uniqueName) + "' and RTRIM(ID) = '" + EscapeLiteral(schemaName) + "'";

            return base.GetSQLCommand(SQLFunctionColumns(sql));
        }

        private static string EscapeLiteral(string value)
        {
            // Doubles each single quote so the value stays inside the quoted literal; for example,
            // a'b becomes a''b.
            return value.Replace("'", "''");
        }

        private string SQLFunctionColumns(string whereClause)
        {

            // A null clause becomes empty, which gives an unfiltered SELECT.
            if (whereClause == null)
                whereClause = "";

            // SVCNAME is repeated under four aliases so the result carries NAMESPACEURI, OPERNAME,
            // OPERATION and DEPLOYEDSRVR columns. The clause is appended after the trailing space
            // that follows the table name.
            return "SELECT ID, SVCNAME, SVCINFO, SVCNAME as NAMESPACEURI, SVCNAME AS OPERNAME, SVCNAME AS OPERATION, SVCNAME AS DEPLOYEDSRVR FROM SYSWS.DTWSPRJ95 " + whereClause;

        }
    }

}
