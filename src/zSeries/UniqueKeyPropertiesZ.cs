namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	using IBM.Data.Tools.IBMObjects;
	using IBM.Data.Tools.Utilities.Common;
	
	public class UniqueKeyPropertiesZ: UniqueKeyPropertiesDB2
	{
		public UniqueKeyPropertiesZ() : base() {}

		/// <summary>
		/// Runs the base constructor that keeps the given key and its name.
		/// </summary>
		public UniqueKeyPropertiesZ(UniqueKey uk) : base(uk) { }

		/// <summary>
		/// Overrides the default name so this variant builds it with the short-name form of the
		/// same resource string.
		/// </summary>
		public override string GetANewName()
		{
			return UIUtilities.GetANewName_ShortVersion(CNLS.loadString("DEFAULT_FKEY_NAME"));
		}
	}
}
