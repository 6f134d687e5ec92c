// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.

using System;
using System.Data.Common;
using System.Linq;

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

        /// <summary>The client's synonyms: the keys of a group name one keyword, kept under the first.</summary>
        private static readonly string[][] Synonyms = { new[] { "UID", "User ID", "UserID" }, new[] { "PWD", "Password" }, new[] { "Database", "DB" } };

        public override object this[string keyword]
        {
            get { return Get(Group(keyword)); }
            set
            {
                foreach (string key in Group(keyword))
                    Remove(key);
                base[Group(keyword)[0]] = value;
            }
        }

        private static string[] Group(string keyword)
        {
            return Synonyms.FirstOrDefault(g => g.Any(k => string.Equals(k, keyword, StringComparison.OrdinalIgnoreCase))) ?? new[] { keyword };
        }

        /// <summary>The server: a folder path for the stand-in.</summary>
        public string Database
        {
            get { return (string)this["Database"]; }
            set { this["Database"] = value; }
        }

        public string UserID
        {
            get { return (string)this["UID"]; }
            set { this["UID"] = value; }
        }

        public string Password
        {
            get { return (string)this["PWD"]; }
            set { this["PWD"] = value; }
        }

        public string Server
        {
            get { return (string)this["Server"]; }
            set { this["Server"] = value; }
        }

        public string CurrentSchema
        {
            get { return (string)this["CurrentSchema"]; }
            set { this["CurrentSchema"] = value; }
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
