using System.Collections.Generic;
using System.Data.Common;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>
    /// A provider's DbConnection wrapped for the IDE: its server, its features and the object
    /// providers that browse it. The subclass of each platform and version fills them in.
    /// </summary>
    public abstract partial class VSConnection
    {
        private VSProvider vsProvider;
        private DbConnection dbConnection;
        private DataConn dataConn;
        private VSDataType vsDataType;
        private FeatureList listOfFeatures = new FeatureList();
        private Dictionary<string, SupportEnum> listOfDataTypeFeatures = new Dictionary<string, SupportEnum>();

        public virtual void InitializeConnection(VSProvider vsProvider, DbConnection dbConnection)
        {
            this.vsProvider = vsProvider;
            this.dbConnection = dbConnection;
        }

        /// <summary>
        /// Takes the provider's features and data types; the subclasses then set what their
        /// server supports. What InitializeConnection found on the server (a feature the provider
        /// does not list, a data type the server reports) is kept.
        /// </summary>
        public virtual void SignUpFeatureList()
        {
            listOfFeatures.CopyFrom(vsProvider.ListOfFeatures);
            foreach (KeyValuePair<string, SupportEnum> type in vsProvider.ListOfDataTypeFeatures)
            {
                if (!listOfDataTypeFeatures.ContainsKey(type.Key))
                    listOfDataTypeFeatures.Add(type.Key, type.Value);
            }
            InitializeFeatureList();
        }

        protected virtual void InitializeFeatureList()
        {
        }

        public bool IsFeatureSupported(ProviderFeature feature)
        {
            return listOfFeatures.IsFeatureSupported(feature);
        }

        public VSProvider VsProviderInst
        {
            get { return vsProvider; }
        }

        public DbConnection DbConnectionInst
        {
            get { return dbConnection; }
        }

        public DataConn DataConn
        {
            get { return dataConn; }
            set { dataConn = value; }
        }

        /// <summary>The connection's data type object, made by the subclass for its server.</summary>
        public VSDataType VsDataTypeInst
        {
            get { return vsDataType; }
            set { vsDataType = value; }
        }

        public FeatureList ListOfFeatures
        {
            get { return listOfFeatures; }
        }

        public Dictionary<string, SupportEnum> ListOfDataTypeFeatures
        {
            get { return listOfDataTypeFeatures; }
        }
    }
}
