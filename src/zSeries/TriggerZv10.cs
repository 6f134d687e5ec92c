/*
 * Supplies the version 10 zSeries trigger object. It checks a table owner and table name and
 * builds a query on the SYSIBM.SYSTRIGGERS catalog filtered by them. The base class then turns
 * that query into a command. Single quotes in each user value are doubled before the value is
 * spliced into SQL. The schema-setting statement is built from the connection's own prefix, and
 * the generated SQL is written to trace output.
 */
using System;


using System.Diagnostics;

using Microsoft.VisualStudio.Data;

using IBM.Data.Tools.Provider.Common;

using IBM.Data.Tools.Utilities.Common;



namespace IBM.Data.Tools.Provider.DB2.zSeries

{
    /// <summary>

    /// Trigger object for version 10.

    /// </summary>

    public class TriggerZv10 : TriggerZ

    {
        /// <summary>
        /// Kept from the constructor so setCurrentSchemaSQL can read the connection's
        /// SetCurrentSchemaSQL prefix.
        /// </summary>
        VSConnection m_vsConnection;

        public TriggerZv10( VSConnection vsConnection)

            : base(vsConnection)

        {

            this.m_vsConnection = vsConnection;

        }



        override public void CreateUIParamPropertyInst()

        {



            UIParamPropertiesInst = new TriggerPropertiesZ(base.VsConnectionInst.DataConn);



        }

        /// <summary>

        /// Get the DBObject details

        /// </summary>

        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)

        {
            // A null or empty name is rejected with a trace entry before any SQL is built.
            if( uniqueName == null ||
                uniqueName.Length == 0 ||
                schemaName == null ||
                schemaName.Length == 0 )
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ExceptionTrace).TraceError,
                "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(653, 1,
                "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }

            // The filter matches on the owning table, so every trigger on that table is returned;
            // a schema O'Brien becomes the literal 'O''Brien'.
            string sqlQuery = " where TBOWNER =  '" + schemaName.Replace("'", "''") + "'and " +

                " TBNAME = '" + uniqueName.Replace("'", "''") + "'";



            // The private GetCatalogQuery below hides the base one, so calls from this class use
            // this column list.
            return base.GetSQLCommand(GetCatalogQuery(sqlQuery));

        }

        /// <summary>

        /// Catalog query to fetch the details of the Trigger

        /// </summary>

        new private string GetCatalogQuery(string filterClause)

        {

            string SQLQuery = null;



            try

            {
                // Columns are aliased to the names callers read, and rows come back oldest first
                // by creation timestamp.
                SQLQuery = "SELECT SCHEMA AS TRIGSCHEMA, NAME AS TRIGNAME, OWNER AS DEFINER, " +

                    "CREATEDBY AS QUALIFIER, TBOWNER AS TABSCHEMA, TBNAME AS TABNAME, " +

                    "TRIGTIME, TRIGEVENT, GRANULARITY, STATEMENT AS TEXT, " +

                    "REMARKS, " +

                    "CREATEDTS AS CREATE_TIME " +

                    "FROM SYSIBM.SYSTRIGGERS " + filterClause + " ORDER BY CREATEDTS";

            }

            catch (Exception e)

            {

                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Explorer).TraceError,

                e.StackTrace);

                VsaiDB2Trace.FncData(652, 1, e.StackTrace);

            }

            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Explorer).TraceError,

            "ZSeriesCatalogQuery");

            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Explorer).TraceError,

            SQLQuery);

            VsaiDB2Trace.FncData(652, 2, SQLQuery);

            return SQLQuery;

        }
        override public string setCurrentSchemaSQL(string schemaName)
        {
            string strSetCurrentSchema = null;
            // A null or whitespace-only schema yields null, and nothing is quoted.
            if ((schemaName != null) && (schemaName.Trim().Length > 0))
            {
                strSetCurrentSchema = m_vsConnection.SetCurrentSchemaSQL + "'" + schemaName.Replace("'", "''") + "'";
            }
            VsaiDB2Trace.FncData(654, 1, strSetCurrentSchema);
            return strSetCurrentSchema;
        }

    }

}
