namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// An index of the model.
    /// </summary>
    public interface IIndex : IServerCore
    {
        /// <summary>The index allows no duplicate keys.</summary>
        bool IsUnique();

        /// <summary>The key columns as the index lists them.</summary>
        string GetColumns();
    }
}
