using System.Data.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.WebService.Common;

namespace IBM.Data.Tools.WebService.DB2
{
    /// <summary>
    /// The ASP.NET web services of a server that the DB2 client reaches but that is not a DB2
    /// server itself: the services are generated as for DB2 (VSMSWebServiceDB2), on the
    /// connection that this wrapper is made for.
    /// </summary>
    internal class DB2WebServiceWrapper : MSWebService
    {
        private readonly VSMSWebServiceDB2 db2WebService;

        public DB2WebServiceWrapper(VSConnection conn) : base(conn)
        {
            db2WebService = new VSMSWebServiceDB2(conn);
        }

        public override bool DeployMSWebService(string schemaName, string objectName, DbCommand command)
        {
            return db2WebService.DeployMSWebService(schemaName, objectName, command);
        }

        public override bool DeployXSRWebService(string schemaName, string objectName, DbCommand command, string xsrschema, string xsrname)
        {
            return db2WebService.DeployXSRWebService(schemaName, objectName, command, xsrschema, xsrname);
        }
    }
}
