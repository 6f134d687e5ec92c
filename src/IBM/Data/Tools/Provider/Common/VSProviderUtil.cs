using System.Collections;
using System.Data;
using System.IO;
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

        /// <summary>The script the IDE shows for dropping objects: the statements, ending in a line break.</summary>
        public static string GenerateDrop(string dropStatements)
        {
            if (string.IsNullOrEmpty(dropStatements))
                return "";
            return dropStatements.EndsWith("\n") ? dropStatements : dropStatements + "\r\n";
        }

        /// <summary>
        /// The first table of a DataSet written as XML, still in its DataSet with the others; an
        /// empty table for XML without tables.
        /// </summary>
        public static DataTable GetVSDataTableFromXmlStr(string xml)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(new StringReader(xml));
            if (ds.Tables.Count == 0)
                return new DataTable();
            return ds.Tables[0];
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
