using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>Unique key provider for Informix servers: the 'U' rows of informix.sysconstraints.</summary>
    public class UniqueKeyIfx : VSUniqueKeyDB2
    {
        public UniqueKeyIfx(VSConnection vsConnection) : base(vsConnection)
        {
        }

        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            return PrimaryKeyIfx.KeyColumns(this, schemaName, uniqueName, "U");
        }
    }
}
