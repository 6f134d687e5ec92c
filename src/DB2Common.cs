/*
 * Declares an empty class whose only constructor calls the base constructor.
 */
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;


namespace IBM.Data.Tools.Provider.DB2
{
    public class DB2Common
    {
        public DB2Common()
            : base()
        {
        }
    }
}
