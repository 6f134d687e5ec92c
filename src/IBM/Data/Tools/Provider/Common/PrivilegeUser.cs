using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the users that hold privileges on a connection's server.</summary>
    public class PrivilegeUser : VSPrivilege
    {
        public PrivilegeUser(VSConnection vsConnection) : base(vsConnection, "PRIVILEGEUSER")
        {
        }
    }
}
