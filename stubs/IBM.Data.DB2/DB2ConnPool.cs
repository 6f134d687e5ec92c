// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.

namespace IBM.Data.DB2
{
    /// <summary>
    /// The client's pool-wide settings. This stand-in offers none of the client's optional
    /// functions, so GetProvFunc returns 0; the settings are only kept.
    /// </summary>
    public sealed class DB2ConnPool
    {
        private static readonly object s_lock = new object();
        private static int s_quoteIgnore;
        private static string s_designTimeOptions;

        /// <summary>The flags of the optional client functions on offer: none.</summary>
        public static int GetProvFunc()
        {
            return 0;
        }

        public static void SetQuoteIgnore(int value)
        {
            lock (s_lock) s_quoteIgnore = value;
        }

        /// <summary>Keeps the string; no key is generated or checked.</summary>
        public static void SetDesignTimeOptions(string options)
        {
            lock (s_lock) s_designTimeOptions = options;
        }

        /// <summary>The last value given to SetQuoteIgnore.</summary>
        public static int QuoteIgnore
        {
            get { lock (s_lock) return s_quoteIgnore; }
        }

        /// <summary>The last string given to SetDesignTimeOptions.</summary>
        public static string DesignTimeOptions
        {
            get { lock (s_lock) return s_designTimeOptions; }
        }
    }
}
