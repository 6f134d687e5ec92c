using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;
using Microsoft.VisualStudio.Data;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the user-defined functions of a connection.</summary>
    public class VSFunc : VSProviderObjectBase<IFunction>
    {
        public VSFunc(VSConnection vsConnection) : base(vsConnection, "UDF")
        {
        }

        protected VSFunc(VSConnection vsConnection, string vsCacheElementStr) : base(vsConnection, vsCacheElementStr)
        {
        }

        /// <summary>The COMMENT statements for a changed comment.</summary>
        public virtual string GetComments(IFunction oldDbObject, IFunction newDbObject)
        {
            return null;
        }

        /// <summary>The function's source text as the designer shows it.</summary>
        public virtual string GetSource(IFunction dbObject)
        {
            return null;
        }

        /// <summary>The command that reads the result columns of a table function.</summary>
        public virtual VSCommand GetTableFunctionColumns(string schemaName, string uniqueName)
        {
            return null;
        }

        /// <summary>The command that reads a function's parameters and result.</summary>
        public virtual VSCommand GetFunctionDetails(string schemaName, string uniqueName)
        {
            return null;
        }

        public DataReader GetDataReaderTableFunctionColumns(string schemaName, string uniqueName)
        {
            return new Microsoft.VisualStudio.Data.AdoDotNet.AdoDotNetDataTableReader(GetDataTableDbObject(GetTableFunctionColumns(schemaName, uniqueName), true));
        }

        public DataReader GetDataReaderFunctionDetails(string schemaName, string uniqueName)
        {
            return new Microsoft.VisualStudio.Data.AdoDotNet.AdoDotNetDataTableReader(GetDataTableDbObject(GetFunctionDetails(schemaName, uniqueName), true));
        }

        /// <summary>The sheet of a scalar function's return type.</summary>
        public virtual UIPropertyClass CreateUIScalarRtnTypePropertyInst()
        {
            return null;
        }

        /// <summary>The sheet of a table function's return columns.</summary>
        public virtual UIPropertyClass CreateUITableRtnTypePropertyInst()
        {
            return null;
        }

        /// <summary>The sheet of an OLE DB table function's columns.</summary>
        public virtual UIPropertyClass CreateUIColumnPropertyInst()
        {
            return null;
        }

        public virtual bool DeployMSWebService(string schemaName, string objectName, string specificname, string type)
        {
            return false;
        }

        public virtual bool DeployIBMWebService(string schemaName, string objectName, string type)
        {
            return false;
        }

        /// <summary>The command that runs a scalar function, its parameters as markers.</summary>
        public virtual VSCommand GetRunRoutineCmdScalarUDF(string schemaName, string specificName, string functionName)
        {
            throw new NotSupportedException("GetRunRoutineCmdScalarUDF");
        }

        public virtual VSCommand GetRunRoutineCmdScalarUDF(string schemaName, string functionName)
        {
            throw new NotSupportedException("GetRunRoutineCmdScalarUDF");
        }

        /// <summary>The command that selects from a table function, its parameters as markers.</summary>
        public virtual VSCommand GetRunRoutineCmdTableUDF(string schemaName, string specificName, string functionName)
        {
            throw new NotSupportedException("GetRunRoutineCmdTableUDF");
        }

        public virtual VSCommand GetRunRoutineCmdTableUDF(string schemaName, string functionName)
        {
            throw new NotSupportedException("GetRunRoutineCmdTableUDF");
        }
    }
}
