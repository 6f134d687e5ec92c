using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the views of a connection.</summary>
    public class VSView : VSProviderObjectBase<IView>
    {
        public VSView(VSConnection vsConnection) : base(vsConnection, "VIEW")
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

        /// <summary>The view's source text (its CREATE VIEW statement) as the designer shows it.</summary>
        public virtual string GetSource(IView dbObject)
        {
            return null;
        }
    }
}
