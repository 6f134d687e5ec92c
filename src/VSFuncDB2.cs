/*
 * Generates and compares DDL scripts for DB2 user-defined functions in a designer. GetCreateDDL
 * builds a CREATE FUNCTION script for an OLE DB table function, a web-service function or an
 * ordinary function. It collects validation messages in the msg field and, when any arise, throws
 * VSCreateDDLException carrying both the messages and the partial script. GetAlterDDL chooses
 * between a drop-and-recreate script and a grant/revoke-only script by comparing definitions and
 * SQL bodies, and GetComments builds COMMENT ON statements. The privilege helpers report their
 * errors through the same msg field, so their output counts only if they run before the caller
 * checks it.
 */
using System;
using System.Data;
using System.Xml;
using IBM.Data.DB2;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using VSIBMO = IBM.Data.Tools.IBMObjects;
using VSIBMFunction = IBM.Data.Tools.IBMObjects.UserDefinedFunction;
using VSIBMRoutine = IBM.Data.Tools.IBMObjects.Routine;
using VSIBMDbObject = IBM.Data.Tools.IBMObjects.ServerCore;
using VSIBMOLEDBFunction = IBM.Data.Tools.IBMObjects.OLEDBFunction;
using VSIBMWebServiceFunction = IBM.Data.Tools.IBMObjects.WebServiceFunction;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.db2vcxml;
using VSStringUtil = IBM.Data.Tools.db2vcxml.StringUtil;
using VSTerminatorSetting = IBM.Data.Tools.db2vcxml.ScriptSettings;

namespace IBM.Data.Tools.Provider.DB2
{
  public class VSFuncDB2 : VSFunc
    {
    /// <summary>
    /// Error text shared by the DDL builders. GetCreateDDL and GetAlterDDL clear it on entry, and
    /// validation steps and both constructAlterPrivilegesSql overloads append to it. A non-empty
    /// value at the end of a build makes the builder throw. Because GetAlterDDL calls GetCreateDDL,
    /// the inner call clears it again, and the messages that call leaves behind when it throws are
    /// what GetAlterDDL reports afterwards.
    /// </summary>
    string msg = "";
    public VSFuncDB2(VSConnection vsConnection) : base(vsConnection)
      {
      }

    /// <summary>
    /// Each of these factory methods replaces the shared UIParamPropertiesInst with a new DB2
    /// property class bound to this connection, so the field holds whichever one was created last.
    /// The returning variants hand back that same instance.
    /// </summary>
    public override  void CreateUIParamPropertyInst()
      {
      UIParamPropertiesInst = new UDFParamPropertiesDB2(this.VsConnectionInst);
     }
    public override UIPropertyClass CreateUIScalarRtnTypePropertyInst()
      {
      UIParamPropertiesInst = new ScalarUDFReturnTypePropertiesDB2(VsConnectionInst);
      return UIParamPropertiesInst;
      }
    public override UIPropertyClass CreateUITableRtnTypePropertyInst()
       {
      UIParamPropertiesInst = new TableUDFReturnTypePropertiesDB2(VsConnectionInst);
        return UIParamPropertiesInst;
   }
    public override UIPropertyClass CreateUIColumnPropertyInst()
    {
      // Asking for OLE DB column properties reuses the same field, which discards any parameter or
      // return-type properties created before.
      UIParamPropertiesInst = new OLEDBTblFnColumnPropertiesDB2(VsConnectionInst);
      return UIParamPropertiesInst;
      }

     /// <summary>
     /// Runs the base customization first. It then makes sure a PARMNAME column exists and gives
     /// every parameter row with a blank name a placeholder built from its type name; for example,
     /// a nameless INTEGER parameter is shown as "&lt;INTEGER&gt;". A null table is rejected with
     /// ArgumentException before anything else runs.
     /// </summary>
     protected override void customizeVSDataTableDetails(ref DataTable dt)
       {
        if(dt == null)
            throw new System.ArgumentException("customizeVSDataTable");
        base.customizeVSDataTableDetails(ref dt);
        if(dt.Columns ["PARMNAME"] ==null)
            dt.Columns.Add("PARMNAME");
        foreach (DataRow drCurRow in dt.Rows)
          {
            // A DBNull name converts to an empty string, so rows with no name at all get the
            // placeholder too, including every row when the column was only just added.
            if(drCurRow["PARMNAME"].ToString().Trim().Length == 0)
             drCurRow["PARMNAME"] = "<" + drCurRow["TYPENAME"].ToString().Trim() + ">";
          }
       }

    /// <summary>
    /// Builds the run command for the function (a table-function command when type is "T", a scalar
    /// one for any other value) and passes its underlying database command to MSWebServiceProvider.
    /// The specific name is uppercased for the lookup, and the provider's result is returned
    /// unchanged.
    /// </summary>
    public override bool DeployMSWebService(string schemaName, string objectName, string specificname,string type)
      {
       VSCommand vsCmd = null;
       if(type != "T")
          vsCmd = VsConnectionInst.FuncFolderProvider.GetRunRoutineCmdScalarUDF(schemaName, specificname.ToUpper(), objectName);
        else
          vsCmd = VsConnectionInst.FuncFolderProvider.GetRunRoutineCmdTableUDF(schemaName, specificname.ToUpper(), objectName);
       return VsConnectionInst.MSWebServiceProvider.DeployMSWebService(schemaName, objectName,vsCmd.DbCommandInst);
      }
    /// <summary>
    /// Uses the same type selection as DeployMSWebService, but looks up the run command by schema
    /// and object name only, with no specific name, and hands it to IBMWebServiceProvider.
    /// </summary>
    public override bool DeployIBMWebService(string schemaName, string objectName, string type)
      {
       VSCommand vsCmd = null;
       if(type != "T")
          vsCmd = VsConnectionInst.FuncFolderProvider.GetRunRoutineCmdScalarUDF(schemaName, objectName);
        else
          vsCmd = VsConnectionInst.FuncFolderProvider.GetRunRoutineCmdTableUDF(schemaName, objectName);
       return VsConnectionInst.IBMWebServiceProvider.DeployIBMWebService(schemaName, objectName,vsCmd.DbCommandInst);
      }

    /// <summary>
    /// Reports whether the stored SQL body of the original function differs from the edited one. It
    /// gives false at once when either function is null, or when both bodies are null or both are
    /// empty.
    /// </summary>
    public bool isSQLBodyDirty(VSIBMFunction orig_FN, VSIBMFunction cur_FN)
    {
      bool isDirty = false;
      string origValue;
      DataConn dbConn = orig_FN == null ? null : orig_FN.Parent as DataConn;
      // These locals refer to the same objects as the arguments, so the platform trimming below
      // rewrites orig_FN's RoutineBody in place, and the caller sees the trimmed body afterwards.
      VSIBMRoutine origRoutine = orig_FN;
      VSIBMRoutine curRoutine = cur_FN;
      // On OS390 and AS400 the stored body is trimmed before comparison so that platform-specific
      // preamble does not register as a change.
      if (dbConn != null && (dbConn.DbPlatformName.ToUpper() == "OS390" || dbConn.DbPlatformName.ToUpper() == "AS400"))
         origRoutine.RoutineBody = removeiSeriesSpecificValuesFromFuncSp(origRoutine.RoutineBody);

      if (cur_FN == null || orig_FN == null)
         return isDirty;
      if (origRoutine.RoutineBody == null && curRoutine.RoutineBody == null)
         return isDirty;
      if (origRoutine.RoutineBody.Length == 0 && curRoutine.RoutineBody.Length == 0)
         return isDirty;

      origValue = "";
      if (origRoutine.RoutineBody == null || curRoutine.RoutineBody == null)
         isDirty = true;
      else
      {
         origValue = IBM.Data.Tools.GUI.Designers.IBMVSDesignerUtilities.LocateSPBody(origRoutine.RoutineBody);
         // The original body is first reduced by LocateSPBody, while the current body is compared
         // as given. Case is significant here, so a change in letter case alone counts as an edit.
         if ((String.Compare(origValue,curRoutine.RoutineBody,false) != 0))
            isDirty = true;
      }
      return (isDirty);
   }

    /// <summary>
    /// Keeps the text from the first "--" comment if that comment comes before "RETURN " or there is
    /// no "RETURN ". Otherwise it keeps the text from "RETURN " onward, or the whole text when it
    /// has neither; a function without a body keeps none. For example, "XYZ RETURN 1" becomes
    /// "RETURN 1".
    /// </summary>
    private string removeiSeriesSpecificValuesFromFuncSp(string sp)
    {
      if (sp == null)
        return sp;
      // Both searches run on an uppercased copy, so "Return " or "return " also match, while the
      // substring is cut from the original text and keeps its case. For example, "ABC -- x RETURN
      // 1" becomes "-- x RETURN 1", because the comment comes first.
      int returnIndex = sp.ToUpper().IndexOf("RETURN ");
      int commentIndex = sp.ToUpper().IndexOf("--");
      if (commentIndex != -1 && (returnIndex > commentIndex || returnIndex == -1))
      {
      return sp.Substring(commentIndex);
      }
      else
      {
      return returnIndex == -1 ? sp : sp.Substring(returnIndex);
      }
     }

    /// <summary>
    /// Picks one of three builders by the runtime type of dbObject. The OLE DB and web-service
    /// types are tested first because both also convert to VSIBMFunction, so a general test placed
    /// earlier would catch them. Each branch gathers every validation message instead of stopping
    /// at the first, still finishes the script, and then throws if msg is non-empty.
    /// </summary>
    public override string GetCreateDDL (VSIBMO.IFunction dbObject)
      {
      string function;
      // Clearing msg here discards any text a caller or a previous call left in it.
      msg = "";
      function = "";
      VSIBMOLEDBFunction       oledbFN = dbObject as VSIBMOLEDBFunction      ;
      VSIBMWebServiceFunction  wsFN    = dbObject as VSIBMWebServiceFunction ;
      VSIBMFunction            FN      = dbObject as VSIBMFunction           ;

      if (oledbFN != null)
        {
        VSIBMOLEDBFunction oledbParts = oledbFN;
        DataConn conn = oledbFN.Parent as DataConn;
        // The dot is added only for a non-blank schema. A null schema concatenates as an empty
        // string, so the name goes out unqualified.
        string schemaPrefix = oledbFN.SchemaName;
        if (schemaPrefix != null && schemaPrefix.Trim().Length != 0)
          schemaPrefix += ".";
        if (!VSStringUtil.HasValue(oledbFN.Name))
          msg += CNLS.loadString("OLEDB_FN_VALID_MISSING_NAME") + "\r\n";
        // The OLE DB table function is declared with no arguments, hence the empty parameter list.
        function = "CREATE FUNCTION " + schemaPrefix + oledbFN.Name + " ()\r\n";

        // The provider counts as missing when ExternalName is null, empty or ends in "!".
        if (oledbParts.ExternalName == null || oledbParts.ExternalName.Length == 0 || oledbParts.ExternalName.EndsWith("!"))
          msg += CNLS.loadString("OLEDB_FN_VALID_MISSING_Provider") + "\r\n";
        if (oledbParts.ExternalName != null && oledbParts.ExternalName.Length > 0)
          {
          // Source data counts as missing when the first and last "!" are adjacent. For example,
          // "prov!!" gives indexes 4 and 5, so it adds this message as well as the provider
          // message above. With a single "!" the two indexes are equal and no source-data message
          // is added.
          int indexFirst = oledbParts.ExternalName.IndexOf('!');
          int indexLast = oledbParts.ExternalName.LastIndexOf('!');
          if (indexFirst == indexLast - 1)
            msg += CNLS.loadString("OLEDB_FN_VALID_MISSING_SRCDATA") + "\r\n";
          }
        else
          msg += CNLS.loadString("OLEDB_FN_VALID_MISSING_SRCDATA") + "\r\n";

        if (oledbParts.ReturnsClause == null || oledbParts.ReturnsClause.Length == 0)
          msg += CNLS.loadString("OLEDB_FN_VALID_NO_COL_SEL") + "\r\n";
        else
          {
          // Scans the quoted column names in ReturnsClause and checks the character two positions
          // past each closing quote, where a type should begin; a "," or ")" there means a column
          // has no type. For "A" INTEGER, "B" VARCHAR(5)) the first closing quote is at 2 and
          // index 4 holds I. The next opening quote at 13 gives nStart 14, the closing quote at
          // 15, and index 17 holds V. No further quote makes nStart 0, which ends the loop. The
          // loop also stops at the first missing type.
          bool missingType = false;
          int nEnd = 0;
          int nStart = 1;
          while (nStart < oledbParts.ReturnsClause.Length && !missingType && nStart > 0)
            {
            missingType = true;
            nEnd = oledbParts.ReturnsClause.IndexOf('"', nStart);
            if (oledbParts.ReturnsClause.Substring(nEnd + 2, 1).Equals(","))
              msg += CNLS.loadString("USER_ERROR_COLUMN_DATATYPE") + "\r\n";
            else if (oledbParts.ReturnsClause.Substring(nEnd + 2, 1).Equals(")"))
              msg += CNLS.loadString("USER_ERROR_COLUMN_DATATYPE") + "\r\n";
            else
              missingType = false;
            nStart = oledbParts.ReturnsClause.IndexOf('"', nEnd + 1) + 1;
            }
          }

        // No closing parenthesis is added after the clause, so the clause text itself must supply
        // it.
        function += "RETURNS TABLE( " + oledbParts.ReturnsClause + "\r\n";
        function += "LANGUAGE " + oledbParts.Language + "\r\n";
        if (oledbParts.GetSpecificName() != null && oledbParts.GetSpecificName().Length != 0)
          function += "SPECIFIC " + schemaPrefix + oledbParts.GetSpecificName() + "\r\n";
        function += "EXTERNAL NAME " + oledbParts.ExternalName + "\r\n";
        // A separator follows each optional part whether or not that part was written, so the
        // script always has the same slots in order: function, comment, view, view follow-up
        // statements, table, table follow-up statements, and then privileges when present.
        function += "\r\n" + Core.StatementSeparator + "\r\n";
        if (oledbFN.Comment != null && oledbFN.Comment.Length != 0)
          function += "COMMENT ON FUNCTION " + schemaPrefix + oledbFN.Name + " IS '" + SQLIdentifierFormatter.FormatUserComment(oledbFN.Comment) + "'\r\n";
        function += "\r\n" + Core.StatementSeparator + "\r\n";

        if (oledbParts.CreateViewStatement != null && oledbParts.CreateViewStatement.Length != 0)
          {
          if (oledbParts.CreateViewStatement.Substring(12, 1).Equals("\r"))
            msg += CNLS.loadString("OLEDB_FN_MISSING_VIEW_NAME") + "\r\n";
          function += oledbParts.CreateViewStatement + "\r\n";
          }
        function += Core.StatementSeparator + "\r\n";
        if (oledbParts.ViewFollowingStatements != null && oledbParts.ViewFollowingStatements.Length != 0)
          function += oledbParts.ViewFollowingStatements + "\r\n";
        function += Core.StatementSeparator + "\r\n";
        if (oledbParts.CreateTableStatement != null && oledbParts.CreateTableStatement.Length != 0)
          {
          if (oledbParts.CreateTableStatement.Substring(13, 1).Equals("\r"))
            msg += CNLS.loadString("OLEDB_FN_MISSING_TABLE_NAME") + "\r\n";
          function += oledbParts.CreateTableStatement + "\r\n";
          }
        function += Core.StatementSeparator + "\r\n";
        if (oledbParts.TableFollowingStatements != null && oledbParts.TableFollowingStatements.Length != 0)
          function += oledbParts.TableFollowingStatements;

        // Grants the function's full privilege list. Errors from this call go into msg, so the
        // check just below reports them.
        string privileges = constructAlterPrivilegesSql(conn, oledbParts);
        if (VSStringUtil.HasValue(privileges))
          function += privileges + "\r\n" + Core.StatementSeparator;

        if (msg.Length != 0)
          {
          VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMP_DDLGEN_ERROR).TraceError, msg);
          VsaiDB2Trace.FncData(44,1,msg);
          throw new VSCreateDDLException(msg,function);
          }
        return function;
        }
      else if (wsFN != null)
        {
        // The web-service function is the same object viewed as VSIBMFunction, used for the
        // specific name, the external name and the privileges.
        VSIBMFunction wsParts = wsFN;
        DataConn wsConn = wsFN.Parent as DataConn;
        string wsSchema = wsFN.SchemaName;
        if (wsSchema != null && wsSchema.Trim().Length != 0)
          wsSchema += ".";
        if (!VSStringUtil.HasValue(wsFN.Name))
          msg += CNLS.loadString("OLEDB_FN_VALID_MISSING_NAME") + "\r\n";
        function = "CREATE FUNCTION " + wsSchema + wsFN.Name + " (\r\n";

        string parameters = null;
        // Each parameter that has an entry in the type map is declared as CHARACTER(100), and
        // names missing from the map are left out. The trailing ",\r\n" (three characters) is cut
        // from the last entry; names X and Y give "X CHARACTER(100),\r\nY CHARACTER(100)".
        if (wsFN.GetParameterNames().Count != 0)
          {
          foreach (string paramName in wsFN.GetParameterNames())
            {
            string paramType = null;
            if (wsFN.GetParameterTypes().TryGetValue(paramName, out paramType))
              {
              paramType = "CHARACTER";
              parameters += paramName + " CHARACTER";
              if (String.Compare(paramType, "varchar", true) == 0 || String.Compare(paramType, "CHARACTER", true) == 0)
                parameters += "(100)";
              parameters += ",\r\n";
              }
            }
          function += parameters.Substring(0, parameters.Length - 3);
          }
        function += ")";
        // A web-service function with no parameters is still scripted, but this message makes the
        // build throw.
        if (wsFN.GetParameterNames() == null || wsFN.GetParameterNames().Count == 0)
          msg += CNLS.loadString("wsFuncSaveProblem1") + "\r\n";
        function += " \r\nRETURNS  CLOB (4000) \r\n";

        // Without a specific name, the function's own name is used, unqualified.
        if (wsParts.GetSpecificName() != null && wsParts.GetSpecificName().Length != 0)
          function += "SPECIFIC " + wsSchema + wsParts.GetSpecificName() + "\r\n";
        else
          function += "SPECIFIC " + wsFN.Name + "\r\n";
        if (wsParts.ExternalName != null && wsParts.ExternalName.Length != 0)
          function += "EXTERNAL NAME " + wsParts.ExternalName + "\r\n";

        // The body is a single BEGIN ATOMIC block. It returns db2xml.SOAPHTTPC, called with the
        // consumer's protocol description, a second argument built from the operation name, and a
        // SOAP 1.2 envelope, selected from sysibm.sysdummy1.
        function += " F1: BEGIN ATOMIC\r\n";
        function += "return select db2xml.SOAPHTTPC('" + wsConn.VsConnInst.IBMWebServiceConsumer.ProtocolDescription + "'\r\n";
        function += ",";

        string envelope = null;
        string returnValues = null;
        string envelopeStart = "'<soap12:Envelope ";
        string xsiNamespace = " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"";
        string xsdNamespace = " xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"";
        string soapNamespace = " xmlns:soap12=\"http://www.w3.org/2003/05/soap-envelope\">";
        string bodyStart = " <soap12:Body><Select xmlns=\"http://tempuri.org/\">";
        string returnType = " <rt>VARCHAR</rt>";
        string bodyEnd = " </Select></soap12:Body></soap12:Envelope>'";
        // "Select" in the body start and end is a placeholder for the element name. Replacing it
        // makes the envelope wrap the arguments in an element named after the operation; an
        // operation GetQuote gives <GetQuote ...> and </GetQuote>.
        bodyStart = bodyStart.Replace("Select", wsFN.GetOperationName());
        bodyEnd = bodyEnd.Replace("Select", wsFN.GetOperationName());
        function += "'http://tempuri.org/" + wsFN.GetOperationName() + "',";
        // The envelope is one SQL string literal, opened by the quote in envelopeStart and closed
        // by the one in bodyEnd, with "<rt>VARCHAR</rt>" as the slot for the arguments.
        envelope = envelopeStart + xsiNamespace + xsdNamespace + soapNamespace + bodyStart + returnType + bodyEnd;

        if (wsFN.GetParameterNames() != null && wsFN.GetParameterNames().Count != 0)
          {
          foreach (string paramName in wsFN.GetParameterNames())
            {
            string paramType = null;
            if (wsFN.GetParameterTypes().TryGetValue(paramName, out paramType))
              returnValues += "|| '<" + paramName + ">' || TRIM(L ' ' From " + paramName + ")|| '</" + paramName + ">'";
            }
          if (returnValues != null)
            {
            // These three cuts remove the leading "|| " and the first quote, then the final quote,
            // so that the fragment closes and reopens the envelope's own literal. For one
            // parameter X, the fragment "|| '<X>' || TRIM(L ' ' From X)|| '</X>'" becomes "<X>' ||
            // TRIM(L ' ' From X)|| '</X>", and the envelope then reads '...<X>' || TRIM(L ' ' From
            // X)|| '</X>...'.
            returnValues = returnValues.Substring(3, returnValues.Length - 3);
            returnValues = returnValues.Substring(1, returnValues.Length - 1);
            returnValues = returnValues.Substring(0, returnValues.Length - 1);
            }
          // If no name was found in the type map, returnValues stays null, and replacing with null
          // simply removes the slot.
          envelope = envelope.Replace("<rt>VARCHAR</rt>", returnValues);
          }
        else
          envelope = envelope.Replace("<rt>VARCHAR</rt>", "");
        function += envelope;
        function += ") from sysibm.sysdummy1;\r\n END \r\n";
        function += "\r\n" + Core.StatementSeparator + "\r\n";

        if (wsFN.Comment != null && wsFN.Comment.Length != 0)
          function += "COMMENT ON FUNCTION " + wsSchema + wsFN.Name + " IS '" + SQLIdentifierFormatter.FormatUserComment(wsFN.Comment) + "'\r\n";
        function += "\r\n" + Core.StatementSeparator + "\r\n";

        string wsPrivileges = constructAlterPrivilegesSql(wsConn, wsParts);
        if (VSStringUtil.HasValue(wsPrivileges))
          function += wsPrivileges + "\r\n" + Core.StatementSeparator;

        if (msg.Length != 0)
          {
          VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMP_DDLGEN_ERROR).TraceError, msg);
          VsaiDB2Trace.FncData(44,2,msg);
          throw new VSCreateDDLException(msg,function);
          }
        return function;
        }
      else
        {
        // The general branch takes its connection from the parent. GetSignature supplies the name
        // and parameter list and reports naming problems through nameError, which is appended to
        // msg as it stands.
        IBM.Data.Tools.IBMObjects.DataConn conn = FN.Parent as DataConn;
        if (!VSStringUtil.HasValue(FN.Name))
          msg += CNLS.loadString("OLEDB_FN_VALID_MISSING_NAME") + "\r\n";
        string nameError = "";
        string szFname = FN.GetSignature(conn.VsConnInst, out nameError);
        if (nameError != null && nameError.Length != 0)
          msg += nameError;
        string schemaPrefix = FN.SchemaName;
        if (schemaPrefix != null && schemaPrefix.Trim().Length != 0)
          schemaPrefix += ".";
        // The schema prefix computed above is used only for the SPECIFIC clause, since the
        // signature already names the function.
        function = "CREATE FUNCTION " + szFname +  "\r\n";

        string returnError = "";
        string returnType = FN.GetReturnType(conn.VsConnInst, out returnError);
        string paramNameError = CNLS.loadString("USER_ERROR_PARAM_NAME") + "\r\n";
        // When GetReturnType reports the generic parameter-name message, a scalar function drops
        // it, and a table function gets the return-type-name message in its place. Other errors
        // pass through unchanged.
        if (returnError.Equals(paramNameError))
          {
          if (FN.FunctionType.Equals("Scalar"))
            returnError = "";
          else if (FN.FunctionType.Equals("Table"))
            returnError = CNLS.loadString("USER_ERROR_RTNTYPE_NAME");
          }
        if (returnError != null && returnError.Length != 0)
          msg += returnError;

        if (returnType == null)
          msg += CNLS.loadString("FD_USER_ERROR_NO_RTNTYPES") + "\r\n";
        else if (FN.FunctionType.Equals("Scalar"))
          {
          // For a scalar function, the leading part of the return-type text is removed. Normally
          // this is everything through the first space, so "R INTEGER" becomes "INTEGER". When the
          // text contains the timestamp-with-time-zone type name, that name's length plus one is
          // removed from the start instead.
          if (returnType.IndexOf(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE) > -1)
            returnType = returnType.Remove(0, (VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE.Length) + 1);
          else
            returnType = returnType.Remove(0, returnType.IndexOf(" ") + 1);
          function += "RETURNS " + returnType.Trim() + "\r\n";
          // The generated clause is written back to ReturnsClause, so building DDL changes the
          // object passed in.
          FN.ReturnsClause = "RETURNS " + returnType.Trim();
          }
        else
          {
          function += "RETURNS TABLE ( " + returnType + ")\r\n";
          FN.ReturnsClause = "RETURNS TABLE ( " + returnType + ")";
          }

        if (FN.Language != null && FN.Language.Length != 0)
          function += "LANGUAGE " + FN.Language + "\r\n";
        if (FN.ExternalName != null && FN.ExternalName.Length != 0)
          function += "EXTERNAL NAME " + FN.ExternalName + "\r\n";
        if (FN.GetSpecificName() != null && FN.GetSpecificName().Length != 0)
          function += "SPECIFIC " + schemaPrefix + FN.GetSpecificName() + "\r\n";
        // RoutineBody is appended as stored, with no separator after it. Separators follow only
        // when privileges are added.
        function += FN.RoutineBody + "\r\n";

        string privileges = constructAlterPrivilegesSql(conn, FN);
        if (VSStringUtil.HasValue(privileges))
          function += privileges + "\r\n" + Core.StatementSeparator;

        if (msg.Length != 0)
          {
          VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMP_DDLGEN_ERROR).TraceError, msg);
          VsaiDB2Trace.FncData(44,3,msg);
          throw new VSCreateDDLException(msg,function);
          }
        return function;
        }
      }

    /// <summary>
    /// Returns null when either object is not a VSIBMFunction. A changed definition or SQL body
    /// yields a drop of the original followed by a create of the edited function. Otherwise only
    /// grant/revoke statements for the privilege differences are produced, and the result stays
    /// null when there are none.
    /// </summary>
    public override string GetAlterDDL(VSIBMO.IFunction oldDbObject, VSIBMO.IFunction newDbObject) 
      {
      string alterFunctionDDL = null;
      VSIBMFunction dirty_FN = null, orig_FN = null;
      string szAlterPrivilegesDDL = null;
      msg = "";
      try 
      {
       dirty_FN = newDbObject as VSIBMFunction;
       orig_FN = oldDbObject as VSIBMFunction;
       if (orig_FN == null || dirty_FN == null)
         return null;

       if (dirty_FN.IsDefinitionChanged(orig_FN) || isSQLBodyDirty(orig_FN,dirty_FN))
         {
           // alterFunctionDDL starts as null, and concatenating null in C# gives an empty string,
           // so the script opens with a line break and a separator.
           alterFunctionDDL = alterFunctionDDL + "\r\n" + Core.StatementSeparator + "\r\n";
           // The drop sits between script options that turn errors off and then back on, so the
           // create that follows runs under the normal setting.
           alterFunctionDDL += "-- <ScriptOptions errors= \"off\"/>";
           alterFunctionDDL = alterFunctionDDL + "\r\n" + Core.StatementSeparator + "\r\n";
           alterFunctionDDL += this.GetDropDDL(orig_FN);
           alterFunctionDDL += "-- <ScriptOptions errors= \"on\"/>";
           alterFunctionDDL = alterFunctionDDL + "\r\n" + Core.StatementSeparator + "\r\n";
           // If GetCreateDDL throws, its partial script is appended in the catch below. The
           // messages it left in msg then make this method throw again at the end, carrying the
           // whole alter script.
           alterFunctionDDL+= this.GetCreateDDL(dirty_FN);
         }
       else
         {                
           szAlterPrivilegesDDL = constructAlterPrivilegesSql(orig_FN, dirty_FN);
           if (szAlterPrivilegesDDL != null && szAlterPrivilegesDDL.Trim().Length > 0)
             alterFunctionDDL = alterFunctionDDL + "\n\r" + szAlterPrivilegesDDL;
         }
      }
      catch (VSCreateDDLException e)
        {
          VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_DDLGEN).TraceError, e.StackTrace);
           VsaiDB2Trace.FncData(45,1,e.StackTrace);
          alterFunctionDDL += e.DDL;
        }
      catch (System.Exception se)
        {
          VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_DDLGEN).TraceError, se.StackTrace);
           VsaiDB2Trace.FncData(45,2,se.StackTrace);
          // Any other failure is reported with the script built so far, as a validation error is.
          msg += se.Message + "\r\n";
        }

      // The script passed along can be null when the failure came before anything was appended.
      if (msg.Length > 0)
        {
         IBM.Data.Tools.Utilities.Common.VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_DDLGEN).TraceError, msg);
         IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(45,3,msg);
         throw new VSCreateDDLException(msg,alterFunctionDDL);
        }
      return alterFunctionDDL;
      }


    /// <summary>
    /// Constructs a grant/revoke statement for privileges
    /// </summary>
    /// <param name="oldFn">Function with original privileges def</param>
    /// <param name="newFn">Function with privileges def to migrate towards</param>
    protected string constructAlterPrivilegesSql (VSIBMFunction oldFn, VSIBMFunction newFn)
      {     
       string sqlStmt = "";
       DataConn dbConn = newFn.Parent as DataConn;
       try
        {
         // Nothing is generated unless both privilege lists exist and the new one has at least one
         // entry; the provider then compares the old and new lists. Errors never escape. A
         // VSCreateDDLException adds a heading message, its text and its partial statement, and
         // any other exception adds its message, all through msg for the caller's check.
         if (oldFn.ListOfPrivileges != null && newFn.ListOfPrivileges != null && newFn.ListOfPrivileges.Count > 0)
           {
             VSPrivilege vsPrivRoutineObj = dbConn.VsConnInst.PrivilegeRoutineObjectProvider; 
             if (vsPrivRoutineObj != null)
               sqlStmt += vsPrivRoutineObj.GetGrantRevokeStatement(oldFn.ListOfPrivileges, newFn.ListOfPrivileges, newFn);
           }
      }
      catch (VSCreateDDLException e ) 
        {
          // The break makes this loop run at most once, so it acts as a test that the message is
          // non-empty.
          if (e.Message != null)
          while (e.Message.Length!=0)
            {
              msg +=  CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
              msg +=  e.Message+ "\r\n";
              sqlStmt += e.DDL;
              break;
            }
        }
      catch (System.Exception otherE)
        {
          VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_MISC).TraceError,otherE.StackTrace);
           VsaiDB2Trace.FncData(46,1,otherE.StackTrace);
          msg += otherE.Message + "\r\n";
        }
      return sqlStmt;
      }

    /// <summary>
    /// Builds grant statements for fn's whole privilege list; the create builders use it rather
    /// than the alter path. Nothing is produced when the connection, its VsConnInst or the
    /// privilege provider is null. Errors reach msg the same way as in the other overload.
    /// </summary>
    private string constructAlterPrivilegesSql (DataConn dbConn, VSIBMFunction fn)
      {     
       string sqlStmt = "";
       try
        {

            if(dbConn !=null && dbConn.VsConnInst!=null)
            {
                    VSPrivilege vsPrivRoutineObj = dbConn.VsConnInst.PrivilegeRoutineObjectProvider; 
                     if ( vsPrivRoutineObj!=null)
                        sqlStmt += vsPrivRoutineObj.GetGrantRevokeStatement(fn.ListOfPrivileges, fn);                 
                  }
      }
      catch (VSCreateDDLException e ) 
        {
          // Runs at most once, as in the other overload.
          if (e.Message != null)
          while (e.Message.Length!=0)
            {
              msg +=  CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
              msg +=  e.Message+ "\r\n";
              sqlStmt += e.DDL;
              break;
            }
        }
      catch (System.Exception otherE)
        {
          VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_MISC).TraceError,otherE.StackTrace);
           VsaiDB2Trace.FncData(47,1,otherE.StackTrace);
          msg += otherE.Message + "\r\n";
        }
      return sqlStmt;
      }

    /// <summary>
    /// A null object throws ArgumentException. Otherwise the create script is returned, so
    /// validation problems surface as VSCreateDDLException.
    /// </summary>
    public override string GetSource(VSIBMO.IFunction obj) 
      {
         if(obj == null)
             throw new System.ArgumentException("GetSource");
         return GetCreateDDL(obj);
      }

    /// <summary>
    /// Merges duplicate privilege rows in the catalog XML from the base class. Rows with the same
    /// GRANTEE and GRANTEETYPE are folded into the first, whose EXECUTE value becomes the stronger
    /// of the two as ranked by fnessPrivilegeValues, and the later row is removed.
    /// PRIVILEGEROUTINES is looked for under FUNCTION and then UDF; when neither has it, the base
    /// XML is returned untouched.
    /// </summary>
    public override string GetXmlDbObjectDetailsDeep(string schemaName, string uniqueName)
      {
        string result = base.GetXmlDbObjectDetailsDeep(schemaName, uniqueName);
        XmlDocument mainDoc = new XmlDocument();
        // Parsing happens outside the try, so malformed base XML raises its exception to the
        // caller.
        mainDoc.LoadXml(result);
        try
          {
            
            XmlNode pRoutineNode = null;
            pRoutineNode = mainDoc.SelectSingleNode("NewDataSet/FUNCTION/PRIVILEGEROUTINES");
            if (pRoutineNode == null)
              {
               pRoutineNode = mainDoc.SelectSingleNode("NewDataSet/UDF/PRIVILEGEROUTINES");
             }
            if (pRoutineNode == null)
              {
                return result;
              }

            // Merging works on a separate copy of the privilege element. The main document is
            // changed only at the end, so a failure before then leaves it as loaded.
            string tmpxmlStr = pRoutineNode.OuterXml;
            XmlDocument srcNodes = new XmlDocument();
            srcNodes.LoadXml(tmpxmlStr);
            XmlNodeList allPPrivs = srcNodes.SelectNodes("PRIVILEGEROUTINES/PRIVILEGEROUTINE");

            // The count is taken once, and the list keeps rows already removed as duplicates.
            // Their ParentNode is null, which is how the outer loop recognises and skips them.
            int totalDupes = allPPrivs.Count;

            for (int ctr = 0; ctr < totalDupes; ctr++)
                {
                string newPriv = null;
                XmlNode nodeA = allPPrivs[ctr];
                if (nodeA == null || nodeA.ParentNode == null)
                    continue;

                XmlNode ffPNode=  null;
                string pGrantValueA = null, pGrantTypeA =null;

                ffPNode = nodeA.SelectSingleNode("GRANTEE");
                if (ffPNode != null)
                    pGrantValueA = ffPNode.InnerXml;
                
                ffPNode = null;
                ffPNode = nodeA.SelectSingleNode("GRANTEETYPE");
                if (ffPNode != null)
                  pGrantTypeA = ffPNode.InnerXml;

                for (int ctrB = ctr+1; ctrB < totalDupes; ctrB++)
                   {
                    XmlNode nodeB = allPPrivs[ctrB];
                    if (nodeB == null)
                        continue;
                    string pGrantValueB = null, pGrantTypeB = null;

                    ffPNode = null;
                    ffPNode = nodeB.SelectSingleNode("GRANTEE");
                    if (ffPNode != null)
                      pGrantValueB = ffPNode.InnerXml;

                    ffPNode = null;
                    ffPNode = nodeB.SelectSingleNode("GRANTEETYPE");
                    if (ffPNode != null)
                      pGrantTypeB = ffPNode.InnerXml;

                    if ((pGrantValueA.Equals(pGrantValueB)) && (pGrantTypeA.Equals(pGrantTypeB)))
                        {
                            string pExecValueA = null, pExecValueB = null;
                            ffPNode = null;
                            ffPNode = nodeA.SelectSingleNode("Execute".ToUpper());
                            if (ffPNode != null)
                              pExecValueA = ffPNode.InnerText;

                            ffPNode = null;
                            ffPNode = nodeB.SelectSingleNode("Execute".ToUpper());
                            if (ffPNode != null)
                              {
                                pExecValueB = ffPNode.InnerText;
                                // For example, row A with EXECUTE "Y" and a duplicate B with "G"
                                // leaves A at "G". If B has no EXECUTE element, A keeps its value,
                                // but B is removed either way.
                                fnessPrivilegeValues(pExecValueA, pExecValueB, out newPriv);                           
                                nodeA.SelectSingleNode("Execute".ToUpper()).InnerText = newPriv;
                              }
                            nodeB.ParentNode.RemoveChild(nodeB);
                        }                          
                    }                   
                }

            // The original element is removed, and the merged copy is appended as the last child
            // of FUNCTION, or of UDF when there is no FUNCTION element.
            pRoutineNode.ParentNode.RemoveChild(pRoutineNode);
            XmlNode newNode = mainDoc.ImportNode(srcNodes.DocumentElement, true);
            XmlNode dupePriv = mainDoc.DocumentElement.SelectSingleNode("FUNCTION");
            if (dupePriv == null)
                dupePriv = mainDoc.DocumentElement.SelectSingleNode("UDF");
            if (dupePriv != null)
                dupePriv.AppendChild(newNode);                             
        }
         catch (System.Exception otherE)
         {
            // On any failure the error is logged and the document is returned in whatever state it
            // had reached.
            VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_MISC).TraceError,"Error in massaging xml for duplicates for Privileges in VSfnDB2 ");
            VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_MISC).TraceError,otherE.Message);
             VsaiDB2Trace.FncData(48,1,otherE.Message);
          }
        return mainDoc.OuterXml;
      }
    /// <summary>
    /// Ranks privilege flags G above Y above anything else, comparing without case. Equal values
    /// give the first as written, and a first value of "G" wins. A first value of "Y" gives "G"
    /// only when the second is "G", and "Y" otherwise; any other first value yields the second. For
    /// example, "N" and "Y" give "Y", and "y" and "Y" give "y".
    /// </summary>
    public void fnessPrivilegeValues(string origValue, string availValue, out string value)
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
     }
   /// <summary>
   /// Returns a COMMENT ON statement only when the function has a non-blank comment, and null
   /// otherwise. The statement ends with the configured statement terminator, or "@" when none is
   /// set. A null object and any exception are logged and give null rather than throwing.
   /// </summary>
   public override string GetComments(VSIBMO.IFunction dbObject) 
      {
      string validTerminator;
      string tmp;
      // tmp starts as null, so the += below leaves just the statement text.
      tmp = null;
      try 
        {
      VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.COMP_DDLGEN).TraceInfo);
      VsaiDB2Trace.FncEntry(49);
      if (dbObject == null)
        {
        VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_DDLGEN).TraceError,"Function object is null");
        VsaiDB2Trace.FncData(49,1,"Function object is null");
        return null;
        }
      if (!VSTerminatorSetting.TryGetStatementTerminator(out validTerminator))
        validTerminator = "@";
      if (dbObject.Comment != null && dbObject.Comment.Trim().Length != 0)
        tmp += buildCommentOnStmt(dbObject, validTerminator);
        }
      catch (System.Exception e)
        {
        VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_DDLGEN).TraceError,"Error in code generation for comments");
        VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_DDLGEN).TraceError,e.Message);
         VsaiDB2Trace.FncData(49,2,e.Message);
        }
      VsaiDB2Trace.FncRetcode(49,0);
      VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_DDLGEN).TraceError,tmp);
      return tmp;
      }

    /// <summary>
    /// Uses the same terminator rule, but writes a statement for the new object only when
    /// IsPropertyChanged reports that the comment changed. Both objects must be non-null, otherwise
    /// the result is null.
    /// </summary>
    public override string GetComments(VSIBMO.IFunction oldDbObject, VSIBMO.IFunction newDbObject) 
      {
      string validTerminator;
      string tmp = null;      

      try 
        {
      VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.COMP_DDLGEN).TraceInfo);
      VsaiDB2Trace.FncEntry(49);

      if (oldDbObject == null || newDbObject == null)
        {
      VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_DDLGEN).TraceError,"Function object is null");
      VsaiDB2Trace.FncData(49,3,"Function object is null");
          return null;
        }
      if (!VSTerminatorSetting.TryGetStatementTerminator(out validTerminator))
        validTerminator = "@";
      if (IBM.Data.Tools.Utilities.Common.UIUtilities.IsPropertyChanged(oldDbObject.Comment, newDbObject.Comment)) 
        tmp += buildCommentOnStmt(newDbObject, validTerminator);
       }
      catch (System.Exception e)
        {
        VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_DDLGEN).TraceError,"Error in code generation for comments");
        VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_DDLGEN).TraceError,e.Message);
         VsaiDB2Trace.FncData(49,4,e.Message);
        }
      VsaiDB2Trace.FncRetcode(49,0);
      VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.COMP_DDLGEN).TraceError,tmp);
      return tmp;
      }
    /*
    * Construct a 'COMMENT ON FUNCTION' statement for the Comment property of
    * the function, followed by the statement terminator.
    */   

    private string buildCommentOnStmt (VSIBMO.IFunction dbObject, string terminator) 
      {
        string tmp;
        tmp = null;
        VSIBMFunction tfn = dbObject as VSIBMFunction;
        if (tfn == null && terminator == null)
          return tmp;
        // With a specific name, the statement targets SPECIFIC FUNCTION with the schema and
        // specific name formatted by NameFormatter. Otherwise it uses the schema-prefixed quoted
        // function name. In both cases the comment text goes through FormatUserComment before it
        // is placed between single quotes.
        if (tfn.GetSpecificName() != null && tfn.GetSpecificName().Length != 0)
          {
            tmp += "COMMENT ON SPECIFIC FUNCTION " + IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(tfn.SchemaName, tfn.GetSpecificName(), null) + " IS '" + SQLIdentifierFormatter.FormatUserComment(tfn.Comment) + "'\r\n" + terminator + "\r\n";
            return tmp;
          }
        tmp += "COMMENT ON FUNCTION ";
        if (tfn.SchemaName != null && tfn.SchemaName.Length != 0)
          tmp = tmp + tfn.SchemaName + ".";
        tmp += tfn.GetQuotedName() + " IS '" + SQLIdentifierFormatter.FormatUserComment(tfn.Comment) + "'\r\n" + terminator + "\r\n";
        return tmp;
      }

    /// <summary>
    /// Completes a "Select schema.name(" command that runs a function: appends one parameter
    /// marker for each input parameter (ROWTYPE P or B in the function's parameter rows, read by
    /// GetDbObjectDetails with the catalog names) and gives the command a parameter named as the
    /// function's, typed from its catalog type name, which the host fills in before it runs the command.
    /// </summary>
    protected void fixRunRtnCmd(ref VSCommand cmd, string schemaName, string specificName)
    {
      // The parameter rows are read afresh from GetDbObjectDetails on each call.
      DataTable parms = GetDbObjectDetails(schemaName, specificName).GetDataTable();
      string markers = "";
      foreach (DataRow row in parms.Rows)
      {
        // Without a ROWTYPE column, every row counts as input. Rows of any other type are skipped
        // and add no marker.
        string rowType = parms.Columns.Contains("ROWTYPE") ? Convert.ToString(row["ROWTYPE"]).Trim() : "P";
        if (rowType != "P" && rowType != "B")
          continue;
        VSParameter parm = cmd.CreateParameter();
        parm.DbParameterInst.ParameterName = Convert.ToString(row["PARMNAME"]).Trim();
        parm.DbParameterInst.Direction = ParameterDirection.Input;
        // Without a TYPENAME column, the parameter's type is left as CreateParameter made it.
        if (parms.Columns.Contains("TYPENAME"))
          VsConnectionInst.SetParameterTypeFromDatabaseType(Convert.ToString(row["TYPENAME"]).Trim(), ref parm);
        cmd.DbCommandInst.Parameters.Add(parm.DbParameterInst);
        // Markers are joined by ", ", so two input rows add "?, ?" and no input rows add nothing.
        markers += (markers.Length == 0 ? "?" : ", ?");
      }
      // Only the markers are appended; the text before them is whatever the caller put in the
      // command.
      cmd.DbCommandInst.CommandText += markers;
    }
  }
}
