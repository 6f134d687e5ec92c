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

        /// <summary>The SQL data type that a DADX document declares for a column of that SQL type.</summary>
        public abstract string GetDadxSqlType(string sqlType);

        /// <summary>The XML schema type (xsd:...) of a value of that SQL type.</summary>
        public abstract string GetXsdType(string sqlType);
    }
}
