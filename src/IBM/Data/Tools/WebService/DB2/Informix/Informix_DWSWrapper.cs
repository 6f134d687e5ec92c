/*
 * Gives Informix connections a web service wrapper that adds nothing to the DB2 wrapper base
 * class.
 */
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.WebService.DB2.Informix
{
    internal class Informix_DWSWrapper : IBM.Data.Tools.WebService.DB2.DB2WebServiceWrapper
    {
        public Informix_DWSWrapper(VSConnection conn) : base(conn)
        {
            
        }    
    }
}
