using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the stored procedures of a connection.</summary>
    public class VSProc : VSProviderObjectBase<IProcedure>
    {
        public VSProc(VSConnection vsConnection) : base(vsConnection, "SP")
        {
        }

        /// <summary>The COMMENT statements for a changed comment.</summary>
        public virtual string GetComments(IProcedure oldDbObject, IProcedure newDbObject)
        {
            return null;
        }

        /// <summary>The version a new procedure gets; null where the server has no versions.</summary>
        public virtual string GetDefaultVersion(IProcedure dbObject)
        {
            return null;
        }

        public virtual bool DeployMSWebService(string schemaName, string objectName)
        {
            return false;
        }

        public virtual bool DeployIBMWebService(string schemaName, string objectName)
        {
            return false;
        }

        /// <summary>Deploys a web service that decomposes XML into the procedure's parameters by an XML schema.</summary>
        public virtual bool DeployXSRWebService(string schemaName, string objectName, string xsrschema, string xsrname)
        {
            return false;
        }

        /// <summary>The result sets the procedure returns, as tables of their columns.</summary>
        public virtual DataSet DeriveResultSetsDS(string schemaName, string uniqueName)
        {
            throw new NotSupportedException("DeriveResultSetsDS");
        }

        public virtual DataSet DeriveResultSetsDS(string schemaName, string uniqueName, VSCommand vsCmd)
        {
            throw new NotSupportedException("DeriveResultSetsDS");
        }

        /// <summary>The command that calls the procedure to learn its result sets.</summary>
        public virtual VSCommand GetDeriveResultSetRoutineCmd(string schemaName, string uniqueName)
        {
            throw new NotSupportedException("GetDeriveResultSetRoutineCmd");
        }

        /// <summary>Whether the parameter holds a large object.</summary>
        public virtual bool IsLarge(DbParameter parameter)
        {
            return false;
        }

        /// <summary>Whether the parameter holds XML.</summary>
        public virtual bool IsXml(DbParameter parameter)
        {
            return false;
        }

        /// <summary>Whether the IDE shows, and enables, the debug command for the procedure.</summary>
        public virtual void QueryStatusDebug(string procedureName, string procedureSchema, string specificName, out bool visible, out bool enabled)
        {
            visible = false;
            enabled = false;
        }

        public virtual void LaunchDebugger(string procedureName, string procedureSchema, string specificName)
        {
            throw new NotSupportedException("LaunchDebugger");
        }
    }
}
