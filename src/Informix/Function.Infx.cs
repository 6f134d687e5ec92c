/*
 * Builds the SQL commands and DDL scripts that a data-tools provider uses to list, describe, read,
 * create, alter, drop and publish Informix user-defined functions. Catalog queries use the owner,
 * procname and ifx_param_types columns of the Informix system tables, and each query is wrapped
 * through GetSQLCommand. The DDL side works on UserDefinedFunction objects: GetAlterDDL either
 * produces a drop-and-create script through GetDropDDL and GetCreateDDL, or only a privilege
 * change through constructAlterPrivilegesSql. The validationErrors field is the shared state.
 * GetCreateDDL and GetAlterDDL reset it, the privilege helpers append to it, and a non-empty value
 * ends the build with a VSCreateDDLException that carries the partial script. Signature strings
 * such as "f(int)" are split or rewritten by getFuncNameParamTypes and getSignatureWithoutMode.
 */
using System;
using System.Collections;
using System.Data;

using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.GUI.Designers;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	/// <summary>
	/// Summary description for FunctionIfx.
	/// </summary>
    public class FunctionIfx : VSFunc
	{
   
        /// <summary>
        /// Holds the messages collected during one CREATE or ALTER build, with each message ending
        /// in a CRLF pair. Callers never read it directly; its content surfaces only through the
        /// exception thrown when it is non-empty.
        /// </summary>
        private string validationErrors = "";    
        /// <summary>
        /// Sets up the function folder for one connection and starts with the parameter property
        /// editor as the active UI property instance.
        /// </summary>
        public FunctionIfx( VSConnection vsConnection ) : base( vsConnection )
		{
			// Matches the SIGNATURE column alias produced by GetDbObject, so rows are identified
			// by their full signature rather than by the bare name.
			NameColumnName = "SIGNATURE";				
	
			UIParamPropertiesInst=new UDFPARAMPropertiesIfx(VsConnectionInst);
		}  

        /// <summary>
        /// Doubles the single quotes of a value that is placed inside an SQL string literal.
        /// </summary>
        private static string escapeSQLLiteral(string value)
        {
            // A null value passes through as null. For example, "it's" becomes "it''s", so the
            // text stays one literal inside the quotes it is placed in.
            return value == null ? null : value.Replace("'", "''");
        }
   
        /// <summary>
        /// Fetches the stored text of one function. The rows come from sysprocbody with datakey 'T'
        /// and are joined to sysprocedures on procid.
        /// </summary>
        public override VSCommand GetSourceSQL(string owner, string uniqueName)
        {
            string whereClause = "";          
            // "f(int,char)" splits into "f" and "int,char". A name with no parenthesis gives a
            // null second part.
            string[] funcNameParmTypes = getFuncNameParamTypes(uniqueName);
            // Both branches compare trimmed owner and procname values. A name without parentheses
            // is matched against an empty parameter-type list, so "f" and "f()" select the same
            // function.
            if (funcNameParmTypes[1] != null)
            {				
                whereClause = "    TRIM(trailing ' ' from owner) = '" + escapeSQLLiteral(owner) +
                               "'\n and TRIM(trailing ' ' from procname) = '" + escapeSQLLiteral(funcNameParmTypes[0]) +
                               "'\n and TRIM(trailing ' ' from ifx_param_types(a.procid)) = '" +
                               escapeSQLLiteral(funcNameParmTypes[1]) +
                               "'\n order by a.procid, a.seqno asc \n ";
            }
            else
            {
                whereClause = "    TRIM(trailing ' ' from owner) = '" + escapeSQLLiteral(owner) +
                              "'\n and TRIM(trailing ' ' from procname) = '" + escapeSQLLiteral(funcNameParmTypes[0]) +
                              "'\n and TRIM(trailing ' ' from ifx_param_types(a.procid)) = ''\n order by a.procid, a.seqno asc \n ";
            }
            // Ordering by procid and seqno returns the body pieces in their stored sequence, so
            // the caller can concatenate the TEXT rows in order.
            return GetSQLCommand("select CAST(a.data AS LVARCHAR) as \"TEXT\" from informix.sysprocbody a, informix.sysprocedures b " +
                 "where a.datakey = 'T' and a.procid = b.procid and " + whereClause);
        }
        /// <summary>
        /// Returns the details of a database object. 
        /// </summary>
        public override VSCommand GetFunctionDetails(string schemaName, string uniqueName)
        {
            // No details command is built for this folder, so callers receive null.
            return null;
        }
        /// <summary>
        /// Create UI Property for table functions
        /// </summary>
        public override UIPropertyClass CreateUITableRtnTypePropertyInst()
        {
            // Table and scalar return types share one editor class here. The call replaces the
            // shared UIParamPropertiesInst, so whichever Create method ran last decides the active
            // instance.
            UIParamPropertiesInst = new RoutineReturnTypePropertiesIfx(VsConnectionInst);			
            return UIParamPropertiesInst;

        }      
   
        /// <summary>
        /// Create UI Property for scalar functions that return scalar type
        /// </summary>
        public override UIPropertyClass CreateUIScalarRtnTypePropertyInst()
        {
            // Same replacement as the table variant. A later CreateUIParamPropertyInst call
            // switches the instance back to the parameter editor.
            UIParamPropertiesInst = new RoutineReturnTypePropertiesIfx(VsConnectionInst);				
            return UIParamPropertiesInst;

        }                
   
        /// <summary>
        /// Create UIParamPropertyInst
        /// </summary>
        public override void CreateUIParamPropertyInst()
        {			
            // Restores the parameter editor that the constructor installs, undoing a previous
            // switch to a return-type editor.
            UIParamPropertiesInst=new UDFPARAMPropertiesIfx (VsConnectionInst);
            return;

        }

        /// <summary>
        /// Clauses are appended in a fixed order: CREATE FUNCTION signature, referencing clause,
        /// RETURNING, SPECIFIC, WITH (language), body, END FUNCTION, DOCUMENT, WITH LISTING IN,
        /// then grants. dbObject must be a UserDefinedFunction whose Parent is a DataConn, because
        /// both casts are dereferenced without checks.
        /// </summary>
        public override string GetCreateDDL(IFunction dbObject)
        {
            // validationErrors gathers validation messages for one DDL build and is reset at the start of each
            // build; getPrivilegesSQL and constructAlterPrivilegesSql add to it as well.
            validationErrors = "";
            string createDDL = "";
            UserDefinedFunction dataObject = dbObject as UserDefinedFunction;
            DataConn dataConn = dataObject.Parent as DataConn;

            if (string.IsNullOrEmpty(dataObject.Name))
                validationErrors = validationErrors + CNLS.loadString("OLEDB_FN_VALID_MISSING_NAME") + "\r\n";

            string signatureError = "";
            // The signature comes from the object itself. Any error text it reports is appended to
            // validationErrors as given, without an added line break.
            string signature = dataObject.GetSignature(dataConn.VsConnInst, out signatureError);
            if (!String.IsNullOrEmpty(signatureError))
                validationErrors += signatureError;

            createDDL = "CREATE FUNCTION " + signature + "\r\n";
            // A null result marks a failed return clause. getRtnClauseSQL returns null for any
            // exception, including when there are no return columns.
            String retClause = getRtnClauseSQL(dbObject);

            if (!String.IsNullOrEmpty(dataObject.ReferencingClause))
            {
                createDDL += dataObject.ReferencingClause + "\r\n";
            }

            if (retClause != null)
            {
                createDDL += "RETURNING " + retClause + "\r\n";
                // This also writes the RETURNING text back onto the object as a side effect, so
                // the object reflects the generated clause.
                dataObject.ReturnsClause = "RETURNING " + retClause;
            }
            else
            {
                validationErrors = validationErrors + CNLS.loadString("FD_USER_ERROR_NO_RTNTYPES") + "\r\n";
            }

            // The specific name is qualified with the schema only when the schema is non-blank
            // after trimming. For example, schema "app" with specific name "s1" gives "SPECIFIC
            // app.s1".
            if (!String.IsNullOrEmpty(dataObject.GetSpecificName()))
            {
                createDDL += "SPECIFIC ";
                if (dataObject.SchemaName != null && dataObject.SchemaName.Trim().Length != 0)
                {
                    createDDL += dataObject.SchemaName + ".";
                }
                createDDL += dataObject.GetSpecificName() + "\r\n";
            }

            if (!String.IsNullOrEmpty(dataObject.Language))
            {
                createDDL += "WITH (" + dataObject.Language + ")\r\n";
            }

            // The body is inserted verbatim. A null body contributes nothing, because string
            // concatenation treats null as empty.
            createDDL += dataObject.RoutineBody + "\r\n";
            createDDL += "END FUNCTION\r\n";

            // The comment and the listing file name become quoted literals, so their quotes are
            // doubled by escapeSQLLiteral.
            if (!String.IsNullOrEmpty(dataObject.Comment))
            {
                createDDL += "DOCUMENT '" + escapeSQLLiteral(dataObject.Comment) + "'\r\n";
            }
            if (!String.IsNullOrEmpty(dataObject.ListingFileName))
            {
                createDDL += "WITH LISTING IN '" + escapeSQLLiteral(dataObject.ListingFileName) + "'\r\n";
            }

            // Grants are produced after the main statement and may add to validationErrors. A
            // statement separator follows them only when some grant text was returned.
            string privilegeDDL = getPrivilegesSQL(dataConn, dataObject);
            if (!string.IsNullOrEmpty(privilegeDDL))
            {
                createDDL += privilegeDDL;
                createDDL += "\r\n" + Core.StatementSeparator;
            }

            // Any collected message aborts the build. The exception carries both the messages and
            // the DDL assembled so far, including any partial grant text.
            if (validationErrors.Length != 0)
            {
                // Trace message
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderMisc).TraceError, validationErrors);
                VsaiDB2Trace.FncData(450, 1, validationErrors);

                // Throw an exception - add necessary header information before doing so
                throw new VSCreateDDLException(validationErrors, createDDL);
            }
            return createDDL;
        }

        /// <summary>
        /// Returns the grant statements for the privileges of a new function
        /// </summary>
        private string getPrivilegesSQL(DataConn dataConn, UserDefinedFunction dataObject)
        {
            // Asks the connection's routine privilege provider for GRANT statements that match the
            // object's privilege list. An empty string results when the connection, its provider
            // or the privilege definition is missing.
            string privilegeSql = "";
            try
            {
                if (dataConn != null && dataConn.VsConnInst != null)
                {
                    VSPrivilege privilegeDefinition = dataConn.VsConnInst.PrivilegeRoutineObjectProvider;
                    if (privilegeDefinition != null)
                        privilegeSql += privilegeDefinition.GetGrantRevokeStatement(dataObject.ListOfPrivileges, dataObject);
                }
            }
            catch (VSCreateDDLException e)
            {
                // A provider error with a message is reported through validationErrors under a
                // localized header, and its partial DDL is still kept. An error with an empty
                // message is only traced.
                if (e.Message != null && e.Message.Length != 0)
                {
                    validationErrors += CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
                    validationErrors += e.Message + "\r\n";
                    privilegeSql += e.DDL;
                }
                VsaiDB2Trace.FncData(449, 1, e.StackTrace);
            }
            catch (Exception e)
            {
                // Any other failure is traced and swallowed. In that case no grants are produced
                // and no validation message is added.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderMisc).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(449, 2, e.StackTrace);
            }
            return privilegeSql;
        }

        /// <summary>
        /// Returns the Returns clause for the specified native Informix user function
        /// </summary>
        public string getRtnClauseSQL(IFunction dbObject)
        {
            // Walks ReturnColumns in its sorted key order and builds one comma-separated type
            // list. For example, a character type of length 20 followed by a decimal type of
            // length 10 and scale 2 yields the first type name with "(20)" and then the second
            // with "(10,2)".
            try
            {
                string retClause = "";
                UserDefinedFunction dataObject = dbObject as UserDefinedFunction;
                SortedList srtList = dataObject.ReturnColumns;
                IEnumerator keyEnum = srtList.Keys.GetEnumerator();
                while (keyEnum.MoveNext())
                {
                    ProcedureParam retParam = (ProcedureParam)srtList[keyEnum.Current];
                    // SQL-style entries emit the upper-cased type name. Only the listed character
                    // types get a length, and only the decimal and money types get precision and
                    // scale. Any other SQL type, such as an integer type, appears bare.
                    if (string.Compare(retParam.DataTypeStyle, CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_SQL"), true) == 0)
                    {
                        string type = retParam.TypeName.ToUpper();
                        retClause += type;
                        if (type.Equals(VSDataType.SQL_TYPE_TEXT) || type.Equals(VSDataType.SQL_TYPE_CHAR) ||
                            type.Equals(VSDataType.SQL_TYPE_CHAR_VARYING) || type.Equals(VSDataType.SQL_TYPE_VARCHAR) ||
                            type.Equals(VSDataType.SQL_TYPE_CHAR2_VARYING) || type.Equals(VSDataType.SQL_TYPE_CHARACTER) ||
                            type.Equals(VSDataType.SQL_TYPE_LVARCHAR) || type.Equals(VSDataType.SQL_TYPE_NCHAR) ||
                            type.Equals(VSDataType.SQL_TYPE_NVARCHAR))
                        {
                            retClause += "(" + retParam.Length + ")";
                        }
                        else if (type.Equals(VSDataType.SQL_TYPE_DECIMAL) || type.Equals(VSDataType.SQL_TYPE_MONEY))
                        {
                            int scale = retParam.Scale;
                            retClause += "(" + retParam.Length;
                            // A scale of zero or below is omitted, so length 10 and scale 0 gives
                            // "(10)".
                            if (scale > 0)
                            {
                                retClause += "," + scale;
                            }
                            retClause += ")";
                        }
                    }
                    else if (string.Compare(retParam.DataTypeStyle, CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_REF"), true) == 0)
                    {
                        // Reference-style entries emit "REFERENCES" followed by the referenced
                        // type, or by nothing if none is set. An entry of neither style
                        // contributes only its comma.
                        string refType = "";
                        if (!String.IsNullOrEmpty(retParam.ReferencesType))
                        {
                            refType += retParam.ReferencesType;
                        }
                        retClause += "REFERENCES " + refType;
                    }
                    retClause += ",";
                }
                // This removes the trailing comma. With no return columns the string is empty,
                // Substring gets length -1 and throws, and the catch turns that into null.
                retClause = retClause.Substring(0, retClause.Length - 1);
                return retClause;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Turns a list of named items into a list of types. Each comma-delimited piece is trimmed
        /// and loses everything up to and including its first space. For example, "a int, b
        /// char(5)" becomes " int, char(5)", with commas kept and a leading space before each
        /// piece. A piece with no space is kept whole.
        /// </summary>
        public string getParsedRtnClause(string retCl)
        {
            int start = 0;
            string word = ""; string rtnCl = "";
            int end = 0;
            while (end != -1)
            {
                end = retCl.IndexOf(",", start);
                if (end != -1)
                {
                    word = retCl.Substring(start, (end + 1 - start)).Trim();
                }
                else
                {
                    word = retCl.Substring(start).Trim();
                }
                word = word.Remove(0, (word.IndexOf(" ") +1));
                rtnCl += (" " + word);				
                // When no further comma exists, end is -1, so start resets to 0 but the loop exits
                // on its condition.
                start = (end+1);
            }
            return rtnCl;
        }

        /// <summary>
        /// Get the Alter DDL definition for a function
        /// </summary>
        /// <param name="newDbObject">The modified function</param> 
        /// <param name="oldDbObject">The old function</param> 
        /// <returns>SQL to alter a function.</returns>
        public override string GetAlterDDL(IFunction oldDbObject, IFunction newDbObject)
        {
            // Starts from null and relies on string concatenation with null. When nothing changed
            // and no privilege text exists, the method returns null.
            string returnValue = null;
            validationErrors = "";
            UserDefinedFunction newFn = null;
            UserDefinedFunction oldFn = null;

            try
            {
                newFn = newDbObject as UserDefinedFunction;
                oldFn = oldDbObject as UserDefinedFunction;

                // If either object is not a UserDefinedFunction, null is returned. The finally
                // block still runs, but validationErrors is empty at that point.
                if (oldFn == null || newFn == null)
                    return null;

                // A changed definition or body cannot be altered in place, so the old function is
                // dropped and recreated. Only privilege differences take the lighter path.
                if (newFn.IsDefinitionChanged(oldFn) || isSQLBodyDirty(oldFn, newFn))
                {
                    // The drop is surrounded by script directives that switch error handling off
                    // and back on, so the create statement follows the drop with errors enabled
                    // again.
                    returnValue += "\r\n" + Core.StatementSeparator + "\r\n";
                    returnValue += "-- <ScriptOptions errors= \"off\"/>";
                    returnValue += "\r\n" + Core.StatementSeparator + "\r\n";
                    returnValue += GetDropDDL(oldFn);
                    returnValue += "-- <ScriptOptions errors= \"on\"/>";
                    returnValue += "\r\n" + Core.StatementSeparator + "\r\n";
                    // GetCreateDDL resets validationErrors again and may throw. Its
                    // VSCreateDDLException lands in the catch below, which appends the partial
                    // create text to the drop script.
                    returnValue += GetCreateDDL(newFn);
                }
                else
                {
                    string privilegeDDL = constructAlterPrivilegesSql(oldFn, newFn);
                    if (privilegeDDL != null && privilegeDDL.Trim().Length > 0)
                    {
                        // Privilege-only changes are prefixed with a newline and carriage-return
                        // pair, in that order.
                        returnValue += "\n\r" + privilegeDDL;
                    }
                }
            }
            catch (VSCreateDDLException e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderFunction).TraceError, e.StackTrace);
                returnValue += e.DDL;
                VsaiDB2Trace.FncData(448, 1, e.StackTrace);
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderFunction).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(448, 2, e.StackTrace);
            }
            finally
            {
                // Runs after either catch. If GetCreateDDL or a privilege helper left messages, a
                // new VSCreateDDLException is thrown that carries the whole script built so far,
                // which replaces any normal return.
                if (!string.IsNullOrEmpty(validationErrors))
                {
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderFunction).TraceError, validationErrors);
                    VsaiDB2Trace.FncData(448, 3, validationErrors);
                    throw new VSCreateDDLException(validationErrors, returnValue);
                }
            }

            return returnValue;
        }            
        /// <summary>
        /// Returns the drop source given the type and schema name
        /// </summary>
        public string GetDropSource(IFunction dbObject ,string schemaName)
        {			
            // Prefixes the two-argument drop statement with "-- " and hands the result to
            // VSProviderUtil.GenerateDrop, which produces the returned text.
            string dropSource ="-- "+GetDropDDL(dbObject,schemaName);                                                             			
            return VSProviderUtil.GenerateDrop(dropSource);					
        }

        /// <summary>
        /// Prefers dropping by specific name. Otherwise it drops by schema-qualified name with a
        /// quoted signature. For example, schema "app" and name "f(a int)" with no specific name
        /// give DROP FUNCTION app."f"("int"), followed by the terminator line.
        /// </summary>
        public override string GetDropDDL(IFunction dbObject)
        {			
            string terminator;
            UserDefinedFunction dataObject = dbObject as UserDefinedFunction;
            string createDDL = "DROP ";

            // If the script settings provide no statement terminator, "@" ends the statement.
            if (!ScriptSettings.TryGetStatementTerminator(out terminator))
            {
                terminator = "@";
            }

            string tempSchemaName = dataObject.SchemaName;
            // The dot is added only for a non-blank schema. A null schema concatenates as empty,
            // so the specific name is then unqualified.
            if (tempSchemaName != null && tempSchemaName.Trim().Length != 0)
            {
                tempSchemaName += ".";
            }

            if (!String.IsNullOrEmpty(dataObject.GetSpecificName()))
            {
                createDDL += "SPECIFIC FUNCTION " + tempSchemaName + dataObject.GetSpecificName() + "\r\n";
            }
            else
            {
                createDDL += "FUNCTION ";

                //Check if the Function resides in a particular scheme
                if (!String.IsNullOrEmpty(dataObject.SchemaName))
                {
                    createDDL += dataObject.SchemaName + ".";
                }

                // getSignatureWithoutMode returns a name without parentheses unchanged, so "f" is
                // completed to "f()" here.
                string signature = getSignatureWithoutMode(dataObject.Name);
                if (signature.IndexOf("(") == -1)
                {
                    signature += "()";
                }
                createDDL += signature + "\r\n";
            }

            createDDL += terminator + "\r\n";
            return createDDL;
            
        }

        /// <summary>
        /// This method is used to generate the drop DDL statement for dropping
        /// the specified function in the specified schema.
        /// </summary>
        /// <param name="dbObject">Object containing the function properties</param>
        /// <param name="schemaName">The name of the schema the function is being created in</param>
        public string GetDropDDL(IFunction dbObject, string schemaName)
        {
            // Always drops by signature and never uses the specific name. The schema is taken from
            // the object's SchemaName, and the terminator rule is the same as in the one-argument
            // overload.
            string terminator;
            UserDefinedFunction dataObject = dbObject as UserDefinedFunction;
            string createDDL = "DROP ";

            if (!ScriptSettings.TryGetStatementTerminator(out terminator))
            {
                terminator = "@";
            }

            //Check if the Function resides in a particular scheme                
            createDDL += "FUNCTION ";
            if (!String.IsNullOrEmpty(dataObject.SchemaName))
            {
                createDDL += dataObject.SchemaName + ".";
            }

            // A plain name such as "f" becomes "f()". A name with parameters is rewritten by
            // getSignatureWithoutMode into quoted pieces.
            string whereClause = getSignatureWithoutMode(dataObject.Name);
            int openParenIndex = whereClause.IndexOf("(");
            if (openParenIndex == -1)
            {
                whereClause += "()";
            }
            
            createDDL += whereClause + "\r\n";
            createDDL += terminator + "\r\n";
            
            return createDDL;
        }
        
        public bool isSQLBodyDirty(UserDefinedFunction orig_FN, UserDefinedFunction cur_FN)
        {
            // Reports whether the routine body differs between the original and current objects.
            // Both objects must be non-null for it to report true.
            bool ret = false;
            string origSQLBody = "";
            if (cur_FN == null || orig_FN == null)
            {
                return ret;
            }

            // Bodies that are both null or both empty count as unchanged. For example, an original
            // of "" and a current value of null returns false.
            if (String.IsNullOrEmpty(orig_FN.RoutineBody) && String.IsNullOrEmpty(cur_FN.RoutineBody))
            {
                return ret;
            }

            // Reaching this point means at least one body has content, so a null on either side
            // counts as a change.
            if (orig_FN.RoutineBody == null || cur_FN.RoutineBody == null)
            {
                ret = true;
            }
            else
            {
                // Only the original body is passed through LocateSPBody before the case-sensitive
                // comparison. The current body is compared exactly as stored.
                origSQLBody = IBMVSDesignerUtilities.LocateSPBody(orig_FN.RoutineBody);
                if (String.Compare(origSQLBody, cur_FN.RoutineBody, false) != 0)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            return ret;
        }
        /// <summary>
        /// Asks the privilege provider for the GRANT and REVOKE statements that turn the old
        /// privilege list into the new one. Nothing is produced unless both lists exist and the new
        /// list is non-empty.
        /// </summary>
        protected string constructAlterPrivilegesSql(UserDefinedFunction oldFn, UserDefinedFunction newFn)
        {
            string privilegeSql = "";
            DataConn dataConn = newFn.Parent as DataConn;
            try
            {
                if (oldFn.ListOfPrivileges != null && newFn.ListOfPrivileges != null && newFn.ListOfPrivileges.Count > 0)
                {
                    // If newFn's Parent is not a DataConn, dataConn is null here. The resulting
                    // exception lands in the general catch and yields an empty string.
                    VSPrivilege privilegeDefinition = dataConn.VsConnInst.PrivilegeRoutineObjectProvider;
                    if (privilegeDefinition != null)
                        privilegeSql += privilegeDefinition.GetGrantRevokeStatement(oldFn.ListOfPrivileges, newFn.ListOfPrivileges, newFn);
                }
            }
            catch (VSCreateDDLException e)
            {
                // Errors follow the same reporting rule as getPrivilegesSQL, but here even the
                // trace is skipped when the message is empty.
                if (e.Message != null && e.Message.Length != 0)
                {
                    validationErrors += CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
                    validationErrors += e.Message + "\r\n";
                    privilegeSql += e.DDL;
                    VsaiDB2Trace.FncData(447, 1, e.StackTrace);
                }
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderMisc).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(447, 2, e.StackTrace);
            }
            return privilegeSql;
        }
        
        /// <summary>
        /// This method is used to get a Select VSCommand object which will help
        /// to get the functions information.
        /// </summary>
        public override VSCommand GetDbObject()
        {
            // Lists functions through a helper table that RoutineIfx.CreateRoutinesTable prepares
            // for routine kind 'f'. The helper receives the filter and the exclude-system-schemas
            // flag.
            string whereClause;
            if(Filter==null)
            {
                whereClause = null;
            }
            else
            {
                // The helper expects a condition to append rather than a WHERE clause. A leading "
                // where" (any case) plus the following character is replaced by " and ". For
                // example, " where owner = 'x'" becomes " and owner = 'x'".
                whereClause=Filter.GetFilterString("owner","procname");
                if (whereClause != null)
                {
                    if (whereClause.StartsWith(" where", StringComparison.InvariantCultureIgnoreCase) )
                    {
                        whereClause = " and " + whereClause.Substring(7);
                    }
                }
            }
            string qualifiedViewVsTables;
            RoutineIfx.CreateRoutinesTable(DbConnection, 'f', out qualifiedViewVsTables, whereClause, Filter != null && Filter.ExcludeSystemSchemas);
            // Columns are renamed to the catalog names used by the folder, and fixed values fill
            // the columns that have no source. TYPE is always 'T', and FENCED, NULLCALL and
            // CONTAINS_SQL are empty. Ordering is by function name, then schema.
            string selectCmd = "select \n" +
                "    owner as \"FUNCSCHEMA\", \n" +
                "    procname as \"FUNCNAME\", \n" +
                "    specificname as \"SPECIFICNAME\", \n" +
                "    signature as \"SIGNATURE\", \n" +
                "    owner as \"DEFINER\", \n" +
                "    mode as \"ORIGIN\", \n" +
                "    'T' as \"TYPE\", \n" +
                "    numargs as \"PARM_COUNT\", \n" +
                "    '' as  \"FENCED\", \n" +
                "    '' as  \"NULLCALL\", \n" +
                "    '' as \"CONTAINS_SQL\", \n" +
                "    langname as \"LANGUAGE\", \n" +
                "    externalname as \"CLASS\", \n" +
                "    externalname as \"JAR_ID\", \n" +
                "    documentation as \"REMARKS\", \n" +
                "    paramstyle as \"PARM_STYLE\", \n" +
                "    numRetCols as \"RESULT_COLS\" \n" +
                "from  \n" +
                "    " + qualifiedViewVsTables + "\n" +
                "order by 2, 1";
            return GetSQLCommand(selectCmd);
        }

        /// <summary>
        /// This method is used to get a VSCommand object which will be used to
        /// get the database object details.
        /// Filter property of the folder class is null, then show all the objects. Otherwise
        /// filter the objects according to filter criteria.
        /// </summary>
        public override VSCommand GetDbObjectDetails()
        {
            // A null Filter passes null, which GetDetailsSQL turns into an empty condition.
            string whereClause;

            if (Filter==null)
            {
                whereClause = null;
            }
            else
            {
                whereClause= Filter.GetFilterString("OWNER","FUNCNAME");
                if (whereClause != null)
                {
                    // Drops the first six characters of the filter text, the length of the "
                    // where" prefix checked in GetDbObject, so only the bare condition reaches the
                    // helper table.
                    whereClause = whereClause.Remove(0, 6);
                }
                else
                {
                    // A filter that yields no text becomes an always-true condition, so every
                    // routine is included.
                    whereClause = " 1 = 1";
                }
            }

            return GetSQLCommand(GetDetailsSQL(whereClause));
        }

        private string GetDetailsSQL(string whereClause)
        {
            // Builds the parameter-level query over a helper table that
            // RoutineIfx.CreateRoutineDetailsTable fills for the given condition.
            if (whereClause == null)
            {
                whereClause = "";
            }
            string qualifiedViewTable = null;
            RoutineIfx.CreateRoutineDetailsTable(DbConnection, whereClause, out qualifiedViewTable);
            // Direction is exposed as ROWTYPE. NULLS is always 'Y', CODEPAGE is always 0 and TYPE
            // is always 'T'. Rows are ordered by function name, then schema.
            string selectCmd = "SELECT \n    owner as \"FUNCSCHEMA\",  \n    procname as \"FUNCNAME\",  \n    parmname as \"PARMNAME\", \n    specificname as \"SPECIFICNAME\", \n    ordinal as \"ORDINAL\",  \n    'T' as \"TYPE\", \n    typename as \"TYPENAME\",  \n    xtdtypes_owner as \"UDSCHEMA\",  \n    xtdtypes_name as \"SOURCETYPE\",  \n    'Y' as \"NULLS\",  \n    length as \"LENGTH\",  \n    scale as \"SCALE\",  \n    direction as \"ROWTYPE\",  \n    as_locator as \"AS_LOCATOR\",  \n    0 as \"CODEPAGE\"  \nfrom  \n    " + qualifiedViewTable + "\norder by 2, 1";
            return selectCmd;
        }   

        /// <summary>
        /// Get Database object details
        /// </summary>
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // Both arguments must be non-empty, or an ArgumentException is raised after tracing.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderProcedure).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(214, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }
                                  
            string whereClause = "";

            // Appending "()" makes the parameter part an empty string rather than null. The
            // specific-name branch below is therefore reached only for a name that contains ")"
            // but no "(".
            if (uniqueName.IndexOf("(") == -1 && uniqueName.IndexOf(")") == -1)
            {
                uniqueName+="()";
            }

            // A name that contains "(" must also contain a later ")". Otherwise the length passed
            // to Substring in getFuncNameParamTypes is negative and it throws.
            string[] funcNameParmTypes=getFuncNameParamTypes(uniqueName);
            if(funcNameParmTypes[1]!=null)
            {
                whereClause="    trim(trailing ' ' from owner) = '"+escapeSQLLiteral(schemaName) 
                            +"'\n and trim(trailing ' ' from procname) = '"+escapeSQLLiteral(funcNameParmTypes[0])+"'\n and trim(trailing ' ' from ifx_param_types(p.procid)) = '"
                            +escapeSQLLiteral(funcNameParmTypes[1]) + "'\n";
            }                    
            else
            {
                // This matches the whole unique name against the specific name, or against
                // procname when the specific name is null.
                whereClause="    trim(trailing ' ' from owner) = '"+escapeSQLLiteral(schemaName)+"' "+
                    "\n    and trim(trailing ' ' from nvl(specificname, procname)) = '"+escapeSQLLiteral(uniqueName)+"' \n";
            }
            return GetSQLCommand(GetDetailsSQL(whereClause));            
        }

        public override VSCommand GetTableFunctionColumns(string schemaName, string uniqueName)
        {
            // Arguments are checked as in GetDbObjectDetails. The always-false condition then
            // returns the details column layout with no rows.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderProcedure).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(215, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }
            return GetSQLCommand(GetDetailsSQL(" 0 = 1"));            
        }

   
        //Customize the data table from this connection
   
        protected override void customizeVSDataTable(ref System.Data.DataTable dt)
        {   
            // Check for null parameters
            if (dt == null)
            {
                throw new ArgumentException("customizeVSDataTable");
            }

            // After the base class adjusts the table, any missing CLASS, JAR_ID or REMARKS column
            // is added with an empty string in every existing row. Columns that the list query
            // already returned are left alone.
            base.customizeVSDataTable(ref dt);

            if (dt.Columns["CLASS"] == null)
            {
                dt.Columns.Add("CLASS");
                foreach (DataRow myRow in dt.Rows)
                {
                    myRow["CLASS"] = "";
                }
            }
            if (dt.Columns["JAR_ID"] == null)
            {
                dt.Columns.Add("JAR_ID");
                foreach (DataRow myRow in dt.Rows)
                {
                    myRow["JAR_ID"] = "";
                }
            }
            
            if (dt.Columns["REMARKS"] == null)
            {
                dt.Columns.Add("REMARKS");
                foreach (DataRow myRow in dt.Rows)
                {
                    myRow["REMARKS"] = "";
                }
            }
        }

        protected override void customizeVSDataTableDetails(ref System.Data.DataTable dt)
        {
            // Check for null parameters
            if (dt == null)
            {
                throw new ArgumentException("customizeVSDataTable");
            }

            // Adds an empty SOURCETYPE column when the base customization leaves none, filling
            // existing rows with empty strings.
            base.customizeVSDataTableDetails(ref dt);
            
            if ( dt.Columns["SOURCETYPE"] == null)
            {
                dt.Columns.Add("SOURCETYPE");
                foreach (DataRow myRow in dt.Rows)
                {
                    myRow["SOURCETYPE"] = "";
                }
            }
        }

        /// <summary>
        /// Returns drop DDL statement to a database object.
        /// </summary>
        public override VSCommand GetDbObjectDrop(string schemaName,string uniqueName)
        {
            // The schema goes through SQLIdentifierFormatter.FormatModelIdentifier, while the
            // unique name is appended exactly as received.
            if(schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderFunction).TraceError, "ArgumentException: GetDbObjectDrop");
                VsaiDB2Trace.FncData(446, 1, "ArgumentException: GetDbObjectDrop");
                throw new ArgumentException("GetDbObjectDrop");
            }
            string dropCmd="drop function ";
            string quotedSchemaName = SQLIdentifierFormatter.FormatModelIdentifier(schemaName);
            return GetSQLCommand(dropCmd+quotedSchemaName+"."+uniqueName);
        }

       
        /// <summary>
        /// Rebuilds a signature with the name and each parameter in double quotes, dropping the
        /// leading word of each parameter. For example, "f(a int)" gives "\"f\"(\"int\")". Text
        /// without "(" is returned unchanged.
        /// </summary>
        public string getSignatureWithoutMode(string signature)
        {
            int inOutIndex = signature.IndexOf("(");
            if (inOutIndex == -1)
            {
                return signature;
            }
            // All existing double quotes are removed first, so the name length used below counts
            // only unquoted characters.
            signature = signature.Replace("\"", "");

            // The name ends before the parenthesis of the text without quotes; "f(a int)" gives "\"f\"(".
            string funcName = "\"" + signature.Substring(0, signature.IndexOf("(")) + "\"(";
            string funcSignature = funcName;
            // The start index lands just after "(", because funcName is the name plus three added
            // characters. All ")" characters are then removed before splitting on commas.
            signature = signature.Substring((funcName.Length - 2)).Replace(")", "");
            string[] signaturePieces = signature.Split(',');
            
            for (int i = 0; i < signaturePieces.Length; i++)
            {
                int refIndex = signaturePieces[i].IndexOf("references");
                int spaceIndex = signaturePieces[i].IndexOf(" ");
                // The first word is dropped only if it comes before "references". For example, "x
                // references t" becomes "references t", while a piece that starts with
                // "references" is kept whole.
                if (spaceIndex > -1 && (refIndex == -1 || spaceIndex < refIndex))
                {
                    signaturePieces[i] = signaturePieces[i].Substring(spaceIndex + 1);
                }
                funcSignature = funcSignature + "\"" + signaturePieces[i] + "\", ";
            }
            // Removes the trailing ", " left by the loop and closes the parameter list.
            funcSignature = funcSignature.Remove((funcSignature.Length - 2)) + ")";
            return funcSignature;
        }

        public  string[] getFuncNameParamTypes(string signature)
        {
            // Index 0 receives the text before the first "(", and index 1 the text between it and
            // the last ")". With no "(", index 1 stays null, which callers treat as "no parameter
            // list".
            string[] funcNameParamType = new string[2];
            int offset = 0;
            offset=signature.IndexOf("(");
            if (offset != -1)
            {
                funcNameParamType[0] = signature.Substring(0, offset);
                offset = offset + 1;
                funcNameParamType[1] = signature.Substring(offset, (signature.LastIndexOf(")") - offset));
            }
            else
            {
                funcNameParamType[0] = signature;
            }
            return funcNameParamType;
        }

        #region Web Services
        /// <summary>
        /// Used to deploy MS Web Services
        /// </summary>
        public override bool DeployMSWebService(string schemaName, string objectName, string specificname,
                                                string type)
        {
            // Get the statement                        
            VSCommand errorCmd;

            // Type "T" selects the table-function run command, and any other value the scalar one.
            // The specific name is passed along, and the command's underlying DbCommand is what
            // gets deployed.
            if (type == "T")
                errorCmd = VsConnectionInst.FuncFolderProvider.GetRunRoutineCmdTableUDF(schemaName, specificname, objectName);
            else
                errorCmd = VsConnectionInst.FuncFolderProvider.GetRunRoutineCmdScalarUDF(schemaName, specificname, objectName);

            // Deploy the web service
            return VsConnectionInst.MSWebServiceProvider.DeployMSWebService(schemaName, objectName, errorCmd.DbCommandInst);
        }

        /// <summary>
        /// Used to deploy IBM Web Services
        /// </summary>
        public override bool DeployIBMWebService(string schemaName, string objectName, string type)
        {
            // Get the statement            
            VSCommand errorCmd;
            // Same selection as the other deployment path, but the run command is built from
            // schema and name only, without a specific name.
            if (type == "T")
                errorCmd = VsConnectionInst.FuncFolderProvider.GetRunRoutineCmdTableUDF(schemaName, objectName);
            else
                errorCmd = VsConnectionInst.FuncFolderProvider.GetRunRoutineCmdScalarUDF(schemaName, objectName);

            // Deploy the web service
            return VsConnectionInst.IBMWebServiceProvider.DeployIBMWebService(schemaName, objectName, errorCmd.DbCommandInst);
        }
        #endregion
    }
}
