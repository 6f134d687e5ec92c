// Stands in for the IDE's data designer API (Microsoft.VisualStudio.Data), which no registry serves.

namespace Microsoft.VisualStudio.Data
{
    /// <summary>The IDE's connection to a data source, as the identifier converters receive it.</summary>
    public class DataConnection
    {
        public DataConnection()
        {
        }
    }
}
