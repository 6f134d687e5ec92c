using System.Data.Common;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>A provider parameter of a VSCommand.</summary>
    public class VSParameter
    {
        /// <summary>The provider's parameter; a subclass that builds it itself sets it in its constructor.</summary>
        protected DbParameter dbParameter;

        protected VSParameter()
        {
        }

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
