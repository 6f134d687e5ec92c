using Microsoft.VisualStudio;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	/// <summary>
	/// Routine privileges add nothing to the DB2 privilege base; it exists so routines get their
	/// own privilege type.
	/// </summary>
	public class VSPrivilegeRoutineDB2 : VSPrivilegeDB2
	{
		public VSPrivilegeRoutineDB2(VSConnection vsConnection) : base(vsConnection) {}
	}
}
