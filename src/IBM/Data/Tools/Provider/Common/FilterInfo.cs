namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The filter that the IDE keeps with a connection it adds.</summary>
    public class FilterInfo
    {
    }
}
