using System.Xml.Serialization;

namespace IBM.Data.Tools.db2vcxml
{
    /// <summary>
    /// The model's record of a connection, as the model's XML keeps it: the server platform and
    /// version, the database, user and server, the command timeout and the current schema.
    /// DataConn and its platform classes fill it in InitializeModelConnection.
    /// </summary>
    [XmlRoot("DATACONNECTION", IsNullable = false)]
    public class DataConnection
    {
        private DbPlatformName dbPlatformName = DbPlatformName.Unknown;
        private DbPlatformVersion dbPlatformVersion = DbPlatformVersion.Unknown;
        private string serverPlatform;
        private string serverVersion;
        private string databaseName;
        private string userName;
        private string serverName;
        private int timeout;
        private string currentSchema;

        public DataConnection()
        {
        }

        [XmlAttribute("DBPLATFORMNAME")]
        public DbPlatformName DbPlatformName
        {
            get { return dbPlatformName; }
            set { dbPlatformName = value; }
        }

        [XmlAttribute("DBPLATFORMVERSION")]
        public DbPlatformVersion DbPlatformVersion
        {
            get { return dbPlatformVersion; }
            set { dbPlatformVersion = value; }
        }

        /// <summary>The server type as the server reports it, e.g. DB2/LINUXX8664.</summary>
        [XmlAttribute("SERVERPLATFORM")]
        public string ServerPlatform
        {
            get { return serverPlatform; }
            set { serverPlatform = value; }
        }

        /// <summary>The server version as the server reports it, e.g. 09.07.0000.</summary>
        [XmlAttribute("SERVERVERSION")]
        public string ServerVersion
        {
            get { return serverVersion; }
            set { serverVersion = value; }
        }

        [XmlAttribute("DATABASE")]
        public string DatabaseName
        {
            get { return databaseName; }
            set { databaseName = value; }
        }

        [XmlAttribute("USER")]
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        [XmlAttribute("SERVER")]
        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }

        [XmlAttribute("TIMEOUT", DataType = "int")]
        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        [XmlAttribute("CURRENTSCHEMA")]
        public string CurrentSchema
        {
            get { return currentSchema; }
            set { currentSchema = value; }
        }
    }
}
