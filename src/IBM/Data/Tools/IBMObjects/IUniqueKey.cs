namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A unique key of a table.
    /// </summary>
    public interface IUniqueKey : IDbObject
    {

    }
}
