namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A table of the model.
    /// </summary>
    public interface ITable : IServerCore
    {

    }
}
