/*
 * Pairs a VSConnection with a DbConnectionStringBuilder. Both are exposed through settable
 * properties, so a caller can replace either one after construction.
 */
using System.Data.Common;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>A connection string builder of a connection's provider.</summary>
    public class VSConnectionStringBuilder
    {
        private DbConnectionStringBuilder dbConnectionStringBuilder;
        private VSConnection vsConnection;

        public VSConnectionStringBuilder(VSConnection vsConn)
        {
            vsConnection = vsConn;
            // Starts with the base DbConnectionStringBuilder, which holds keys and values
            // generically; the DbConnectionStringBuilderInst setter can swap in another builder.
            dbConnectionStringBuilder = new DbConnectionStringBuilder();
        }

        public DbConnectionStringBuilder DbConnectionStringBuilderInst
        {
            get { return dbConnectionStringBuilder; }
            set { dbConnectionStringBuilder = value; }
        }

        public VSConnection VsConnectionInst
        {
            get { return vsConnection; }
            set { vsConnection = value; }
        }
    }
}
