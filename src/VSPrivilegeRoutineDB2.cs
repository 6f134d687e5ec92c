using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2
{
    /// <summary>
    /// Routine privileges add nothing to the DB2 privilege base; it exists so routines get their
    /// own privilege type, which the LUW, iSeries, z/OS and Informix subclasses extend.
    /// </summary>
    public class VSPrivilegeRoutineDB2 : VSPrivilegeDB2
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vsConnection">VSConnection that provides access to the database</param>
        public VSPrivilegeRoutineDB2(VSConnection vsConnection)
            : base(vsConnection)
        {
        }
    }
}
