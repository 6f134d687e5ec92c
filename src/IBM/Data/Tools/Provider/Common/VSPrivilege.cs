using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>
    /// The provider of the privileges held on objects of one kind (tables, views, routines): the
    /// grantees of an object, the privileges the kind has, and the GRANT and REVOKE statements.
    /// </summary>
    public class VSPrivilege : VSProviderObjectBase<IPrivilege>
    {
        public VSPrivilege(VSConnection vsConnection) : base(vsConnection, "PRIVILEGE")
        {
        }

        protected VSPrivilege(VSConnection vsConnection, string vsCacheElementStr) : base(vsConnection, vsCacheElementStr)
        {
        }

        /// <summary>The privileges of the kind, each with its choices (VSDBPrivilege items).</summary>
        public virtual ArrayList GetPrivileges()
        {
            return new ArrayList();
        }

        /// <summary>The GRANT statements of the privileges on a new object.</summary>
        public virtual string GetGrantRevokeStatement(List<IPrivilege> listOfDbObjects, IServerCore sc)
        {
            throw new NotSupportedException("GetGrantRevokeStatement");
        }

        /// <summary>The GRANT and REVOKE statements that turn the old privileges into the new ones.</summary>
        public virtual string GetGrantRevokeStatement(List<IPrivilege> listOfOldDbObjects, List<IPrivilege> listOfNewDbObjects, IServerCore sc)
        {
            throw new NotSupportedException("GetGrantRevokeStatement");
        }
    }
}
