/*
 * Builds the query that lists every individual user holding a privilege anywhere in the database
 * catalog. It unions seven SYSCAT authorization views, each filtered to grantee type 'U', into one
 * column aliased as user. The text is traced under id 563 and turned into a command by the base
 * class.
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
  public class PrivilegeUserLUW : PrivilegeUserDB2
  {
    public PrivilegeUserLUW(VSConnection vsConnection) : base(vsConnection)
    {
    }
    public override IBM.Data.Tools.Provider.Common.VSCommand GetDbObject()
    {
      // Entry tracing. Id 563 pairs this entry with the data trace below.
      VSTrace.EnterIf(VSTrace.GetTraceSwitch (VSComponent.ExplorerTable).TraceInfo);
      VsaiDB2Trace.FncEntry(563);

      // UNION removes duplicates across the views, so a user granted rights on both a table and a
      // package appears once. FOR FETCH ONLY WITH UR makes the read non-updatable at
      // uncommitted-read isolation, so it does not wait on other transactions' locks.
      string strCommand = "SELECT DISTINCT " +
                                "GRANTEE as user " +
                            "FROM SYSCAT.TABAUTH " +
                            "WHERE GRANTEETYPE = 'U' " +
                          "UNION " +
                            "SELECT DISTINCT GRANTEE as user " +
                            "FROM SYSCAT.INDEXAUTH " +
                            "WHERE GRANTEETYPE = 'U' " +
                          "UNION " +
                            "SELECT DISTINCT GRANTEE as user " +
                            "FROM SYSCAT.SCHEMAAUTH " +
                            "WHERE GRANTEETYPE = 'U' " +
                          "UNION " +
                            "SELECT DISTINCT GRANTEE as user " +
                            "FROM SYSCAT.TBSPACEAUTH " +
                            "WHERE GRANTEETYPE = 'U' " +
                          "UNION " +
                            "SELECT DISTINCT GRANTEE as user " +
                            "FROM SYSCAT.ROUTINEAUTH " +
                            "WHERE GRANTEETYPE = 'U' " +
                          "UNION " +
                            "SELECT DISTINCT GRANTEE as user " +
                            "FROM SYSCAT.PACKAGEAUTH " +
                            "WHERE GRANTEETYPE = 'U' " +
                          "UNION " +
                            "SELECT DISTINCT GRANTEE as user " +
                            "FROM SYSCAT.DBAUTH " +
                            "WHERE GRANTEETYPE = 'U' " +
                          "FOR FETCH ONLY WITH UR";

      VsaiDB2Trace.FncData (563, 1, strCommand);
      // The query is also written to the error-level switch, so it shows in traces even when info
      // tracing is off.
      VSTrace.WriteLineIf(VSTrace.GetTraceSwitch (VSComponent.ExplorerTable).TraceError, strCommand);
      return base.GetSQLCommand(strCommand);
    }
  }
}
