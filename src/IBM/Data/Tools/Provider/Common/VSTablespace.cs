/*
 * Tablespaces get only the shared provider base: unlike the generic object providers, this class
 * adds no create, drop or alter statements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the tablespaces of a connection.</summary>
    public class VSTablespace : VSDbProviderObjectBase
    {
        /// <summary>
        /// Passes the connection and the element name TABLESPACE to the base.
        /// </summary>
        public VSTablespace(VSConnection vsConnection) : base(vsConnection, "TABLESPACE")
        {
        }
    }
}
