namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// The primary key of a table.
    /// </summary>
    public interface IPrimaryKey : IDbObject
    {

    }
}
