using System.Collections;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>Helpers the object providers share.</summary>
    public static partial class VSProviderUtil
    {
        /// <summary>The places of the choices in the privilege lists.</summary>
        public enum PrivilegeList
        {
            Yes = 0,
            No = 1,
            Grant = 2
        }

        /// <summary>Yes and No, for a privilege that cannot be granted on.</summary>
        public static ArrayList GetYesNoPrivilegeList()
        {
            return new ArrayList { CNLS.loadString("PRIVILEGE_YES"), CNLS.loadString("PRIVILEGE_NO") };
        }

        /// <summary>Yes, No and Grant (with grant option).</summary>
        public static ArrayList GetYesNoGrantPrivilegeList()
        {
            return new ArrayList { CNLS.loadString("PRIVILEGE_YES"), CNLS.loadString("PRIVILEGE_NO"), CNLS.loadString("PRIVILEGE_GRANT") };
        }
    }
}
