// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.

using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace IBM.Data.DB2
{
    /// <summary>
    /// A connection to a stand-in server: the connection string's Database names the server's
    /// folder. Keys: Database, UID / User ID, PWD / Password, Server, CurrentSchema.
    /// </summary>
    public sealed class DB2Connection : DbConnection
    {
        private string _connectionString = "";
        private ConnectionState _state = ConnectionState.Closed;
        private DB2Server _server;
        private string _userId;

        public DB2Connection()
        {
        }

        public DB2Connection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal DB2Server Server
        {
            get { return _server; }
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                if (_state != ConnectionState.Closed)
                {
                    throw new InvalidOperationException("The connection string cannot be changed while the connection is open.");
                }
                _connectionString = value ?? "";
                string uid = new DB2ConnectionStringBuilder(_connectionString).UserID;
                _userId = string.IsNullOrEmpty(uid) ? null : uid.ToUpperInvariant();
            }
        }

        /// <summary>The server folder's name.</summary>
        public override string Database
        {
            get
            {
                if (_server != null) return _server.Name;
                string folder = new DB2ConnectionStringBuilder(_connectionString).Database;
                return string.IsNullOrEmpty(folder) ? "" : System.IO.Path.GetFileName(folder.TrimEnd('/', '\\'));
            }
        }

        public override string DataSource
        {
            get
            {
                string server = new DB2ConnectionStringBuilder(_connectionString).Server;
                return string.IsNullOrEmpty(server) ? Database : server;
            }
        }

        public override ConnectionState State
        {
            get { return _state; }
        }

        /// <summary>The user of the connection string, upper-cased (after Open, the session's user).</summary>
        public string UserId
        {
            get { return _server != null ? _server.Registers.User : _userId; }
        }

        /// <summary>As the server reports it, e.g. DB2/LINUXX8664, DB2, AS, IDS/UNIX64.</summary>
        public string ServerType
        {
            get { return OpenServer().ServerType; }
        }

        /// <summary>As the server reports it, e.g. 09.07.0000.</summary>
        public override string ServerVersion
        {
            get { return OpenServer().ServerVersion; }
        }

        public int ServerMajorVersion
        {
            get { return VersionPart(0); }
        }

        public int ServerMinorVersion
        {
            get { return VersionPart(1); }
        }

        public int ServerRevisionVersion
        {
            get { return VersionPart(2); }
        }

        public bool CacheData { get; set; }

        public bool DebugOn { get; set; }

        public string ClientApplicationInformation { get; set; }

        public string ClientWorkStation { get; set; }

        public override void Open()
        {
            if (_state == ConnectionState.Open)
            {
                throw new InvalidOperationException("The connection is already open.");
            }
            _server = DB2Server.Open(this, new DB2ConnectionStringBuilder(_connectionString));
            _state = ConnectionState.Open;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        public override void Close()
        {
            if (_state == ConnectionState.Closed) return;
            _server.Close();
            _server = null;
            _state = ConnectionState.Closed;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("ChangeDatabase is not supported; open a connection on the other server folder.");
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new DB2Transaction(this, OpenServer().Store.BeginTransaction(), isolationLevel);
        }

        public new DB2Command CreateCommand()
        {
            return new DB2Command { Connection = this };
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        /// <summary>
        /// DataSourceInformation only: one row whose product name and version are the server's
        /// type and version.
        /// </summary>
        public override DataTable GetSchema(string collectionName)
        {
            // Every collection except DataSourceInformation throws here, unlike the DB2 client,
            // which also serves collections such as MetaDataCollections, Tables and Columns.
            if (!string.Equals(collectionName, DbMetaDataCollectionNames.DataSourceInformation, StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("The metadata collection " + collectionName + " is not supported.");
            }
            DataTable table = new DataTable(DbMetaDataCollectionNames.DataSourceInformation);
            table.Columns.Add(DbMetaDataColumnNames.DataSourceProductName, typeof(string));
            table.Columns.Add(DbMetaDataColumnNames.DataSourceProductVersion, typeof(string));
            table.Columns.Add(DbMetaDataColumnNames.ParameterMarkerFormat, typeof(string));
            table.Columns.Add(DbMetaDataColumnNames.ParameterNamePattern, typeof(string));
            table.Columns.Add(DbMetaDataColumnNames.ParameterNameMaxLength, typeof(int));
            table.Rows.Add(ServerType, ServerVersion, "?", @"[\p{L}_][\p{L}\p{Nd}_$#@]*", 128);
            return table;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        internal DB2Server OpenServer()
        {
            if (_server == null)
            {
                throw new InvalidOperationException("The connection is not open.");
            }
            return _server;
        }

        private int VersionPart(int index)
        {
            string[] parts = (ServerVersion ?? "").Split('.');
            int value;
            return index < parts.Length && int.TryParse(parts[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
