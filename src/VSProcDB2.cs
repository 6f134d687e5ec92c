/*
 * Builds DB2 stored-procedure scripts for the designer and handles the metadata around them.
 * GetAlterDDL compares an original and an edited Procedure and returns one of three kinds of
 * script: an in-place ALTER for the iSeries and zSeries subclasses, a drop-and-recreate, or
 * GRANT/REVOKE statements only. The subclass is chosen by casting this. The validationErrors field
 * is shared state: GetAlterDDL clears it, constructAlterPrivilegesSql appends to it, and
 * GetAlterDDL throws when it is non-empty. Other methods build COMMENT ON statements, merge
 * duplicate grantees in privilege XML, derive and cache result-set metadata (opening a definition
 * dialog if that fails), and classify DB2 parameters.
 */
using System;
using System.Collections;
using System.Xml;
using System.Security;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;

using IBM.Data.DB2;

using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Widgets;
using IBM.Data.Tools.Provider.Package.Common;
// DB2 provider specific
using DBProc = IBM.Data.Tools.IBMObjects.IProcedure;
using ScriptSettings = IBM.Data.Tools.db2vcxml.ScriptSettings;

namespace IBM.Data.Tools.Provider.DB2
{
	/// <summary>
	/// Stored procedure provider for DB2.
	/// </summary>
	public class VSProcDB2 : VSProc
	{

    /// <summary>
    /// Text placed between generated statements, always wrapped in "\r\n" on both sides. It is read
    /// once from Core.StatementSeparator in the constructor.
    /// </summary>
    public string statementSeparator;
    /// <summary>
    /// Kept so GetAlterDDL can read the platform name and server version when it picks the
    /// drop-and-recreate variant.
    /// </summary>
    private VSConnection vsConn;
    /// <summary>
    /// Accumulates privilege definition errors. GetAlterDDL clears it on entry and throws
    /// VSCreateDDLException at the end if it is non-empty. Calls to constructAlterPrivilegesSql
    /// made outside GetAlterDDL keep adding to it until the next reset.
    /// </summary>
    public string validationErrors = "";

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="vsConnection">connection</param>
    public VSProcDB2(VSConnection vsConnection)
      : base(vsConnection)
		{
      vsConn = vsConnection;
			statementSeparator = Core.StatementSeparator;
		}

		public override void CreateUIParamPropertyInst()
		{          
			// Gives the UI the DB2-specific parameter property object, built on the same
			// connection as this provider.
			UIParamPropertiesInst = new SPParamPropertiesDB2(VsConnectionInst);
		}

    public override bool DeployXSRWebService(String schemaName, String objectName, String xsrschema, String xsrname)
    {
      // The command text is the dotted schema.object name and the command type is StoredProcedure,
      // so the web service provider sees a callable procedure. Here the names are used exactly as
      // passed.
      VSCommand cmd = VsConnectionInst.CreateCommand(schemaName + "." + objectName);
      cmd.DbCommandInst.CommandType = CommandType.StoredProcedure;

      return VsConnectionInst.MSWebServiceProvider.DeployXSRWebService(schemaName,
                                                                       objectName,
                                                                       cmd.DbCommandInst, xsrschema, xsrname);
    }
    
    public override bool DeployMSWebService(String schemaName, String objectName)
        {
      // Double quotes become spaces and are then trimmed. For example "\"SCH\"" becomes " SCH "
      // and then "SCH". Quotes inside a name turn into spaces rather than vanishing.
      schemaName = schemaName.Replace("\"", " ").Trim();
      objectName = objectName.Replace("\"", " ").Trim();

      VSCommand cmd = VsConnectionInst.CreateCommand(schemaName + "." + objectName);
      cmd.DbCommandInst.CommandType = CommandType.StoredProcedure;

      return VsConnectionInst.MSWebServiceProvider.DeployMSWebService(schemaName,
                                                                       objectName,
                                                                       cmd.DbCommandInst);
    }

    public override bool DeployIBMWebService(String schemaName, String objectName)
    {
      // Same command shape as the XSR path, but it goes to the IBM web service provider, and names
      // keep any quotes they carry.
      VSCommand cmd = VsConnectionInst.CreateCommand(schemaName + "." + objectName);
      cmd.DbCommandInst.CommandType = CommandType.StoredProcedure;
      
      return VsConnectionInst.IBMWebServiceProvider.DeployIBMWebService(schemaName,
                                                                       objectName,
                                                                       cmd.DbCommandInst);
        }
        
        
    /// <summary>
    /// Generate an ALTER statement
    /// </summary>
    /// <param name="oldDbObject">old DB2 stored procedure object</param>
    /// <param name="newDbObject">new DB2 stored procedure object</param>
    /// <returns>The ALTER statement, or null if either stored procedure object is missing</returns>
    public override string GetAlterDDL(DBProc oldDbObject, DBProc newDbObject) {
      // ddl starts as null, and C# concatenation treats null as empty. So the first "ddl + ..."
      // makes the script begin with "\r\n", the separator, and "\r\n".
      string ddl = null;
      string ddl_privM = null;
      validationErrors = "";
      bool isSpAlterOk = false;
      String[] spOptions = null;
      string spAlterString = "";
      try
      {
        // The as casts give null for objects that are not the concrete Procedure type, and the
        // null check below then makes the method return null.
        IBM.Data.Tools.IBMObjects.Procedure dbNew = newDbObject as IBM.Data.Tools.IBMObjects.Procedure;
        IBM.Data.Tools.IBMObjects.Procedure dbOrig = oldDbObject as IBM.Data.Tools.IBMObjects.Procedure;

        // check if the original and the new SP exist
        if (dbOrig == null || dbNew == null)
          return null;

        // Holds whatever IsDefinitionChanged reports for the new object against the original.
        // Together with dirty, it decides between privileges-only and a full alter or recreate.
        bool spNameModified = dbNew.IsDefinitionChanged(dbOrig);
        bool dirty = isSQLBodyDirty(dbOrig, dbNew);

        // iSeries handles only the case where IsDefinitionChanged returns true. zSeries also
        // handles a body-only change. Any other platform keeps isSpAlterOk false and always falls
        // into drop and re-create below.
        if (spNameModified && this is iSeries.ProcedureI)
        {
          // The iSeries path: collect the modified options, ask the subclass whether they can be
          // altered, then either build ALTER text or report the options to the message pane. If
          // they can't be altered, isSpAlterOk stays false and the code below drops and recreates.
          spOptions = ((iSeries.ProcedureI)this).getModifiedSPOptions(dbOrig, dbNew);
          isSpAlterOk = ((iSeries.ProcedureI)this).isSPAlterOk(spOptions);
          if (isSpAlterOk)
            spAlterString = ((iSeries.ProcedureI)this).getAlterDDL(spOptions, dbNew, dbOrig);
          else
            ((iSeries.ProcedureI)this).updateMessagePane(spOptions, dbOrig);
        }
        else if ((spNameModified || dirty) && this is zSeries.ProcedureZv8)
        {
          // for a z SP, determine whether the modified options can be altered, print a warning otherwise
          spOptions = ((zSeries.ProcedureZv8)this).getModifiedSPOptions(dbOrig, dbNew);
          // Unlike iSeries, zSeries is also entered when only the body changed (dirty true,
          // definition unchanged).
          isSpAlterOk = ((zSeries.ProcedureZv8)this).isSPAlterOk(spOptions);

          if (isSpAlterOk)
          {
            spAlterString = ((zSeries.ProcedureZv8)this).getAlterDDL(spOptions, dbNew, dbOrig);
            // If option slot 7 or slot 14 is non-empty, an ALTER REBUILD statement follows the
            // ALTER after a separator. constructRebuildSP reads slot 7 again from the new
            // procedure's XML to decide whether DEBUG is included.
            if (spOptions[7].Length > 0 || spOptions[14].Length > 0)
              spAlterString = spAlterString + "\r\n" + statementSeparator + "\r\n" + constructRebuildSP(dbNew);
          }
          else
            ((zSeries.ProcedureZv8)this).updateMessagePane(spOptions, dbOrig);
        }

        // If neither the definition nor the body changed, only privilege differences are scripted,
        // in the else branch at the end.
        if (spNameModified || dirty)
        {
          if (isSpAlterOk)
          {
            // In-place path layout: separator, errors-off script option, separator, then the ALTER
            // text.
            ddl = ddl + "\r\n" + statementSeparator + "\r\n";
            ddl += "-- <ScriptOptions errors= \"off\"/>";
            ddl = ddl + "\r\n" + statementSeparator + "\r\n";
            ddl += spAlterString;

            // Grants and revokes go straight after the ALTER text. If there are none, a trailing
            // separator closes the ALTER statement instead.
            ddl_privM = constructAlterPrivilegesSql(dbOrig, dbNew);
            if (ddl_privM != null && ddl_privM.Trim().Length > 0)
              ddl += ddl_privM;
            else
              ddl = ddl + "\r\n" + statementSeparator + "\r\n";
          }
          else
          {
            // Drop-and-recreate path, used whenever the subclass did not approve an in-place
            // alter.
            int majorVer = 0, minorVer = 0;
            bool luw97OrLater = false;
            // The DROP is bracketed by an errors-off script option before it and an errors-on
            // option after it.
            ddl = ddl + "\r\n" + statementSeparator + "\r\n";
            ddl += "-- <ScriptOptions errors= \"off\"/>";
            ddl = ddl + "\r\n" + statementSeparator + "\r\n";
            ddl += GetDropDDL(oldDbObject);

            if (vsConn.DataConn.DbPlatformName.Equals("UW"))
            {
              // For LUW the server version decides the variant. Major 9 with minor 7 gives true,
              // 10 with any minor gives true, and 9 with minor 5 gives false.
              UIUtilities.getDBMajorMinorVersion(vsConn.DataConn.ServerVersion, out majorVer, out minorVer);
              luw97OrLater = majorVer > 9 || (majorVer == 9 && minorVer >= 7);
              if (luw97OrLater)
              {
                // When the v97 subclass says the DROP is not needed, ddl is reset to "". That
                // discards the leading separator, the errors-off option and the DROP, so the
                // script then starts with the errors-on option.
                if (!((LUW.ProcedureLUWv97)this).isKeepDropDDL(dbOrig, dbNew))
                  ddl = "";
              }
            }

            // Re-enables the errors script option before the CREATE or alter text that follows.
            ddl += "-- <ScriptOptions errors= \"on\"/>";
            ddl = ddl + "\r\n" + statementSeparator + "\r\n";

            // LUW 9.7 and later, as above, take this path, which scripts only the privilege
            // changes; other versions use GetCreateDDL.
            if (luw97OrLater)
              ddl += ((LUW.ProcedureLUWv9)this).GetCreateDDLForAlter(dbOrig, dbNew);
            else
              ddl += GetCreateDDL(newDbObject);
          }
        }
        else
        {
          // construct the  REVOKE/GRANT statement, if any
          ddl_privM = constructAlterPrivilegesSql(dbOrig, dbNew);
          // Privilege-only result: "\r\n" plus the GRANT/REVOKE text. If there is nothing to grant
          // or revoke, ddl stays null.
          if (ddl_privM != null && ddl_privM.Trim().Length > 0)
            ddl = ddl + "\r\n" + ddl_privM;
        }
      }
      catch (VSCreateDDLException dbe)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.SP).TraceError, dbe.StackTrace);
        VsaiDB2Trace.FncData(64, 1, dbe.StackTrace);
        // The exception carries partial DDL, which is appended to whatever was built before the
        // failure.
        ddl = ddl + dbe.DDL;
      }
      catch (Exception e)
      {
        // Other failures are only traced, and ddl keeps whatever had been built up to that point.
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.SP).TraceError, e.StackTrace); 
        VsaiDB2Trace.FncData(64, 2, e.StackTrace);
      }

      //ValidationError can be set in this function as well as derived classes
      if (validationErrors != null && validationErrors.Length > 0)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.SP).TraceError, validationErrors);
        VsaiDB2Trace.FncData(64, 3, validationErrors);
        // Thrown outside the try, so the catches above never see it. The caller receives both the
        // error text and the DDL built so far.
        throw new VSCreateDDLException(validationErrors, ddl);
      }
      return ddl;
    }

    /// <summary>
    /// This function generates a REBUILD SP statement using existing sp data
    /// </summary>
    /// <returns> REBUILD SP statement </returns>
    private string constructRebuildSP(IBM.Data.Tools.IBMObjects.Procedure sp)
    {
	    // Used only on the zSeries alter path, because it casts this to zSeries.ProcedureZv8. With
	    // schema S, name P and debug disallowed, the text begins "ALTER REBUILD PROCEDURE
	    // S.P()\r\n LANGUAGE SQL\r\n", then the routine body, then the WLM environment option.
	    string    rebuildString="";	// string that will contain the script for rebuild
        XmlDocument spXML = new XmlDocument();
        // load the xmldoc from sp
        spXML.LoadXml(sp.GetXML());

        // Options are parsed from the given procedure's own XML, so the rebuild reflects the new
        // definition rather than the original.
        String[] options = ((zSeries.ProcedureZv8)this).getSPOptions(spXML);

        // rebuild without debug if debugging is disallowed, else rebuild with debug
        if(options[7].Equals("DISALLOW"))
          rebuildString = "ALTER REBUILD PROCEDURE ";
        else
          rebuildString = "ALTER REBUILD DEBUG PROCEDURE ";
        
        // The procedure name is written with empty parentheses, followed by LANGUAGE SQL, the
        // RoutineBody and the WLM environment option.
        rebuildString = rebuildString + sp.SchemaName + "." + sp.Name + "()\r\n";
        rebuildString += " LANGUAGE SQL\r\n";
        rebuildString += (sp).RoutineBody;
        rebuildString += ((zSeries.ProcedureZv8)this).GeneateTheWLMEnvScriptOption(sp); 

        return rebuildString;
    }

		public override string GetComments(DBProc dbObject)
		{
            // Filled by ScriptSettings.TryGetStatementTerminator, or set to "@" when that returns
            // false.
            string terminator;
			string comment = null;
			try
			{
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.SP).TraceInfo);
          VsaiDB2Trace.FncEntry(65);

				// No cast is needed here because DBProc is an alias for IProcedure.
				IProcedure procObject = dbObject;

				if (procObject == null)
				{
					VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.SP).TraceError, "Table object is null ");
					VsaiDB2Trace.FncData(65, 1, "Table object is null");
					return null;
				}

				// "@" is the fallback terminator when ScriptSettings.TryGetStatementTerminator returns false.
				if (!ScriptSettings.TryGetStatementTerminator(out terminator))
					terminator = "@";

				// Null, empty or blank comments produce no statement, and the method returns null.
				// Null plus a string is just that string, so += on the null comment is valid.
				if (procObject.Comment != null && procObject.Comment.Trim().Length != 0)
					comment += generateCommentString(procObject, terminator);

			}
			catch(Exception exp)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.SP).TraceError, "Error in code generation for comments");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.SP).TraceError, exp.Message);
              VsaiDB2Trace.FncData(65, 2, exp.Message);
			}

			// The result is traced at error level even on success, and it may be null.
			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.SP).TraceError, comment);
          VsaiDB2Trace.FncData(65, 3, comment);

          VsaiDB2Trace.FncRetcode(65, 0);

			return comment;
		}

		/// <summary>
		/// Comment statement for an alter: only produced when the comment text differs between old
		/// and new. The statement is built from the new object.
		/// </summary>
		public override string GetComments(DBProc oldDbObject, DBProc newDbObject)
		{
            string terminator;
			string comment = null;
			try
			{
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.SP).TraceInfo);
          VsaiDB2Trace.FncEntry(65);

				IProcedure oldProc = oldDbObject;
				IProcedure newProc = newDbObject;

				if (oldProc == null || newProc == null)
				{
					VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.SP).TraceError, "Procedure object is null ");
					VsaiDB2Trace.FncData(65, 4, "Procedure object is null");
					return null;
				}

				if (!ScriptSettings.TryGetStatementTerminator(out terminator))
					terminator = "@";

				// When the comment is unchanged the method returns null, and a later change to
				// other properties adds no COMMENT ON.
				if (UIUtilities.IsPropertyChanged(oldProc.Comment, newProc.Comment))
				{
					comment += generateCommentString(newProc, terminator);
				}
			}
			catch(Exception exp)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.SP).TraceError, "Error in code generation for comments");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.SP).TraceError, exp.Message);
				VsaiDB2Trace.FncData(65, 5, exp.Message);
			}
			
			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.SP).TraceError, comment);
			VsaiDB2Trace.FncData(65, 6, comment);

          VsaiDB2Trace.FncRetcode(65, 0);
			return comment;
		}

		// This generates only the actual comment statements; the specific name is used when there is one
		private string generateCommentString(IProcedure inputDbObj, string terminator)
		{
			string comment = null;

      if (inputDbObj == null && terminator == null)
        return comment;

      // A specific name takes priority. The schema and specific name go through NameFormatter, and
      // each statement ends with "\r\n", the terminator and "\r\n". With terminator "@" the output
      // looks like "COMMENT ON SPECIFIC PROCEDURE <name> IS '<text>'\r\n@\r\n".
      if (!string.IsNullOrEmpty(inputDbObj.GetSpecificName()))
      {
        comment += "COMMENT ON SPECIFIC PROCEDURE " + IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(inputDbObj.SchemaName, inputDbObj.GetSpecificName(), null) +
          " IS '" + SQLIdentifierFormatter.FormatUserComment(inputDbObj.Comment) + "'\r\n" + terminator + "\r\n";
        return comment;
      }

      // Without a specific name, only Routine objects can be commented, using their quoted name.
      IBM.Data.Tools.IBMObjects.Routine routine = inputDbObj as IBM.Data.Tools.IBMObjects.Routine;

      // Objects that are not Routine and have no specific name produce null.
      if (routine != null)
			{
        // With schema S and quoted name "P", this gives COMMENT ON PROCEDURE S."P" IS '...'.
        // Unlike the specific-name branch, the schema is appended as-is rather than through
        // NameFormatter.
        comment += "COMMENT ON PROCEDURE ";
        // The schema qualifier is left out when SchemaName is null or empty.
        if (!string.IsNullOrEmpty(routine.SchemaName))
          comment = comment + routine.SchemaName + ".";
        comment = comment + routine.GetQuotedName() +
              " IS '" + SQLIdentifierFormatter.FormatUserComment(inputDbObj.Comment) + "'\r\n" + terminator + "\r\n";
			}

			return comment;
		}

    /// <summary>
    /// Diffs the old and new privilege lists into GRANT/REVOKE text through the connection's
    /// routine privilege provider. The connection is found through newsp.Parent.
    /// </summary>
    protected string constructAlterPrivilegesSql(IBM.Data.Tools.IBMObjects.Procedure oldsp, IBM.Data.Tools.IBMObjects.Procedure newsp)
    {
      StringBuilder sb = new StringBuilder();
      DataConn connInst = newsp.Parent as DataConn;
      try
      {
        // Both lists must be non-null and the new list must have at least one entry. An empty new
        // list therefore produces no statements.
        if ((oldsp.ListOfPrivileges != null) && (newsp.ListOfPrivileges != null) && (newsp.ListOfPrivileges.Count>0))
        {
          VSPrivilege pobj = connInst.VsConnInst.PrivilegeRoutineObjectProvider;
          if (pobj != null)
          {
            sb.Append(pobj.GetGrantRevokeStatement(oldsp.ListOfPrivileges,
                                                   newsp.ListOfPrivileges, 
                                                   newsp as IServerCore));
          }
        }
      }
      catch (VSCreateDDLException e)
      {
        // A privilege definition error with a non-empty message is added to validationErrors under
        // a localized heading, and its partial DDL is kept. GetAlterDDL later turns the collected
        // errors into an exception.
        if (null != e.Message)
          if (e.Message.Length != 0)
          {
            validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n" + e.Message + "\r\n";
            sb.Append(e.DDL);
          }
      }
      catch (Exception e)
      {
        // Other failures are traced, and the method returns whatever the builder holds.
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PRIVILEGE).TraceError, e.StackTrace);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Builds grant statements from the new privilege list alone, with no old list to compare
    /// against. Errors are reported the same way as in the two-list overload.
    /// </summary>
    protected string constructAlterPrivilegesSql(IBM.Data.Tools.IBMObjects.Procedure newsp)
    {
      StringBuilder sb = new StringBuilder();
      DataConn connInst = newsp.Parent as DataConn;
      try
      {
        if ((newsp.ListOfPrivileges != null) && (newsp.ListOfPrivileges.Count > 0))
        {
          VSPrivilege pobj = connInst.VsConnInst.PrivilegeRoutineObjectProvider;
          if (pobj != null)
          {
            sb.Append(pobj.GetGrantRevokeStatement(newsp.ListOfPrivileges, 
                                                   newsp as IServerCore));
          }
        }
      }
      catch (VSCreateDDLException e)
      {
        if (null != e.Message)
          if (e.Message.Length != 0)
          {
            validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n" + e.Message + "\r\n";
            sb.Append(e.DDL);
            VsaiDB2Trace.FncData(66, 1, validationErrors);
          }
      }
      catch (Exception e)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PRIVILEGE).TraceError, e.StackTrace);
        VsaiDB2Trace.FncData(66, 2, e.StackTrace);
      }
      return sb.ToString();
    }

		//This function will massage the privileges XML obtained from the DB general information.  Duplicate grantees are
        //merged into one entry so that the XML can be consumed by VS
        public override string GetXmlDbObjectDetailsDeep(string schemaName, string uniqueName)
        {
            VsaiDB2Trace.FncEntry(67);
            // The base XML is loaded outside the try, so malformed base XML throws to the caller
            // instead of being traced.
            string xmlSP = base.GetXmlDbObjectDetailsDeep(schemaName, uniqueName);
            XmlDocument doc1 = new System.Xml.XmlDocument();
            doc1.LoadXml(xmlSP);
            try
            {

                XmlNode NPrivRoutines = null;

                NPrivRoutines = doc1.SelectSingleNode("NewDataSet/SP/PRIVILEGEROUTINES");
                string outputString = "";

                // A procedure without a PRIVILEGEROUTINES element is returned unchanged.
                if (NPrivRoutines == null)
                    return xmlSP;

                // The privilege element is copied into its own document and merged there.
                // Afterwards the original element in doc1 is replaced by the merged copy.
                outputString = NPrivRoutines.OuterXml;

                XmlDocument doc2 = new XmlDocument();
                doc2.LoadXml(outputString);

                // The node list keeps nodes that are removed later. Removed entries are recognized
                // by a null ParentNode instead of by shrinking the list, which keeps every index
                // valid.
                XmlNodeList PRIVS_NODES = doc2.SelectNodes("PRIVILEGEROUTINES/PRIVILEGEROUTINE");
                XmlNode NEWPRIVS;

                int newNodeListIndex;
                int newNodeListCount = PRIVS_NODES.Count;

                XmlNode childNode = null;

                for (newNodeListIndex = 0; newNodeListIndex < newNodeListCount; newNodeListIndex++)
                {
                    string value = null;
                    NEWPRIVS = PRIVS_NODES[newNodeListIndex];

                    // skip entries that were already merged into an earlier one
                    if (NEWPRIVS == null || NEWPRIVS.ParentNode == null)
                        continue;

                    string newUserName = null;
                    string newUserType = null;

                    // Grantee name and type are read as InnerXml, so the comparison below is exact
                    // and case-sensitive.
                    childNode = NEWPRIVS.SelectSingleNode("GRANTEE");
                    if (childNode != null)
                        newUserName = childNode.InnerXml;

                    childNode = NEWPRIVS.SelectSingleNode("GRANTEETYPE");
                    if (childNode != null)
                        newUserType = childNode.InnerXml;

                    int privIndex;
                    // Only later entries are compared, so each pair is checked once and the
                    // earliest entry of a grantee survives.
                    for (privIndex = newNodeListIndex + 1; privIndex < newNodeListCount; privIndex++)
                    {
                        XmlNode privNode = PRIVS_NODES[privIndex];
                        if (privNode == null)
                            continue;

                        string curUserName = null;
                        string curUserType = null;

                        childNode = privNode.SelectSingleNode("GRANTEE");
                        if (childNode != null)
                            curUserName = childNode.InnerXml;

                        childNode = privNode.SelectSingleNode("GRANTEETYPE");
                        if (childNode != null)
                            curUserType = childNode.InnerXml;

                        // An entry matches only when both grantee name and grantee type are equal.
                        // For example, two USER1/U entries with EXECUTE "Y" and "G" become one
                        // entry with "G".
                        if (newUserName.Equals(curUserName) && newUserType.Equals(curUserType))
                        {
                            string origValue = null;
                            string availValue = null;

                            // "Execute".ToUpper() selects the child element named EXECUTE.
                            childNode = NEWPRIVS.SelectSingleNode("Execute".ToUpper());
                            if (childNode != null)
                                origValue = childNode.InnerText;

                            childNode = privNode.SelectSingleNode("Execute".ToUpper());
                            if (childNode != null)
                            {
                                availValue = childNode.InnerText;

                                processPrivilegeValues(origValue, availValue, out value);

                                NEWPRIVS.SelectSingleNode("Execute".ToUpper()).InnerText = value;
                            }

                            // The later duplicate is removed whether or not it had an EXECUTE
                            // child to merge.
                            privNode.ParentNode.RemoveChild(privNode);
                        }
                    }
                }

                // The merged copy is appended as a new child of the document element's SP node, so
                // it becomes SP's last child.
                NPrivRoutines.ParentNode.RemoveChild(NPrivRoutines);
                XmlNode temp = doc1.ImportNode(doc2.DocumentElement, true);
                XmlNode childNode1 = doc1.DocumentElement.SelectSingleNode("SP");
                if (childNode1 != null)
                    childNode1.AppendChild(temp);
            }
            catch (Exception exp)
            {
                // On failure the document is returned as it stood at that point, which may already
                // be partly merged.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PRIVILEGE).TraceError, "Error in massaging xml for duplicates for Privileges in VSProcDB2 ");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PRIVILEGE).TraceError, exp.Message);
              VsaiDB2Trace.FncData(67, 1, exp.Message);
            }
          VsaiDB2Trace.FncData(67, 1, doc1.OuterXml);

          VsaiDB2Trace.FncRetcode(67, 0);

            return doc1.OuterXml;

        }

		
        /// <summary>
        /// Merges two privilege values case-insensitively, ranking "G" above "Y" above anything
        /// else. Equal values keep origValue's casing. An origValue of "G" stays "G". An origValue
        /// of "Y" becomes "G" only if availValue is "G". Any other origValue takes availValue, so
        /// "N" with "Y" gives "Y", and "Y" with "N" gives "Y".
        /// </summary>
        public void processPrivilegeValues(string origValue, string availValue, out string value)
        {
              if (origValue.ToUpper().Equals(availValue.ToUpper()))
              {
                  value = origValue;
                  return;
              }
              if (origValue.ToUpper().Equals("G"))
              {
                  value = "G";
                  return;
              }
              if (origValue.ToUpper().Equals("Y"))
              {
                  if (availValue.ToUpper().Equals("G"))
                      value = "G";
                  else
                      value = "Y";
                  return;
              }
          value = availValue;
              return;

        }
		#region Programatic load of resultset related

		/// <summary>
		/// DeriveResultSets
		/// </summary>
		/// <returns>The DataSet containing the metadata for the result sets</returns>
		public override DataSet DeriveResultSetsDS(string schemaName, string uniqueName)
		{
			DataSet dsResults = null;
			
			// Both the schema and the unique name are required. A null or empty one throws
			// ArgumentException.
			if (null==schemaName||schemaName.Length==0)
				throw new ArgumentException("DeriveResultSets");
            if (null == uniqueName || uniqueName.Length == 0)
                throw new ArgumentException("DeriveResultSets");
            
            // Stored result-set metadata is used first. The command is only run when nothing is
            // stored.
            String resultSets=GetRoutineResultSets(schemaName, uniqueName);
			if (null==resultSets||resultSets.Length==0)
			{
				VSCommand vsCmdDrvRS = GetDeriveResultSetRoutineCmd(schemaName, uniqueName);
				if (vsCmdDrvRS == null)
					throw new VSProviderException("GetDeriveResultSetRoutineCmd failed");

				dsResults = DeriveResultSetsFromCommand(schemaName, uniqueName, vsCmdDrvRS);
				string xmlstr = dsResults.GetXml();
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml(xmlstr);
				// Results are stored only if the DataSet XML root has children. A procedure that
				// returns no result sets gives an empty root, so nothing is saved, and the re-read
				// below returns the freshly derived DataSet.
				if (xmlDoc.DocumentElement.ChildNodes.Count != 0)
					SetRoutineResultSets(schemaName, uniqueName, xmlstr);

				// reload the stored RS metadata
				resultSets = GetRoutineResultSets(schemaName, uniqueName);
				if (null==resultSets||resultSets.Length==0)
					return dsResults;
			}

			///already have RS metadata
			DataTable dtResultSets = VSProviderUtil.GetVSDataTableFromXmlStr(resultSets);
			if (dtResultSets.DataSet != null)
			{
				dsResults = dtResultSets.DataSet;
			}
			else
			{
				dsResults = new DataSet();
				dsResults.Tables.Add(dtResultSets);
			}
			addVSDataTableItem(dtResultSets, "MODULENAME");

			return dsResults;
        }
        
        /// <summary>
        /// Unlike the two-argument overload, this one always stores the derived XML, even when it
        /// holds no result sets, and never reads stored metadata first.
        /// </summary>
        public override DataSet DeriveResultSetsDS(string schemaName, string uniqueName, VSCommand vsCmd)
        {
            DataSet ds = DeriveResultSetsFromCommand(schemaName, uniqueName, vsCmd);

            string xmlstr = ds.GetXml();
            SetRoutineResultSets(schemaName, uniqueName, xmlstr);
            return ds;
        }

		/// <summary>
		/// Derives the result sets by running the command; opens the result set definition dialog if that fails
		/// </summary>
		private DataSet DeriveResultSetsFromCommand(string schemaName, string uniqueName, VSCommand vsCmd)
		{
          VsaiDB2Trace.FncEntry(68);
			if (null==schemaName||schemaName.Length==0)
				throw new ArgumentException("DeriveResultSets");
			else if (null==uniqueName||uniqueName.Length==0)
				throw new ArgumentException("DeriveResultSets");
			else if (null==vsCmd)
				throw new ArgumentException("DeriveResultSets");

			// A schema whose second dotted part equals the marker string is cut to its first part,
			// so "SCH.<marker>" becomes "SCH". Trimming happens only after the split.
			string[] test = schemaName.Split(new char[] {'.'});
			string ignoreModuleImplementation = "IGNOR_MODULE_IMPLEMENTATION_4NOW_LID014504";
			if (test.Length > 1)
			{
				if (ignoreModuleImplementation.Equals(test[1]))
					schemaName = test[0];
			}

			schemaName = schemaName.Trim();
			uniqueName = uniqueName.Trim();

			DataSet dsDrvdRS = null;
            
			try
			{
              // Every derived table gets PROCSCHEMA, SPECIFICNAME and RSName columns, filled on
              // each row with the schema, the unique name and the table's own name. This tags each
              // row with the procedure and result set it came from.
              dsDrvdRS = vsCmd.DeriveResultSets();            
				foreach (DataTable dt in dsDrvdRS.Tables)
				{
					dt.Columns.Add(new DataColumn("PROCSCHEMA",typeof(string)));
					dt.Columns.Add(new DataColumn("SPECIFICNAME",typeof(string)));
					dt.Columns.Add(new DataColumn("RSName", typeof(string)));
					IEnumerator e1 = dt.Rows.GetEnumerator() ;
					// using accepts a null reference, so enumerators that do not implement
					// IDisposable are fine here.
					using ( e1 as IDisposable )
					{
						while (e1.MoveNext()) 
						{
							DataRow dr = (DataRow) e1.Current ;
							dr["PROCSCHEMA"] = schemaName ;
							dr["SPECIFICNAME"] = uniqueName ;
							dr["RSName"] = dt.TableName ;
						}
					}
				}

              cleanUpDatasetForMsBug(ref dsDrvdRS);
			}
			catch(Exception e)
			{
				try
				{
					VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceInfo, "Error discovering result set. Now trying to open UI" + e.Message);
              VsaiDB2Trace.FncData(68, 1, "Error discovering result set. Now trying to open UI " + e.Message);

					string theNameAfterFixIt;
					// On failure the cached connection name is corrected first, when the service
					// provider reports a fix. The procedure details and derive command are then
					// fetched for the result-set definition dialog.
					if (VSServiceProvider.FixConnNameInVSCache(VsConnectionInst.DataConn.ConnString, VsConnectionInst.DataConn.InvariantName, out theNameAfterFixIt))
					{
						VsConnectionInst.DataConn.ConnectionName = theNameAfterFixIt;
					}

					VSProc procProvider = VsConnectionInst.ProceduresFolderProvider;
					String xmlCore = VsConnectionInst.GetXml();
					VSCommand vsCmdDrvRS = procProvider.GetDeriveResultSetRoutineCmd(schemaName, uniqueName);
					// Empty dataset forces to create RS UI
					dsDrvdRS = new DataSet();
					try
					{
						// Any error while loading existing definitions is swallowed, which leaves
						// the empty DataSet so the dialog opens with no result sets.
						dsDrvdRS = getResultSetDefDataset(VsConnectionInst, schemaName, uniqueName);
						cleanUpDatasetForMsBug(ref dsDrvdRS);
					}
					catch{}

					string xmlDbObject = (procProvider as VSDbProviderObjectBase).GetXmlDbObjectDetails(schemaName, uniqueName);
					IBM.Data.Tools.IBMObjects.Procedure procObj = new IBM.Data.Tools.IBMObjects.Procedure(VsConnectionInst.DataConn);
					procObj.SetXML(xmlDbObject);

					ResultsetDefdlg winRsDef = new ResultsetDefdlg();
					winRsDef.Initialize(dsDrvdRS, vsCmdDrvRS, schemaName, procObj.Name,
					                          uniqueName, VsConnectionInst, xmlCore);
					winRsDef.StartPosition = FormStartPosition.CenterScreen;

					// Modal. After it closes, the method returns the same DataSet object that was
					// passed to the dialog.
					winRsDef.ShowDialog();
				}
				catch (Exception ex)
				{
					// Errors in this fallback are only traced, and the method still returns
					// dsDrvdRS.
					VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceInfo, "Error showing result set definition UI" + ex.Message);
					VsaiDB2Trace.FncData(68, 2, "Error showing result set definition UI" + ex.Message);
				}
			}

          VsaiDB2Trace.FncRetcode(68, 0);
			return dsDrvdRS;
		}

        /// <summary>
        /// check wheter or not SP body has been modified
        /// </summary>
        /// <param name="orig_SP"></param>
        /// <param name="cur_SP"></param>
        /// <returns>boolean; true if the SP body is different; false if it's same</returns>
        public bool isSQLBodyDirty(IBM.Data.Tools.IBMObjects.Procedure orig_SP, IBM.Data.Tools.IBMObjects.Procedure cur_SP)
        {
            // Returns false when either procedure is null or both bodies are null or empty.
            System.String originXML = null;
            if (orig_SP != null && cur_SP != null)
            {
                if (!string.IsNullOrEmpty(orig_SP.RoutineBody) || !string.IsNullOrEmpty(cur_SP.RoutineBody))
                {
                    // Exactly one null body while the other has text counts as a change.
                    if (orig_SP.RoutineBody == null || cur_SP.RoutineBody == null)
                        return true;

                    // Only the original body goes through LocateSPBody before a case-sensitive
                    // comparison with the current body. Any difference reports the body as
                    // modified.
                    originXML = IBM.Data.Tools.GUI.Designers.IBMVSDesignerUtilities.LocateSPBody(orig_SP.RoutineBody);
              if (string.Compare(originXML, cur_SP.RoutineBody, false) != 0)   // not mean same (!=0)
                              return true;
                }
            }
            return false;
        }
		#endregion Programatic load of resultset related

    public override bool IsLarge(System.Data.Common.DbParameter parameter)
    {
      // The direct cast throws InvalidCastException for parameters that are not DB2Parameter.
      DB2Parameter dbParam = (DB2Parameter)parameter;

      // VarBinary, Blob, Clob, LongVarBinary and LongVarChar count as large. Any other DB2 type,
      // such as VarChar, returns false.
      if (dbParam.DB2Type == DB2Type.VarBinary || dbParam.DB2Type == DB2Type.Blob || dbParam.DB2Type == DB2Type.Clob ||
          dbParam.DB2Type == DB2Type.LongVarBinary || dbParam.DB2Type == DB2Type.LongVarChar)	
        return true;

      return false;
    }

    public override bool IsXml(System.Data.Common.DbParameter parameter)
    {
      DB2Parameter dbParam = (DB2Parameter)parameter;
      // Either the generic DbType.Xml or the provider-specific DB2Type.Xml marks the parameter as
      // XML.
      if (dbParam.DbType == System.Data.DbType.Xml)
      return true;

      if (dbParam.DB2Type == DB2Type.Xml)
        return true;

      return false;
    }

  }
}
