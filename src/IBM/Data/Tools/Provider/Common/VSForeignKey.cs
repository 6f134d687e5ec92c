using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the foreign keys of a connection's tables.</summary>
    public class VSForeignKey : VSProviderObjectBase<IForeignKey>
    {
        public VSForeignKey(VSConnection vsConnection) : base(vsConnection, "FOREIGNKEY")
        {
        }

        /// <summary>The ON DELETE rule of a catalog code (e.g. C: CASCADE).</summary>
        public virtual string ConvertOnDeleteRuleToString(string catalogStr)
        {
            return catalogStr;
        }

        /// <summary>The ON UPDATE rule of a catalog code (e.g. R: RESTRICT).</summary>
        public virtual string ConvertOnUpdateRuleToString(string catalogStr)
        {
            return catalogStr;
        }
    }
}
