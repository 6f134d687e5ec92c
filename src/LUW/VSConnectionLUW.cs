/*
 * Specializes the shared DB2 connection for the LUW server by overriding setup, feature, debugging
 * and command execution hooks. InitializeConnection builds the LUW folder and object providers and
 * a DataConnLUW from the server type and version. SignUpFeatureList only applies its XML and
 * server-version rules once DataConn is set, and GetDebuggerCommandBuilder reads the Debugger flag
 * those rules set, so InitializeConnection needs to run before them. ExecuteCommand wraps CREATE
 * OR REPLACE and CREATE PROCEDURE statements between two sysproc.psmd_set_compilemode calls when
 * isDebugMode accepts the config.
 */
using System;
using System.Data;
using System.Data.Common;

using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.Package.Common;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.DB2;

using LUW = IBM.Data.Tools.Provider.DB2.LUW;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
  /// <summary>
  /// VSConnectionLUW - This Class is derived from the
  ///                VSConnectionDB2. It is aimed at overloading functionality that is 
  ///                pertinent to the DB2/LUW System.
  ///                
  /// </summary>
  /// 
  public class VSConnectionLUW : VSConnectionDB2
  {
    #region Public Methods & Accessors
	  /// <summary>
	  /// Runs the caller's statement through the base class and returns its row count. If
	  /// isCreateOrReplaceCommand accepts the text, the same vsCmd first calls the compile-mode
	  /// procedure with 1, and afterwards with 0. Errors from either compile-mode call are written
	  /// to the output window and never thrown, so only the statement's own failure reaches the
	  /// caller.
	  /// </summary>
	  protected override int ExecuteCommand(VSCommand vsCmd, string config)
    {
    	int rowsAffected = 0;
    	string command = null;
    	bool errorOccurred = false;
    	bool isCreateOrReplace = false;
    	
    	if (vsCmd == null)
    	    throw new System.ArgumentException("ExecuteCommand");
    	    
    	// An empty statement is rejected before the command text is saved, because the text is
    	// about to be overwritten by the compile-mode call.
    	if (vsCmd.DbCommandInst.CommandText == null || vsCmd.DbCommandInst.CommandText.Length == 0)
    	    throw new System.ArgumentException("ExecuteCommand");

    	rowsAffected = 0;
        // Saved so it can be put back after vsCmd is reused for the compile-mode call.
        command = vsCmd.DbCommandInst.CommandText;
    	errorOccurred = false;
    	// Decided once, up front, because the command text is replaced next and the check needs
    	// the caller's statement.
    	isCreateOrReplace = isCreateOrReplaceCommand(vsCmd.DbCommandInst.CommandText, config);
    	    
	    if (isCreateOrReplace)
	    {
	        try
	        {
	            // vsCmd is reused for the compile-mode procedure call, so its parameters are
	            // cleared and its text and type replaced; the saved text and Text type are
	            // restored further down.
	            vsCmd.DbCommandInst.Parameters.Clear();
	            vsCmd.DbCommandInst.CommandText = "sysproc.psmd_set_compilemode";
	            DB2Parameter compileParam = new DB2Parameter();
	            compileParam.Direction = System.Data.ParameterDirection.Input;
	            compileParam.Value = 1;
	            compileParam.DB2Type = IBM.Data.DB2.DB2Type.Integer;
	            vsCmd.DbCommandInst.Parameters.Add(compileParam);
	            vsCmd.DbCommandInst.CommandType = System.Data.CommandType.StoredProcedure;
	            vsCmd.ExecuteCommand();
	        }
	        catch (DB2Exception db2e)
	        {
	            // Writes one output line per DB2 error, prefixed by its index, e.g. "0:
	            // <GeneralError>: message: native code: source: SQLSTATE".
	            for ( int i = 0; i < db2e.Errors.Count; ++i )
	            {
	                VSServiceProvider.OutputManagerInst.AddMessage( i + ": " +
	                CNLS.loadString("GeneralError") + ": " +
	                db2e.Errors[i].Message + ": " +
	                db2e.Errors[i].NativeError + ": " +
	                db2e.Errors[i].Source + ": " +
	                db2e.Errors[i].SQLState ) ;
	            }
	            // Marks that compile mode 1 was never confirmed, so the reset to 0 in the finally
	            // block is skipped.
	            errorOccurred = true;
	        }
	        catch (Exception e)
	        {
	            String[] components = { e.Message };
	            String messageText = CNLS.loadString("GeneralErrorWindow", components);
	            VSServiceProvider.OutputManagerInst.AddMessage(messageText);
	            errorOccurred = true;
	        }
	    }

		// Restores the caller's statement and plain-text type whether or not the compile-mode call
		// succeeded.
		vsCmd.DbCommandInst.CommandText = command;
		vsCmd.DbCommandInst.CommandType = System.Data.CommandType.Text;
        // If this throws, the reset to compile mode 0 below still runs.
        try
        {
        rowsAffected = base.ExecuteCommand(vsCmd);
        }
        finally
        {
              
        // Resets compile mode only if setting it to 1 succeeded. After a reset, vsCmd is left
        // holding the procedure call rather than the caller's statement. An error here is reported
        // but does not replace an exception already thrown by the base call.
        if (isCreateOrReplace && !errorOccurred)
        {
	        try
	        {
	            vsCmd.DbCommandInst.Parameters.Clear();
	            vsCmd.DbCommandInst.CommandText = "sysproc.psmd_set_compilemode";
	            DB2Parameter compileParam = new DB2Parameter();
	            compileParam.Direction = System.Data.ParameterDirection.Input;
	            compileParam.Value = 0;
	            compileParam.DB2Type = IBM.Data.DB2.DB2Type.Integer;
	            vsCmd.DbCommandInst.Parameters.Add(compileParam);
	            vsCmd.DbCommandInst.CommandType = System.Data.CommandType.StoredProcedure;
	            vsCmd.ExecuteCommand();
	        }
	        catch (DB2Exception db2e)
	        {
	            for ( int i = 0; i < db2e.Errors.Count; ++i )
	            {
	                VSServiceProvider.OutputManagerInst.AddMessage( i + ": " +
	                CNLS.loadString("GeneralError") + ": " +
	                db2e.Errors[i].Message + ": " +
	                db2e.Errors[i].NativeError + ": " +
	                db2e.Errors[i].Source + ": " +
	                db2e.Errors[i].SQLState ) ;
	            }
	            errorOccurred = true;
	        }
	        catch (Exception e)
	        {
	            String[] components = { e.Message };
	            String messageText = CNLS.loadString("GeneralErrorWindow", components);
	            VSServiceProvider.OutputManagerInst.AddMessage(messageText);
	            errorOccurred = true;
	        }
        }
        }

    	return rowsAffected;  
    }
    
    /// <summary>
    /// Returns true when the text starts with CREATE followed by OR, REPLACE or PROCEDURE, checked
    /// word by word in that order, but only when isDebugMode accepts config. Each while loop runs
    /// at most once and is used as a block that can be left early with break. Tracing "CREATE OR
    /// REPLACE PROCEDURE p": CREATE is cut off, OR sets true, REPLACE sets true, PROCEDURE sets
    /// true. "CREATE PROCEDURE p" skips the OR and REPLACE steps and is accepted at PROCEDURE.
    /// "CREATE TABLE t" returns false.
    /// </summary>
    private bool isCreateOrReplaceCommand(string cmdString, string config)
    {
        bool returnValue = false;
        // Only a space splits words, so a tab or newline right after a keyword keeps it joined to
        // the next word, and the comparison fails.
        char[] charsToTrim = {' '};
        string[] cmdKeys = null;
        bool isCreate = false;

        try
        {
	        bool debug = isDebugMode(config);

	        while (debug)
	        {
		        if (cmdString == null) break;
		        if (cmdString.Length == 0) break;
		        
		        cmdString = cmdString.Trim();
		        if (cmdString == null) break;
		        if (cmdString.Length == 0) break;
		        
		        // Splits into at most two parts: the first word and the rest of the text.
		        cmdKeys = cmdString.Split(charsToTrim,2);
		        if (cmdKeys == null) break;
		        if (cmdKeys.Length == 0) break;
		        if (cmdKeys[0] == null) break;
		        if (cmdKeys[0].Length == 0) break;
		        // The comparison ignores case, so "create" and "Create" also match.
		        if (string.Compare(cmdKeys[0],"CREATE",true) != 0) break;

		        // Drops the six characters of CREATE; the next step trims the space that follows
		        // it.
		        cmdString = cmdString.Substring(6);
		        isCreate = true;
		        break;
	        }

	        while (isCreate)
	        {
		        if (cmdString == null) break;
		        if (cmdString.Length == 0) break;

		        cmdString = cmdString.Trim();
		        if (cmdString == null) break;
		        if (cmdString.Length == 0) break;
		        
		        cmdKeys = cmdString.Split(charsToTrim,2);
		        if (cmdKeys == null) break;
		        if (cmdKeys.Length == 0) break;
		        if (cmdKeys[0] == null) break;
		        if (cmdKeys[0].Length == 0) break;
		        if (string.Compare(cmdKeys[0],"OR",true) != 0) break;
		        
                // If the word is not OR, cmdString is left unchanged, so the REPLACE and PROCEDURE
                // steps still test the word that follows CREATE.
                cmdString = cmdString.Substring(2);
                returnValue = true;
                break;
	        }

	        while (isCreate)
	        {
                if (cmdString == null) break;
		        if (cmdString.Length == 0) break;

                cmdString = cmdString.Trim();
                if (cmdString == null) break;
                if (cmdString.Length == 0) break;
                    
                cmdKeys = cmdString.Split(charsToTrim,2);
                if (cmdKeys == null) break;
                if (cmdKeys.Length == 0) break;
                if (cmdKeys[0] == null) break;
                if (cmdKeys[0].Length == 0) break;
		        if (string.Compare(cmdKeys[0],"REPLACE",true) != 0) break;

                cmdString = cmdString.Substring(7);
                returnValue = true;
                break;
	        }

	        while (isCreate)
	        {
                if (cmdString == null) break;
		        if (cmdString.Length == 0) break;

                cmdString = cmdString.Trim();
                if (cmdString == null) break;
                if (cmdString.Length == 0) break;
                    
                cmdKeys = cmdString.Split(charsToTrim,2);
                if (cmdKeys == null) break;
                if (cmdKeys.Length == 0) break;
                if (cmdKeys[0] == null) break;
                if (cmdKeys[0].Length == 0) break;
		        if (string.Compare(cmdKeys[0],"PROCEDURE",true) != 0) break;

                returnValue = true;
                break;
	        }
	    }

        catch
        {
            // Any exception during parsing, including one from isDebugMode, is treated as not a
            // create-or-replace command, so the statement runs without compile-mode calls.
            returnValue = false;
        }
        return returnValue;
    }
    
    		

		/// <summary>
		/// Adds no state of its own; the providers and DataConn are set up in InitializeConnection.
		/// </summary>
		public VSConnectionLUW() : base()
		{

		}

    // Initializes the DB2 connection:

		public override void InitializeConnection(VSProvider vsProvider, DbConnection dbConnection)
		{
			// Invokes the base-class InitializeConnection in order to perform common necessary functions:
			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VSPROVIDER_DB2).TraceInfo);
			// Runs first so the base connection state, including DbConnectionInst, exists before
			// the LUW providers are created with this connection.
			base.InitializeConnection(vsProvider, dbConnection);

			// Establish the various Folder and Object Providers for the LUW Connection:
			tablesFolderProvider = new LUW.TableLUW(this);
			viewsFolderProvider = new LUW.ViewLUW(this);
			procFolderProvider = new LUW.ProcedureLUW(this);
			funcFolderProvider = new LUW.FunctionLUW(this);
			webServiceFolderProvider = new LUW.WebServiceLUW(this);
			indexObjectProvider = new LUW.IndexLUW(this);
			triggerObjectProvider = new LUW.TriggerLUW(this);
			schemaObjectProvider = new LUW.SchemaLUW(this);
			tablespaceObjectProvider = new LUW.TablespaceLUW(this);
			primaryKeysObjectProvider = new LUW.PrimaryKeyLUW(this);
			uniqueKeysObjectProvider = new LUW.UniqueKeyLUW(this);
			foreignKeysObjectProvider = new LUW.ForeignKeyLUW(this);
			constraintsObjectProvider = new LUW.ConstraintLUW(this);
			privilegeUserObjectProvider = new LUW.PrivilegeUserLUW(this);
			privilegeGroupObjectProvider = new LUW.PrivilegeGroupLUW(this);
			privilegeTableObjectProvider = new LUW.PrivilegeTableLUW(this);
			privilegeViewObjectProvider = new LUW.PrivilegeViewLUW(this);
			privilegeRoutineObjectProvider = new LUW.PrivilegeRoutineLUW(this);

            bool opened = false;

			// The server type and version are read from the driver connection, so it is opened if
			// needed. opened records whether this method opened it, so a connection the caller
			// left open stays open.
			if (((DB2Connection)DbConnectionInst).State != ConnectionState.Open)
      {
          ((DB2Connection)DbConnectionInst).Open();
          opened = true;
      }

    			// Replaces any DataConn the base class set with the LUW version built from the
    			// server's type and version.
    			base.DataConn = new LUW.DataConnLUW(this, ((DB2Connection)DbConnectionInst).ServerType, ((DB2Connection)DbConnectionInst).ServerVersion);

      if (opened)
      {
          ((DB2Connection)DbConnectionInst).Close();
      }
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VSPROVIDER_DB2).TraceInfo);
		}
		
		/// <summary>
		/// Adds the connection through the base class and then loads the schema, tablespace and
		/// privilege-group readers. Any exception from these steps is wrapped in a
		/// VSConnectionException. A null or empty result is rejected after the try, so that
		/// exception is not wrapped a second time.
		/// </summary>
		public override string AddConnection(FilterInfo filterInfo)
		{
		  string returnValue = null;
		  
		  if (filterInfo == null) 
		    throw new System.ArgumentException("AddConnection");
		    
		  try
		  {
		    returnValue = base.AddConnection(filterInfo);
		    base.SchemaObjectProvider.GetDataReaderDbObject();
		    base.TablespaceObjectProvider.GetDataReaderDbObject();
		    base.PrivilegeGroupObjectProvider.GetDataReaderDbObject();
		  }
		  catch (Exception e)
		  {
		    throw new VSConnectionException("Could not add connection to VSCache", e);
		  }
		  
		  if (returnValue == null || returnValue.Length == 0)
		    throw new VSConnectionException("Could not add connection to VSCache");
		    
		  return returnValue;
		}
		
		/// <summary>
		/// Builds the commands that attach to and release a debug session: PSMD_SET_SESSION and
		/// PSMD_CLEAR_SESSION. Each gets a SESSIONID input passed as a double and an Int32 RESULT
		/// output. The commands are only built here, not run. The daemon host and port are always
		/// returned as null and 0.
		/// </summary>
		public override void InitializeDebug(int sessionID, out VSCommand setSessionCommand, out VSCommand cleanupSessionCommand, out string daemonHost, out ushort daemonPort)
		{
		  VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VSPROVIDER_DB2).TraceInfo);

		  VSTrace.GetTraceSwitch(VSComponent.VSPROVIDER_DB2).Source.TraceInformation(String.Format("Creating setSession and cleanupSession with session ID: {0}", sessionID));
		  daemonHost = null;
		  daemonPort = 0;
      
      // Set Session Call:
		  string commandText = "SYSPROC.PSMD_SET_SESSION";
		  
		  setSessionCommand = new VSCommand(commandText, CommandType.StoredProcedure, this);
		  
		  // CreateParameter supplies the parameter wrapper; the wrapped DbParameterInst is then
		  // added to the command's parameter list by hand further down, in SESSIONID then RESULT
		  // order.
		  VSParameter sessionIDParam = setSessionCommand.CreateParameter();
		  sessionIDParam.DbParameterInst.ParameterName = "SESSIONID";
		  sessionIDParam.DbParameterInst.DbType = DbType.Double;
		  sessionIDParam.DbParameterInst.Direction = ParameterDirection.Input;
		  sessionIDParam.DbParameterInst.Value = (double)sessionID;
      
		  VSParameter resultParam = setSessionCommand.CreateParameter();
		  resultParam.DbParameterInst.ParameterName = "RESULT";
		  resultParam.DbParameterInst.DbType = DbType.Int32;
		  resultParam.DbParameterInst.Direction = ParameterDirection.Output;
		  setSessionCommand.DbCommandInst.Parameters.Add(sessionIDParam.DbParameterInst);
		  setSessionCommand.DbCommandInst.Parameters.Add(resultParam.DbParameterInst);
		  
      // Cleanup Session Call:
		  commandText = "SYSPROC.PSMD_CLEAR_SESSION";
		  
		  cleanupSessionCommand = new VSCommand(commandText, CommandType.StoredProcedure, this);
		  
		  sessionIDParam = cleanupSessionCommand.CreateParameter();
		  sessionIDParam.DbParameterInst.ParameterName = "SESSIONID";
		  sessionIDParam.DbParameterInst.DbType = DbType.Double;
		  sessionIDParam.DbParameterInst.Direction = ParameterDirection.Input;
		  sessionIDParam.DbParameterInst.Value = (double)sessionID;

		  resultParam = cleanupSessionCommand.CreateParameter();
		  resultParam.DbParameterInst.ParameterName = "RESULT";
		  resultParam.DbParameterInst.DbType = DbType.Int32;
		  resultParam.DbParameterInst.Direction = ParameterDirection.Output;
		  cleanupSessionCommand.DbCommandInst.Parameters.Add(sessionIDParam.DbParameterInst);
		  cleanupSessionCommand.DbCommandInst.Parameters.Add(resultParam.DbParameterInst);
		  VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VSPROVIDER_DB2).TraceInfo);
		}
    
    /// <summary>
    /// Starts from the base feature list, marks a fixed set of features as not supported, then
    /// adjusts SQL language support and the debugger by server. The version-dependent part runs
    /// only when DataConn is set. An exception there is swallowed, which leaves the features set
    /// before the failure unchanged.
    /// </summary>
    public override void SignUpFeatureList()
    {
      int serverMajorVersion;
      int serverMinorVersion;
      int serverReleaseVersion;
      bool xmlSupportedOnConnection;
      bool debuggerRestricted;
      
      base.SignUpFeatureList();
      ListOfFeatures.SetFeature(ProviderFeature.BasicPLDOC, SupportEnum.NotSupported);
      ListOfFeatures.SetFeature(ProviderFeature.Function_Create, SupportEnum.NotSupported);
      ListOfFeatures.SetFeature(ProviderFeature.Function_Alter, SupportEnum.NotSupported);
      ListOfFeatures.SetFeature(ProviderFeature.TransactionSupport_SetIsolation_Repeatable, SupportEnum.NotSupported);
      ListOfFeatures.SetFeature(ProviderFeature.Debug_LocalVariable_Change, SupportEnum.NotSupported);
      ListOfFeatures.SetFeature(ProviderFeature.Debug_AdvancedBreakpoints, SupportEnum.NotSupported);
      ListOfFeatures.SetFeature(ProviderFeature.Debug_Backtrace, SupportEnum.NotSupported);
      ListOfFeatures.SetFeature(ProviderFeature.Procedure_ParameterStyle_Null, SupportEnum.NotSupported);
      ListOfFeatures.SetFeature(ProviderFeature.Procedure_ParameterType_Output, SupportEnum.NotSupported);
      ListOfFeatures.SetFeature(ProviderFeature.Trigger_IsReferencingClauseSupported, SupportEnum.NotSupported);
      ListOfFeatures.SetFeature(ProviderFeature.Table_IsCopyOptionsSupported, SupportEnum.NotSupported);
      ListOfFeatures.SetFeature(ProviderFeature.Procedure_ParameterType_InputOutput, SupportEnum.NotSupported);
      ListOfFeatures.SetFeature(ProviderFeature.Trigger_IsEncrypted, SupportEnum.NotSupported);
      ListOfFeatures.SetFeature(ProviderFeature.UnparsedRoutine_Environment_Server, SupportEnum.NotSupported);
      
      if (DataConn != null)
      {
        try
        {
          xmlSupportedOnConnection = XMLEnabled;
          
          // Without XML on the connection, the SQL language features are supported and the XML
          // data type is removed. With XML, the same three features are marked not supported.
          if (xmlSupportedOnConnection == false)
          {
            ListOfFeatures.SetFeature(ProviderFeature.Procedure_BodyLanguage_Sql, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.Function_Language_Sql, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.Trigger_Language_Sql, SupportEnum.Supported);
            ListOfDataTypeFeatures.Remove("XML");
          }
          else
          {
            ListOfFeatures.SetFeature(ProviderFeature.Procedure_BodyLanguage_Sql, SupportEnum.NotSupported);
            ListOfFeatures.SetFeature(ProviderFeature.Function_Language_Sql, SupportEnum.NotSupported);
            ListOfFeatures.SetFeature(ProviderFeature.Trigger_Language_Sql, SupportEnum.NotSupported);
          }

          serverMajorVersion = ((DB2Connection)DbConnectionInst).ServerMajorVersion;
          serverMinorVersion = ((DB2Connection)DbConnectionInst).ServerMinorVersion;
          serverReleaseVersion = ((DB2Connection)DbConnectionInst).ServerRevisionVersion;
          debuggerRestricted = false;

          // Only server 8.2 with revision 8 or higher turns the debugger off: for 8.2.9 it is
          // NotSupported, while 8.1.10 and 9.1.0 stay Supported. GetDebuggerCommandBuilder reads
          // this flag.
          if (serverMajorVersion == 8 && serverMinorVersion == 2 && serverReleaseVersion >= 8)
          {
            debuggerRestricted = true;
          }

          ListOfFeatures.SetFeature(ProviderFeature.Debugger, debuggerRestricted ? SupportEnum.NotSupported : SupportEnum.Supported);
        }
        catch {}
      }

      // Outside the try, so JSRC procedure bodies are marked not supported even when DataConn is
      // null or the version check fails.
      ListOfFeatures.SetFeature(ProviderFeature.Procedure_BodyLanguage_JSRC, SupportEnum.NotSupported);
    }
    
    /// <summary>
    /// Takes the base data-type list and removes the type names listed below from it. The removals
    /// run only when the list exists and is not empty. An exception stops the rest of the removals
    /// without being reported.
    /// </summary>
    protected override void InitializeFeatureList()
    {
      VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VSPROVIDER_DB2).TraceInfo);
      base.InitializeFeatureList();
      
      if (ListOfDataTypeFeatures != null)
      {
        if (ListOfDataTypeFeatures.Count != 0)
        {
          try
          {
            ListOfDataTypeFeatures.Remove("ROWID");
            ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_BINARY);
            ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_LONGVARBINARY);
            ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_VARBINARY);
            ListOfDataTypeFeatures.Remove("DATALINK");
            ListOfDataTypeFeatures.Remove("BIGSERIAL");
            ListOfDataTypeFeatures.Remove("TIMESTAMPWITHTIMEZONE");
            ListOfDataTypeFeatures.Remove("SERIAL");
            ListOfDataTypeFeatures.Remove("INT8");
            ListOfDataTypeFeatures.Remove("SERIAL8");
            ListOfDataTypeFeatures.Remove("MONEY");
            ListOfDataTypeFeatures.Remove("DATETIME");
            ListOfDataTypeFeatures.Remove("TEXT");
            ListOfDataTypeFeatures.Remove("BYTE");
            ListOfDataTypeFeatures.Remove("CHAR1");
            ListOfDataTypeFeatures.Remove("SMALLFLOAT");
            ListOfDataTypeFeatures.Remove("NULL");
            ListOfDataTypeFeatures.Remove("INTERVALYEARMONTH");
            ListOfDataTypeFeatures.Remove("INTERVALDAYFRACTION");
			      ListOfDataTypeFeatures.Remove("NCHAR");
			      ListOfDataTypeFeatures.Remove("NVARCHAR");
			      ListOfDataTypeFeatures.Remove("SET");
			      ListOfDataTypeFeatures.Remove("MULTISET");
			      ListOfDataTypeFeatures.Remove("LIST");
			      ListOfDataTypeFeatures.Remove("ROW");
			      ListOfDataTypeFeatures.Remove("SQLUDTVAR");
			      ListOfDataTypeFeatures.Remove("SQLUDTFIXED");
			      ListOfDataTypeFeatures.Remove("SMARTLOBLOCATOR");
			      ListOfDataTypeFeatures.Remove("BOOLEAN");
              ListOfDataTypeFeatures.Remove("OTHER");
          }
          catch {}
        }
      }
      VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VSPROVIDER_DB2).TraceInfo);
    }

    public override bool SupportsScriptType(String scriptType)
    {
    
      // The comparison is case sensitive, so only the exact "CLRPROCWIZARD" is accepted here; any
      // other value, including other casings, goes to the base class.
      if (scriptType == "CLRPROCWIZARD")
      {
        return true;
      }
      
      return base.SupportsScriptType(scriptType);
    }
    
    /// <summary>
    /// Get the command builder used by the routine debugger.
    /// </summary>
    /// <returns>The debugger command builder, or null if debugging is not supported.</returns>
    public override DebuggerCommandBuilder GetDebuggerCommandBuilder()
    {
      // The Debugger flag is set by SignUpFeatureList from the server version.
      if (ListOfFeatures.IsFeatureSupported(ProviderFeature.Debugger))
      {
        return new LUW.DB2DebuggerCommandBuilderLUW(this);
      }
      return null;
    }

    /// <summary>
    /// Checks to see if the routine debugger is supported.
    /// </summary>
    public override void CheckDebuggerSupport()
    {
 		  // Looks up the check service by a fixed GUID; if no service is registered, or it does
 		  // not implement ICheckDebugSupport, the method returns without checking.
 		  ICheckDebugSupport checker = VSServiceProvider.GetService(new Guid("f9df2ec1-2e0f-46c8-9f04-f633ab14bce0")) as ICheckDebugSupport;
 		  
		  if (checker == null) 
		    return;
		  checker.CheckDebugSupport(this);
    }
    #endregion
  }
}
