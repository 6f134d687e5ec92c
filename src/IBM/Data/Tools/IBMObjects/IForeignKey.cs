namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A foreign key of a table.
    /// </summary>
    public interface IForeignKey : IDbObject
    {

    }
}
