using System.Data.Common;
using System.Xml.Serialization;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// What the model keeps of a connection: the server platform and version, and the database,
    /// user, password and server named by the connection string.
    /// </summary>
    public class DataConn
    {
        private VSConnection vsConn;
        private string serverPlatform;
        private string serverVersion;
        private string dbPlatformName;
        private string dbPlatformVersion;
        private string connectionName;

        public DataConn()
        {
        }

        public DataConn(VSConnection vsConn, string dbPlatformName, string dbPlatformVersion)
        {
            this.vsConn = vsConn;
            serverPlatform = dbPlatformName;
            serverVersion = dbPlatformVersion;
            this.dbPlatformName = dbPlatformName;
            this.dbPlatformVersion = dbPlatformVersion;
        }

        [XmlIgnore]
        public VSConnection VsConnInst
        {
            get { return vsConn; }
        }

        /// <summary>The server type as the server reports it, e.g. DB2/LINUXX8664.</summary>
        [XmlIgnore]
        public string ServerPlatform
        {
            get { return serverPlatform; }
            set { serverPlatform = value; }
        }

        /// <summary>The server version as the server reports it, e.g. 09.07.0000.</summary>
        [XmlIgnore]
        public string ServerVersion
        {
            get { return serverVersion; }
            set { serverVersion = value; }
        }

        [XmlIgnore]
        public virtual string ServerTypeVersionStr
        {
            get { return serverPlatform + "_" + serverVersion; }
        }

        [XmlIgnore]
        public virtual string DbPlatformName
        {
            get { return dbPlatformName; }
            set { dbPlatformName = value; }
        }

        [XmlIgnore]
        public virtual string DbPlatformVersion
        {
            get { return dbPlatformVersion; }
            set { dbPlatformVersion = value; }
        }

        [XmlIgnore]
        public string ConnString
        {
            get { return vsConn == null ? null : vsConn.DbConnectionInst.ConnectionString; }
        }

        /// <summary>
        /// The invariant name of the ADO.NET provider that serves the connection: the namespace of
        /// its connection class (IBM.Data.DB2, IBM.Data.Informix).
        /// </summary>
        [XmlIgnore]
        public string InvariantName
        {
            get { return vsConn == null || vsConn.DbConnectionInst == null ? null : vsConn.DbConnectionInst.GetType().Namespace; }
        }

        /// <summary>The name under which the IDE lists the connection; null until the IDE gives one.</summary>
        [XmlIgnore]
        public string ConnectionName
        {
            get { return connectionName; }
            set { connectionName = value; }
        }

        [XmlIgnore]
        public string DatabaseAliasName
        {
            get { return Keyword("Database"); }
        }

        [XmlIgnore]
        public string UserName
        {
            get { return Keyword("UID", "User ID"); }
        }

        [XmlIgnore]
        public string Password
        {
            get { return Keyword("PWD", "Password"); }
        }

        [XmlIgnore]
        public string ServerName
        {
            get { return Keyword("Server"); }
        }

        /// <summary>
        /// Writes what this connection knows into the model's connection record: the server type
        /// and version, its platform name and version, and the database, user and server of the
        /// connection string. The platform classes add or override their platform name, version,
        /// timeout and schema.
        /// </summary>
        public virtual void InitializeModelConnection(ref IBM.Data.Tools.db2vcxml.DataConnection modelConn)
        {
            if (modelConn == null)
                throw new System.ArgumentException("InitializeModelConnection");

            modelConn.ServerPlatform = serverPlatform;
            modelConn.ServerVersion = serverVersion;
            // The platform name and version this connection reports, where the model spells them.
            IBM.Data.Tools.db2vcxml.DbPlatformName platformName;
            IBM.Data.Tools.db2vcxml.DbPlatformVersion platformVersion;
            if (System.Enum.TryParse(DbPlatformName, out platformName))
                modelConn.DbPlatformName = platformName;
            if (System.Enum.TryParse(DbPlatformVersion, out platformVersion))
                modelConn.DbPlatformVersion = platformVersion;
            if (vsConn != null && vsConn.DbConnectionInst != null)
            {
                modelConn.DatabaseName = DatabaseAliasName;
                modelConn.UserName = UserName;
                modelConn.ServerName = ServerName;
            }
        }

        private string Keyword(params string[] names)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = ConnString;
            object value;
            foreach (string name in names)
            {
                if (builder.TryGetValue(name, out value))
                    return (string)value;
            }
            return "";
        }
    }
}
