/*
 * A foreign key property page that reuses the DB2 behaviour and changes only how a default
 * constraint name is generated.
 */
using System.Windows.Forms;



using IBM.Data.Tools.IBMObjects;


using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
namespace IBM.Data.Tools.Provider.DB2
{
	namespace zSeries
	{
		public class ForeignKeyPropertiesZ : ForeignKeyPropertiesDB2
		{

		
			public ForeignKeyPropertiesZ()
				:base()
			{
			}
			public ForeignKeyPropertiesZ( IBM.Data.Tools.IBMObjects.ForeignKey fk)
				:base(fk)
			{
			}
			/// <summary>
			/// generate new FK constraint name
			/// </summary>
			public override string GetANewName()
			{	
				// The name is built from the DEFAULT_FKEY_NAME resource string by the short-name
				// generator.
				return(UIUtilities.GetANewName_ShortVersion(CNLS.loadString("DEFAULT_FKEY_NAME")));	
			}
		}
	}
}
