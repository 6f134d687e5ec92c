/*
 * Builds Informix catalog queries and DDL scripts for stored procedures. The listing, lookup and
 * detail methods assemble SELECT text against informix.sysprocedures, or against the source that
 * RoutineIfx1170 returns, and wrap it with GetSQLCommand; values placed in quoted literals pass
 * through escapeLiteral first. GetAlterDDL serializes the old and new procedures to XML and reads
 * the fifteen attributes named in colNames into parallel arrays. It then marks which attributes
 * changed and uses isAttribListEmpty, together with the server version, to choose an ALTER
 * PROCEDURE script, a drop-and-create script, or a script of privilege changes only. Messages
 * collect in the shared validationErrors field and are thrown in a VSCreateDDLException that
 * carries the script built so far.
 */
using System;
using System.Xml;
using System.Data;
using System.Windows.Forms;
using IBM.Data.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.Package.Common;
using IBM.Data.Tools.Utilities.Common;
using ProviderCommon = IBM.Data.Tools.Provider.Common;
using IBMObjects = IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// Procedure Object Provider for Informix.
    /// </summary>
    public class ProcedureIfx1170: ProcedureIfx
    {
		private VSConnection connection;

        /// <summary>
        /// Element names read from each SP node of a procedure's XML, in a fixed order. Each
        /// attribute array built in this class uses the same indexes. Index 14, SQLBody, is
        /// compared from RoutineBody rather than from the XML.
        /// </summary>
        private static string[] colNames = { "PROCNAME", "SPECIFICNAME", "PROCSCHEMA", "DEFINER", 
                                              "PARM_COUNT", "LANGUAGE", "RESULT_SETS", 
                                              "PROGRAM_TYPE", "SPECIFICSCHEMA", "VERSION", "ROUTINE_MODIFIER",
                                              "LISTING_FILE_NAME", "REFERENCING", "COLUMNS", "SQLBody"};
        /// <summary>
        /// Parallel to colNames, with the same length and order. A true entry marks a change that
        /// ALTER PROCEDURE can still express. Only index 10, ROUTINE_MODIFIER, is true, so a change
        /// to any other attribute rules out ALTER.
        /// </summary>
        private static bool[] mandatoryColNames = { false, false, false, false, 
                                              false, false, false, 
                                              false, false, false, true,
                                              false, false, false, false};
        /// <summary>
        /// Create an Instance.
        /// </summary>
        /// <param name="vsConnection"></param>
        public ProcedureIfx1170(VSConnection vsConnection)
            : base(vsConnection)
        {            
            // The base class takes object names from the SIGNATURE column, which the list query
            // below aliases from the catalog signature.
            base.NameColumnName = "SIGNATURE";
            // Written between statements in every script this class generates.
            this.statementSeparator = IBM.Data.Tools.IBMObjects.Core.StatementSeparator;
            this.connection = vsConnection;
        }

        /// <summary>
        /// Get a list of Procedures.
        /// </summary>
        /// <returns></returns>
        public override VSCommand GetDbObject()
        {
            string filterText = null;
            string table;
            if (this.Filter != null)
            {
                // The returned conditions refer to the owner and procname columns, and the text
                // may begin with " where".
                filterText = this.Filter.GetFilterString("owner", "procname");
            }
            if (filterText != null &&
                filterText.StartsWith(" where", StringComparison.InvariantCultureIgnoreCase))
            {
                // Substring(7) removes the seven characters of " where " so the filter can follow
                // the conditions that RoutineIfx1170.FncRoutineIfx1170 already builds. For example
                // " where owner = 'x'" becomes " and owner = 'x'".
                filterText = " and " + filterText.Substring(7);
            }

            // Receives through table the text that follows FROM in the query below. It is built
            // from the 't' argument, the adjusted filter and the system-schema flag, which is
            // false when no filter is set, and is spliced in unchanged.
            RoutineIfx1170.FncRoutineIfx1170(this.DbConnection, 't', out table, filterText, this.Filter != null && this.Filter.ExcludeSystemSchemas);
			// Columns with no catalog source are filled with constants ('', 'M', 0), so every row
			// has the full column set. The clause "order by 2, 1" sorts by PROCNAME and then by
			// PROCSCHEMA.
			return (base.GetSQLCommand(
                        "select \n" +
                        "    owner as \"PROCSCHEMA\", \n" +
                        "    procname as \"PROCNAME\", \n" +
                        "    specificname as \"SPECIFICNAME\", \n" +
                        "    signature as \"SIGNATURE\", \n" +
                        "    owner as \"DEFINER\", \n" +
                        "    procid as \"PROCID\", \n" +
                        "    owner as \"SPECIFICSCHEMA\",  \n" +
                        "    numargs as \"PARM_COUNT\", \n" +
                        "    procflags as \"DEBUG_MODE\", \n" +
                        "    '' as  \"FENCED\", \n" +
                        "    langname as \"LANGUAGE\", \n" +
                        "    externalname as \"CLASS\", \n" +
                        "    externalname as \"JAR_ID\", \n" + 
                        "    paramstyle as \"PARM_STYLE\", \n" + 
                        "    '' as \"CONTAINS_SQL\", \n" +
                        "    'M' as \"PROGRAM_TYPE\", \n" +
                        "    0 as \"RESULT_SETS\", \n" +
                        "    documentation as \"REMARKS\", \n" +
                        "    '' as \"PACKAGENAME\" \n" +
                        "from  \n" +
                        "    " + table + "\n" +
                        "order by 2, 1"));
        }

        /// <summary>
        /// Get the Name and Comments of a Procedure.
        /// </summary>
        /// <param name="schemaName"></param>
        /// <param name="uniqueName"></param>
        /// <returns></returns>
        public override VSCommand GetDbObject(string schemaName, string uniqueName)
        {
            string[] procNameParamTypes = null;
            string whereClause = string.Empty;

            // Both arguments are required; an empty or null value is traced to both channels and
            // raises ArgumentException.
            if (schemaName != null && schemaName.Length != 0 &&
                uniqueName != null && uniqueName.Length != 0)
            {
                // A bare name gets empty parentheses so that getProcNameParamTypes always sees a
                // signature shape. For example, "myproc" becomes "myproc()".
                if (uniqueName.IndexOf("(") == -1 && uniqueName.IndexOf(")") == -1)
                {
                    uniqueName += "()";
                }
                procNameParamTypes = getProcNameParamTypes(uniqueName);
                whereClause = string.Empty;
                // Element 0 of the split is matched against procname. Trailing blanks are trimmed
                // from the catalog values so that padded names still compare equal.
                whereClause +=
                    "    TRIM(trailing ' ' from owner) = '" + escapeLiteral(schemaName) + "'\n" +
                    " and TRIM(trailing ' ' from procname) = '" + escapeLiteral(procNameParamTypes[0]) + "'\n";

                // With a parameter-type string, only the row whose ifx_param_types matches is
                // selected. Without one, every row with that owner and name matches.
                if (procNameParamTypes[1] != null)
                {
                    whereClause +=
                        " and TRIM(trailing ' ' from ifx_param_types(procid)) = '" + escapeLiteral(procNameParamTypes[1]) + "'\n";
                }
            }
            else
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Informix).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(VsaiDB2pFnc.FncProvider, DBTraceType.Error, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }

            return (this.getSQL(whereClause));
        }

        /// <summary>
        /// Get the Name and Comments of a Procedure.
        /// </summary>
        /// <param name="schemaName"></param>
        /// <param name="uniqueName"></param>
        /// <param name="procId"></param>
        /// <returns></returns>
        public VSCommand GetDbObject(string schemaName, string uniqueName, string procId)
        {
            // Same argument rules as the two-argument overload, but the conditions take a strict
            // precedence: a non-blank procId wins, then parameter types, then owner and name
            // alone.
            string[] procNameParamTypes = null;
            string whereClause = string.Empty;
            
            if (schemaName != null && schemaName.Length != 0 &&
                uniqueName != null && uniqueName.Length != 0)
            {
                if (uniqueName.IndexOf("(") == -1 && uniqueName.IndexOf(")") == -1)
                {
                    uniqueName += "()";
                }
                procNameParamTypes = getProcNameParamTypes(uniqueName);
                whereClause = string.Empty;

                if (procId != null &&
                    procId.Trim().Length > 0)
                {
                    // procId is compared as a quoted literal, so it is escaped like the names.
                    whereClause +=
                        "    TRIM(trailing ' ' from owner) = '" + escapeLiteral(schemaName) + "'\n" +
                        " and TRIM(trailing ' ' from procname) = '" + escapeLiteral(procNameParamTypes[0]) + "'\n" +
                        " and procid = '" + escapeLiteral(procId) + "'\n";
                }
                else if (procNameParamTypes[1] != null)
                {
                    whereClause +=
                        "    TRIM(trailing ' ' from owner) = '" + escapeLiteral(schemaName) + "'\n" +
                        " and TRIM(trailing ' ' from procname) = '" + escapeLiteral(procNameParamTypes[0]) + "'\n" +
                        " and TRIM(trailing ' ' from ifx_param_types(procid)) = '" + escapeLiteral(procNameParamTypes[1]) + "'\n";
                }
                else
                {
                    whereClause +=
                        "    TRIM(trailing ' ' from owner) = '" + escapeLiteral(schemaName) + "'\n" +
                        " and TRIM(trailing ' ' from procname) = '" + escapeLiteral(procNameParamTypes[0]) + "'\n";
                }
            }
            else
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Informix).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(VsaiDB2pFnc.FncProvider, DBTraceType.Error, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }
            return (this.getSQL(whereClause));
        }

        /// <summary>
        /// Get detailed information about a Procedure.
        /// </summary>
        /// <param name="schemaName"></param>
        /// <param name="uniqueName"></param>
        /// <param name="procId"></param>
        /// <returns></returns>
        public VSCommand GetDbObjectDetails(string schemaName, string uniqueName, string procId)
        {
            // Unlike the lookups, uniqueName is matched against procname as given, without
            // parentheses handling. A null procId escapes to null, and concatenating null adds
            // nothing, so the condition becomes p.procid = ''.
            if (null == schemaName ||
                schemaName.Length == 0 || 
                null == uniqueName ||
                uniqueName.Length == 0)
            {
                throw new ArgumentException("GetDbObjectDetails");
            }

            string filter = "";
            // procid is qualified with the p alias, so this filter fits only query text that
            // defines that alias.
            filter +=
                "    TRIM(trailing ' ' from owner) = '" + escapeLiteral(schemaName) + "'\n" +
                " and TRIM(trailing ' ' from procname) = '" + escapeLiteral(uniqueName) + "'\n" +
                " and p.procid = '" + escapeLiteral(procId) + "'\n";

            return (GetSQLCommand(this.getSQLDetails(filter)));
        }
        
        /// <summary>
        /// Retrieve information on Procedures matching the given condition.
        /// </summary>
        /// <param name="whereClause"></param>
        /// <returns></returns>
        private VSCommand getSQL(string whereClause)
		{
            // The word where is always emitted, so whereClause must hold at least one condition;
            // both callers guarantee this by throwing on missing names. Here LANGUAGE, CLASS and
            // similar columns are blank, and ROUTINE_MODIFIER comes from variant.
            return (base.GetSQLCommand(
					"SELECT \n" +
					"    owner as \"PROCSCHEMA\",  \n" +
					"    procname as \"PROCNAME\",  \n" +
					"    specificname as \"SPECIFICNAME\", \n" +
					"    owner as \"DEFINER\", \n" +
					"    numargs as \"PARM_COUNT\", \n" +
					"    procflags as \"DEBUG_MODE\", \n" +
					"    procid as \"PROCID\", \n" +
					"    owner as \"SPECIFICSCHEMA\", " + 
					" \n" +
					"    '' as \"FENCED\", \n" +
					"    '' as \"LANGUAGE\", \n" +
					"    '' as \"CLASS\", \n" +
					"    '' as \"JAR_ID\", \n" +
					"    paramstyle as \"PARM_STYLE\", \n" +
					"    variant as \"ROUTINE_MODIFIER\", \n" +
					"    '' as \"CONTAINS_SQL\", \n" +
					"    '' as \"PROGRAM_TYPE\", \n" +
					"    0 as \"RESULT_SETS\", \n" +
					"    '' as \"REMARKS\", \n" +
					"    '' as \"PACKAGENAME\" " + 
					" \n" +
					"from" + 
					"  informix.sysprocedures \nwhere \n" + whereClause + " order by \n" +
					"    \"PROCSCHEMA\", \"PROCNAME\" \n"));
		}

        /// <summary>
        /// Double the single quotes of a value placed inside a quoted SQL literal.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string escapeLiteral(string value)
        {
            // Doubling quotes keeps the value inside its literal; for example, it's becomes it''s.
            // Null passes through as null.
            return (value == null) ? null : value.Replace("'", "''");
        }

        #region Overridden Create/Alter/Drop DDL methods

        /// <summary>
        /// Generate Create statement for Procedure.
        /// </summary>
        /// <param name="dbObject"></param>
        /// <returns></returns>
        public override string GetCreateDDL(IBMObjects.IProcedure dbObject)
        {
		    // Cleared first so that messages from an earlier call on this instance do not leak
		    // into this one.
		    validationErrors = "";    		
			// Expects an IBMObjects.Procedure whose Parent is a DataConn, since both are
			// dereferenced below.
			IBMObjects.Procedure procedure = dbObject as IBMObjects.Procedure;
            IBMObjects.DataConn dbConnection = procedure.Parent as IBMObjects.DataConn;

			string signature; 
            string signatureErrors;
			string createStmt = "";

            // A trailing dot is added only to a non-blank schema; for example, "app" becomes
            // "app.". This prefix is used only in the SPECIFIC clause, because the CREATE line
            // uses the signature.
            string schemaName = procedure.SchemaName;
            if (schemaName != null && schemaName.Trim().Length != 0)
                schemaName += ".";

            #region I. Checks

            // A missing name records a localized message, but generation continues so that the
            // exception can still carry a script.
            if (!IBM.Data.Tools.db2vcxml.StringUtil.HasValue(procedure.Name))
                validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PROC_NAME") + "\r\n";

            signatureErrors = "";
            // GetSignature reports its own problems through signatureErrors, and these are
            // appended to the shared messages.
            signature = (procedure as IBMObjects.Routine).GetSignature(dbConnection.VsConnInst, out signatureErrors);
            if (signatureErrors != null && signatureErrors.Length != 0)
                validationErrors += signatureErrors;

			#endregion

			#region DDL Generation
			// The script opens with a debug-mode environment statement, separated from the CREATE
			// by statementSeparator.
			createStmt = "SET ENVIRONMENT DEBUGMODE ";
			// With no debug mode option, or AllowDebugMode, the procedure is compiled with debugging
			// ON. DisallowDebugMode and DisableDebugMode turn it OFF.
			createStmt += procedure.DebugModeOption <= IBMObjects.Routine.DebugModeOptions.AllowDebugMode ? "'ON'" : "'OFF'";

			createStmt += "\r\n" + statementSeparator + "\r\n";
			// Clause order is CREATE signature, RETURNS, SPECIFIC, WITH modifiers, body, END
			// PROCEDURE, DOCUMENT and WITH LISTING IN. Each optional clause is skipped when it is
			// null or empty.
			createStmt += "CREATE PROCEDURE " + signature + "\r\n";
            if (procedure.ReturnsClause != null && procedure.ReturnsClause.Length > 0)
			    createStmt += procedure.ReturnsClause + "\r\n";
            if (procedure.GetSpecificName() != null && procedure.GetSpecificName().Length > 0)
			    createStmt += " SPECIFIC " + schemaName + procedure.GetSpecificName() + "\r\n";
            // For example, modifiers "NOT VARIANT" produce " WITH (NOT VARIANT)".
            if ((procedure.RoutineModifiers != null) && (procedure.RoutineModifiers.Length > 0))
			    createStmt += " WITH (" + procedure.RoutineModifiers + ")\r\n";

			/// add the Procedure Body
			createStmt += (procedure as IBMObjects.Routine).RoutineBody + "\r\n";

			createStmt += "END PROCEDURE \r\n";

			// The comment and the listing file name sit inside quoted literals, so they are
			// escaped.
			if (procedure.Comment != null && procedure.Comment.Length != 0)
				createStmt += "DOCUMENT '" + escapeLiteral(procedure.Comment) + "'\r\n";

			if (procedure.ListingFileName != null && procedure.ListingFileName.Length != 0)
				createStmt += "WITH LISTING IN '" + escapeLiteral(procedure.ListingFileName) + "'\r\n";

            /// Get Privileges 
            string privileges = generateGrantRevokeStatement_ForPrivileges(dbConnection , procedure);
            /// Add the generated statement to createStmt.
            if (IBM.Data.Tools.db2vcxml.StringUtil.HasValue(privileges))
            {
                createStmt += privileges;
                // The separator is added only when privilege statements were produced.
                createStmt += "\r\n" + IBMObjects.Core.StatementSeparator;
            }
            #endregion
            
            // Validation runs after the whole script is built, so the exception carries both the
            // messages and the complete statement text.
            if (validationErrors != null && 0 != validationErrors.Length)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Procedure).TraceError, validationErrors);
			    VsaiDB2Trace.FncData(VsaiDB2pFnc.VerifyCreateDDL, DBTraceType.Error, validationErrors);
				throw new VSCreateDDLException(validationErrors, createStmt);
			}
			return(createStmt);
		}
        /// <summary>
		/// Get DDL to ALTER a Procedure.
		/// When only the routine modifiers have changed and the server supports it,
		/// an ALTER PROCEDURE statement is generated, followed by the changed
		/// privileges. When the procedure body has changed, the procedure is
		/// dropped and created again. Otherwise only the changed privileges are
		/// scripted.
		/// </summary>
		/// <param name="oldDbObject"></param>
		/// <param name="newDbObject"></param>
		/// <returns></returns>
        public override string GetAlterDDL(IBMObjects.IProcedure oldDbObject, IBMObjects.IProcedure newDbObject)
        {
            // alterStmt starts as null, and string concatenation treats null as empty, so the
            // first append yields plain text.
            bool ifSQLBodyChanged=false;
            bool useAlter=false;
			string alterStmt=null;
            bool isDirty=false;
 	        string[] attribList = null;
           
            validationErrors="";

            try
            {
                IBMObjects.Procedure newProcedure = newDbObject as IBMObjects.Procedure;
                IBMObjects.Procedure oldProcedure = oldDbObject as IBMObjects.Procedure;

                // Returns null without a script when either object is not a Procedure.
                if (oldProcedure == null || newProcedure == null)
                    return null;

                isDirty = newProcedure.IsDefinitionChanged(oldProcedure);
                // The body check runs even when IsDefinitionChanged reports no change, because the
                // else-if branch relies on it independently.
                ifSQLBodyChanged = isSQLBodyDirty(oldProcedure, newProcedure);
                if (isDirty)
                {
                    // attribList is computed only for a changed definition and stays null
                    // otherwise, including in the body-changed branch below.
                    attribList = generateProcedureAlterWithAttribs(oldProcedure, newProcedure);
                    // useAlter is true only when the server accepts ALTER and every changed
                    // attribute is marked in mandatoryColNames.
                    useAlter = isAttribListEmpty(attribList);
                }

                if (isDirty && useAlter)
                {
                    // ALTER script layout: separator, errors-off script option, separator, ALTER
                    // statement, privilege changes and a closing separator.
                    alterStmt = alterStmt + "\r\n" + statementSeparator + "\r\n";
                    alterStmt = alterStmt + "-- <ScriptOptions errors= \"off\"/>";
                    alterStmt = alterStmt + "\r\n" + statementSeparator + "\r\n";
                    alterStmt = alterStmt +
                        constructAlterSql(attribList, newProcedure, oldProcedure);
                    alterStmt = alterStmt + constructAlterPrivilegesSql(oldProcedure, newProcedure);
                    alterStmt = alterStmt + "\r\n" + statementSeparator + "\r\n";
                }
                else if (ifSQLBodyChanged)
                {
                    updateMessagePane(attribList, oldProcedure);
                    // The drop is bracketed between errors off and errors on script options, and
                    // GetCreateDDL then supplies the full new definition.
                    alterStmt = alterStmt + "\r\n" + statementSeparator + "\r\n";
                    alterStmt += "-- <ScriptOptions errors= \"off\"/>";
                    alterStmt = alterStmt + "\r\n" + statementSeparator + "\r\n";
                    alterStmt += GetDropDDL(oldProcedure);
                    alterStmt += "-- <ScriptOptions errors= \"on\"/>";
                    alterStmt = alterStmt + "\r\n" + statementSeparator + "\r\n";
                    // GetCreateDDL resets validationErrors and may throw VSCreateDDLException,
                    // which the first catch below handles.
                    alterStmt += GetCreateDDL(newProcedure);
                }
                else
                {
                    //in this scenario, the definition does not get changed but 
                    //privileges are changed
                    string privilege = constructAlterPrivilegesSql(oldProcedure, newProcedure);
                    // Privilege text is appended only when it is not blank, so an unchanged
                    // procedure yields null.
                    if (null != privilege && privilege.Trim().Length > 0)
                        alterStmt = alterStmt + "\n\r" + privilege;
                }
            }
            catch (VSCreateDDLException xcp)
            {
                // The DDL carried by the exception is appended. GetCreateDDL set validationErrors
                // before throwing, so the check below throws again with the combined script.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Procedure).TraceError, xcp.StackTrace);
				VsaiDB2Trace.FncData(VsaiDB2pFnc.GetAlterDDL, DBTraceType.Error, xcp.StackTrace);
                alterStmt += xcp.DDL;	
            }
            catch (Exception e)
            {
                // Other exceptions are traced and their message joins validationErrors, so the
                // check below throws with whatever script has been built so far.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Procedure).TraceError, e.StackTrace);
				VsaiDB2Trace.FncData(VsaiDB2pFnc.GetAlterDDL, DBTraceType.Warning, e.StackTrace);
                validationErrors += e.Message + "\r\n";
            }

            // Every path that recorded messages ends here in a single exception carrying
            // alterStmt.
            if (validationErrors != null && 0 != validationErrors.Length)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Procedure).TraceError, validationErrors);
                VsaiDB2Trace.FncData(VsaiDB2pFnc.GetAlterDDL, 3, validationErrors);
                throw new VSCreateDDLException(validationErrors, alterStmt);
            }

            return alterStmt;
        }

        /// <summary>
        /// Construct the "Alter" DDL.
        /// </summary>
        /// <param name="attribList"></param>
        /// <param name="newProcedure"></param>
        /// <param name="oldProcedure"></param>
        /// <returns></returns>
        private string constructAlterSql(string[] attribList, IBMObjects.Procedure newProcedure, IBMObjects.Procedure oldProcedure)
        {
            // Returns the statement text even when it fails. Its own exception is caught below,
            // while validationErrors stays set, so GetAlterDDL's final check still throws.
            string alterStmt = "";

            try
            {
                /// Construct Full Procedure Name.
                string schemaName = newProcedure.SchemaName;
                // A trailing dot is added only to a non-blank schema, so an empty schema leaves
                // the procedure name unqualified.
                if (schemaName != null && schemaName.Trim().Length != 0)
                    schemaName += ".";
                if (!IBM.Data.Tools.db2vcxml.StringUtil.HasValue(newProcedure.Name))
                    validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PROC_NAME") + "\r\n";

                /// Construct the Alter Statement with the required operations.
                alterStmt = "ALTER PROCEDURE " + schemaName + newProcedure.Name + "\r\n";

                string newModifiers = newProcedure.RoutineModifiers;
                string oldModifiers = oldProcedure.RoutineModifiers;
                string modifyKeyword = "";
                if (newModifiers == null)
                    newModifiers = "";
                if (oldModifiers == null)
                    oldModifiers = "";
                // MODIFY is added only when both old and new modifiers are non-blank. For example,
                // old "VARIANT" and new "NOT VARIANT" give " WITH (MODIFY NOT VARIANT)", while an
                // empty old value gives " WITH (NOT VARIANT)".
                if (newModifiers.Trim().Length > 0 && oldModifiers.Trim().Length > 0)
                    modifyKeyword = "MODIFY ";

                // With empty new modifiers no WITH clause is written, and the statement is only
                // ALTER PROCEDURE and the name.
                if (newProcedure.RoutineModifiers != null && newProcedure.RoutineModifiers.Length != 0)
                    alterStmt = alterStmt + " WITH (" + modifyKeyword + newProcedure.RoutineModifiers + ")\r\n";

                if (validationErrors != null && 0 != validationErrors.Length)
                {
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Procedure).TraceError, validationErrors);
                    VsaiDB2Trace.FncData(VsaiDB2pFnc.GetAlterDDL, 4, validationErrors);
                    throw new VSCreateDDLException(validationErrors, alterStmt);
                }
            }
            catch (Exception e)
            {
                // Failures go to the output pane instead of propagating, and the partial statement
                // is returned.
                VSServiceProvider.OutputManagerInst.AddMessage(e.Message);
                VsaiDB2Trace.FncData(VsaiDB2pFnc.GetAlterDDL, 5, e.Message);
            }
			return(alterStmt);
        }
        
        
        /// <summary>
        /// Determine whether only mandatory attributes have changed and the
        /// server supports ALTER PROCEDURE.
        /// </summary>
        /// <param name="attribList"></param>
        /// <returns></returns>
        private bool isAttribListEmpty(string[] attribList)
        {
            int majorVersion=0;
            int minorVersion=0;
            
            // The server version is needed below, so a closed connection is opened first.
            System.Data.Common.DbConnection dbCon = this.DbConnection;            
											
			/// if not open, open the connection
			if (dbCon.State == System.Data.ConnectionState.Closed)
				dbCon.Open();
            // Versions earlier than 11.10 return false. For example, major 11 with minor 5 fails,
            // while 11.70 passes on to the attribute check.
            UIUtilities.getDBMajorMinorVersion(dbCon.ServerVersion, 
            out majorVersion, out minorVersion);
            
            /// Servers before 11.10 do not support Alter. So if that is the Server Version
            /// then return false.
            if (majorVersion < 11 || (11 == majorVersion && minorVersion < 10))
                return false;
                
			// attribList must hold a non-null entry for each colNames index, which
			// generateProcedureAlterWithAttribs provides. A non-empty entry that is not mandatory
			// returns false at once, so true means only ROUTINE_MODIFIER changed or nothing did.
			for (int i = 0; i < ProcedureIfx1170.colNames.Length; i++)
			{
				//ignore empty string columns
				if (attribList[i].Length > 0)
				{
				    if (mandatoryColNames[i] == true)
				        continue;
				    else
					    return false;
				}
			}
			return true;
        }

        /// <summary>
        /// Get a comparison of changed attributes.
        /// </summary>
        /// <param name="oldProcedure"></param>
        /// <param name="newProcedure"></param>
        /// <returns></returns>
        private string[] generateProcedureAlterWithAttribs(IBMObjects.Procedure oldProcedure, IBMObjects.Procedure newProcedure)
		{
			System.Xml.XmlDocument oldDoc, newDoc;
			string roo;
			System.Xml.XmlNodeList oldNodeList, newNodeList;
			string[] oldColumns, newColumns;
			string[] procAlterAttributes;
			oldDoc = new System.Xml.XmlDocument();
			newDoc = new System.Xml.XmlDocument();
			// With XmlResolver set to null, LoadXml does not fetch external entities or DTDs.
			oldDoc.XmlResolver = null;
			newDoc.XmlResolver = null;
			oldDoc.LoadXml(oldProcedure.GetXML());
			newDoc.LoadXml(newProcedure.GetXML());

            // Only SP elements directly under the NewDataSet root are compared.
            roo = "/NewDataSet/SP";
			
			oldNodeList = oldDoc.DocumentElement.SelectNodes(roo);
			newNodeList = newDoc.DocumentElement.SelectNodes(roo);
			
			oldColumns = getArrayOfWithAttribsFromNodeList(oldNodeList);
			newColumns = getArrayOfWithAttribsFromNodeList(newNodeList);
			
			// Each entry holds the column name when that attribute differs and "" when it does
			// not. For example, a change to modifiers alone leaves "ROUTINE_MODIFIER" at index 10
			// and "" everywhere else.
			procAlterAttributes = new string[ProcedureIfx1170.colNames.Length];
			for (int i = 0; i < ProcedureIfx1170.colNames.Length; i++)
			{
					// The body uses an exact Equals, so a change in case or whitespace counts as a
					// change.
					if (i == 14)
					{
						/// the procedure body is compared directly
						if (!((oldProcedure as IBMObjects.Routine).RoutineBody.Equals((newProcedure as IBMObjects.Routine).RoutineBody)))
							procAlterAttributes[i] = ProcedureIfx1170.colNames[i];
						else
							procAlterAttributes[i] = "";
					}
					/// there is an attribute/value that has changed
					else if (!(oldColumns[i].Equals(newColumns[i])))
					{				
                        procAlterAttributes[i] = ProcedureIfx1170.colNames[i];
					}										
					/// there is no attribute value that has changed
					else
					{
					    procAlterAttributes[i] = "";
					}
			}
			
			return procAlterAttributes;
		}
		
		/// <summary>
		/// Return the attribute values found in the node list.
		/// </summary>
		/// <param name="nodeList"></param>
		/// <returns></returns>
		private string[] getArrayOfWithAttribsFromNodeList(XmlNodeList nodeList)
		{
			// A missing element and empty text both become "", so they compare as equal. Each SP
			// node overwrites the whole array, so the last node's values are kept.
			string oldAttrib = null;
		    XmlNode node = null;
			string[] arrayofAttribs = new string[ProcedureIfx1170.colNames.Length];
			foreach(System.Xml.XmlNode xmlNode in nodeList)
			{
				for (int i = 0; i < ProcedureIfx1170.colNames.Length; i++)
				{
					node = xmlNode.SelectSingleNode(ProcedureIfx1170.colNames[i]);
					arrayofAttribs[i] = "";
					if (null != node)
					{
						oldAttrib = node.InnerText;
						if (null != oldAttrib && oldAttrib.Length != 0)
							arrayofAttribs[i] = oldAttrib;
					}
				}
			}				
			return arrayofAttribs;
		}
        
        
        /// <summary>
        /// Double quotes become spaces and the ends are trimmed, so "\"APP\"" becomes APP, while an
        /// inner quote leaves a space. Null names pass through unchanged.
        /// </summary>
        public override void LaunchDebugger(string procedureName, string procedureSchema, string specificName)
        {
            if (null != procedureName)
                procedureName = procedureName.Replace("\"", " ").Trim();  
            if (null != procedureSchema)
                procedureSchema = procedureSchema.Replace("\"", " ").Trim();
            if (null != specificName)     
                specificName = specificName.Replace("\"", " ").Trim();
                
            DebugLaunch.LaunchUnifiedDebugger(this, procedureName, procedureSchema, specificName);    
        }
        
        /// <summary>
        /// Applies the same name normalization as LaunchDebugger, so the status query and the
        /// launch see identical names.
        /// </summary>
        public override void QueryStatusDebug(string procedureName, string procedureSchema, string specificName, out bool visible, out bool enabled)
        {
            if (null != procedureName)
                procedureName = procedureName.Replace("\"", " ").Trim();  
            if (null != procedureSchema)
                procedureSchema = procedureSchema.Replace("\"", " ").Trim();
            if (null != specificName)     
                specificName = specificName.Replace("\"", " ").Trim();

            DebugLaunch.QueryStatusLaunchUnifiedDebugger(this, procedureName, procedureSchema, specificName, out visible, out enabled);
        }
        #endregion
        #region Source
        /// <summary>
        /// The version argument is compared against procid, while owner and uniqueName are not
        /// used. The body data is cast to LVARCHAR and returned in the TEXT column for rows with
        /// datakey 'T'.
        /// </summary>
        public override ProviderCommon.VSCommand GetSourceSQL(string owner, string uniqueName, string version)
        {
            return (GetSQLCommand ("select CAST(a.data AS LVARCHAR) as \"TEXT\" from " + 
            "informix.sysprocbody a, informix.sysprocedures b " +
            "where a.datakey = 'T' and a.procid = b.procid and a.procid = '" + escapeLiteral(version) +  "'"));
        }
        #endregion
    }
}
