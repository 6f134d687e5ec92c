// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.

using System.Data.Common;

namespace IBM.Data.DB2
{
    /// <summary>
    /// A connection string in DB2 style. Keys are case-insensitive; a key that is not present
    /// reads as null through the indexer.
    /// </summary>
    public sealed class DB2ConnectionStringBuilder : DbConnectionStringBuilder
    {
        public DB2ConnectionStringBuilder()
        {
        }

        public DB2ConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override object this[string keyword]
        {
            get
            {
                object value;
                return TryGetValue(keyword, out value) ? value : null;
            }
            set { base[keyword] = value; }
        }

        /// <summary>The server: a folder path for the stand-in.</summary>
        public string Database
        {
            get { return Get("Database", "DB"); }
            set { base["Database"] = value; }
        }

        public string UserID
        {
            get { return Get("UID", "User ID", "UserID"); }
            set { base["UID"] = value; }
        }

        public string Password
        {
            get { return Get("PWD", "Password"); }
            set { base["PWD"] = value; }
        }

        public string Server
        {
            get { return Get("Server"); }
            set { base["Server"] = value; }
        }

        public string CurrentSchema
        {
            get { return Get("CurrentSchema"); }
            set { base["CurrentSchema"] = value; }
        }

        private string Get(params string[] keys)
        {
            foreach (string key in keys)
            {
                object value;
                if (TryGetValue(key, out value) && value != null)
                {
                    return value.ToString();
                }
            }
            return null;
        }
    }
}
