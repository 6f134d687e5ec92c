namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A stored procedure of the model.
    /// </summary>
    public interface IProcedure : IServerCore
    {

    }
}
