using IBM.Data.Tools.Configuration;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Property;
using System.Windows.Forms;

using IBM.Data.DB2;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Build;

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
