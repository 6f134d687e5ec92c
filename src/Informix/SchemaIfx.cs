using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// Schema provider for Informix servers, which have no schema catalog: a schema is an owner
    /// of tables or routines.
    /// </summary>
    public class SchemaIfx : VSSchema
    {
        public SchemaIfx(VSConnection vsConnection) : base(vsConnection)
        {
        }

        public override VSCommand GetDbObject()
        {
            return GetSQLCommand("select distinct TRIM(owner) as \"SCHEMANAME\", TRIM(owner) as \"OWNER\", " +
                "TRIM(owner) as \"DEFINER\", ' ' as \"REMARKS\" from informix.systables " +
                "union select distinct TRIM(owner), TRIM(owner), TRIM(owner), ' ' from informix.sysprocedures " +
                "order by 1");
        }
    }
}
