namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A user-defined function of the model.
    /// </summary>
    public interface IFunction : IServerCore
    {

    }
}
