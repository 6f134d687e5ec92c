/*
 * Gives zSeries its own privilege-group type, built on the DB2 one, which takes the connection
 * through that base class without any change.
 */
using Microsoft.VisualStudio;

using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	/// <summary>
	/// Summary description for PrivilegeGroupZ.
	/// </summary>
	public class PrivilegeGroupZ : PrivilegeGroupDB2
	{
		public PrivilegeGroupZ( VSConnection vsConnection ) : base( vsConnection ) { }
	}
}
