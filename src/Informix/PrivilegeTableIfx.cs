using System;
using System.Collections;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// Table privileges on Informix servers: the grantees come from informix.systabauth as for
    /// views, and a table also has the Alter, Index and References privileges.
    /// </summary>
    public class PrivilegeTableIfx : PrivilegeViewIfx
    {
        public PrivilegeTableIfx(VSConnection vsConnection) : base(vsConnection)
        {
        }

        public override ArrayList GetPrivileges()
        {
            ArrayList list = base.GetPrivileges();
            try
            {
                ArrayList YN = VSProviderUtil.GetYesNoGrantPrivilegeList();
                list.Add(new VSDBPrivilege("Alter", YN, YN[1].ToString()));
                list.Add(new VSDBPrivilege("Index", YN, YN[1].ToString()));
                list.Add(new VSDBPrivilege("References", YN, YN[1].ToString()));
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IDS).TraceError, e.StackTrace);
            }
            return list;
        }
    }
}
