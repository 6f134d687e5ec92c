/*
 * Builds the query that lists every group holding a privilege anywhere in the database catalog. It
 * is a union over seven SYSCAT authorization views, each filtered to grantee type 'G', and it
 * returns a single column aliased as group. The finished text is traced and then wrapped into a
 * command by the base class.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
  public class PrivilegeGroupLUW : PrivilegeGroupDB2
  {
    public PrivilegeGroupLUW(VSConnection vsConnection) : base(vsConnection)
    {
    }
    public override IBM.Data.Tools.Provider.Common.VSCommand GetDbObject()
    {
      // Entry tracing. Id 562 pairs this entry with the data trace below.
      VSTrace.EnterIf(VSTrace.GetTraceSwitch (VSComponent.ExplorerTable).TraceInfo);
      VsaiDB2Trace.FncEntry(562);

      // UNION without ALL drops duplicates, so a group granted rights in several views, for
      // example on a table and on a schema, comes back once. FOR FETCH ONLY WITH UR asks for a
      // read-only cursor at uncommitted-read isolation, so the query reads without waiting on
      // other transactions' locks.
      string strCommand = "SELECT DISTINCT " +
                                "GRANTEE as group " +
                            "FROM SYSCAT.TABAUTH " +
                            "WHERE GRANTEETYPE = 'G' " +
                          "UNION " +
                            "SELECT DISTINCT GRANTEE as group " +
                            "FROM SYSCAT.INDEXAUTH " +
                            "WHERE GRANTEETYPE = 'G' " +
                          "UNION " +
                            "SELECT DISTINCT GRANTEE as group " +
                            "FROM SYSCAT.SCHEMAAUTH " +
                            "WHERE GRANTEETYPE = 'G' " +
                          "UNION " +
                            "SELECT DISTINCT GRANTEE as group " +
                            "FROM SYSCAT.TBSPACEAUTH " +
                            "WHERE GRANTEETYPE = 'G' " +
                          "UNION " +
                            "SELECT DISTINCT GRANTEE as group " +
                            "FROM SYSCAT.ROUTINEAUTH " +
                            "WHERE GRANTEETYPE = 'G' " +
                          "UNION " +
                            "SELECT DISTINCT GRANTEE as group " +
                            "FROM SYSCAT.PACKAGEAUTH " +
                            "WHERE GRANTEETYPE = 'G' " +
                          "UNION " +
                            "SELECT DISTINCT GRANTEE as group " +
                            "FROM SYSCAT.DBAUTH " +
                            "WHERE GRANTEETYPE = 'G' " +
                          "FOR FETCH ONLY WITH UR";

      VsaiDB2Trace.FncData (562, 1, strCommand);
      VSTrace.WriteLineIf(VSTrace.GetTraceSwitch (VSComponent.ExplorerTable).TraceError, strCommand);
      // The SQL text is fixed, so no caller input reaches it.
      return base.GetSQLCommand(strCommand);
    }
  }
}
