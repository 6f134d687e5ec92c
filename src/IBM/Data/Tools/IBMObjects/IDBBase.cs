namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// What every model object has: a name.
    /// </summary>
    public interface IDBBase
    {
        string Name { get; set; }
    }
}
