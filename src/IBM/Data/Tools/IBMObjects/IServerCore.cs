namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// An object that lives in a schema on the server and can carry privileges.
    /// </summary>
    public interface IServerCore : IDbObject
    {
        string Schema { get; set; }

        string Owner { get; set; }
    }
}
