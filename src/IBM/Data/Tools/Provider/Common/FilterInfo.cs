using System.Data;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>
    /// The filter that the IDE keeps with a connection it adds: which schemas and object names
    /// the explorer shows, which table types, whether the system schemas are left out, and which
    /// folders are shown.
    /// </summary>
    public class FilterInfo
    {
        /// <summary>Schema names, comma separated; % matches as in LIKE. Null or empty: all.</summary>
        public string SchemaFilter { get; set; }

        /// <summary>Object names, comma separated; % matches as in LIKE. Null or empty: all.</summary>
        public string ObjectNameFilter { get; set; }

        /// <summary>
        /// Table type codes per platform, e.g. "T,V(LUW)T(zSeries)"; null: the platform's
        /// default types.
        /// </summary>
        public string TableTypesFilter { get; set; }

        /// <summary>The z/OS database that tables are listed from; null or empty: all.</summary>
        public string DbNameFilter { get; set; }

        public bool ExcludeSystemSchemas { get; set; }

        /// <summary>One row per explorer folder: column 0 whether it is shown, column 1 its name.</summary>
        public DataSet FolderOptions { get; set; }
    }
}
