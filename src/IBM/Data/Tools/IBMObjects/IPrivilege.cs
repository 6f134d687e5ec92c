namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A privilege held by a user or group on an object.
    /// </summary>
    public interface IPrivilege : IDbObject
    {

    }
}
