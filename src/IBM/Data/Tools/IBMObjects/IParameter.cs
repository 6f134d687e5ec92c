namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A parameter or result column of a routine.
    /// </summary>
    public interface IParameter : IDbObject
    {

    }
}
