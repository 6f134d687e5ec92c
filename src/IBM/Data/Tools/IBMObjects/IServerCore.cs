namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// An object that lives in a schema on the server and can carry privileges.
    /// </summary>
    public interface IServerCore : IDbObject
    {
        string SchemaName { get; set; }

        /// <summary>The privileges held on the object, one entry per grantee.</summary>
        System.Collections.Generic.List<IPrivilege> ListOfPrivileges { get; set; }

        string Owner { get; set; }
    }
}
