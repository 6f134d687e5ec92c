using System;
using System.Data;

using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    /// <summary>
    /// Provides DB2 z/OS view management functionality in the user interface.
    /// </summary>
    public class ViewZ : VSViewDB2
    {
        private string alterDDLExceptions;

        /// <summary>
        /// Constructor for the ViewZ class 
        /// </summary>
        /// <param name="vsConnection">VSConnection class for the connection</param>
        public ViewZ(VSConnection vsConnection) : base(vsConnection)
        {
        }

        /// <summary>
        /// Returns a VSCommand object to get the data needed in the Data Source Explorer to show a view in DB2 on z/OS
        /// </summary>
        /// <param name="schemaName">Schema containing the view</param>
        /// <param name="uniqueName">Name of the view</param>
        /// <returns>VSCommand object for the DSE</returns>
        public override VSCommand GetDbObject(string schemaName, string uniqueName)
        {
            string sqlWhere = null;
            if (Filter != null)
                sqlWhere = this.Filter.GetFilterString("SYSIBM.SYSVIEWS.CREATOR", "SYSIBM.SYSVIEWS.NAME");
            // A filter string, when present, already begins with its own WHERE, so the join
            // conditions are appended with AND; otherwise this text supplies the WHERE itself.
            if (sqlWhere == null || sqlWhere.Length == 0)
                sqlWhere = @" Where SYSIBM.SYSVIEWS.Creator= SYSIBM.SYSTABLES.Creator AND SYSIBM.SYSVIEWS.NAME =  SYSIBM.SYSTABLES.NAME  AND SYSIBM.SYSTABLES.TYPE IN ('V') ";
            else
                sqlWhere = sqlWhere + @" and SYSIBM.SYSVIEWS.Creator= SYSIBM.SYSTABLES.Creator AND SYSIBM.SYSVIEWS.NAME =  SYSIBM.SYSTABLES.NAME  AND SYSIBM.SYSTABLES.TYPE IN ('V') ";

            string schema = EscapeSqlLiteral(schemaName);
            string name = EscapeSqlLiteral(uniqueName);
            // The name and schema are tested on both catalog tables even though the join already
            // equates them; the concatenated text starts with AND and relies on sqlWhere ending in
            // a space.
            string strWhere = sqlWhere + @"AND SYSIBM.SYSVIEWS.CREATOR = '" + schema + @"'  and  SYSIBM.SYSTABLES.Creator ='" + schema + @"'  AND SYSIBM.SYSVIEWS.NAME ='" + name + @"' and   SYSIBM.SYSTABLES.NAME = '" + name + @"'";
            // CREATOR and NAME are right-trimmed because the catalog pads them, and the aliases
            // TABSCHEMA and TABNAME are what the ORDER BY refers to.
            string qstr = @"SELECT RTRIM(SYSIBM.SYSVIEWS.CREATOR) as TABSCHEMA, RTRIM(SYSIBM.SYSVIEWS.NAME) as TABNAME,  CHECK as VIEWCHECK, TEXT  AS TEXT, COLCOUNT, REMARKS " +
                                  @" FROM SYSIBM.SYSVIEWS, SYSIBM.SYSTABLES " + strWhere +
                                  @" ORDER BY TABNAME, TABSCHEMA";

            return GetSQLCommand(qstr);
        }

        /// <summary>
        /// Returns a VSCommand object to get the data needed in the Data Source Explorer to show all views in a schema on DB2 z/OS
        /// </summary>
        /// <returns>VSCommand object for the DSE</returns>
        public override VSCommand GetDbObject()
        {
            string strWhere = null;
            if (Filter != null)
                strWhere = Filter.GetFilterString("tabschema", "tabname");
            // The filter columns tabschema and tabname exist only as aliases of the derived table,
            // which is why the catalog query is wrapped in TEMP rather than filtered directly.
            if (strWhere != null && strWhere.Length != 0)
                strWhere = strWhere + @" AND TYPE IN ('V') ";
            else
                strWhere = @" WHERE TYPE IN ('V') ";

            string qstr;
            qstr = "SELECT TABSCHEMA, TABNAME, TYPE, TBSPACE, REMARKS FROM (SELECT CREATOR AS TABSCHEMA, NAME AS TABNAME, TYPE, TSNAME AS TBSPACE, REMARKS FROM SYSIBM.SYSTABLES) AS TEMP " + strWhere + @" ORDER BY TABNAME, TABSCHEMA";

            return GetSQLCommand(qstr);
        }

        /// <summary>
        /// Customize the datatable for views on z/OS
        /// </summary>
        /// <param name="dt">DataTable to be updated for the DSE</param>
        protected override void customizeVSDataTable(ref DataTable dt)
        {
            // The table is replaced by reference in the base call, so a null here would fail
            // there; it is rejected first.
            if (dt == null)
                throw new System.ArgumentException("customizeVSDataTable");

            base.customizeVSDataTable(ref dt);
            // Refresh can pass the same table again, and adding an existing column would throw, so
            // the column is only added when absent.
            if (dt.Columns["TEXT"] == null) // so we don't do it twice, e.g. in Refresh
            {
                dt.Columns.Add("TEXT");
                foreach (DataRow dr in dt.Rows)
                {
                    // Every row gets 0 so the TEXT cell is never null.
                    dr["TEXT"] = 0;  //Change this so it is not null
                }
            }
        }

        /// <summary>
        /// Returns a VSCommand object to get the columns for view(s)
        /// </summary>
        /// <returns>VSCommand object for the DSE</returns>
        public override VSCommand GetDbObjectDetails()
        {
            string strWhere = null;
            if (Filter != null)
                strWhere = Filter.GetFilterString("tabschema", "tabname");
            string str = GetViewColumnSql(strWhere);
            VsaiDB2Trace.FncData(VsaiDB2TraceCategory.GET_VIEW_SQL, VsaiDB2TraceIdentifier.GET_VW_COL, str);
            return GetSQLCommand(str);
        }

        /// <summary>
        /// Returns a VSCommand object to get the columns for a given view
        /// </summary>
        /// <param name="schemaName">Schema containing the view</param>
        /// <param name="uniqueName">Name of the view</param>
        /// <returns>VSCommand object for the DSE</returns>
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // Both parts are required because they are placed straight into the WHERE clause; an
            // empty schema or name would silently return no rows.
            if (null == schemaName || schemaName.Length == 0 || null == uniqueName || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(VsaiDB2TraceCategory.GET_VIEW_SQL, VsaiDB2TraceIdentifier.ARG_ERR, "ArgumentException: GetDbObjectDetails");
                throw new System.ArgumentException("GetDbObjectDetails");
            }
            // Lowercase tabschema and tabname match the uppercase aliases, since unquoted SQL
            // identifiers are case-insensitive.
            string strWhere = " where tabschema='" + EscapeSqlLiteral(schemaName) + "' and tabname = '" + EscapeSqlLiteral(uniqueName) + "'";
            string str = GetViewColumnSql(strWhere);
            VsaiDB2Trace.FncData(VsaiDB2TraceCategory.GET_VIEW_SQL, VsaiDB2TraceIdentifier.GET_VW_COL_SCHM_NME, str);
            return GetSQLCommand(str);
        }

        /// <summary>
        /// Gets SQL to get the statement to define a view. (CREATE)
        /// </summary>
        /// <param name="owner">Schema containing the view</param>
        /// <param name="uniqueName">Name of the view</param>
        /// <returns>DDL Statement to get the view definition</returns>
        public override VSCommand GetSourceSQL(string owner, string uniqueName)
        {
            // Only the SYSTABLES side is filtered by owner and name; the join carries it to
            // SYSVIEWS, and the type check keeps the match to views.
            string strWhere = @" where sysibm.systables.creator='" + EscapeSqlLiteral(owner) + @"' and sysibm.systables.name = '" + EscapeSqlLiteral(uniqueName) + @"' and SYSIBM.SYSVIEWS.Creator= SYSIBM.SYSTABLES.Creator AND SYSIBM.SYSVIEWS.NAME =  SYSIBM.SYSTABLES.NAME  AND SYSIBM.SYSTABLES.TYPE IN ('V') ";

            return GetSQLCommand(@"SELECT TEXT FROM SYSIBM.SYSVIEWS,  SYSIBM.SYSTABLES " + strWhere);
        }

        /// <summary>
        /// Build syntax for select from query to get view column info given a where or table correlation clause (table specific).
        /// </summary>
        /// <param name="whereClause">Additional select syntax</param>
        /// <returns>SQL to get columns for a view</returns>
        private string GetViewColumnSql(string whereClause)
        {
            // A null filter becomes empty so the query has no WHERE and returns columns of every
            // view.
            if (null == whereClause)
            {
                whereClause = "";
            }
            // COLNO is shifted by one so numbering starts at 0; for example the catalog's first
            // column, number 1, is reported as 0. FOR FETCH ONLY marks the cursor read-only.
            return "SELECT TABSCHEMA, TABNAME, COLNO, COLNAME, TYPESCHEMA, TYPENAME, UDSCHEMA, LENGTH,SCALE, SOURCETYPEID, DATATYPEID, NULLS, REMARKS" +
                " FROM (SELECT C.TBCREATOR AS TABSCHEMA, C.TBNAME AS TABNAME, COLNO-1 as COLNO, C.NAME AS COLNAME, TYPESCHEMA, TYPENAME, TYPESCHEMA AS UDSCHEMA, C.LENGTH AS LENGTH, C.SCALE AS SCALE, SOURCETYPEID, DATATYPEID, C.NULLS AS NULLS, C.KEYSEQ, C.REMARKS AS REMARKS FROM" +
                " SYSIBM.SYSCOLUMNS C " +
                " JOIN" +
                " SYSIBM.SYSTABLES T" +
                " ON (C.TBCREATOR = T.CREATOR AND" +
                " C.TBNAME = T.NAME AND T.TYPE IN ('V'))) AS TEMP " + whereClause + " ORDER BY TABSCHEMA, TABNAME, COLNO FOR FETCH ONLY";
        }

        /// <summary>
        /// Returns the alter ddl syntax for view
        /// </summary>
        /// <param name="oldObj">Old view</param>
        /// <param name="newObj">New view</param>
        /// <returns>DDL Statement to alter view</returns>
        public override string GetAlterDDL(IView oldObj, IView newObj)
        {
            string strException = "";
            string strTemp = "";
            string strAlter = "";
            string strPrivilegeDDL = "";
            // This field collects privilege errors from generatePrivilegeStatement during this
            // call, so it is reset first.
            alterDDLExceptions = "";
            View oldView = oldObj as View;
            View newView = newObj as View;
            // A drop-and-recreate is produced when the definition text differs ignoring case and
            // outer spaces, when the schema name differs, or when the trimmed name differs; nothing is
            // generated when the definition text is null.
            if (oldView.GetDefinitionText() != null &&
                ((oldView.GetDefinitionText().Trim().ToUpper() != newView.GetDefinitionText().Trim().ToUpper()) || (oldView.SchemaName != newView.SchemaName) || (oldView.Name.Trim() != newView.Name.Trim())))
            {
                // An old view without a name has nothing to drop under that name, so the drop
                // statement is built from the new view instead.
                if (oldView.Name.Length == 0 && newView.Name.Length > 0)
                {
                    oldObj = newObj;
                }
                strTemp = base.GetDropDDL(oldObj);
                strAlter = base.GetCreateDDL(newObj);
                if (BgenNewLine)
                {
                    strException = strTemp + "\r\n" + strAlter;
                }
                else
                {
                    strException = strTemp + strAlter;
                }
            }

            // Privilege changes are generated only when no drop-and-recreate was produced, so the
            // recreate path never carries GRANT or REVOKE statements.
            if (null == strException || strException.Trim() == "")
            {
                strPrivilegeDDL = generatePrivilegeStatement(oldView, newView);
                if (null != strPrivilegeDDL && strPrivilegeDDL.Trim().Length > 0)
                {
                    // The separator order is newline then carriage return, unlike the CR LF used
                    // elsewhere, and strException is empty at this point so the result begins with
                    // it.
                    strException = strException + "\n\r" + strPrivilegeDDL;
                }
            }

            // When privilege errors were collected the DDL is not returned; it is handed to the
            // caller inside the exception together with the messages.
            if (alterDDLExceptions != null && alterDDLExceptions.Trim().Length != 0)
            {
                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(VsaiDB2TraceCategory.VIEW_ALTER_DDL, VsaiDB2TraceIdentifier.VIEW_INFO, alterDDLExceptions);
                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(VsaiDB2TraceCategory.VIEW_ALTER_DDL, VsaiDB2TraceIdentifier.VIEW_DDL, strException);
                throw new VSCreateDDLException(alterDDLExceptions, strException);
            }

            IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(VsaiDB2TraceCategory.VIEW_ALTER_DDL, VsaiDB2TraceIdentifier.ALTR_VIEW_DDL, strException);
            return strException;
        }

        /// <summary>
        /// Returns the alter privilege syntax
        /// </summary>
        /// <param name="oldObj">Old Table/View</param>
        /// <param name="newObj">New Table/View</param>
        /// <returns>Privilege statement to alter view</returns>
        private string generatePrivilegeStatement(IBM.Data.Tools.IBMObjects.View oldObj, IBM.Data.Tools.IBMObjects.View newObj)
        {
            string result = "";
            DataConn dataConn = newObj.Parent as DataConn;
            try
            {
                // Grant and revoke statements are produced only when both privilege lists exist
                // and the new one has at least one entry.
                if (null != oldObj.ListOfPrivileges && null != newObj.ListOfPrivileges && 0 < newObj.ListOfPrivileges.Count)
                {
                    VSPrivilege privilegeProvider = dataConn.VsConnInst.PrivilegeViewObjectProvider;
                    if (null != privilegeProvider)
                    {
                        result += privilegeProvider.GetGrantRevokeStatement(oldObj.ListOfPrivileges, newObj.ListOfPrivileges, newObj);
                    }
                }
            }
            catch (VSCreateDDLException e)
            {
                if (e.Message != null && e.Message.Length > 0)
                {
                    // The localized heading is added before the provider message so the caller
                    // sees what kind of error it was; the partial DDL from the exception replaces
                    // the result.
                    alterDDLExceptions = alterDDLExceptions + CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
                    alterDDLExceptions += e.Message;
                    result = e.DDL;
                    IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(VsaiDB2TraceCategory.PRIVILEGE_ERROR, VsaiDB2TraceIdentifier.ERR_MSG, alterDDLExceptions);
                }
            }
            catch (Exception e)
            {
                // Any other failure is only traced, so the caller gets an empty privilege string
                // and no error.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Table).TraceError, e.StackTrace);
                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(VsaiDB2TraceCategory.PRIVILEGE_ERROR, VsaiDB2TraceIdentifier.PRVLG_EXCPT, e.StackTrace);
            }
            IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(VsaiDB2TraceCategory.PRIVILEGE_ERROR, VsaiDB2TraceIdentifier.ALTR_PRVLG_DDL, result);
            return result;
        }

        /// <summary>
        /// Doubles single quotes so a value can be placed inside an SQL string literal
        /// </summary>
        /// <param name="value">Value to escape</param>
        /// <returns>Escaped value</returns>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
