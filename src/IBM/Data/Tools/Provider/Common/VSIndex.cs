using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the indexes of a connection's tables.</summary>
    public class VSIndex : VSProviderObjectBase<IIndex>
    {
        public VSIndex(VSConnection vsConnection) : base(vsConnection, "INDEX")
        {
        }

        /// <summary>The drop statements of the objects, one after another.</summary>
        public virtual string GenerateDropStatement(List<IIndex> listOfDbObjects)
        {
            throw new NotSupportedException("GenerateDropStatement");
        }

        /// <summary>The create statements of the objects, one after another.</summary>
        public virtual string GenerateCreateStatement(List<IIndex> listOfDbObjects)
        {
            throw new NotSupportedException("GenerateCreateStatement");
        }

        /// <summary>The statements that change the index.</summary>
        public virtual string GetAlterDDL(IIndex dbObject)
        {
            throw new NotSupportedException("GetAlterDDL");
        }
    }
}
