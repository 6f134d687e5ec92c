/*
 * Builds DB2 LUW catalog queries for views and produces ALTER scripts that turn one view
 * definition into another. The query methods join a filter onto SELECT statements over
 * SYSCAT.VIEWS, SYSCAT.TABLES, SYSCAT.COLUMNS and SYSCAT.DATATYPES, and hand the text to
 * GetSQLCommand. GetAlterDDL emits drop-then-create DDL when the definition, check option or name
 * differs; otherwise it asks the trigger and privilege providers, reached through the new view's
 * parent DataConn, for incremental statements. The validationErrors field is reset by GetAlterDDL,
 * appended to by CheckTrigger and CheckPrivilege, and finally raised together with the script
 * built so far.
 */
using IBM.Data.Tools;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;
using System;

using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public class ViewLUW : VSViewDB2
    {
        /// <summary>
        /// Collects provider error messages during one GetAlterDDL call; a non-empty value makes
        /// that call throw instead of returning.
        /// </summary>
        String validationErrors = "";
        public ViewLUW(VSConnection vsConnection)
            : base(vsConnection)
        {
            
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Brien
        /// becomes O''Brien; a null returns null, which string concatenation then turns into an
        /// empty literal ''.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }
        public override VSCommand GetDbObject()
        {
            string filter = null;
            if (Filter != null)
            {
                filter = Filter.GetFilterString("viewschema", "viewname");
            }
            // A non-empty filter gets the join conditions appended with "and", so it must already
            // carry its own WHERE; otherwise a new WHERE clause holds them.
            if (filter != null && filter.Length != 0)
            {
                // Pairs each SYSCAT.VIEWS row with its SYSCAT.TABLES row by schema and name and
                // keeps only type 'V'.
                filter += " and VIEWSCHEMA = TABSCHEMA AND  VIEWNAME = TABNAME AND TYPE IN ('V') ";
            }
            else
                filter = " WHERE VIEWSCHEMA = TABSCHEMA AND VIEWNAME =  TABNAME AND TYPE IN ('V') ";

            return GetSQLCommand("SELECT RTRIM(TABSCHEMA) as TABSCHEMA, RTRIM(TABNAME) as TABNAME, VIEWCHECK, QUALIFIER, TEXT, COLCOUNT, REMARKS " +
                " FROM SYSCAT.VIEWS, SYSCAT.TABLES " + filter + " ORDER BY TABNAME, TABSCHEMA");
        }
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // Both names must be non-empty; the failure is traced before the ArgumentException is
            // thrown.
            if (schemaName == null || schemaName.Length == 0 ||
                 uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2VcProvider).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(601, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }
            else
            {
                // These conditions apply to the TABSCHEMA and TABNAME columns of the TEMP subquery
                // built by GetmyUII.
                string filter = " where tabschema='" + EscapeLiteral(schemaName) + "' and tabname = '" + EscapeLiteral(uniqueName) + "'";
                return GetSQLCommand(GetmyUII(filter));
            }
        }
        /// <summary>
        /// Returns the column list of views: the inner query joins COLUMNS to TABLES of type 'V' or
        /// 'W', and the outer join to DATATYPES leaves SOURCETYPE null when a column type has no
        /// DATATYPES row.
        /// </summary>
        private string GetmyUII(string filter)
        {

            // A null filter becomes empty, so the query returns the columns of every view; the
            // filter is appended right after "AS TEMP" with no space, so callers start it with
            // one.
            if ((filter == null))
            {
                filter = "";
            }
            return "SELECT RTRIM(TABSCHEMA) as TABSCHEMA, RTRIM(TABNAME) as TABNAME, RTRIM(COLNAME) as COLNAME, " +
                   "COLNO, TYPESCHEMA, TYPENAME, LENGTH, UDSCHEMA, SOURCETYPE, SCALE, CODEPAGE, NULLS, REMARKS " +
                   "FROM  (SELECT C.TABSCHEMA, C.TABNAME, C.COLNO, C.COLNAME, C.TYPESCHEMA, C.TYPENAME, C.LENGTH,  " +
                   "C.TYPESCHEMA AS UDSCHEMA, DD.SOURCENAME AS SOURCETYPE, C.SCALE, C.CODEPAGE, C.NULLS, C.REMARKS  " +
                   "FROM SYSCAT.COLUMNS C INNER JOIN SYSCAT.TABLES T ON " +
                   " (C.TABSCHEMA = T.TABSCHEMA AND  " +
                   "  C.TABNAME = T.TABNAME AND  " +
                   "  T.TYPE IN ('V', 'W')) LEFT OUTER JOIN SYSCAT.DATATYPES DD ON " +
                   " (C.TYPESCHEMA = DD.TYPESCHEMA AND " +
                   "C.TYPENAME = DD.TYPENAME)) AS TEMP" + filter +
                   " ORDER BY TABSCHEMA, TABNAME, COLNO";
        }
        
        public override VSCommand GetDbObjectDetails()
        {
            string filter = null;
            if (Filter != null)
            {
                // With no Filter set, filter stays null and the column query covers every view.
                filter = Filter.GetFilterString("tabschema", "tabname");
            }
            return GetSQLCommand(GetmyUII(filter));
        }

        public override VSCommand GetDbObject(string schemaName, string uniqueName)
        {
            // Looks up one view by schema and name through the same SELECT that myGetDBO wraps.
            string filter = " where tabschema='" + EscapeLiteral(schemaName) + "' and tabname = '" + EscapeLiteral(uniqueName) + "' and  viewname=tabname and viewschema=tabschema ";
            return myGetDBO(filter);
        }
        VSCommand myGetDBO(string filter)
        {
            return GetSQLCommand("SELECT RTRIM(TABSCHEMA) as TABSCHEMA, RTRIM(TABNAME) as TABNAME, VIEWCHECK, QUALIFIER, TEXT, COLCOUNT, REMARKS  FROM SYSCAT.VIEWS, SYSCAT.TABLES " + filter + " ORDER BY TABNAME, TABSCHEMA");
        }
        public override VSCommand GetSourceSQL ( string owner, string uniqueName ) 
        {
            string filter = " where tabschema='" + EscapeLiteral(owner) + "' and tabname = '" + EscapeLiteral(uniqueName) + "' and  viewname=tabname and viewschema=tabschema ";
            // Returns only the TEXT column, the stored definition of the named view.
            return GetSQLCommand("SELECT TEXT " + " from SYSCAT.VIEWS, SYSCAT.TABLES " + filter);
        }
        public override string GetAlterDDL(IView oldObj, IView newObj)
        {
            string privSql = "", trigSql = "";
            string ddl_comment = "";
            // validationErrors is instance state shared with the helper methods, so it must be reset at the
            // start of every call.
            validationErrors = "";
            IView local = oldObj as IView;
            IView local2 = newObj as IView;
            // Definitions are compared only when the old view has text, ignoring case and
            // surrounding blanks, so "select * from t" and "SELECT * FROM T " count as unchanged.
            if (local.GetDefinitionText() != null)
            {
                if (local.GetDefinitionText().Trim().ToUpper() != local2.GetDefinitionText().Trim().ToUpper()
                    || local.GetCheckOption() != local2.GetCheckOption()
                    || local.Name.Trim() != local2.Name.Trim())
                {
                    // When the old view has no name but the new one does, the drop statement is
                    // built from the new object.
                    if (local.Name.Length == 0 && local2.Name.Length > 0)
                    {
                        oldObj = newObj;
                    }
                    string dropDDL = GetDropDDL(oldObj);
                    string alterDDL = GetCreateDDL(newObj);
                    // BgenNewLine decides whether a CRLF separates the drop and create statements.
                    if (BgenNewLine)
                    {
                        ddl_comment = dropDDL + "\r\n" + alterDDL;
                    }
                    else
                    {
                        ddl_comment = dropDDL + alterDDL;
                    }
                }
            }
            // Trigger and privilege differences are only computed when no drop-and-create script
            // was produced.
            if (ddl_comment.Trim().Length == 0)
            {
                trigSql = CheckTrigger(local, local2);
                if (trigSql != null && trigSql.Trim() != "")
                {
                    ddl_comment += trigSql;
                }

                privSql = CheckPrivilege(local, local2);
                if (privSql != null && privSql.Trim().Length > 0)
                {
                    // The privilege script is joined to any trigger script with a "\n\r"
                    // separator.
                    ddl_comment = ddl_comment + "\n\r" + privSql;
                }
            }
            // Errors collected in validationErrors by CheckTrigger or CheckPrivilege are raised together with
            // the partial script, so the caller gets both the messages and the DDL built so far.
            if (validationErrors == null || validationErrors.Trim().Length == 0)
            {
                return ddl_comment;
            }
            else
                throw new VSCreateDDLException(validationErrors, ddl_comment);
        }

        /// <summary>
        /// Returns the trigger ALTER script, or null when there is no connection or trigger
        /// provider. A VSCreateDDLException with a message adds that message to validationErrors and keeps its
        /// partial DDL. Any other exception is only traced.
        /// </summary>
        string CheckTrigger(IView oldPro, IView newPro)
        {
            string DDLs = null;

            try
            {
                VSTrigger tObjPro = null;


                // The trigger provider is found through the new view's parent connection; without
                // it the method returns null.
                DataConn dConn = newPro.Parent as DataConn;
                if (dConn != null)
                {
                    if (dConn.VsConnInst != null)
                    {
                        tObjPro = dConn.VsConnInst.TriggerObjectProvider;
                        if (tObjPro != null)
                        {
                            // The provider compares the old and new trigger lists and returns the
                            // statements that move one to the other.
                            DDLs = tObjPro.GenerateAlterStatement(oldPro.ListOfTriggers, newPro.ListOfTriggers);
                        }
                    }
                }
            }
            catch (VSCreateDDLException e)
            {
                if (e.Message != null && e.Message.Length > 0)
                {
                    this.validationErrors += e.Message;
                    // The partial DDL carried by the exception replaces the result, so GetAlterDDL
                    // can still return it alongside the message.
                    DDLs = e.DDL;
                    VsaiDB2Trace.FncData(600, 1, validationErrors);
                    VsaiDB2Trace.FncData(600, 2, DDLs);
                }


            }
            catch (Exception tExc)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.vsTrigger).TraceError,
                    tExc.StackTrace);
                VsaiDB2Trace.FncData(600, 1, tExc.StackTrace);
            }
            return DDLs;
        }
        /// <summary>
        /// Returns the GRANT/REVOKE script for the difference between the old and new privilege
        /// lists, or an empty string when nothing applies.
        /// </summary>
        string CheckPrivilege(IView oldPro, IView newPro)
        {
            string DDLs = "";

            // The parent connection is read through the Core view of the new object before the try
            // block.
            DataConn dConn = (newPro as Core).Parent as DataConn;
            try
            {
                VSPrivilege tObjPro = null;

                if (dConn != null)
                {
                    if (dConn.VsConnInst != null)
                    {
                        // Privileges are compared only when both lists exist and the new list has
                        // at least one entry; an empty new list produces no statements.
                        if (oldPro.ListOfPrivileges != null && newPro.ListOfPrivileges != null &&
                            newPro.ListOfPrivileges.Count > 0)
                        {
                            tObjPro = dConn.VsConnInst.PrivilegeViewObjectProvider;
                            if (tObjPro != null)
                                DDLs += tObjPro.GetGrantRevokeStatement(oldPro.ListOfPrivileges, newPro.ListOfPrivileges, newPro);
                        }
                    }
                }
            }
            catch (VSCreateDDLException e)
            {
                if (e.Message != null && e.Message.Length > 0)
                {
                    // A privilege failure prefixes validationErrors with a localized heading before the
                    // exception message.
                    this.validationErrors = this.validationErrors + CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
                    this.validationErrors += e.Message;
                    // As in CheckTrigger, the exception's partial DDL becomes the returned script.
                    DDLs = e.DDL;
                    VsaiDB2Trace.FncData(599, 1, validationErrors);
                    VsaiDB2Trace.FncData(599, 2, DDLs);
                }


            }
            catch (Exception tExc)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.vsPrivilege).TraceError,
                    tExc.StackTrace);
                // Other failures are only traced, leaving DDLs as it was when the exception was
                // thrown.
                VsaiDB2Trace.FncData(599, 3, tExc.StackTrace);
            }
            return DDLs;
        }
    }
}
