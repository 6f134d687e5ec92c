/*
 * Declares the DB2 privilege-group type, which adds no behavior of its own and passes the
 * connection straight to its base class.
 */
using Microsoft.VisualStudio;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	/// <summary>
	/// Summary description for PrivilegeGroupDB2.
	/// </summary>
	public class PrivilegeGroupDB2 : PrivilegeGroup
	{
         public PrivilegeGroupDB2(VSConnection vsConnection) : base(vsConnection) { }
	}
}
