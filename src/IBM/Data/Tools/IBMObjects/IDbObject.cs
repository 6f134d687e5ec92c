namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A model object as the providers receive it: named, commented, and held by a parent (a table, or the model connection for schema-level objects).
    /// </summary>
    public interface IDbObject : IDBBase
    {
        string Comment { get; set; }

        object Parent { get; set; }
    }
}
