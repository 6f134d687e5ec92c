using System.Data.Common;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.WebService.Common
{
    /// <summary>
    /// Deploys an object of a connection as an ASP.NET web service in the open web project; the
    /// provider of each server family writes the service's code.
    /// </summary>
    public abstract class MSWebService
    {
        private readonly VSConnection vsConnection;

        protected MSWebService(VSConnection vsConnection)
        {
            this.vsConnection = vsConnection;
        }

        public VSConnection VsConnInst
        {
            get { return vsConnection; }
        }

        /// <summary>Deploys a service whose operation runs the command.</summary>
        public abstract bool DeployMSWebService(string schemaName, string objectName, DbCommand command);

        /// <summary>Deploys a service that decomposes an XML document by a registered XML schema and calls the procedure.</summary>
        public abstract bool DeployXSRWebService(string schemaName, string objectName, DbCommand command, string xsrschema, string xsrname);
    }
}
