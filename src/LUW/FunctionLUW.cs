/*
 * Builds the DB2 LUW catalog queries for user-defined functions: the function list from
 * SYSCAT.FUNCTIONS with a per-function parameter count, parameter and column rows from
 * SYSCAT.FUNCPARMS, and routine text from SYSCAT.ROUTINES. The detail queries all go through
 * GetColumnSQL and differ only in the WHERE clause that picks rowtypes. Schema and name values are
 * passed through EscapeLiteral before they go inside quoted literals. It also writes DROP DDL and
 * the statements that run scalar or table functions. The two-argument run overloads first scan the
 * GetDbObject result for the specific name, then build the statement text around a call to
 * fixRunRtnCmd.
 */
using System;

using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public class FunctionLUW : VSFuncDB2
    {
        public FunctionLUW(VSConnection vsConnection): base(vsConnection)
        {
        }

        #region Overrides of base class
        public override VSCommand GetSourceSQL(string owner, string uniqueName)
        {
            // Both values are compared exactly as given, with no RTRIM, unlike the detail queries
            // below.
            return base.GetSQLCommand( "select text from syscat.routines where specificname = '" + EscapeLiteral(uniqueName) + "' and routineschema = '" + EscapeLiteral(owner) + "'");
        }

        public override VSCommand GetDbObject()
        {
            string restr=null;
            // These conditions apply on every branch, either joined to the filter or as the only
            // WHERE.
            string whereclause = " METHOD='N' AND ORIGIN<>'S'";
            if (base.Filter != null)
            {
                restr = base.Filter.GetFilterString("FUNCSCHEMA", "SPECIFICNAME");
                // A non-empty filter string is followed directly by AND, so it is used as if it
                // already holds its own WHERE; a null or empty one is replaced by a fresh WHERE.
                if(restr != null && restr.Length>0)
                    restr += " AND " + whereclause;
                else
                    restr = " WHERE " + whereclause;
            }
            else
                restr = " WHERE " + whereclause;
 
            // PARAM counts every FUNCPARMS row per specific name, whatever its rowtype, so two
            // inputs plus one return row give PARM_COUNT 3. The LEFT OUTER JOIN keeps functions
            // with no FUNCPARMS rows, whose PARM_COUNT is then null.
            return base.GetSQLCommand(
                "WITH PARAM (PCOUNT, SP) " +
                "AS (SELECT COUNT(*), FF.SPECIFICNAME FROM SYSCAT.FUNCPARMS PP, SYSCAT.FUNCTIONS FF" +
                " WHERE PP.SPECIFICNAME = FF.SPECIFICNAME GROUP BY FF.SPECIFICNAME) " +
                "SELECT FF.FUNCSCHEMA, FF.FUNCNAME, FF.SPECIFICNAME, DEFINER, ORIGIN, TYPE, " +
                "PCOUNT AS PARM_COUNT, FENCED, FF.IMPLEMENTATION, NULLCALL, CONTAINS_SQL, " +
                "LANGUAGE, CLASS, JAR_ID, REMARKS, PARM_STYLE, RESULT_COLS FROM " +
                "SYSCAT.FUNCTIONS FF LEFT OUTER JOIN PARAM ON (FF.SPECIFICNAME = SP) " +
                restr + " ORDER BY FF.FUNCNAME, FF.FUNCSCHEMA");
        }

        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // Both names must be non-null and non-empty; otherwise the error is traced and an
            // ArgumentException is thrown before any SQL is built.
            if (schemaName == null || schemaName.Length == 0
                || uniqueName == null || uniqueName.Length == 0)
            {
                // Both parameters have to be non-null and non-empty
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(555, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }
            // RTRIM on the catalog columns lets padded values match the given names. Leaving out
            // rowtypes 'C' and 'R' also leaves out the rows that GetTableFunctionColumns selects.
            string restr =
                " where RTRIM(FUNCSCHEMA) = '" + EscapeLiteral(schemaName)
                + "' and RTRIM(SPECIFICNAME) = '" + EscapeLiteral(uniqueName) + 
                "' and rowtype !='C' and rowtype !='R'";

            return base.GetSQLCommand(GetColumnSQL(restr));
        }
        
        public override VSCommand GetDbObjectDetails()
        {           
            string whereclause = null;
            
            if (base.Filter != null)
            {
                // Unlike GetDbObject, the filter here works on FUNCNAME rather than SPECIFICNAME
                // and forms the whole WHERE clause; with no filter, rows for every function are
                // returned.
                whereclause = base.Filter.GetFilterString("FUNCSCHEMA", "FUNCNAME");
            }

            return base.GetSQLCommand(GetColumnSQL(whereclause));
        }
 
        private String GetColumnSQL(String whereClause)
        {
            // A null clause becomes empty, so the query has no WHERE at all; any clause given must
            // therefore begin with its own WHERE, as every caller's clause does.
            if (whereClause == null)
            {
                whereClause = "";
            }
            // The LEFT OUTER JOIN keeps parameters whose type has no DATATYPES row, with
            // SOURCETYPE null. Ordering by SPECIFICNAME then ORDINAL groups each function's rows
            // in parameter order.
            return
                  "SELECT FUNCSCHEMA, FUNCNAME, SPECIFICNAME, ORDINAL, PARMNAME, FF.TYPENAME, FF.TYPESCHEMA AS UDSCHEMA, SOURCENAME AS SOURCETYPE, ROWTYPE, "
                + "FF.LENGTH, FF.SCALE, AS_LOCATOR, FF.CODEPAGE FROM SYSCAT.FUNCPARMS FF LEFT OUTER JOIN SYSCAT.DATATYPES DD ON (DD.TYPESCHEMA = FF.TYPESCHEMA AND DD.TYPENAME = FF.TYPENAME) "
                + whereClause + " ORDER BY SPECIFICNAME, ORDINAL ASC";
        }

        private static string EscapeLiteral(string value)
        {
            // Doubling each single quote keeps the value inside its SQL literal, so a'b becomes
            // a''b; null is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        public override VSCommand GetTableFunctionColumns(string schemaName, string uniqueName)
        {
            // Same precondition as GetDbObjectDetails, with its own trace code.
            if (schemaName == null || schemaName.Length == 0
                || uniqueName == null || uniqueName.Length == 0)
            {
                // Both parameters have to be non-null and non-empty
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(554, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetTableFunctionColumns");
            }
            // Only rowtype 'R' rows are kept here, the ones the other detail query drops.
            string restr =
                " where RTRIM(FUNCSCHEMA) = '" + EscapeLiteral(schemaName)
                + "' and RTRIM(SPECIFICNAME) = '" + EscapeLiteral(uniqueName) +
               "' and rowtype ='R'";

            return base.GetSQLCommand(GetColumnSQL(restr));
        }

        public override VSCommand GetFunctionDetails(string schemaName, string uniqueName)
        {
             if (schemaName == null || schemaName.Length == 0
                || uniqueName == null || uniqueName.Length == 0)
            {
                // Both parameters have to be non-null and non-empty
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(553, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetFunctionDetails");
            }
            // Only rowtype 'C' is excluded, so the 'R' rows are included here, unlike
            // GetDbObjectDetails.
            string restr =
                " where RTRIM(FUNCSCHEMA) = '" + EscapeLiteral(schemaName)
                + "' and RTRIM(SPECIFICNAME) = '" + EscapeLiteral(uniqueName) +
                 "' and rowtype !='C'";

            return base.GetSQLCommand(GetColumnSQL(restr));
       }

        protected override void customizeVSDataTable(ref System.Data.DataTable dt)
        {
            if (dt == null)
            {
                throw new ArgumentException("customizeVSDataTable");
            }
            // The base customization runs first, and the LUW-only columns of the list query are
            // added after it.
            base.customizeVSDataTable(ref dt);
            VSFunc.addVSDataTableItem(dt, "CLASS");
            VSFunc.addVSDataTableItem(dt, "JAR_ID");
            VSFunc.addVSDataTableItem(dt, "REMARKS");
        }

        protected override void customizeVSDataTableDetails(ref System.Data.DataTable dt)
        {
            if (dt == null)
            {
                throw new ArgumentException("customizeVSDataTable");
            }
            base.customizeVSDataTableDetails(ref dt);
            // SOURCETYPE is the alias that GetColumnSQL gives to SOURCENAME.
            VSFunc.addVSDataTableItem(dt, "SOURCETYPE");
        }
        #endregion

        #region Overrides of base class DBObject
        public override string GetDropDDL(IBM.Data.Tools.IBMObjects.IFunction dbObject)
        {
            string terminator;
            string ddl = "DROP ";
            string schemaname = null;

            IBM.Data.Tools.IBMObjects.UserDefinedFunction dbObj = dbObject as IBM.Data.Tools.IBMObjects.UserDefinedFunction;

            // When ScriptSettings.TryGetStatementTerminator reports failure, '@' is used as the
            // statement terminator.
            if (!db2vcxml.ScriptSettings.TryGetStatementTerminator(out terminator))
                terminator = "@";

            schemaname = dbObj.SchemaName;
            // A dot is added only to a schema that is not blank, so "S1" becomes "S1." and a blank
            // schema gives an unqualified name.
            if (schemaname != null && schemaname.Trim().Length != 0)
                schemaname += ".";

            // When GetSpecificName gives a name, the drop uses SPECIFIC FUNCTION. Otherwise it uses
            // the plain function name from GetQuotedName.
            if (dbObj.GetSpecificName() != null && dbObj.GetSpecificName().Length > 0)
            {
                string currentds = ddl;
                // For schema S1 and specific name F1 this yields "DROP SPECIFIC FUNCTION S1.F1"
                // followed by a line break.
                ddl = currentds + "SPECIFIC FUNCTION " + schemaname + dbObj.GetSpecificName() + "\r\n";
            }
            else
            {
                ddl += "FUNCTION ";
                if ((dbObj.SchemaName != null) 
                    && (dbObj.SchemaName.Length != 0))
                {
                    // This branch checks only for an empty schema, not a whitespace-only one,
                    // before qualifying the quoted name.
                    ddl = ddl + dbObj.SchemaName + ".";
                }
                ddl = ddl + dbObj.GetQuotedName() + "\r\n";
            }

            // The terminator goes on its own line after the statement, e.g. "@" when no setting is
            // found.
            ddl = ddl + terminator + "\r\n";
            return ddl;
        }
        #endregion Overrides of base class DBObject

        /// <summary>
        /// The command that runs a scalar function named by its schema and name (as a web
        /// service deploy names it): the first function of that name in the list gives the
        /// specific name that its parameters are read by.
        /// </summary>
        public override VSCommand GetRunRoutineCmdScalarUDF(string schemaName, string functionName)
        {
            return GetRunRoutineCmdScalarUDF(schemaName, SpecificNameOf(schemaName, functionName), functionName);
        }

        public override VSCommand GetRunRoutineCmdTableUDF(string schemaName, string functionName)
        {
            // Resolved in the same way as the scalar overload; SpecificNameOf throws
            // VSProviderException when no row matches.
            return GetRunRoutineCmdTableUDF(schemaName, SpecificNameOf(schemaName, functionName), functionName);
        }

        /// <summary>The specific name of a function, from the function list.</summary>
        private string SpecificNameOf(string schemaName, string functionName)
        {
            // Each call reruns the full list query under the current Filter, so a function the
            // filter hides is not found. Names are trimmed and compared case-sensitively, and
            // among overloads the first row in FUNCNAME, FUNCSCHEMA order wins.
            foreach (System.Data.DataRow row in GetDbObject().GetDataTable().Rows)
            {
                if (Convert.ToString(row["FUNCSCHEMA"]).Trim() == schemaName.Trim() && Convert.ToString(row["FUNCNAME"]).Trim() == functionName.Trim())
                    return Convert.ToString(row["SPECIFICNAME"]).Trim();
            }
            throw new VSProviderException("GetRunRoutineCmd: no function " + schemaName + "." + functionName);
        }

        /// <summary>The command that selects from a table function: Select * from TABLE(schema.name(?, ...)) AS T.</summary>
        public override VSCommand GetRunRoutineCmdTableUDF(string schemaName, string specificName, string functionName)
        {
            // The statement text uses schema and name as given, while fixRunRtnCmd gets them with
            // double quotes turned into spaces and trimmed, so "S1" in quotes becomes S1.
            VSCommand cmd = VsConnectionInst.CreateCommand("Select * from TABLE(" + schemaName + "." + functionName + "(", System.Data.CommandType.Text);
            fixRunRtnCmd(ref cmd, schemaName.Replace("\"", " ").Trim(), specificName.Replace("\"", " ").Trim());
            // The closing text is appended only after fixRunRtnCmd, so it follows whatever that
            // call put into the command text.
            cmd.DbCommandInst.CommandText += ")) AS T";
            return cmd;
        }

        /// <summary>The command that runs a scalar function: Select schema.name(?, ...) from SYSIBM.SYSDUMMY1.</summary>
        public override VSCommand GetRunRoutineCmdScalarUDF(string schemaName, string specificName, string functionName)
        {
            VSCommand cmd = VsConnectionInst.CreateCommand("Select " + schemaName + "." + functionName + "(", System.Data.CommandType.Text);
            fixRunRtnCmd(ref cmd, schemaName.Replace("\"", " ").Trim(), specificName.Replace("\"", " ").Trim());
            // SYSIBM.SYSDUMMY1 supplies the single row that the scalar call is evaluated against.
            cmd.DbCommandInst.CommandText += ") from SYSIBM.SYSDUMMY1";
            return cmd;
        }
    } //FunctionLUW
  
}
