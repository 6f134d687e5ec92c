using System;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>A command of a VSConnection failed on the server.</summary>
    public class VSCommandException : Exception
    {
        public VSCommandException(string message) : base(message) { }
        public VSCommandException(string message, Exception inner) : base(message, inner) { }
    }
}
