namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A check constraint of a table.
    /// </summary>
    public interface IConstraint : IDbObject
    {

    }
}
