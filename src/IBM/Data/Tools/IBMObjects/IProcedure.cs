namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A stored procedure of the model.
    /// </summary>
    public interface IProcedure : IServerCore
    {
        /// <summary>The name that identifies one routine among routines of the same name.</summary>
        string GetSpecificName();
    }
}
