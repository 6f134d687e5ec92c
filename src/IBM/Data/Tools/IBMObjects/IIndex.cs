namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// An index of the model.
    /// </summary>
    public interface IIndex : IServerCore
    {

    }
}
