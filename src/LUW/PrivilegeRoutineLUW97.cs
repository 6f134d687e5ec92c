/*
 * Builds the query that lists who may execute one routine, and the SQL name used to refer to a
 * routine object. GetDbObjectDetails keeps only the part of the schema name before the first dot
 * and checks that both names are non-empty. It then queries SYSCAT.ROUTINEAUTH for functions or
 * procedures, depending on VSCacheElementStr. GetObjectName picks a PROCEDURE or FUNCTION form,
 * either plain or SPECIFIC, from the object's runtime type and whether a specific name is set.
 * Schema and module qualifiers are added only when they are not blank.
 */
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2.LUW;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
  public class PrivilegeRoutineLUW97 : PrivilegeRoutineLUW
  {
    public PrivilegeRoutineLUW97(VSConnection vsConnection) : base(vsConnection)
    {
    }
    public override IBM.Data.Tools.Provider.Common.VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
    {
      string strCommand = "", strWhere = "";

      // Remove dbname if added
      if (schemaName != null)
      {
        // Split on '.' keeps only the first piece, so "ABC.DEF" becomes "ABC". A name with no dot
        // passes through unchanged.
        string[] strSchema = schemaName.Split('.');
        schemaName = strSchema[0];
      }
      
      // Checked after the split, so an empty string, which splits to one empty piece, is rejected
      // here too.
      if (schemaName == null || uniqueName == null || 
        schemaName.Length == 0 || uniqueName.Length == 0)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch (VSComponent.ShellDBConnections).TraceError, "ArgumentException: GetDbObjectDetails");
        VsaiDB2Trace.FncData (564, 1, "ArgumentException: GetDbObjectDetails");
        throw new ArgumentException("GetDbObjectDetails");
      }
                        
      strCommand += "SELECT " +
                        "GRANTEE, " +
                        "GRANTEETYPE, " +
                        "EXECUTEAUTH AS EXECUTE " +
                      "FROM SYSCAT.ROUTINEAUTH";
                      
      // Exactly "UDF" selects functions, ROUTINETYPE 'F'. Any other value, including null, selects
      // procedures, ROUTINETYPE 'P'.
      if (VSCacheElementStr.Equals("UDF"))
      {
        // Each single quote is doubled so that names such as O'NEIL stay inside the SQL string
        // literal. Grantees equal to the schema name are left out. Descending GRANTEETYPE lists
        // 'U' rows before 'G' rows.
        strWhere += " WHERE " +
                          "SCHEMA='" + schemaName.Replace("'", "''") + "' and " +
                          "GRANTEE <> '" + schemaName.Replace("'", "''") + "' and " +
                          "SPECIFICNAME = '" + uniqueName.Replace("'", "''") + "' and " +
                          "ROUTINETYPE = 'F' " +
                            "ORDER BY GRANTEETYPE DESC";
      }
      else
      {
        strWhere += " WHERE " +
                          "SCHEMA='" + schemaName.Replace("'", "''") + "' and " +
                          "GRANTEE <> '" + schemaName.Replace("'", "''") + "' and " +
                          "SPECIFICNAME = '" + uniqueName.Replace("'", "''") + "' and " +
                          "ROUTINETYPE = 'P' " +
                            "ORDER BY GRANTEETYPE DESC";
      }
      strCommand += strWhere;
      VSTrace.WriteLineIf(VSTrace.GetTraceSwitch (VSComponent.ExplorerTable).TraceError, strCommand);
      VsaiDB2Trace.FncData (564, 2, strCommand);
      // The base class turns the finished text into a command.
      return base.GetSQLCommand(strCommand);;
    }
    /// <summary>
    /// Type tests run in this order and the first match wins. An object that matches none of the
    /// four types returns null.
    /// </summary>
    public override string GetObjectName(IBM.Data.Tools.IBMObjects.ServerCore dbobj)
    {
      IBM.Data.Tools.IBMObjects.Procedure sp = null;
      IBM.Data.Tools.IBMObjects.UserDefinedFunction720 udf9 = null;
      IBM.Data.Tools.IBMObjects.UserDefinedSystemFunction udf = null;
      IBM.Data.Tools.IBMObjects.UserDefinedFunction func = null;
      string strObjectName = null;
      
      if (dbobj is IBM.Data.Tools.IBMObjects.Procedure)
      {
        sp = dbobj as IBM.Data.Tools.IBMObjects.Procedure;
        // Without a specific name the routine is named by schema and name. For example, schema
        // "S1" and name "P" give "PROCEDURE S1.P".
        if (sp.GetSpecificName() == null || sp.GetSpecificName().Length == 0)
        {
          strObjectName = "PROCEDURE";
          // A schema that is null or only whitespace leaves the name unqualified. A non-blank
          // schema is added exactly as stored, without trimming.
          if (sp.SchemaName == null || sp.SchemaName.Trim().Length == 0)
          {
            strObjectName = strObjectName + " " + sp.Name;
          }
          else
          {
            strObjectName = strObjectName + " " + sp.SchemaName + "." + sp.Name;
          }
        }
        else
        {
          strObjectName = "SPECIFIC PROCEDURE";
          if (sp.SchemaName == null || sp.SchemaName.Trim().Length == 0)
          {
            strObjectName = strObjectName + " " + sp.GetSpecificName();
          }
          else
          {
            // The module name is trimmed and placed between schema and specific name, but only
            // when a schema is present. For example, S1, M and SQL1 give "SPECIFIC PROCEDURE
            // S1.M.SQL1".
            strObjectName = strObjectName + " " + sp.SchemaName + ".";
            if (sp.GetModuleName() != null && sp.GetModuleName().Trim().Length > 0)
            {
              strObjectName = strObjectName + sp.GetModuleName().Trim() + ".";
            }
            strObjectName = strObjectName + sp.GetSpecificName();
          }
        }
      }
      else if (dbobj is IBM.Data.Tools.IBMObjects.UserDefinedFunction720)
      {
        udf9 = dbobj as IBM.Data.Tools.IBMObjects.UserDefinedFunction720;
        if (udf9.GetSpecificName() == null || udf9.GetSpecificName().Length == 0)
        {
          strObjectName = "FUNCTION";
          if (udf9.SchemaName == null || udf9.SchemaName.Trim().Length == 0)
          {
            strObjectName = strObjectName + " " + udf9.Name;
          }
          else
          {
            strObjectName = strObjectName + " " + udf9.SchemaName + "." + udf9.Name;
          }
        }
        else
        {
          // Function branches mirror the procedure ones, except that no module qualifier is added.
          strObjectName = "SPECIFIC FUNCTION";
          if (udf9.SchemaName == null || udf9.SchemaName.Trim().Length == 0)
          {
            strObjectName = strObjectName + " " + udf9.GetSpecificName();
          }
          else
          {
            strObjectName = strObjectName + " " + udf9.SchemaName + "." + udf9.GetSpecificName();
          }
        }
      }
      else if (dbobj is IBM.Data.Tools.IBMObjects.UserDefinedSystemFunction)
      {
        udf = dbobj as IBM.Data.Tools.IBMObjects.UserDefinedSystemFunction;
        if (udf.GetSpecificName() == null || udf.GetSpecificName().Length == 0)
        {
          strObjectName = "FUNCTION";
          if (udf.SchemaName == null || udf.SchemaName.Trim().Length == 0)
          {
            strObjectName = strObjectName + " " + udf.Name;
          }
          else
          {
            strObjectName = strObjectName + " " + udf.SchemaName + "." + udf.Name;
          }
        }
        else
        {
          strObjectName = "SPECIFIC FUNCTION";
          if (udf.SchemaName == null || udf.SchemaName.Trim().Length == 0)
          {
            strObjectName = strObjectName + " " + udf.GetSpecificName();
          }
          else
          {
            strObjectName = strObjectName + " " + udf.SchemaName + "." + udf.GetSpecificName();
          }
        }
      }
      else if (dbobj is IBM.Data.Tools.IBMObjects.UserDefinedFunction)
      {
        func = dbobj as IBM.Data.Tools.IBMObjects.UserDefinedFunction;
        if (func.GetSpecificName() == null || func.GetSpecificName().Length == 0)
        {
          strObjectName = "FUNCTION";
          if (func.SchemaName == null || func.SchemaName.Trim().Length == 0)
          {
            strObjectName = strObjectName + " " + func.Name;
          }
          else
          {
            strObjectName = strObjectName + " " + func.SchemaName + "." + func.Name;
          }
        }
        else
        {
          strObjectName = "SPECIFIC FUNCTION";
          if (func.SchemaName == null || func.SchemaName.Trim().Length == 0)
          {
            strObjectName = strObjectName + " " + func.GetSpecificName();
          }
          else
          {
            strObjectName = strObjectName + " " + func.SchemaName + "." + func.GetSpecificName();
          }
        }
      }
      return strObjectName;
    }
  }
}
