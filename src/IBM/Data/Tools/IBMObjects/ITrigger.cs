namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A trigger of the model.
    /// </summary>
    public interface ITrigger : IServerCore
    {

    }
}
