using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the web services deployed on a connection's server.</summary>
    public class VSWebService : VSFunc
    {
        public VSWebService(VSConnection vsConnection) : base(vsConnection, "WEBSERVICE")
        {
        }
    }
}
