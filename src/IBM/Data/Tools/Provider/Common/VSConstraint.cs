using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the check constraints of a connection's tables.</summary>
    public class VSConstraint : VSProviderObjectBase<IConstraint>
    {
        public VSConstraint(VSConnection vsConnection) : base(vsConnection, "CHECKCONSTRAINT")
        {
        }
    }
}
