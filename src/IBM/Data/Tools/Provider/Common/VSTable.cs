using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the tables of a connection.</summary>
    public class VSTable : VSProviderObjectBase<ITable>
    {
        public VSTable(VSConnection vsConnection) : base(vsConnection, "TABLE")
        {
        }

        /// <summary>Deploys a web service that reads the object, through the connection's MS web service provider.</summary>
        public virtual bool DeployMSWebService(string schemaName, string objectName)
        {
            return false;
        }

        /// <summary>Deploys a web service that reads the object, through the connection's IBM web service provider.</summary>
        public virtual bool DeployIBMWebService(string schemaName, string objectName)
        {
            return false;
        }

        /// <summary>Whether a catalog value marks an identity column.</summary>
        public virtual bool GetIdentityValue(string str)
        {
            return false;
        }
    }
}
