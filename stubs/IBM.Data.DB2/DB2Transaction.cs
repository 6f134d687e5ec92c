// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.

using System.Data;
using System.Data.Common;

namespace IBM.Data.DB2
{
    /// <summary>A transaction of a DB2Connection, kept by the store.</summary>
    public sealed class DB2Transaction : DbTransaction
    {
        private readonly DB2Connection _connection;
        private readonly DbTransaction _store;
        private readonly IsolationLevel _level;

        internal DB2Transaction(DB2Connection connection, DbTransaction store, IsolationLevel level)
        {
            _connection = connection;
            _store = store;
            _level = level == IsolationLevel.Unspecified ? IsolationLevel.ReadCommitted : level;
        }

        public new DB2Connection Connection
        {
            get { return _connection; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return _level; }
        }

        public override void Commit()
        {
            _store.Commit();
        }

        public override void Rollback()
        {
            _store.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _store.Dispose();
            base.Dispose(disposing);
        }
    }
}
