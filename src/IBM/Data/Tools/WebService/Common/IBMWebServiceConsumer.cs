using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.WebService.Common
{
    /// <summary>Makes the server functions that call a web service from SQL.</summary>
    public abstract class IBMWebServiceConsumer
    {
        private readonly VSConnection vsConnection;

        protected IBMWebServiceConsumer(VSConnection vsConnection)
        {
            this.vsConnection = vsConnection;
        }

        public VSConnection VsConnInst
        {
            get { return vsConnection; }
        }

        /// <summary>The service endpoint the generated functions name in their SOAP call.</summary>
        public string ProtocolDescription { get; set; }
    }
}
