/*
 * Holds a DbDataReader, fixed at construction and exposed read-only; nothing here reads rows or
 * closes it.
 */
using System.Data.Common;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The rows a VSCommand reads.</summary>
    public class VSDataReader
    {
        private readonly DbDataReader dbDataReader;

        public VSDataReader(DbDataReader dbDataReader)
        {
            this.dbDataReader = dbDataReader;
        }

        public DbDataReader DbDataReaderInst
        {
            get { return dbDataReader; }
        }
    }
}
