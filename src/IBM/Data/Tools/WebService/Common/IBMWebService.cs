using System.Data.Common;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.WebService.Common
{
    /// <summary>Deploys an object of a connection as a web service on the IBM web services runtime.</summary>
    public abstract class IBMWebService
    {
        private readonly VSConnection vsConnection;

        protected IBMWebService(VSConnection vsConnection)
        {
            this.vsConnection = vsConnection;
        }

        public VSConnection VsConnInst
        {
            get { return vsConnection; }
        }

        /// <summary>Deploys a service whose operation runs the command.</summary>
        public abstract bool DeployIBMWebService(string schemaName, string objectName, DbCommand command);

        /// <summary>Deploys the named service again, with the statements the user edits.</summary>
        public abstract bool replaceDeploy(string name);

        /// <summary>Removes the named service from the server.</summary>
        public abstract bool drop(string name);
    }
}
