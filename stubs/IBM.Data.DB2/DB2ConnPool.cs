// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.

namespace IBM.Data.DB2
{
    /// <summary>
    /// The client's pool-wide settings. This stand-in offers none of the client's optional
    /// functions, so GetProvFunc returns 0; the settings change nothing here.
    /// </summary>
    public sealed class DB2ConnPool
    {
        /// <summary>The flags of the optional client functions on offer: none.</summary>
        public static int GetProvFunc()
        {
            return 0;
        }

        /// <summary>The stand-in's quoting does not depend on it.</summary>
        public static void SetQuoteIgnore(int value)
        {
        }

        /// <summary>No key is generated or checked.</summary>
        public static void SetDesignTimeOptions(string options)
        {
        }
    }
}
