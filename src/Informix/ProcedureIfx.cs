/*
 * Works as the Informix stored-procedure provider. It builds catalog queries over
 * informix.sysprocedures and informix.sysprocbody to list procedures, fetch their source text and
 * read their parameters. It also writes CREATE, DROP and ALTER scripts and derives a procedure's
 * result sets. Procedure signatures are split by getProcNameParamTypes into a name and a type
 * list, which the queries match against ifx_param_types. The validationErrors field collects
 * messages across the DDL helpers, and a non-empty value ends GetCreateDDL or GetAlterDDL with a
 * VSCreateDDLException. The two SP_WIZ arrays are index-parallel, and every loop and switch over
 * procedure options relies on that index order.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Xml;
using EnvDTE;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Provider.Package.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.DB2;
using IBM.Data.Tools.Widgets;

using IBM.Data.Tools.Provider.DB2.Informix;

using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.GUI.Designers;

namespace IBM.Data.Tools.Provider.DB2.Informix {
	/// <summary>
	/// Procedure object provider
	/// </summary>
	public class ProcedureIfx : VSProc {
		/// <summary>
		/// Set from Core.StatementSeparator in the constructor. GetAlterDDL puts it between the
		/// blocks of the script it builds.
		/// </summary>
		public string statementSeparator;
		/// <summary>
		/// Collects user-facing messages from GetCreateDDL, generateAlterDDL and the privilege
		/// helpers. GetCreateDDL and GetAlterDDL reset it on entry. Because GetAlterDDL calls
		/// GetCreateDDL, only messages from the create step onward remain when that branch runs.
		/// </summary>
		public string validationErrors = "";

		/// <summary>
		/// Element names read from each procedure's XML, in a fixed order. updateMessagePane
		/// switches on these indices, and GetSPPropertyDeltas treats index 14 (SQLBody) separately.
		/// Keep it the same length and order as SP_WIZ_IGNORED_METHODS.
		/// </summary>
		private static string[] SP_WIZ_CHANGED_METHODS = new string[]{"PROCNAME", "SPECIFICNAME", "PROCSCHEMA", "DEFINER", "PARM_COUNT", "LANGUAGE", "RESULT_SETS", "PROGRAM_TYPE", "SPECIFICSCHEMA", "VERSION", "ROUTINE_MODIFIER", "LISTING_FILE_NAME", "REFERENCING", "COLUMNS", "SQLBody"};
		/// <summary>
		/// Parallel to SP_WIZ_CHANGED_METHODS. Only index 10 (ROUTINE_MODIFIER) is true. A change
		/// there still allows an in-place ALTER, and it is left out of the drop-and-recreate
		/// message.
		/// </summary>
		private static bool[] SP_WIZ_IGNORED_METHODS = new bool[]{false, false, false, false, false, false, false, false, false, false, true, false, false, false, false};

        public ProcedureIfx(VSConnection vsConnection) : base(vsConnection) {
			// Listing rows come back with a SIGNATURE column (see GetDbObject), and that column is
			// used as the name column instead of PROCNAME.
			NameColumnName = "SIGNATURE";

			#region Code changes for SQLEditor component
			statementSeparator = Core.StatementSeparator;
			#endregion
		}

		/// <summary>
		/// Doubles the single quotes of a value that is placed in an SQL string literal.
		/// </summary>
		private static string EscapeLiteral(string value) {
			// Null passes through as null. For example, "it's" becomes "it''s", which keeps the
			// value inside one SQL literal.
			return (value == null) ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Get SQL command to get a model element.
		/// </summary>
		/// <param name="owner">owner</param>
		/// <param name="uniqueName">element name</param>
		/// <returns></returns>
		public override VSCommand GetSourceSQL(string owner, string uniqueName) {
            
            // Builds a query for the stored text of one procedure. The owner and the quote-free
            // name go into the filter as escaped literals.
            string nameClause = "";
            string ownerTrim = owner.Replace("\"", "");
            string procNameTrim = uniqueName.Replace("\"", "");
            string[] procSig = null;
		
            // Appending "()" to a bare name makes getProcNameParamTypes return an empty type list
            // instead of null. For example, "p" becomes "p()", which gives "p" and "", so the
            // filter matches only the procedure whose ifx_param_types is empty.
            if((uniqueName.IndexOf("(") == -1) && (uniqueName.IndexOf(")") == -1)) {
                uniqueName += "()";
            }

            // This parse uses uniqueName as passed, quotes included. The else branch below uses
            // procNameTrim, which has its quotes removed.
            procSig = getProcNameParamTypes(uniqueName);

            if(procSig[1] != null) {
                nameClause = "    TRIM(trailing ' ' from owner) = '" + EscapeLiteral(ownerTrim) + 
                    "'\n and TRIM(trailing ' ' from procname) = '" + EscapeLiteral(procSig[0]) + 
                    "'\n and TRIM(trailing ' ' from ifx_param_types(a.procid)) = '" + EscapeLiteral(procSig[1]) +
                    "'\n order by a.procid, a.seqno asc \n ";
            } else {
                nameClause = "    TRIM(trailing ' ' from owner) = '" + EscapeLiteral(ownerTrim) + 
                    "'\n and TRIM(trailing ' ' from procname) = '" + EscapeLiteral(procNameTrim) +
                    "'\n " +
                    "\n order by a.procid, a.seqno asc \n ";
            }

            // Only sysprocbody rows with datakey 'T' are kept, joined to sysprocedures on procid.
            // Ordering by seqno within each procid returns the text rows in sequence.
            return GetSQLCommand("select CAST(a.data AS LVARCHAR) as \"TEXT\" from informix.sysprocbody a, informix.sysprocedures b where a.datakey = 'T' and a.procid = b.procid and " +  nameClause);				
        }

        /// <summary>
		/// Gets an SQL command that will retrieve the list of procedures
		/// </summary>
		/// <returns>SQL command</returns>
		public override VSCommand GetDbObject() {
			// Returns the listing query for all procedures, narrowed by the current Filter when
			// one is set.
			string criteria=null;
			string procList=null;

			if(Filter!=null){
				criteria = Filter.GetFilterString("owner","procname");
				// The filter begins with " where ", which is 7 characters. Dropping them lets the
				// criteria be appended to the conditions that RoutineIfx.CreateRoutinesTable
				// already has.
				if(criteria!=null && criteria.StartsWith(" where",StringComparison.InvariantCultureIgnoreCase))
					criteria=" and "+criteria.Substring(7);
			}

			// CreateRoutinesTable produces the text placed after "from" in the query below
			// (procList). The filter criteria and the exclude-system-schemas flag are passed along
			// to it.
			RoutineIfx.CreateRoutinesTable(base.DbConnection, 't', out procList, criteria, (Filter != null) && Filter.ExcludeSystemSchemas);

			// Columns Informix lacks are filled with constants ('' for FENCED, 'M' for
			// PROGRAM_TYPE, 0 for RESULT_SETS), so the rows have the shared procedure column set.
			// "order by 2, 1" sorts by PROCNAME, then PROCSCHEMA.
			return GetSQLCommand("select \n" +
                @"    owner as ""PROCSCHEMA"", 
    procname as ""PROCNAME"", 
    specificname as ""SPECIFICNAME"", 
    signature as ""SIGNATURE"", 
    owner as ""DEFINER"", 
    numargs as ""PARM_COUNT"", 
    '' as  ""FENCED"", 
    langname as ""LANGUAGE"", 
    externalname as ""CLASS"", 
    externalname as ""JAR_ID"", 
    paramstyle as ""PARM_STYLE"", 
    '' as ""CONTAINS_SQL"", 
    'M' as ""PROGRAM_TYPE"", 
    0 as ""RESULT_SETS"", 
    documentation as ""REMARKS"", 
    '' as ""PACKAGENAME"" 
from  
    " + procList + @"
order by 2, 1");
		}

		/// <summary>
		/// Gets an SQL command on the procedure catalog with an additional filter.
		/// </summary>
		/// <param name="addlFilterStr">where clause</param>
		/// <returns>SQL command</returns>
		private VSCommand GetDbObjectWithAddlFilter(string addlFilterStr) {
			// addlFilterStr is appended straight after "where", so callers must pass a non-empty
			// condition. Unlike GetDbObject, this reads sysprocedures directly, has no SIGNATURE
			// column, and fills ROUTINE_MODIFIER from variant.
			return GetSQLCommand("SELECT \n" +
				"    owner as \"PROCSCHEMA\",  \n" +
				"    procname as \"PROCNAME\",  \n" +
				"    specificname as \"SPECIFICNAME\", \n" +
				"    owner as \"DEFINER\", \n" +
				"    numargs as \"PARM_COUNT\", \n" +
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
				"    '' as \"PACKAGENAME\"  \n" +
				"from  informix.sysprocedures \n" +
				"where \n" + addlFilterStr + " order by \n    \"PROCSCHEMA\", \"PROCNAME\" \n");
		}

        /// <summary>
		/// Gets an SQL command given its schema name and unique name
		/// </summary>
		/// <param name="schemaName">Schema</param>
		/// <param name="uniqueName">Unique Name</param>
		/// <returns>SQL command RESULT_SETS</returns>
		public override VSCommand GetDbObject(string schemaName, string uniqueName) {
            // Schema and name are both required; otherwise the call is traced and an
            // ArgumentException is thrown. No "()" is added here, so a bare name like "p" gives a
            // null type list, and the filter matches every procedure named p in that schema.
            string[] procNameParmTypes=null;
            string addlFilterStr ="";

            //Handle for overloaded procedures
            if ((schemaName!=null) && (schemaName.Length>0) && (uniqueName !=null) && (uniqueName.Length>0)) {
                procNameParmTypes = getProcNameParamTypes(uniqueName);

                // With a type list, for example from "p(int)", the filter also requires
                // ifx_param_types(procid) to equal "int". That selects a single overload.
                if (procNameParmTypes[1] != null) {
                    addlFilterStr = 
                        "    TRIM(trailing ' ' from owner) = '" + EscapeLiteral(schemaName) + 
                        "'\n and TRIM(trailing ' ' from procname) = '" + EscapeLiteral(procNameParmTypes[0]) + 
                        "'\n and TRIM(trailing ' ' from ifx_param_types(procid)) = '" + EscapeLiteral(procNameParmTypes[1]) +
                        "'\n";
                } else {
                    addlFilterStr = 
                        "    TRIM(trailing ' ' from owner) = '" + EscapeLiteral(schemaName) + 
                        "'\n and TRIM(trailing ' ' from procname) = '" + EscapeLiteral(procNameParmTypes[0]) +
                        "'\n";
                }
                
                return GetDbObjectWithAddlFilter(addlFilterStr);      
            }

			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.vsComponentProviders).TraceError, "ArgumentException: GetDbObjectDetails");
			VsaiDB2Trace.FncData(468, 1, "ArgumentException: GetDbObjectDetails");
			throw new ArgumentException("GetDbObjectDetails");
		}


		/// <summary>
		/// Get SQL command to get a model element details.
		/// </summary>
		/// <param name="schemaName"></param>
		/// <param name="uniqueName"></param>
		/// <returns>SQL command DBSTMTS</returns>
		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName) {

            // Builds the parameter-detail query for one procedure. Schema and name are both
            // required, as in GetDbObject.
            string [] procNameParmTypes=null;
            string addlFilterStr ="";

            //Handle for overloaded procedures
            if ((schemaName!=null) && (schemaName.Length>0) && (uniqueName !=null) && (uniqueName.Length>0)) {

                // As in GetSourceSQL, a bare name gets "()" here, so it matches only the overload
                // with no parameters.
                if((uniqueName.IndexOf("(") == -1) && (uniqueName.IndexOf(")") == -1)) {
                    uniqueName += "()";
                }

                procNameParmTypes = getProcNameParamTypes(uniqueName);

                if (procNameParmTypes[1] != null) {
                    addlFilterStr = 
                        "    TRIM(trailing ' ' from owner) = '" + EscapeLiteral(schemaName) + 
                        "'\n and TRIM(trailing ' ' from procname) = '" + EscapeLiteral(procNameParmTypes[0]) + 
                        "'\n and TRIM(trailing ' ' from ifx_param_types(p.procid)) = '" + EscapeLiteral(procNameParmTypes[1]) +
                        "'\n";
                } else {
                    addlFilterStr = 
                        "    TRIM(trailing ' ' from owner) = '" + EscapeLiteral(schemaName) + 
                        "'\n and TRIM(trailing ' ' from procname) = '" + EscapeLiteral(uniqueName) +
                        "'\n";
                }
                
                // The condition is handed to getSQLDetails, which builds the source text that the
                // p alias refers to.
                return GetSQLCommand(getSQLDetails(addlFilterStr));      
            }

			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.vsComponentProviders).TraceError, "ArgumentException: GetDbObjectDetails");
			VsaiDB2Trace.FncData(218, 1, "ArgumentException: GetDbObjectDetails");
			throw new ArgumentException("GetDbObjectDetails");
		}


		/// <summary>
		/// Gets an SQL command based on the filter.
		/// </summary>
		/// <returns>SQL command</returns>
		public override VSCommand GetDbObjectDetails() {
			//set filter
			string filter=null;
			// Without a Filter, filter stays null and getSQLDetails turns it into "". Remove(0, 6)
			// drops the six characters of the leading " where". When the Filter gives no string, "
			// 1 = 1" is used instead, a condition that is always true.
			if(Filter!=null){
				filter = Filter.GetFilterString("OWNER","PROCNAME");
				if(filter!=null)
					filter=filter.Remove(0,6);
				else
					filter=" 1 = 1";
			}
			return GetSQLCommand(getSQLDetails(filter));			
		}

		/// <summary>
		/// Get SQL Command for the routine parameters.
		/// </summary>
		/// <param name="filter"></param>
		/// <returns></returns>
		protected string getSQLDetails(string filter){
			// A null filter becomes "" before it reaches the routine-detail helpers.
			if(filter==null)
				filter = "";
			
            // Filled through an out parameter by the routine helper that builds the detail source
            // for this server level.
            string procList = null;
			// On 11.70 the details are parsed from the routine's CREATE text.
			if (this is ProcedureIfx1170)
				RoutineIfx1170.FetchRoutineIfx1170(base.DbConnection, filter, out procList);
			else
				RoutineIfx.CreateRoutineDetailsTable(base.DbConnection, filter, out procList);
            
            // Column names follow the shared parameter layout. NULLS is always 'Y', and the
            // code-page and binary flags are 0. Rows are ordered by PROCNAME, then PROCSCHEMA.
            return 
                "SELECT \n" +
@"    owner as ""PROCSCHEMA"",  
    procname as ""PROCNAME"",  
    parmname as ""PARMNAME"", 
    specificname as ""SPECIFICNAME"", 
    ordinal as ""ORDINAL"",  
    typename as ""TYPENAME"",  
    xtdtypes_owner as ""UDSCHEMA"",  
    xtdtypes_name as ""SOURCETYPE"",  
    'Y' as ""NULLS"",  
    length as ""LENGTH"",  
    scale as ""SCALE"",  
    direction as ""PARM_MODE"",  
    as_locator as ""AS_LOCATOR"",  
    0 as ""PCODEPAGE"",  
    0 as ""ISBINARYDATA"",  
    0 as ""DBCS_CODEPAGE""  
from  
    " + procList + @"
order by 2, 1";

		}


        /// <summary>
        /// Returns the GRANT and REVOKE text for sp's privileges, or "" when there is no connection
        /// instance or privilege provider. Errors are not thrown here; they go into
        /// validationErrors, which the caller checks afterwards.
        /// </summary>
        protected string generateGrantRevokeStatement_ForPrivileges(DataConn dc, Procedure sp){
            VSPrivilege pvWrapper=null;
            string stmt = "";

            try{
				if (dc != null && dc.VsConnInst != null) //if the vsConnInst is null we can't create any privileges anyway
				{
					pvWrapper = dc.VsConnInst.PrivilegeRoutineObjectProvider;

					if (pvWrapper != null) {
						stmt += pvWrapper.GetGrantRevokeStatement(sp.ListOfPrivileges, sp);
					}
				}
  
            } catch (VSCreateDDLException VSCreateDDLEx) {
                // A privilege error with a message adds a localized heading and the message to
                // validationErrors. The partial DDL carried by the exception is still appended to
                // the result.
                string strMsg = VSCreateDDLEx.Message;
                if ((strMsg!=null) && (strMsg.Length >0)) {

                    validationErrors += CNLS.loadString("USER_ERROR_PRIVILEGE_DEF")+"\r\n";
                    validationErrors += VSCreateDDLEx.Message+"\r\n";						
						stmt += VSCreateDDLEx.DDL;
						
						VsaiDB2Trace.FncData(467, 1, validationErrors);
				}

            } catch (Exception e) {
				// Any other failure is only traced. Whatever text was built before the failure is
				// returned.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.vsComponentSolutionExplorer).TraceError, e.StackTrace);
				VsaiDB2Trace.FncData(467, 1, e.StackTrace);
            }

            return stmt;
        }

        #region Procedure debugging
		public override void QueryStatusDebug(string procedureName, string procedureSchema, string specificName, out bool visible, out bool enabled) {
            // Debugging is not offered for these procedures: the command is reported as neither
            // visible nor enabled.
            visible = enabled = false;
			return;
		}

		/// <summary>
		/// Intentionally does nothing, since QueryStatusDebug keeps the debug command hidden.
		/// </summary>
		public override void LaunchDebugger(string procedureName, string procedureSchema, string specificName) {
				
			return;
		}

        #endregion

		#region Drop
        /// <summary>
        /// Get drop statement
        /// </summary>
        public override string GetDropDDL(IProcedure dbObject) {

            // Builds a DROP statement followed by a terminator line. A specific name takes
            // precedence over the signature.
            Procedure sp = dbObject as Procedure;
            string strDropMain;
            string strTerminator;
            string owner;
            int signatureParmStart;
            string strQuotedObjName;

            strDropMain= "DROP ";

			// Falls back to "@" when the script settings give no statement terminator.
			if (!ScriptSettings.TryGetStatementTerminator(out strTerminator))
            {
				strTerminator = "@";
            }

            owner = sp.SchemaName;
            // A dot is appended only to a non-blank owner, so a missing schema gives an
            // unqualified name.
            if ((owner != null) && (owner.Trim().Length > 0)) {
                owner += ".";
            }

            // Example: schema "s" and specific name "x" give "DROP SPECIFIC PROCEDURE s.x", then
            // "@" on the next line.
            if ((sp.GetSpecificName() != null) && (sp.GetSpecificName().Length > 0)) {
                strDropMain += 
                    "SPECIFIC PROCEDURE " + 
                    owner + sp.GetSpecificName()+"\r\n";
            } else {
                strDropMain += "PROCEDURE ";

                if ((sp.SchemaName != null) && (sp.SchemaName.Length > 0)) {
                    strDropMain += sp.SchemaName + ".";
                }

                // Calculate signature from concatenation of routine name and types of input parms.
                strQuotedObjName = getSignatureWithoutMode(sp.Name);
            
                signatureParmStart = 0;
                signatureParmStart = strQuotedObjName.IndexOf("(");

                // getSignatureWithoutMode returns a name without "(" unchanged, so "p" becomes
                // "p()" here.
                if (signatureParmStart == -1) {
                    strQuotedObjName += "()";
                }

                strDropMain += strQuotedObjName + "\r\n";
            }

            strDropMain += strTerminator + "\r\n";
            return strDropMain;
        }

        /// <summary>
        /// Get drop statement
        /// </summary>
        public string GetDropDDL(IProcedure dbObject, string schemaName) {

            Procedure sp = dbObject as Procedure;
            string strDropMain;
            string strTerminator;
            string owner;
            int signatureParmStart;
            string strQuotedObjName;

            strDropMain= "DROP ";

			if (!ScriptSettings.TryGetStatementTerminator(out strTerminator))
            {
				strTerminator = "@";
            }

            // Same as the other overload, except that the owner in the specific-name branch comes
            // from schemaName rather than sp.SchemaName.
            owner = schemaName;
            if ((owner != null) && (owner.Trim().Length > 0)) {
                owner += ".";
            }

            // This overload writes "PROCEDURE" before the specific name, without SPECIFIC, and
            // takes the owner from schemaName. In the signature branch below, the owner still
            // comes from sp.SchemaName.
            if ((sp.GetSpecificName() != null) && (sp.GetSpecificName().Length > 0)) {
                strDropMain += 
                    "PROCEDURE " + 
                    owner + sp.GetSpecificName()+"\r\n";
            } else {
                strDropMain += "PROCEDURE ";

                if ((sp.SchemaName != null) && (sp.SchemaName.Length > 0)) {
                    strDropMain += sp.SchemaName + ".";
                }

                // Calculate signature from concatenation of routine name and types of input parms.
                strQuotedObjName = getSignatureWithoutMode(sp.Name);
            
                signatureParmStart = 0;
                signatureParmStart = strQuotedObjName.IndexOf("(");

                if (signatureParmStart == -1) {
                    strQuotedObjName += "()";
                }

                strDropMain += strQuotedObjName + "\r\n";
            }

            strDropMain += strTerminator + "\r\n";
            return strDropMain;
        }



		public override string GetDropSource(IProcedure dbObject)
		{
			// The "-- " prefix turns the first DROP line into an SQL comment before
			// VSProviderUtil.GenerateDrop handles the text.
			string sourceDDL = "-- " + GetDropDDL(dbObject);
			return VSProviderUtil.GenerateDrop(sourceDDL);
		}

		public string GetDropSource(IProcedure dbObject, string schemaName)
		{
			// Same as the overload above, with the owner taken from schemaName.
			string sourceDDL = "-- " + GetDropDDL(dbObject, schemaName);
			return VSProviderUtil.GenerateDrop(sourceDDL);
		}
		#endregion

		#region Create
		/// <summary>
		/// Generate DDL Statement for creating stored procedures.
		/// </summary>
		public override string GetCreateDDL(IProcedure dbObject) {			
			Procedure sp;
			DataConn dc;
			string owner;
			string strCreateMain;
			string strPrivileges;
			string strQuotedObjName;
			string strQNameErrors;

            // Cleared so that only this call's messages decide whether it throws.
            validationErrors = "";

			sp = dbObject as Procedure;
			dc = sp.Parent as DataConn;
			owner = sp.SchemaName;

            if ((owner != null) && (owner.Trim().Length > 0)) {
                owner += ".";
            }

			// the procedure name is required
			if (!StringUtil.HasValue(sp.Name))
			{
				// A missing name is recorded but generation continues, so the partial script is
				// still carried by the exception thrown at the end.
				validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PROC_NAME")+"\r\n";
			}

			strQNameErrors = "";
			// GetSignature returns the quoted name with its parameter list and reports problems
			// through strQNameErrors, which are added to validationErrors.
			strQuotedObjName = sp.GetSignature(dc.VsConnInst, out strQNameErrors);

			if ((strQNameErrors != null) && (strQNameErrors.Length > 0)) {
				validationErrors += strQNameErrors;
			}

            // Clause order: CREATE PROCEDURE signature, RETURNS, SPECIFIC, WITH (modifiers), body,
            // END PROCEDURE, DOCUMENT, WITH LISTING IN, then privileges. Each optional clause is
            // written only when its value is non-empty.
            strCreateMain = "CREATE PROCEDURE " + strQuotedObjName + "\r\n";

            if ((sp.ReturnsClause != null) && (sp.ReturnsClause.Length > 0)) {
                strCreateMain += sp.ReturnsClause + "\r\n";
            }

            if ((sp.GetSpecificName() != null) && (sp.GetSpecificName().Length > 0)) {
                strCreateMain += " SPECIFIC " + owner + sp.GetSpecificName() + "\r\n";
            }

            if ((sp.RoutineModifiers != null) && (sp.RoutineModifiers.Length > 0)) {
                strCreateMain += " WITH (" + sp.RoutineModifiers + ")\r\n";
            }

            strCreateMain += sp.RoutineBody + "\r\n";
            strCreateMain += "END PROCEDURE \r\n";

            if ((sp.Comment != null) && (sp.Comment.Length > 0)) {
                // Single quotes in the comment or listing file name are doubled.
                strCreateMain += "DOCUMENT '" + EscapeLiteral(sp.Comment) + "'\r\n";
            }

            if ((sp.ListingFileName != null) && (sp.ListingFileName.Length > 0)) {
                strCreateMain += "WITH LISTING IN '" + EscapeLiteral(sp.ListingFileName) + "'\r\n";
            }

            // This helper can add to validationErrors, so it must run before the check below.
            strPrivileges = generateGrantRevokeStatement_ForPrivileges(dc, sp);

            if (StringUtil.HasValue(strPrivileges)) {
                strCreateMain += strPrivileges;
                // The separator keeps the privilege statements apart from whatever follows in a
                // combined script.
                strCreateMain += "\r\n" + Core.StatementSeparator;
            }

            if ((validationErrors != null) && (validationErrors.Length > 0)) {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.vsComponentDesigners).TraceError, validationErrors);
                
                VsaiDB2Trace.FncData(466, 1, validationErrors);
                // The exception carries the generated text together with the errors. GetAlterDDL
                // relies on this, appending vsCreateDDLException.DDL to its own script.
                throw new VSCreateDDLException(validationErrors, strCreateMain);
            }
    
            return strCreateMain;
        }
        #endregion
        
		#region Alter
        /// <summary>
        /// Generate DDL statement for altering stored procedure.
        /// </summary>
		public override string GetAlterDDL(IProcedure oldDbObject, IProcedure newDbObject) {

			Procedure spNew, spOrig;
			
			// Starts as null. Each += treats null as empty, but if no branch adds anything the
			// method returns null.
			string strAlterDDL = null;
			bool blnIsModified;
			bool blnIsSQLBodyDirty;
            string[] sModifiedSPOptions = null;
            bool blnCanAlterInPlace = false;
            string strPrivileges;
            
            validationErrors         = "";

            // Three outcomes follow. Only in-place options changed: ALTER, then the privilege
            // statements. Other properties or the body changed: DROP and then CREATE. Nothing
            // changed: only privilege statements.
            try {
                spNew = newDbObject as Procedure;
                spOrig = oldDbObject as Procedure;

                // If either object is not a Procedure, there is nothing to compare and null is
                // returned.
                if ((spOrig == null) || (spNew == null)) {
                    return null;
                }

                blnIsModified = spNew.IsDefinitionChanged(spOrig);
                // Checked separately from IsDefinitionChanged, so an edit to the body alone still
                // leads to DROP and CREATE.
                blnIsSQLBodyDirty = isSQLBodyDirty(spOrig, spNew);

                if (blnIsModified) {
                    // Calculate modifications to the procedures options, and flag whether they can be altered in place.
                    sModifiedSPOptions = GetSPPropertyDeltas(spOrig, spNew);
                    blnCanAlterInPlace = CanAlterInPlace(sModifiedSPOptions);
                }

                // In-place ALTER applies only when the server is 11.10 or later and the only
                // differing option is ROUTINE_MODIFIER, or none of the listed options differ.
                if (blnIsModified && blnCanAlterInPlace) {
                    strAlterDDL += "\r\n" + statementSeparator + "\r\n";
                    // ScriptOptions marker comments are written between separators. In the drop
                    // branch, "off" comes before DROP and "on" before CREATE.
                    strAlterDDL += @"-- <ScriptOptions errors= ""off""/>";
                    strAlterDDL += "\r\n" + statementSeparator + "\r\n";
                    strAlterDDL += generateAlterDDL(spNew, spOrig);
                    strAlterDDL += constructAlterPrivilegesSql(spOrig, spNew);
                    strAlterDDL += "\r\n" + statementSeparator + "\r\n";
                } else if (blnIsModified || blnIsSQLBodyDirty) {
                    updateMessagePane(sModifiedSPOptions, spOrig);

                    strAlterDDL += "\r\n" + statementSeparator + "\r\n";
                    strAlterDDL += @"-- <ScriptOptions errors= ""off""/>";
                    strAlterDDL += "\r\n" + statementSeparator + "\r\n";

                    strAlterDDL += this.GetDropDDL(spOrig);

                    strAlterDDL += @"-- <ScriptOptions errors= ""on""/>";
                    strAlterDDL += "\r\n" + statementSeparator + "\r\n";

                    // If GetCreateDDL throws, the catch below appends its partial DDL.
                    // validationErrors then still holds GetCreateDDL's messages, so the method
                    // throws again at the end with the combined script.
                    strAlterDDL += this.GetCreateDDL(spNew);
                } else {
                    // Nothing in the definition or body changed: only privilege differences are
                    // scripted, and the result stays null when there are none.
                    strPrivileges = constructAlterPrivilegesSql(spOrig, spNew);
                    if ((strPrivileges != null) && (strPrivileges.Trim().Length > 0)) {
                        strAlterDDL += "\n\r" + strPrivileges;
                    }
                }
            } catch (VSCreateDDLException vsCreateDDLEx) {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.vsComponentDesigners).TraceError, vsCreateDDLEx.StackTrace);
                strAlterDDL += vsCreateDDLEx.DDL;
				
				VsaiDB2Trace.FncData(465, 1, vsCreateDDLEx.StackTrace);
            } catch (Exception e) {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.vsComponentDesigners).TraceError, e.StackTrace);
				VsaiDB2Trace.FncData(465, 2, e.StackTrace);
                // Unexpected failures are turned into a validation message, so they surface as the
                // VSCreateDDLException thrown below.
                validationErrors += e.Message + "\r\n";
            }

            if ((validationErrors == null) || (validationErrors.Length == 0)) {
                return strAlterDDL;
            }

			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.vsComponentDesigners).TraceError, validationErrors);
			
			VsaiDB2Trace.FncData(465, 3, validationErrors);
			VsaiDB2Trace.FncData(465, 4, strAlterDDL);


			// The partial script travels with the errors, so callers can still show what was
			// generated.
			throw new VSCreateDDLException(validationErrors, strAlterDDL);
        }

        /// <summary>
        /// Generates the statement for modifying existing stored procedures' privileges (Grant and Revoke statements).
        /// </summary>		
        protected string constructAlterPrivilegesSql(Procedure oldsp, Procedure newsp){

            // Returns GRANT and REVOKE statements for the difference between the old and new
            // privilege lists.
            VSPrivilege pvWrapper=null;

            string strPrv = "";
            DataConn dc = newsp.Parent as DataConn;

            try {
				// Both lists must exist and the new one must be non-empty. An empty new list
				// produces no statements at all.
				if ((oldsp.ListOfPrivileges != null) && (newsp.ListOfPrivileges != null) && (newsp.ListOfPrivileges.Count > 0)) {

					pvWrapper   = dc.VsConnInst.PrivilegeRoutineObjectProvider;

					if (pvWrapper != null) {
						strPrv += pvWrapper.GetGrantRevokeStatement(oldsp.ListOfPrivileges, newsp.ListOfPrivileges, newsp);
					}
				}
				
			}catch (VSCreateDDLException VSCreateDDLEx) {

                // Same handling as in generateGrantRevokeStatement_ForPrivileges: the message is
                // added to validationErrors and the exception's partial DDL is kept.
                string strMsg = VSCreateDDLEx.Message;
                if ((strMsg!=null) && (strMsg.Length >0)) {
                    validationErrors += CNLS.loadString("USER_ERROR_PRIVILEGE_DEF")+"\r\n";
                    validationErrors += VSCreateDDLEx.Message+"\r\n";						
						strPrv += VSCreateDDLEx.DDL;
						VsaiDB2Trace.FncData(464, 1, validationErrors);
				}

            } catch (Exception e) {
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.vsComponentSolutionExplorer).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(464, 2, e.StackTrace);
            }
        
            return strPrv;
         }


        /// <summary>
        /// Writes to the output pane a localized header and one line for each changed, non-ignored
        /// option, explaining why the procedure will be dropped and recreated.
        /// </summary>
        protected void updateMessagePane(string[] sModifiedSPOptions, Procedure oldSP) {
            string sMsgPaneCriticalMessages;

            // Null when only the SQL body changed (see GetAlterDDL), so no message is written in
            // that case.
            if (sModifiedSPOptions==null) {
                return;
            }
                
            sMsgPaneCriticalMessages = CNLS.loadString("PROC_DROP_MSG",new string[]{"IDS"}) + "\r\n";
            
            for(int i=0; i<SP_WIZ_CHANGED_METHODS.Length; ++i) {
                // Skips options that did not change (empty entry) and ROUTINE_MODIFIER (index 10),
                // which is ignored.
                if ((sModifiedSPOptions[i].Length == 0) || SP_WIZ_IGNORED_METHODS[i])
                    continue;

                switch (i) {
                    case 0:
                        sMsgPaneCriticalMessages += " -" + CNLS.loadString("SUMMARY_PROC_NAME") +"\r\n";
                        break;
                    case 1:
                        sMsgPaneCriticalMessages += " -" + CNLS.loadString("SUMMARY_SPECIFIC_NAME") +"\r\n";
                        break;
                    case 2:
                        sMsgPaneCriticalMessages += " -" + CNLS.loadString("IDS_PARAM_LIKE_OWNER")+"\r\n";
                        break;
                    case 4:
                        sMsgPaneCriticalMessages += " -" + CNLS.loadString("ADDING_REMOVING_PROC_PARAMS") +"\r\n";
                        break;
                    case 11:
                        sMsgPaneCriticalMessages += " -" + CNLS.loadString("SP_LISTING_FILE_NAME2") +"\r\n";
                        break;
                    case 12:
                        sMsgPaneCriticalMessages += " -" + CNLS.loadString("SP_REFERENCING2") +"\r\n";
                        break;
                    case 13:
                        sMsgPaneCriticalMessages += " -" + CNLS.loadString("SP_PARAM_MOD") +"\r\n";
                        break;
                    case 14:
                        sMsgPaneCriticalMessages += " -" + CNLS.loadString("SP_SQLBODY_MOD") +"\r\n";
                        break;
                    // Indices 3 and 5 through 9 have no dedicated text, so the raw element name is
                    // shown, for example " -LANGUAGE".
                    default:
                        sMsgPaneCriticalMessages += " -" + sModifiedSPOptions[i] + "\r\n";
                        break;
                }
            }

            // The message is written only when an output manager is available.
            if (VSServiceProvider.OutputManagerInst != null) {
                VSServiceProvider.OutputManagerInst.AddMessage("\r\n" + sMsgPaneCriticalMessages);   
            }
         }
        

        /// <summary>
        /// Builds "ALTER PROCEDURE owner.name" with an optional WITH clause for the routine
        /// modifiers.
        /// </summary>
        private string generateAlterDDL(Procedure cur_SP, Procedure orig_SP) {
            string strAlterDDL = "";
            string strCurOwner;
            string strCurOptions, strOrigOptions;
            string strModify;

            try {
                strCurOwner = cur_SP.SchemaName;
                if ((strCurOwner != null) && (strCurOwner.Trim().Length > 0)) {
                    strCurOwner += ".";
                }

                if (!StringUtil.HasValue(cur_SP.Name)) {
                    validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PROC_NAME")+"\r\n";
                }

                strAlterDDL = "ALTER PROCEDURE " + strCurOwner + cur_SP.Name + "\r\n";

                strCurOptions = cur_SP.RoutineModifiers;
                strOrigOptions = orig_SP.RoutineModifiers;
                strModify = "";

                if (strCurOptions == null) {
                    strCurOptions = "";
                }
                if (strOrigOptions == null) {
                    strOrigOptions = "";
                }

                // MODIFY is added only when both the old and new modifiers are non-blank. Example:
                // old "" and new "X" give " WITH (X)"; old "Y" and new "X" give " WITH (MODIFY
                // X)".
                if ((strCurOptions.Trim().Length > 0) && (strOrigOptions.Trim().Length > 0)) {
                    strModify = "MODIFY ";
                }

                // When the new modifiers are empty, the statement is only the ALTER PROCEDURE
                // line.
                if ((cur_SP.RoutineModifiers != null) && (cur_SP.RoutineModifiers.Length > 0)) {
                    strAlterDDL += " WITH (" + strModify + cur_SP.RoutineModifiers + ")\r\n";
                }

                if ((validationErrors != null) && (validationErrors.Length > 0)) {
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.vsComponentDesigners).TraceError, validationErrors);
                    VsaiDB2Trace.FncData(465, 1, validationErrors);
                    throw new VSCreateDDLException(validationErrors, strAlterDDL);
                }
            } catch (Exception e) {
                VSServiceProvider.OutputManagerInst.AddMessage(e.Message);
            }

            return strAlterDDL;
        }

        /// <summary>
        /// Checks whether the changed options allow the procedure to be altered in place,
        /// which is supported from server version 11.10.
        /// </summary>
        private bool CanAlterInPlace(string[] sModifiedSPOptions) {
            // Opens the connection if it is closed so the server version can be read. The
            // connection is left open afterwards.
            DbConnection conn = base.DbConnection;
            int majorVersion = 0;
            int minorVersion = 0;

            if (conn.State == ConnectionState.Closed) {
                conn.Open();
            }

            UIUtilities.getDBMajorMinorVersion(conn.ServerVersion, out majorVersion, out minorVersion);

            // Example: "11.50" parses to 11 and 50 and passes. "10.00" parses to 10 and returns
            // false.
            if ((majorVersion < 11) || ((majorVersion == 11) && (minorVersion < 10))) {
                return false;
            }

            // Any changed option that is not ignored forces drop and recreate. If none differ,
            // true is returned.
            for (int i = 0; i < SP_WIZ_CHANGED_METHODS.Length; i++) {
                if ((sModifiedSPOptions[i].Length > 0) && !SP_WIZ_IGNORED_METHODS[i]) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the names of the procedure properties that differ between the original and the current procedure.
        /// </summary>
        private string[] GetSPPropertyDeltas(Procedure orig_SP, Procedure cur_SP) {
            // Compares the XML of the two procedures element by element. The result has one entry
            // per SP_WIZ_CHANGED_METHODS index: the element name when it differs, "" when it
            // doesn't.
            XmlDocument origDoc = new XmlDocument();
            XmlDocument curDoc = new XmlDocument();
            string spPath;
            string[] origValues, curValues, deltas;
            bool changed;

            // A null XmlResolver stops external references in the XML from being resolved.
            origDoc.XmlResolver = null;
            curDoc.XmlResolver = null;
            origDoc.LoadXml(orig_SP.GetXML());
            curDoc.LoadXml(cur_SP.GetXML());

            spPath = "/NewDataSet/SP";
            origValues = GetSPPropertyValues(origDoc.DocumentElement.SelectNodes(spPath));
            curValues = GetSPPropertyValues(curDoc.DocumentElement.SelectNodes(spPath));

            deltas = new string[SP_WIZ_CHANGED_METHODS.Length];

            for (int i = 0; i < SP_WIZ_CHANGED_METHODS.Length; i++) {
                // the SQL body is compared on the procedures themselves
                if (i == 14) {
                    changed = !orig_SP.RoutineBody.Equals(cur_SP.RoutineBody);
                } else {
                    // The comparison is ordinal and case-sensitive. A missing element and an empty
                    // one both read as "", so they count as equal.
                    changed = !origValues[i].Equals(curValues[i]);
                }

                deltas[i] = changed ? SP_WIZ_CHANGED_METHODS[i] : "";
            }

            return deltas;
        }

        /// <summary>
        /// Reads the values of the compared procedure properties.
        /// </summary>
        private string[] GetSPPropertyValues(XmlNodeList spNodes) {
            XmlNode valueNode = null;
            string value = null;
            // Each value defaults to "" when its element is missing or empty. If several SP nodes
            // match, the last one's values are returned.
            string[] values = new string[SP_WIZ_CHANGED_METHODS.Length];

            foreach (XmlNode spNode in spNodes) {
                for (int i = 0; i < SP_WIZ_CHANGED_METHODS.Length; i++) {
                    valueNode = spNode.SelectSingleNode(SP_WIZ_CHANGED_METHODS[i]);
                    values[i] = "";

                    if (valueNode != null) {
                        value = valueNode.InnerText;
                        if ((value != null) && (value.Length > 0)) {
                            values[i] = value;
                        }
                    }
                }
            }

            return values;
        }


        #endregion

		#region Table function deriveResultSetsDS
		/// <summary>
        /// Derive the result set of the stored procedures. The derived result set is saved
        /// and reused once it is known.
        /// </summary>
        /// <param name="schemaName">schema name</param>
        /// <param name="uniqueName">unique name</param>
        /// <returns></returns>
        public override DataSet DeriveResultSetsDS(string schemaName, string uniqueName) {
            // Returns the result-set definition, derived once and then stored. Later calls read
            // the stored XML through GetRoutineResultSets instead of deriving again.
            DataSet   mySet=null;
			string xmlstr=null;
			VSCommand cmd = null;
			XmlDocument xmlDocument=null;
			DataTable vsDataTable = null;

            if ((schemaName==null) || (schemaName.Length == 0) || (uniqueName==null) || (uniqueName.Length == 0)) {
                throw new ArgumentException("DeriveResultSets");
            }

			xmlstr = GetRoutineResultSets(schemaName, uniqueName);

			if ((xmlstr == null) || (xmlstr.Length == 0)) {
				cmd = GetDeriveResultSetRoutineCmd(schemaName, uniqueName);

				if (cmd == null)
					throw new VSProviderException("GetDeriveResultSetRoutineCmd failed");

				//convert the command result to datatable
				mySet = getResultSetDefDataset(schemaName, uniqueName, cmd);

				//no xmlns attribute in the string
				xmlstr = mySet.GetXml();

				xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(xmlstr);

				// Only a non-empty result is stored, so a procedure whose derivation yields
				// nothing is tried again on the next call.
				if (xmlDocument.DocumentElement.ChildNodes.Count > 0) {
					SetRoutineResultSets(schemaName, uniqueName, xmlstr);
				}

				// Read back so the result below is always built from the stored form.
				xmlstr = GetRoutineResultSets(schemaName, uniqueName);
			}

			// When nothing is stored, mySet remains whatever derivation returned, or null if
			// derivation was skipped.
			if ((xmlstr != null) && (xmlstr.Length > 0)) {
				vsDataTable = VSProviderUtil.GetVSDataTableFromXmlStr(xmlstr);

				if (vsDataTable.DataSet == null) {
					mySet = new DataSet();
					mySet.Tables.Add(vsDataTable);
				} else {
					mySet = vsDataTable.DataSet;
				}

				// Adds a MODULENAME item to the table before it is returned.
				VSProc.addVSDataTableItem(vsDataTable, @"MODULENAME");
			}

            return mySet;
        }

        public override DataSet DeriveResultSetsDS(string schemaName, string uniqueName, VSCommand vsCmd)
        {
			// Unlike the two-argument overload, this always derives with the given command and
			// stores the result, even an empty one.
			DataSet mySet = getResultSetDefDataset(schemaName, uniqueName, vsCmd);
			string xmlstr = mySet.GetXml();
			SetRoutineResultSets(schemaName, uniqueName, xmlstr);
			return mySet;
		}
		
        /// <summary>
        /// Get the result set of the stored procedures.
        /// </summary>
        /// <param name="schemaName">schema name</param>
        /// <param name="uniqueName">unique name</param>
        /// <returns></returns>
        private DataSet getResultSetDefDataset(string schemaName, string uniqueName, VSCommand vsCmd) {

            if ((schemaName==null) || (schemaName.Length == 0) || (uniqueName==null) || (uniqueName.Length == 0) || (vsCmd == null)) {
                VsaiDB2Trace.FncData(462, 1, "DeriveResultSets");
                throw new ArgumentException("DeriveResultSets");
            }

			// When the schema has the form "S.<marker literal>", only S is kept. Any other dotted
			// schema is left as is.
			string[] tmp_Arr = schemaName.Split(new char[]{'.'});
			string ignoreModuleImplementation = "IGNOR_MODULE_IMPLEMENTATION_4NOW_LID014504";
			if(tmp_Arr.Length>1){
				if(ignoreModuleImplementation.Equals(tmp_Arr[1])){
					schemaName = tmp_Arr[0];
				}
			}

            //*************** Trim the input name ************
			schemaName = schemaName.Trim();
			uniqueName = uniqueName.Trim();

            DataSet myds = null;

            try {
					myds = vsCmd.DeriveResultSets();
                    
					// Each result table gets PROCSCHEMA, SPECIFICNAME and RSName columns. Every
					// row is stamped with the schema, the unique name and the table's own name.
					foreach (DataTable dt in myds.Tables) {
						dt.Columns.Add(new DataColumn("PROCSCHEMA", typeof(string)));
						dt.Columns.Add(new DataColumn("SPECIFICNAME", typeof(string)));
            			dt.Columns.Add(new DataColumn("RSName", typeof(string)));

						foreach (DataRow dr in dt.Rows) {
							dr["PROCSCHEMA"] = schemaName;
							dr["SPECIFICNAME"] = uniqueName;
							dr["RSName"] = dt.TableName;
						}
					}

                    base.cleanUpDatasetForMsBug(ref myds);
 			}catch (Exception e) {

                try {

                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.vsComponentProcedures).TraceInfo, "Error discovering result set. Now trying to open UI"+e.Message);
					VsaiDB2Trace.FncData(462, 2, "Error discovering result set. Now trying to open UI"+e.Message);

                    // On failure, the cached connection name is corrected first, so the dialog
                    // works with a connection entry the cache knows.
                    string connName = base.VsConnectionInst.DataConn.ConnectionName;

                    if (VSServiceProvider.FixConnNameInVSCache(base.VsConnectionInst.DataConn.ConnString, base.VsConnectionInst.DataConn.InvariantName, out connName)) {
                        base.VsConnectionInst.DataConn.ConnectionName = connName;
                    }

                    VSProc myProcedure = base.VsConnectionInst.ProceduresFolderProvider;
                    string vsConnCriticalState = base.VsConnectionInst.GetXml();
                    string tempXmlStr="";
                    VSCommand currentProcedureDeriveResultSetCmd = base.VsConnectionInst.ProceduresFolderProvider.GetDeriveResultSetRoutineCmd(schemaName, uniqueName);                

                    myds = new DataSet();

                    // Try to get the dataset from the base provider, if not, the UI addresses it
                    try {
                        // Whatever the base derivation returns seeds the dialog. If it fails, myds
                        // stays an empty DataSet.
                        myds = base.getResultSetDefDataset(base.VsConnectionInst, schemaName, uniqueName);
                        base.cleanUpDatasetForMsBug(ref myds);
                    } catch {
                        //ignore the derived result set exception, it would be addressed by the UI
                    }
                    
                    tempXmlStr = myProcedure.GetXmlDbObjectDetails(schemaName, uniqueName);
                    Procedure currentComGUI = new Procedure(base.VsConnectionInst.DataConn);
                    // Loads the procedure details into a Procedure only to pass its Name to the
                    // dialog.
                    currentComGUI.SetXML(tempXmlStr);

                    ResultsetDefdlg displayUI=null;
                    displayUI = new ResultsetDefdlg();

                    displayUI.Initialize(myds, currentProcedureDeriveResultSetCmd, schemaName, currentComGUI.Name, uniqueName, base.VsConnectionInst, vsConnCriticalState);
                    displayUI.StartPosition = FormStartPosition.CenterScreen;
                    // Shown modally. The returned myds is the dataset built before the dialog
                    // opened.
                    displayUI.ShowDialog();
                    
                } catch (Exception d1) {
                    // Any failure while preparing or showing the dialog is only traced, and myds
                    // is returned as it stands.
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.vsComponentProcedures).TraceInfo, "Error showing result set definition UI"+d1.Message);
                    VsaiDB2Trace.FncData(462, 3, d1.Message);
                }
            }

            return myds;
        }

		#endregion

		#region Update/Insert

		/// <summary>
		/// if user modifies the text sql body of stored procedure we need to make sure that the new text is created
		///  even if the other options that triggers the alter in the ide do not have any changes
		/// </summary>
		/// <param name="orig_SP"></param>
		/// <param name="cur_SP"></param>
		/// <returns></returns>
		public bool isSQLBodyDirty(Procedure orig_SP, Procedure cur_SP) {
			// Null procedures, two null bodies or two empty bodies count as unchanged. Only one
			// body being null counts as changed.
			string orig_sqlbody_adj=null;

			if ((cur_SP == null) || (orig_SP == null)) {
				return false;
			}

			// if both are null we assume no change.
			if ((orig_SP.RoutineBody == null) && (cur_SP.RoutineBody == null)) {
				return false;
			}

			// both are empty
			if ((orig_SP.RoutineBody != null) && (orig_SP.RoutineBody.Length == 0)
				&& (cur_SP.RoutineBody != null) && (cur_SP.RoutineBody.Length == 0)) {
				return false;
			}

			// only one of them has a body
			if ((orig_SP.RoutineBody == null) || (cur_SP.RoutineBody == null)) {
				return true;
			}

			// Only the original body goes through LocateSPBody before the comparison. The new body
			// is compared as given.
			orig_sqlbody_adj = IBMVSDesignerUtilities.LocateSPBody(orig_SP.RoutineBody);

			// string.Compare with ignoreCase false is case-sensitive and uses the current culture.
			return (string.Compare(orig_sqlbody_adj, cur_SP.RoutineBody, false) != 0);
		}

		#endregion

		#region Parameter Properities

		public override void CreateUIParamPropertyInst() {
			UIParamPropertiesInst = new SPParamPropertiesIfx(base.VsConnectionInst);
		}

		public UIPropertyClass CreateUIRtnTypePropertyInst() {
			// Writes to the same UIParamPropertiesInst field as CreateUIParamPropertyInst,
			// replacing any parameter property instance already there, and returns it.
			UIParamPropertiesInst = new RoutineReturnTypePropertiesIfx(base.VsConnectionInst);
			return UIParamPropertiesInst;
		}

		#endregion
		#region Drop

		public override VSCommand GetDbObjectDrop(string schemaName, string uniqueName) {

			if ((schemaName == null) || (schemaName.Length == 0) || (uniqueName == null) || (uniqueName.Length == 0)) {
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.vsComponentDataObjects).TraceError, "ArgumentException: GetDbObjectDrop");
				VsaiDB2Trace.FncData(461, 1, "ArgumentException: GetDbObjectDrop");
				throw new ArgumentException("GetDbObjectDrop");
			}

			string baseStr = "drop procedure ";

            // Only the owner goes through SQLIdentifierFormatter. The procedure name is used as
            // given.
            string strFormattedOwner = SQLIdentifierFormatter.FormatModelIdentifier(schemaName);

            //if we like to type the procedure name only,
            //we add two parentheses to it,so that
            //the procedure is identified
            if((uniqueName.IndexOf("(") == -1) && (uniqueName.IndexOf(")") == -1))
            {
                // Example: "p" becomes "p()", giving "drop procedure <formatted owner>.p()", which
                // targets the overload with no parameters.
                uniqueName += "()";
            }

			return GetSQLCommand(baseStr + strFormattedOwner + "." + uniqueName);

		}
        #endregion
        #region common method

		/// <summary>
		/// Gets the procedure name and the parameter types from the passed procedure signature.
		/// </summary>
		public string[] getProcNameParamTypes(string signature)
        {
			//get procedure name and parameter type
			string[] procNameParamTypes = new string[2];

			int ifx_para_start = 0;
  
			// The type part runs from the first "(" to the last ")", so a sized type keeps its
			// own parentheses. For example, "p(int,char(10))" gives "p" and "int,char(10)".
			// With no "(", the type part is null.
			ifx_para_start = signature.IndexOf("(");

			if (ifx_para_start != -1) {
				// Example: "p()" gives "p" and "", an empty type list, which is not the same as
				// null.
				procNameParamTypes[0] = signature.Substring(0, ifx_para_start);
				ifx_para_start +=1;

				procNameParamTypes[1] = signature.Substring(ifx_para_start, signature.LastIndexOf(")") - ifx_para_start);

			} else {
				procNameParamTypes[0] = signature;
            }   
			return procNameParamTypes;
		}

		public string getSignatureWithoutMode(string signature) {
			//get procedure name and parameter type
			string procName = "";
			string Nsign = "";

			string[] paramTypes;
			int ifx_para_start = 0;
			int refIndex;
			int spaceIndex;

			// Turns a signature with parameter modes into a quoted form without them. Example:
			// "p(in int)" becomes "\"p\"(\"int\")".
			ifx_para_start = signature.IndexOf("(");
			if (ifx_para_start != -1) {
				//Remove " from PROC_NAME
				signature = signature.Replace("\"","");

				// The name ends before "(" in the text without quotes. For example, "\"p\"(in int)"
				// gives "\"p\"(".
				procName = "\"" + signature.Substring(0, signature.IndexOf("(")) + "\"(";

				Nsign += procName;

				//remove parameter mode from signature
				signature = signature.Substring(procName.Length-2).Replace(")","");

				paramTypes = signature.Split(new char[]{','});

				int i;
				for (i = 0; i < paramTypes.Length; i++) {
					// Example: "in int" has a space at 2 and no "references", so it becomes "int".
					// "references byte" is kept whole, because its first space comes after
					// "references".
					refIndex = paramTypes[i].IndexOf("references");
					spaceIndex = paramTypes[i].IndexOf(" ");

					// drop the leading word unless it comes after "references"
					if ((spaceIndex > -1) && ((refIndex == -1) || (spaceIndex < refIndex))) {
						paramTypes[i]= paramTypes[i].Substring(spaceIndex + 1);
					}

					Nsign += "\"" + paramTypes[i] + "\", ";

				}

				// Removes the trailing ", " left by the loop before closing the list with ")".
				Nsign = Nsign.Remove(Nsign.Length - 2) + ")";
				return Nsign;
			}
			else{
				// Without "(", the signature comes back unchanged, quotes included.
				return signature;
			}
		}
		#endregion

		#region DB2 Tooling
		/// <summary>
		/// This function sets up and calls the procedure to deploy a Server Call
		/// interface stored procedure
		///
		/// </summary>
		/// <param name="schemaName">schema name</param>
		/// <param name="objectName">object name</param>
		public override bool DeployMSWebService(string schemaName, string objectName) {

			// The command text is "schema.object" with CommandType StoredProcedure, and its
			// DbCommand is passed to the web-service provider.
			VSCommand vscmd = VsConnectionInst.CreateCommand(schemaName+"."+objectName);
			
			vscmd.DbCommandInst.CommandType = CommandType.StoredProcedure;

			return VsConnectionInst.MSWebServiceProvider.DeployMSWebService(schemaName, objectName, vscmd.DbCommandInst);

		}


		public override bool DeployIBMWebService(string schemaName, string objectName) {

			// Same setup as DeployMSWebService, handed to the IBM web-service provider.
			VSCommand vscmd = VsConnectionInst.CreateCommand(schemaName+"."+objectName);
			
			vscmd.DbCommandInst.CommandType = CommandType.StoredProcedure;

			return VsConnectionInst.IBMWebServiceProvider.DeployIBMWebService(schemaName, objectName, vscmd.DbCommandInst);

		}

		#endregion
    }
}
