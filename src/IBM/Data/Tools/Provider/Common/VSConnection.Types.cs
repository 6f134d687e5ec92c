using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>How the IDE treats the text of identifiers that the provider formats.</summary>
    public enum FormatFlags
    {
        None,
        /// <summary>The server keeps names as written, so the IDE need not bring their case in line.</summary>
        OptionalSync
    }

    /// <summary>
    /// What a connection tells the IDE about its server's types and names: the DbType and .NET
    /// type of a server type name, and how identifiers are formatted. A subclass whose server
    /// differs overrides them.
    /// </summary>
    public abstract partial class VSConnection
    {
        /// <summary>The DbType of a server type name; outObj when this connection has no mapping.</summary>
        public virtual object GetProviderDBType(object outObj, string strTypeName)
        {
            return outObj;
        }

        /// <summary>The .NET type (or its name) of a server type name; outObj when this connection has no mapping.</summary>
        public virtual object GetFrameworkType(object outObj, string strTypeName)
        {
            return outObj;
        }

        public virtual AdoDotNetObjectIdentifierConverter GetObjectIdentifierConvertor(DataConnection connection)
        {
            return new AdoDotNetObjectIdentifierConverter(connection);
        }

        public virtual FormatFlags GetFormatFlags()
        {
            return FormatFlags.None;
        }
    }
}
