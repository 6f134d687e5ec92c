/*
 * Wraps a DbDataAdapter together with the VSProvider that made it; both are fixed at construction
 * and only read afterwards.
 */
using System.Data.Common;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>A provider data adapter made by a VSProvider.</summary>
    public class VSDataAdapter
    {
        private readonly DbDataAdapter dbDataAdapter;
        private readonly VSProvider vsProvider;

        public VSDataAdapter(DbDataAdapter dbDataAdapter, VSProvider vsProvider)
        {
            // Both values are stored as passed, with no null check, so the getters return whatever
            // the caller supplied.
            this.dbDataAdapter = dbDataAdapter;
            this.vsProvider = vsProvider;
        }

        public DbDataAdapter DbDataAdapterInst
        {
            get { return dbDataAdapter; }
        }

        public VSProvider VsProviderInst
        {
            get { return vsProvider; }
        }
    }
}
