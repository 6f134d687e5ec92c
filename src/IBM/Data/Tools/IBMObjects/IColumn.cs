namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A column of a table or view.
    /// </summary>
    public interface IColumn : IDbObject
    {

    }
}
