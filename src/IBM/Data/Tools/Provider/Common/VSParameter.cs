using System.Data.Common;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>A provider parameter of a VSCommand.</summary>
    public class VSParameter
    {
        private readonly DbParameter dbParameter;

        public VSParameter(DbParameter dbParameter)
        {
            this.dbParameter = dbParameter;
        }

        public DbParameter DbParameterInst
        {
            get { return dbParameter; }
        }
    }
}
