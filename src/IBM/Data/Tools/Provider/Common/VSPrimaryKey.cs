using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the primary keys of a connection's tables.</summary>
    public class VSPrimaryKey : VSProviderObjectBase<IPrimaryKey>
    {
        public VSPrimaryKey(VSConnection vsConnection) : base(vsConnection, "PRIMARYKEY")
        {
        }
    }
}
