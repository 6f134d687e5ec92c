using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the triggers of a connection's tables.</summary>
    public class VSTrigger : VSProviderObjectBase<ITrigger>
    {
        public VSTrigger(VSConnection vsConnection) : base(vsConnection, "TRIGGER")
        {
        }

        /// <summary>The drop statements of the objects, one after another.</summary>
        public virtual string GenerateDropStatement(List<ITrigger> listOfDbObjects)
        {
            throw new NotSupportedException("GenerateDropStatement");
        }

        /// <summary>The create statements of the objects, one after another.</summary>
        public virtual string GenerateCreateStatement(List<ITrigger> listOfDbObjects)
        {
            throw new NotSupportedException("GenerateCreateStatement");
        }

        /// <summary>The statements that turn the old triggers of a table into the new ones.</summary>
        public virtual string GenerateAlterStatement(List<ITrigger> listOfOldDbObjects, List<ITrigger> listOfNewDbObjects)
        {
            throw new NotSupportedException("GenerateAlterStatement");
        }

        /// <summary>The statements that change the trigger.</summary>
        public virtual string GetAlterDDL(ITrigger dbObject)
        {
            throw new NotSupportedException("GetAlterDDL");
        }
    }
}
