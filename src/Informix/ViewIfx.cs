/*
 * Supplies Informix catalog queries and DDL for views to the VSView framework. Read paths build
 * SQL over informix.systables, sysviews and syscolumns and hand the text to base.GetSQLCommand.
 * The full-list path instead first runs setup statements on the server: it creates a concatenation
 * function and two temp tables, then returns a select over the second temp table. GetAlterDDL
 * builds drop/create, trigger and privilege DDL. Its helpers record non-fatal errors in the shared
 * exceptionReport field, which GetAlterDDL resets first and checks last.
 */
using System;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics;

using Microsoft.VisualStudio.Data;
using EnvDTE;

using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;

using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.DB2;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// View object provider for Informix servers.
    /// </summary>
    public class ViewIfx : VSView
    {
        /// <summary>
        /// Kept from the constructor alongside the copy passed to the base class; the members shown
        /// here reach the connection through base members and VsConnectionInst instead.
        /// </summary>
        private VSConnection vsConnection;
        /// <summary>
        /// Error text collected during one GetAlterDDL call. AlterViewDefau and AlterViewPriv
        /// append to it, so it must be cleared before they run and read only after both return.
        /// </summary>
        private string exceptionReport;

        /// <summary>
        /// Creates the view provider for the given connection.
        /// </summary>
        /// <param name="vsConnection">Connection</param>
        public ViewIfx(VSConnection vsConnection) : base(vsConnection)
        {
            this.vsConnection = vsConnection;
        }

        #region Statement Section

        ///<summary>
        /// Get the command text of the view defination:
        ///</summary>
        /// <param name="owner">Schema Name</param>
        /// <param name="uniqueName">Unique Name</param>
        /// <returns>VSCommand object</returns>
        public override VSCommand GetSourceSQL(string owner, string uniqueName)
        {
            // Only the view name filters rows; owner is not part of the query. EscapeLiteral
            // doubles quotes, so a name such as a'b becomes a''b inside the literal.
            string whereClause = " where tabname = '" + EscapeLiteral(uniqueName) + "'";
            // Informix can store a view's text as several sysviews rows, one per seqno. This query
            // returns every such row for the matching view.
            string sql = " select " +
            " v.viewtext as \"TEXT\"" +
            " from informix.systables as t, " +
            " informix.sysviews as v  " +
            whereClause +
            " and " +
            " v.tabid=t.tabid;";
            return base.GetSQLCommand(sql);
        }

        ///<summary>
        ///Get all views
        ///</summary>
        /// <returns>VSCommand Object</returns>
        public override VSCommand GetDbObject()
        {
            // Filter, when set, supplies the owner/name condition. The trimmed column expressions
            // match names regardless of padding.
            string whereClause = null;
            if (Filter != null) whereClause = Filter.GetFilterString("TRIM(owner)", "TRIM(tabname)");

            // The filter text is extended with "and", so it is expected to carry its own WHERE
            // keyword. The else branch supplies one when there is no filter.
            if (whereClause != null && whereClause.Length != 0)
            {
                // The filter helper's RTRIM is switched to TRIM, and every "SYS" substring in the
                // text is lowercased, including any inside quoted values.
                whereClause = whereClause.Replace("RTRIM", "TRIM");
                whereClause = whereClause.Replace("SYS", "sys");
                // tabtype 'V' limits systables rows to views.
                whereClause = whereClause + " and tabtype ='V' ";
            }
            else
            {
                whereClause = " WHERE tabtype ='V' ";
            }

            // Cleanup from an earlier call: the function and both temp tables may already exist on
            // this connection. Errors are swallowed because a missing object makes the drop fail,
            // and the create statements below need these names to be free.
            try
            {
                base.ExecuteCommand(" Drop function plus(lvarchar, lvarchar);");
            }
            catch
            { }
            try
            {
                base.ExecuteCommand("drop table ifx_vs_2005_view_enum_temp1;");
            }
            catch
            {
            }
            try
            {
                base.ExecuteCommand("drop table ifx_vs_2005_view_enum_temp2;");
            }
            catch
            {
            }
            // Registers a two-argument "plus" over lvarchar that maps to the server's
            // lvarchar_concat routine. The sum() in the grouping query below is applied to
            // lvarchar text, which relies on this function existing.
            base.ExecuteCommand(" create function plus(arg1 lvarchar, arg2 lvarchar) returns lvarchar with (class = 'CPU', not variant) external name '(lvarchar_concat)' language c;");
            // Copies the view text chunks, cast to lvarchar, into the first temp table with each
            // view's rows sorted by descending seqno. The following step aggregates from that
            // table.
            base.ExecuteCommand(" select tabid, seqno, viewtext::lvarchar viewtext from informix.sysviews order by tabid asc, seqno desc into temp ifx_vs_2005_view_enum_temp1; ");
            // Groups the chunks by view and sums them into one TEXT value per view. The result
            // goes into the second temp table. COLCOUNT is the constant 1 here, unlike getDbObject
            // which reads ncols.
            base.ExecuteCommand(" select TRIM(t.owner) as \"TABSCHEMA\", t.tabname as \"TABNAME\", ' ' as \"VIEWCHECK\", ' ' as \"QUALIFIER\", sum(v.viewtext) as \"TEXT\", 1 as \"COLCOUNT\", ' ' as \"REMARKS\" from informix.systables as t, ifx_vs_2005_view_enum_temp1 as v " + whereClause + " and v.tabid=t.tabid group by v.tabid, t.owner, t.tabname into temp ifx_vs_2005_view_enum_temp2;");
            // The function is dropped once the aggregate has run. The second temp table is left in
            // place for the returned command, and the next call removes it at the top of this
            // method.
            base.ExecuteCommand(" Drop function plus(lvarchar, lvarchar);");
            return base.GetSQLCommand(" select * from ifx_vs_2005_view_enum_temp2;");
        }

        ///<summary>
        /// Get the views matching the given where clause
        ///</summary>
        ///<param name="whereClause"> where clause </param>
        ///<returns> Command object which has the list of views</returns>
        private VSCommand getDbObject(string whereClause)
        {
            // Unlike the full list, this returns only the first text chunk (seqno=0) and the real
            // column count from ncols. The whereClause argument must open with WHERE and end so
            // that the appended "and" joins it.
            string sql = " select " +
                " TRIM(t.owner) as \"TABSCHEMA\"" +
                ", t.tabname as \"TABNAME\"" +
                ", ' ' as \"VIEWCHECK\"" +
                ", ' ' as \"QUALIFIER\"" +
                ", v.viewtext as \"TEXT\"" +
                ", t.ncols as \"COLCOUNT\"" +
                ", ' ' as \"REMARKS\"" +
                " from " +
                "informix.systables as t, " +
                " informix.sysviews as v  " +
                whereClause +
                "and " +
                " v.tabid=t.tabid and v.seqno=0;";
            return base.GetSQLCommand(sql);
        }

        ///<summary>
        /// Get the view with the given name
        ///</summary>
        ///<param name="schemaName"> Name of the schema </param>
        /// <param name="uniqueName">Unique Name</param>
        ///<returns> Command object which has the view</returns>
        public override VSCommand GetDbObject(string schemaName, string uniqueName)
        {
            // As in GetSourceSQL, schemaName is not used. Any owner's view with this name matches.
            string whereClause = " where tabname = '" + EscapeLiteral(uniqueName) + "'";
            return getDbObject(whereClause);
        }

        ///<summary>
        /// Get the Database object in the form of command.
        ///</summary>
        ///<returns> Command object which has the list of database object</returns>        
        public override VSCommand GetDbObjectDetails()
        {
            string whereClause = null;
            // Uses the untrimmed owner/tabname columns, unlike GetDbObject. A null filter yields
            // an unfiltered query, since prepareDbObjectDetailsSql turns null into an empty
            // clause.
            if (Filter != null) whereClause = Filter.GetFilterString("owner", "tabname");

            return base.GetSQLCommand(prepareDbObjectDetailsSql(whereClause));
        }

        ///<summary> Return a list of database objects
        ///</summary>
        /// <param name="schemaName">Name of table schema</param>
        /// <param name="uniqueName">Unique Name</param>
        /// <returns>Returns a ADO.NET query result</returns>
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {

            // Both names are required here, unlike the single-object lookups above. An empty value
            // is traced and then rejected with ArgumentException.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ViewComponent).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(221, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }
            String whereClause = " where tabname = '" + EscapeLiteral(uniqueName) + "'";

            // The statement is assembled from nine pieces so the caller's names can be escaped and
            // spliced in as literal columns. Those columns are the schema as given, the name
            // lowercased, and the schema trimmed as UDSCHEMA.
            string[] strSQL = new string[9];
            strSQL[0] = "select '";
            strSQL[1] = EscapeLiteral(schemaName);
            strSQL[2] = "' as \"TABSCHEMA\" , '";
            strSQL[3] = EscapeLiteral(uniqueName.ToLower());
            // TYPENAME comes from sysxtdtypes for extended opaque types (extended_id > 0 with
            // coltype 40/41 or those plus 256). Otherwise it comes from the DECODE table after
            // removing the 256 offset. For coltype 5/261 (DECIMAL) and 8/264 (MONEY), LENGTH is
            // collength/256. For example, collength 4098 gives LENGTH 16.
            strSQL[4] = "' as \"TABNAME\", TRIM(colname) as \"COLNAME\", colno as \"COLNO\", coltype as \"TYPESCHEMA\",  (CASE WHEN ( extended_id > 0 AND coltype IN (40, 296, 41, 297) ) THEN (SELECT UPPER(x.name) FROM informix.sysxtdtypes x     WHERE extended_id=x.extended_id ) ELSE     DECODE((CASE WHEN coltype > 255 THEN coltype-256 else coltype end),        0,'CHAR',        1,'SMALLINT',        2,'INTEGER',        3,'FLOAT',        4,'SMALLFLOAT',        5,'DECIMAL',        6,'SERIAL',        7,'DATE',        8,'MONEY',        9,'NULL',       10,'DATETIME',       11,'BYTE',       12,'TEXT',       13,'VARCHAR',       14,'INTERVAL',       15,'NCHAR',       16,'NVARCHAR',       17,'INT8',       18,'SERIAL8',       19,'SET',       20,'MULTISET',       21,'LIST',       22,'ROW',       23,'COLLECTION',       24,'ROWREF',       40,'Variable-length opaque type',       41,'UDTFIXED',       42,'REFSER8',       43,'LVARCHAR',       44,'SENDRECV',       45,'BOOLEAN',       46,'IMPEXP',       47,'IMPEXPBIN',       48,'UDRDEFAULT',       49,'DBSENDRECV',       50,'SRVSENDRECV',       51,'UNKNOWN',     4118,'Named ROW'  ) END ) AS \"TYPENAME\",  (CASE WHEN coltype = 5 OR coltype = 261 OR coltype = 8 OR coltype = 264 THEN CAST(collength/256 as INT) ELSE collength end) as \"LENGTH\", '";
            strSQL[5] = EscapeLiteral(schemaName.Trim());
            // SCALE is the remainder of collength mod 256 for the same decimal and money codes;
            // collength 4098 gives SCALE 2, and other types get 0. A coltype above 255 is reported
            // as NULLS 'N'. KEYSEQ is '1' when the column number is one of part1–part16 of the
            // index behind a 'P' constraint on the table, else '-1'.
            strSQL[6] = "' as \"UDSCHEMA\", DECODE((CASE WHEN coltype > 255 THEN coltype-256 else coltype end),        0,'CHAR',        1,'SMALLINT',        2,'INTEGER',        3,'FLOAT',        4,'SMALLFLOAT',        5,'DECIMAL',        6,'SERIAL',        7,'DATE',        8,'MONEY',        9,'NULL',       10,'DATETIME',       11,'BYTE',       12,'TEXT',       13,'VARCHAR',       14,'INTERVAL',       15,'NCHAR',       16,'NVARCHAR',       17,'INT8',       18,'SERIAL8',       19,'SET',       20,'MULTISET',       21,'LIST',       22,'ROW',       23,'COLLECTION',       24,'ROWREF',       40,'Variable-length opaque type',       41,'UDTFIXED',       42,'REFSER8',       43,'LVARCHAR',       44,'SENDRECV',       45,'BOOLEAN',       46,'IMPEXP',       47,'IMPEXPBIN',       48,'UDRDEFAULT',       49,'DBSENDRECV',       50,'SRVSENDRECV',       51,'UNKNOWN',     4118,'Named ROW'  ) AS \"SOURCETYPE\",  (CASE WHEN coltype = 5 OR coltype = 261 OR coltype = 8 OR coltype = 264 THEN MOD(collength,256) ELSE 0 END) as \"SCALE\", ' ' as \"CODEPAGE\", (CASE WHEN coltype > 255 THEN 'N' ELSE 'Y' END) as \"NULLS\",  (CASE WHEN EXISTS             (SELECT informix.syscolumns.colname FROM informix.syscolumns, informix.sysindexes, informix.sysconstraints                     WHERE informix.sysconstraints.constrtype = 'P' AND informix.syscolumns.tabid = c.tabid                           AND informix.syscolumns.colname = c.colname AND informix.syscolumns.colno                           IN (part1, part2, part3, part4, part5, part6, part7, part8,                               part9, part10, part11, part12, part13, part14, part15, part16)                            AND informix.sysconstraints.idxname = informix.sysindexes.idxname AND informix.syscolumns.tabid = informix.sysindexes.tabid)       THEN '1' ELSE '-1' END) AS \"KEYSEQ\", ' ' as \"REMARKS\"  from informix.syscolumns c where tabid = (select tabid from informix.systables ";
            // The closing parenthesis ends the tabid subquery that selects the view by name.
            strSQL[7] = whereClause;
            strSQL[8] = ")";

            return base.GetSQLCommand(String.Concat(strSQL));

        }
        #endregion Statement Section

        #region Common
        /// <summary>
        /// Build the column query from the given where clause
        /// </summary>
        /// <param name="whereClause">filter</param>
        /// <returns>string </returns>
        private string prepareDbObjectDetailsSql(string whereClause)
        {
            // A null filter becomes empty, so the result is valid SQL text with no WHERE clause.
            if (whereClause == null)
                whereClause = "";

            return "select RTRIM(owner) as \"TABSCHEMA\" , RTRIM(tabname) as \"TABNAME\", TRIM(colname) as \"COLNAME\", colno as \"COLNO\", coltype as \"TYPESCHEMA\", ' ' as \"REMARKS\"  from informix.syscolumns c, informix.systables d " + whereClause;
        }

        /// <summary>
        /// Doubles single quotes so the value can be used inside a SQL string literal
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>escaped value</returns>
        private static string EscapeLiteral(string value)
        {
            // Null passes through unchanged. When the result is concatenated, C# treats null as
            // empty, so the literal becomes ''.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion Common


        #region Object Creation/Manipulation
        /// <summary>
        /// Generates the DDL that changes the old view into the new one.
        /// </summary>
        /// <returns>DDL statements</returns>
        public override string GetAlterDDL(IView oldObj, IView newObj)
        {

            string ddl = "";

            string dropddl = "";

            string createddl = "";

            // Cleared on every call so errors from a previous alter are not reported again.
            exceptionReport = "";

            // Both objects are used as View below without a null check, so the inputs are expected
            // to be View instances.
            View ifxoldview = oldObj as View;

            View ifxnewview = newObj as View;

            // A change of owner (compared trimmed and case-insensitively), of IsSystem or of
            // trimmed name cannot be altered in place. These cases become a drop of the old view
            // followed by a create of the new one. A null SchemaName on the old view skips this
            // path.
            if (ifxoldview.SchemaName != null
                && (ifxoldview.Owner.Trim().ToUpper() != ifxnewview.Owner.Trim().ToUpper()
                    || ifxoldview.IsSystem != ifxnewview.IsSystem
                    || ifxoldview.Name.Trim() != ifxnewview.Name.Trim()))
            {
                // An old view with an empty name has nothing to drop under that name, so the drop
                // statement is generated from the new object instead.
                if (ifxoldview.Name.Length == 0 && ifxnewview.Name.Length > 0)
                    oldObj = newObj;

                dropddl = GetDropDDL(oldObj);

                createddl = GetCreateDDL(newObj);

                if (BgenNewLine)
                    ddl = dropddl + "\r\n" + createddl;
                else
                    ddl = dropddl + createddl;
            }

            // Trigger and privilege changes are generated only when no drop/create was produced.
            if (ddl == null || ddl.Trim() == "")
            {
                string triggerddl = AlterViewDefau(ifxoldview, ifxnewview);

                if (triggerddl != null && triggerddl.Trim() != "")
                    ddl += triggerddl;

                string privddl = AlterViewPriv(ifxoldview, ifxnewview);

                // Privilege DDL is separated from trigger DDL by the two characters "\n\r".
                if (privddl != null && privddl.Trim().Length > 0)
                    ddl = ddl + "\n\r" + privddl;
            }

            // Any error text gathered by the helpers turns the result into a VSCreateDDLException.
            // The exception carries both the report and the DDL built so far.
            if (exceptionReport == null || exceptionReport.Trim().Length == 0)
            {

                return ddl;

            }

            else
            {

                VsaiDB2Trace.FncData(497, 1, exceptionReport);
                VsaiDB2Trace.FncData(497, 2, ddl);
                throw (new VSCreateDDLException(exceptionReport, ddl));

            }


        }
        /// <summary>
        /// Generates the DDL for the trigger changes of the view.
        /// </summary>
        /// <param name="Aold">old view</param>
        /// <param name="Anew">new view</param>
        /// <returns>DDL statements</returns>
        private string AlterViewDefau(View Aold, View Anew)
        {
            // Stays null when the trigger provider is unavailable, and also when a non-DDL
            // exception occurs.
            string defau = null;

            try
            {
                // The trigger provider is found through the new view's parent connection. A parent
                // of another type yields no trigger DDL.
                DataConn dataconn = Anew.Parent as DataConn;

                if (dataconn != null)
                {
                    if (dataconn.VsConnInst != null)
                    {
                        VSTrigger tp = dataconn.VsConnInst.TriggerObjectProvider;

                        if (tp != null)
                        {
                            // The provider compares the old and new trigger lists and returns the
                            // statements that turn one into the other.
                            defau = tp.GenerateAlterStatement(Aold.ListOfTriggers, Anew.ListOfTriggers);

                        }

                    }

                }

            }

            catch (VSCreateDDLException dde)
            {
                // Only an exception with a message is recorded. Its partial DDL replaces the
                // result, and its message is added to exceptionReport so GetAlterDDL will throw.
                if (dde.Message != null && dde.Message.Length > 0)
                {
                    exceptionReport += dde.Message;

                    defau = dde.DDL;
                    VsaiDB2Trace.FncData(496, 1, exceptionReport);
                }
            }

            catch (Exception generic)
            {

                // Other failures are traced with their stack trace and otherwise swallowed.
                // GetAlterDDL then continues without trigger DDL.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.TriggerComponent).TraceError, generic.StackTrace);
                VsaiDB2Trace.FncData(496, 2, generic.StackTrace);
            }
            return defau;
        }

        /// <summary>
        /// Generates the grant and revoke statements for the view.
        /// </summary>
        /// <param name="Aold">old view</param>
        /// <param name="Anew">new view</param>
        /// <returns>DDL statements</returns>
        private string AlterViewPriv(View Aold, View Anew)
        {
            DataConn dataconn = Anew.Parent as DataConn;
            // Empty rather than null, so GetAlterDDL's length check treats "no privileges" the
            // same as "no changes".
            string priv = "";
            try
            {

                if (dataconn != null)
                {
                    if (dataconn.VsConnInst != null)
                    {
                        // Grant/revoke is generated only when both privilege lists exist and the
                        // new view has at least one entry. An empty new list produces no revokes.
                        if (Aold.ListOfPrivileges != null && Anew.ListOfPrivileges != null && Anew.ListOfPrivileges.Count > 0)
                        {
                            VSPrivilege pp = dataconn.VsConnInst.PrivilegeViewObjectProvider;

                            if (pp != null)
                            {
                                priv += pp.GetGrantRevokeStatement(Aold.ListOfPrivileges, Anew.ListOfPrivileges, Anew);
                            }

                        }
                    }
                }
            }

            catch (VSCreateDDLException dde)
            {
                if (dde.Message != null && dde.Message.Length > 0)
                {
                    // A localized heading and a line break go before the provider's message, so
                    // the privilege error can be told apart from any trigger error already in the
                    // report.
                    exceptionReport = exceptionReport + CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
                    exceptionReport += dde.Message;
                    priv = dde.DDL;
                    VsaiDB2Trace.FncData(495, 1, exceptionReport);
                }
            }

            catch (Exception generic)
            {

                // As with triggers, unexpected exceptions are traced and swallowed, and the method
                // returns an empty string.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PrivilegeComponent).TraceError, generic.StackTrace);
                VsaiDB2Trace.FncData(495, 2, generic.StackTrace);
            }

            return priv;
        }



        #endregion Object Creation/Manipulation
        /// <summary>
        /// Adds the IDENTITY column to the details table.
        /// </summary>
        /// <param name="dt">datatable object representing the extra columns</param>

        protected override void customizeVSDataTableDetails(ref DataTable dt)
        {
            // A null table is rejected before the base class runs.
            if (dt == null) throw new ArgumentException("customizeVSDataTable");

            base.customizeVSDataTableDetails(ref dt);

            // The base customization runs first, then an IDENTITY column is added if absent. Every
            // row then gets an empty string in it.
            if (dt.Columns["IDENTITY"] == null) dt.Columns.Add("IDENTITY");

            if (dt.Columns["IDENTITY"] == null) return;

            foreach (DataRow dr in dt.Rows)
            {
                dr["IDENTITY"] = "";
            }
        }
        #region Deployment
        /// <summary>
        /// Deploy/Publish MS Web Service 
        /// </summary>
        /// <param name="schemaName"></param>
        /// <param name="objectName"></param>
        /// <returns></returns>
        public override bool DeployMSWebService(string schemaName, string objectName)
        {
            // Builds a select over schema.object with the names joined as given. The provider
            // receives only the underlying DbCommandInst of this command.
            string sql = "select * from " + schemaName + "." + objectName;
            VSCommand cmd = VsConnectionInst.CreateCommand(sql);
            return VsConnectionInst.MSWebServiceProvider.DeployMSWebService(schemaName, objectName, cmd.DbCommandInst);
        }
        /// <summary>
        /// Deloy/Publish IBM Web Service.
        /// </summary>
        /// <param name="schemaName"></param>
        /// <param name="objectName"></param>
        /// <returns></returns>
        public override bool DeployIBMWebService(string schemaName, string objectName)
        {
            // Same command construction as DeployMSWebService, passed to the IBM web service
            // provider instead.
            string sql = "select * from " + schemaName + "." + objectName;
            VSCommand cmd = VsConnectionInst.CreateCommand(sql);
            return VsConnectionInst.IBMWebServiceProvider.DeployIBMWebService(schemaName, objectName, cmd.DbCommandInst);
        }
        #endregion
    }
}
