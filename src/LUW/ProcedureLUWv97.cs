/*
 * Builds the DB2 LUW catalog queries and DROP scripts for stored procedures, adding module support
 * on top of ProcedureLUWv9. A schema argument may carry a module as "SCHEMA.MODULE". The first
 * segment is the schema; a second segment other than the marker constant adds a module condition;
 * with no second segment, only routines outside any module match. The listing, detail and source
 * methods only build commands through GetSQLCommand; running them is left to the caller.
 * GetDbArrayObjectDetails feeds the array-type picker in SPParamPropLUW97, and GetDropDDL turns a
 * procedure object into a DROP or ALTER MODULE script.
 */
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using System;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public class ProcedureLUWv97 : ProcedureLUWv9
    {
        /// <summary>
        /// When this value is the second dotted segment of a schema argument, no module condition
        /// is added, so procedures match whether or not they belong to a module.
        /// </summary>
        private const string IgnoreModuleImplementation = "IGNOR_MODULE_IMPLEMENTATION_4NOW_LID014504";

        private IBM.Data.Tools.Provider.Common.VSConnection m_connection;

        public ProcedureLUWv97(IBM.Data.Tools.Provider.Common.VSConnection vsConnection)
            : base(vsConnection)
        {
            m_connection = vsConnection;
        }

        public override void CreateUIParamPropertyInst()
        {
            UIParamPropertiesInst = new SPParamPropLUW97(this);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Brien
        /// becomes O''Brien; null stays null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds the parameter query for one procedure. Example: schemaName "APP.PKG", uniqueName
        /// "P1" gives schema APP, specific name P1, and a subquery requiring the module id of
        /// APP.PKG; "APP" alone requires ROUTINEMODULEID IS NULL.
        /// </summary>
        public override IBM.Data.Tools.Provider.Common.VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            string whereString;
            string[] temp = schemaName.Split('.');
            schemaName = temp[0];
            // Checked after the split, so an argument such as ".PKG" yields an empty schema and is
            // rejected as well.
            if ((schemaName.Length == 0) || (uniqueName == null) || (uniqueName.Length == 0))
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.TRC_DB2_PROVIDER).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(582, 1, "ArgumentException: GetDbObjectDetails");
                throw new System.ArgumentException("GetDbObjectDetails");
            }

            whereString = " where RTRIM(ROUTINESCHEMA) = '" + EscapeLiteral(schemaName) + "' and RTRIM(SPECIFICNAME) = '" + EscapeLiteral(uniqueName) + "' and ROUTINETYPE = 'P'";
            if (temp.Length > 1)
            {
                if (!IgnoreModuleImplementation.Equals(temp[1]))
                {
                    whereString = whereString + " and ROUTINEMODULEID = (SELECT MODULEID FROM SYSCAT.MODULES WHERE MODULESCHEMA = '" + EscapeLiteral(schemaName) + "' AND MODULENAME = '" + EscapeLiteral(temp[1]) + "')";
                }
            }
            else
            {
                whereString += " and ROUTINEMODULEID IS NULL";
            }

            return base.GetSQLCommand(GetStoredProcedureDetails(whereString));
        }

        /// <summary>
        /// The where text is placed between the join and ORDER BY, so it must be empty or start
        /// with " where"; null is treated as empty. The left join keeps parameters whose type has
        /// no SYSCAT.DATATYPES row, with the DD columns null. Rows are ordered by schema, then
        /// parameter ordinal.
        /// </summary>
        private string GetStoredProcedureDetails(string whereString)
        {
            if (whereString == null)
            {
                whereString = "";
            }
            string sql = string.Empty;
            sql = "SELECT RTRIM(ROUTINESCHEMA) as PROCSCHEMA, RTRIM(ROUTINENAME) as PROCNAME, RTRIM(PP.PARMNAME) as PARMNAME, PP.SPECIFICNAME, PP.ORDINAL, PP.TYPENAME, PP.TYPESCHEMA AS UDSCHEMA, DEFAULT, DD.SOURCENAME  AS SOURCETYPE, PP.LENGTH, PP.SCALE, ROWTYPE AS PARM_MODE, LOCATOR, PP.CODEPAGE, PP.CODEPAGE AS ISBINARYDATA, DD.LENGTH AS DATATYPE_LENGTH, DD.SCALE AS DATATYPE_SCALE, DD.OWNERTYPE, DD.ARRAY_LENGTH FROM SYSIBM.SYSROUTINEPARMS PP LEFT OUTER JOIN SYSCAT.DATATYPES DD ON (DD.TYPESCHEMA =  PP.TYPESCHEMA AND DD.TYPENAME = PP.TYPENAME) " + whereString + " ORDER BY PROCSCHEMA, ORDINAL";

            return sql;
        }

        /// <summary>
        /// Parameter query for the whole folder, using the name filter against the catalog column
        /// names.
        /// </summary>
        public override IBM.Data.Tools.Provider.Common.VSCommand GetDbObjectDetails()
        {
            // Apply the name filter if any
            string sqlString = null;
            if (base.Filter != null)
            {
                sqlString = base.Filter.GetFilterString("ROUTINESCHEMA", "ROUTINENAME");
            }
            // A non-empty filter string is treated as already holding a where clause, so the SQLJ
            // exclusion is joined with " and"; otherwise it opens its own " where".
            if (base.Filter != null && base.Filter.ExcludeSystemSchemas)
            {
                if (sqlString == null || sqlString.Length == 0)
                {
                    sqlString = " where ROUTINESCHEMA not in 'SQLJ' ";
                }
                else
                {
                    sqlString += " and ROUTINESCHEMA not in 'SQLJ'";
                }
            }

            return base.GetSQLCommand(this.GetStoredProcedureDetails(sqlString));
        }

        /// <summary>
        /// Lists user-defined types (DEFINERTYPE 'U') with ARRAY_LENGTH above zero whose source
        /// type is one of the listed types, ordered by name. SPParamPropLUW97.QueryDialog loads
        /// this into the array-type dialog.
        /// </summary>
        public VSCommand GetDbArrayObjectDetails()
        {
            return base.GetSQLCommand("SELECT NAME, SCHEMA, SOURCETYPE, LENGTH, SCALE, DEFINERTYPE, ARRAY_LENGTH FROM SYSIBM.SYSDATATYPES WHERE (ARRAY_LENGTH > 0) AND (DEFINERTYPE = 'U') AND((SOURCETYPE = 'VARCHAR') OR (SOURCETYPE = 'INTEGER') OR (SOURCETYPE = 'DECIMAL') OR (SOURCETYPE = 'BIGINT') OR (SOURCETYPE = 'CHARACTER') OR (SOURCETYPE = 'DATE') OR (SOURCETYPE = 'DECFLOAT') OR (SOURCETYPE = 'DOUBLE') OR (SOURCETYPE = 'DECIMAL') OR (SOURCETYPE = 'FLOAT') OR (SOURCETYPE = 'DYNARRAY') OR (SOURCETYPE = 'GRAPHIC') OR (SOURCETYPE = 'NUMERIC') OR (SOURCETYPE = 'REAL') OR (SOURCETYPE = 'SMALLINT') OR (SOURCETYPE = 'TIME') OR (SOURCETYPE = 'TIMESTAMP') OR (SOURCETYPE = 'VARGRAPHIC')) ORDER BY NAME");
        }

        /// <summary>
        /// Same schema/module split as GetDbObjectDetails, but matches the module by
        /// ROUTINEMODULENAME in the derived table instead of by module id. No argument check is
        /// made here.
        /// </summary>
        public override IBM.Data.Tools.Provider.Common.VSCommand GetDbObject(string schemaName, string uniqueName)
        {
            string[] temp = schemaName.Split('.');
            string whereString = " where PROCSCHEMA = '" + EscapeLiteral(temp[0]) + "' and SPECIFICNAME = '" + EscapeLiteral(uniqueName) + "'";
            if (temp.Length > 1)
            {
                if (!IgnoreModuleImplementation.Equals(temp[1]))
                {
                    whereString = whereString + " and ROUTINEMODULENAME = '" + EscapeLiteral(temp[1]) + "'";
                }
            }
            else
            {
                whereString += " and ROUTINEMODULENAME IS NULL";
            }

            return GetDbObject(whereString);
        }

        /// <summary>
        /// Fetches the routine's TEXT. Only the first dotted segment of uniqueName is used as the
        /// specific name; owner supplies the schema and optional module, handled as in the other
        /// lookups.
        /// </summary>
        public override IBM.Data.Tools.Provider.Common.VSCommand GetSourceSQL(string owner, string uniqueName)
        {
            string[] tempA = owner.Split('.');
            string[] tempB = uniqueName.Split('.');
            uniqueName = tempB[0];
            string sql = "select text from syscat.routines where specificname = '" + EscapeLiteral(uniqueName) + "' and routineschema = '" + EscapeLiteral(tempA[0]) + "'";
            if (tempA.Length > 1)
            {
                if (!IgnoreModuleImplementation.Equals(tempA[1]))
                {
                    sql = sql + " and ROUTINEMODULENAME = '" + EscapeLiteral(tempA[1]) + "'";
                }
            }
            else
            {
                sql += " and ROUTINEMODULENAME IS NULL";
            }

            return base.GetSQLCommand(sql);
        }

        /// <summary>
        /// Folder listing: the inner query keeps only ROUTINETYPE 'P' rows, and the filter works on
        /// the outer aliases PROCSCHEMA and PROCNAME. The left join to package dependencies (BTYPE
        /// 'K') supplies PACKAGENAME, which is null when no such dependency exists; VERSION is
        /// always an empty string.
        /// </summary>
        public override IBM.Data.Tools.Provider.Common.VSCommand GetDbObject()
        {
            // Apply the name filter if any
            string sqlString = null;
            sqlString = base.Filter.GetFilterString("PROCSCHEMA", "PROCNAME");
            if (base.Filter.ExcludeSystemSchemas)
            {
                if (sqlString == null || sqlString.Length == 0)
                {
                    sqlString = " where PROCSCHEMA not in 'SQLJ' ";
                }
                else
                {
                    sqlString += " and PROCSCHEMA not in 'SQLJ'";
                }
            }

            return base.GetSQLCommand("SELECT RTRIM(PROCSCHEMA) as PROCSCHEMA, RTRIM(PROCNAME) as PROCNAME, SPECIFICNAME, DEFINER, parm_count, FENCED, LANGUAGE, CLASS, JAR_ID, PARM_STYLE, CONTAINS_SQL, ROUTINEMODULENAME AS MODULENAME, ROUTINEID AS ROUTINEID, PROGRAM_TYPE, RESULT_SETS, REMARKS, PACKAGENAME, DEBUG_MODE, VERSION, RTRIM(SPECIFICSCHEMA) AS SPECIFICSCHEMA FROM (SELECT ROUTINESCHEMA AS PROCSCHEMA, ROUTINENAME AS PROCNAME, SPECIFICNAME, DEFINER, PARM_COUNT, FENCED, LANGUAGE, CLASS, JAR_ID, PP.PARAMETER_STYLE AS PARM_STYLE, SQL_DATA_ACCESS AS CONTAINS_SQL, PROGRAMTYPE AS PROGRAM_TYPE, RESULT_SETS, REMARKS, BNAME AS PACKAGENAME, DEBUG_MODE, '' AS VERSION, ROUTINESCHEMA AS SPECIFICSCHEMA, ROUTINEMODULENAME, ROUTINEID FROM SYSCAT.ROUTINES PP LEFT OUTER JOIN SYSIBM.SYSDEPENDENCIES PD ON (ROUTINETYPE = 'P' AND PD.DSCHEMA = PP.ROUTINESCHEMA AND PD.DNAME = PP.SPECIFICNAME AND PD.BTYPE = 'K') where ROUTINETYPE = 'P' ) AS TEMP  " + sqlString + " ORDER BY PROCNAME, PROCSCHEMA");
        }

        /// <summary>
        /// Single-object variant of the listing that also returns DIALECT. Its inner query has no
        /// routine-type condition of its own, so which rows come back depends on the where clause
        /// passed in.
        /// </summary>
        private VSCommand GetDbObject(string whereString)
        {
            return base.GetSQLCommand("SELECT RTRIM(PROCSCHEMA) as PROCSCHEMA, RTRIM(PROCNAME) as PROCNAME, SPECIFICNAME, DEFINER, parm_count, FENCED, LANGUAGE, CLASS, JAR_ID, PARM_STYLE, CONTAINS_SQL, ROUTINEMODULENAME AS MODULENAME, ROUTINEID AS ROUTINEID, PROGRAM_TYPE, RESULT_SETS, REMARKS, PACKAGENAME, DEBUG_MODE, DIALECT, VERSION, RTRIM(SPECIFICSCHEMA) AS SPECIFICSCHEMA FROM (SELECT ROUTINESCHEMA AS PROCSCHEMA, ROUTINENAME AS PROCNAME, SPECIFICNAME, DEFINER, PARM_COUNT, FENCED, LANGUAGE, CLASS, JAR_ID, PP.PARAMETER_STYLE AS PARM_STYLE, SQL_DATA_ACCESS AS CONTAINS_SQL, PROGRAMTYPE AS PROGRAM_TYPE, RESULT_SETS, REMARKS, BNAME AS PACKAGENAME, DEBUG_MODE, DIALECT, '' AS VERSION, ROUTINESCHEMA AS SPECIFICSCHEMA, ROUTINEMODULENAME, ROUTINEID FROM SYSCAT.ROUTINES PP LEFT OUTER JOIN SYSIBM.SYSDEPENDENCIES PD ON (ROUTINETYPE = 'P' AND PD.DSCHEMA = PP.ROUTINESCHEMA AND PD.DNAME = PP.SPECIFICNAME AND PD.BTYPE = 'K') ) AS TEMP  " + whereString + " ORDER BY PROCNAME, PROCSCHEMA");
        }

        /// <summary>
        /// Builds a DROP script ending in the statement terminator, or "@" when ScriptSettings has
        /// none. Example: schema APP, specific name SQL123, terminator "@" gives "DROP SPECIFIC
        /// PROCEDURE APP.SQL123", then a line holding "@".
        /// </summary>
        public override string GetDropDDL(IProcedure dbObject)
        {
            String ddl = "DROP "
              , separator, qualifier;
            IStoredProcedure currentProc = dbObject as IStoredProcedure;
            if (!ScriptSettings.TryGetStatementTerminator(out separator))
                separator = "@";

            qualifier = ((ServerCore)currentProc).SchemaName;
            // A blank schema gets no dot, so the object name is written unqualified.
            if (qualifier != null && qualifier.Trim().Length != 0)
                qualifier += ".";

            /* if currentProc has module.procedure, the module is altered instead */
            if (currentProc.GetModuleName() != null
                && currentProc.GetModuleName().Length > 0)
            {
                // A procedure inside a module is dropped by altering the module, e.g. "ALTER
                // MODULE APP.PKG" then "DROP PROCEDURE P1", and returns before the specific-name
                // branch.
                qualifier += currentProc.GetModuleName();
                ddl = "ALTER MODULE " + qualifier + "\r\n";
                ddl += "   DROP PROCEDURE " + ((Core)currentProc).Name + "\r\n";
                ddl += separator + "\r\n";
                return ddl;
            }

            // Without a specific name the procedure is dropped by schema and name; this matches
            // only when that name is not overloaded.
            if (currentProc.GetSpecificName() == null || currentProc.GetSpecificName().Length == 0)
            {
                ddl += "PROCEDURE ";
                if (((ServerCore)currentProc).SchemaName != null
                    && ((ServerCore)currentProc).SchemaName.Length != 0)
                    ddl += ((ServerCore)currentProc).SchemaName + ".";
                ddl += ((Core)currentProc).Name + "\r\n";
            }
            else
            {
                ddl += "SPECIFIC PROCEDURE " + qualifier + currentProc.GetSpecificName() + "\r\n";
            }
            ddl += separator + "\r\n";

            return ddl;
        }

        /// <summary>
        /// Returns false only when both schema and name are equal under String.Equals, which is
        /// case-sensitive; any difference in either returns true.
        /// </summary>
        public bool isKeepDropDDL(IStoredProcedure oldSP, IStoredProcedure newSP)
        {
            if (((ServerCore)oldSP).SchemaName.Equals(((ServerCore)newSP).SchemaName)
                && ((Core)oldSP).Name.Equals(((Core)newSP).Name))
            {
                return false;
            }
            return true;
        }
    }
}
