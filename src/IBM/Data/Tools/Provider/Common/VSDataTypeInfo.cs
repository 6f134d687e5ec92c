using System.Data;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The DbType of a server type name and the length of that name.</summary>
    public class VSDataTypeInfo
    {
        private readonly DbType dbType;
        private readonly int length;

        public VSDataTypeInfo(DbType dbType, int length)
        {
            this.dbType = dbType;
            this.length = length;
        }

        public DbType DbType
        {
            get { return dbType; }
        }

        public int Length
        {
            get { return length; }
        }
    }
}
