namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// The connection that a model object belongs to.
    /// </summary>
    public interface IConnection
    {
    }
}
