namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A view of the model.
    /// </summary>
    public interface IView : IServerCore
    {

    }
}
