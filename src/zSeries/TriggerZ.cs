/*
 * Supplies trigger catalog queries and a set-schema statement. GetDbObjectDetails validates and
 * quotes the table schema and name into a where clause. SQLString appends that clause to a
 * SYSIBM.SYSTRIGGERS select ordered by creation timestamp and traces the result, and the inherited
 * GetSQLCommand wraps it. The connection passed to the constructor is kept to supply the
 * set-schema prefix.
 */
using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries {
    public class TriggerZ : VSTriggerDB2 {
        private VSConnection vsConn;
        public TriggerZ(VSConnection vsConnection) : base(vsConnection) { vsConn = vsConnection; }
        public override void CreateUIParamPropertyInst() {
            UIParamPropertiesInst = new TriggerPropertiesZ(VsConnectionInst.DataConn);
        }
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName) {
            // Null or empty names are traced and rejected before the query is built.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0) {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(650, 1, "ArgumentException: GetDbObjectDetails");
                throw new System.ArgumentException("GetDbObjectDetails");
            }
            // The names are matched against the triggered table's owner and name, not the
            // trigger's own schema.
            string conditionString = " where TBOWNER =  '" + schemaName.Replace("'", "''") + "'and TBNAME = '" + uniqueName.Replace("'", "''") + "'";
            return GetSQLCommand(SQLString(conditionString));
        }

        private string SQLString(string conditionString) {
            string thisQuery = null; 
            try {
                thisQuery = "SELECT SCHEMA AS TRIGSCHEMA, NAME AS TRIGNAME, OWNER AS DEFINER, CREATEDBY AS QUALIFIER, "
                        + "TBOWNER AS TABSCHEMA, TBNAME AS TABNAME, TRIGTIME, TRIGEVENT, GRANULARITY, TEXT, REMARKS, CREATEDTS AS CREATE_TIME "
                        + "FROM SYSIBM.SYSTRIGGERS "
                        + conditionString 
                        + " ORDER BY CREATEDTS";
            } catch (Exception exc) {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.General).TraceError, exc.StackTrace);
                VsaiDB2Trace.FncData(649, 1, exc.StackTrace); 
            } VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.General).TraceError, "ZSeriesCatalogQuery");
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.General).TraceError, thisQuery);
            VsaiDB2Trace.FncData(649, 2, thisQuery);

            return thisQuery;
        }
        public override string setCurrentSchemaSQL(String schemaName) {
            string thisQuery = null;
            // Null or whitespace-only names yield null; the check trims, but the untrimmed name is
            // what gets quoted.
            if (schemaName != null && schemaName.Trim().Length > 0) {
                thisQuery = vsConn.SetCurrentSchemaSQL + "'" + schemaName.Replace("'", "''") + "'";
            }
            VsaiDB2Trace.FncData(651, 1, thisQuery);
            return thisQuery;
        }
    }
}
