namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A property sheet that shows one parameter or column.
    /// </summary>
    public interface IParamProperties
    {
    }
}
