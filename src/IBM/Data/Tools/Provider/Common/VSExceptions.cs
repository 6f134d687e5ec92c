using System;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>A VSConnection could not be made for a DbConnection.</summary>
    public class CreateConnectionException : Exception
    {
        public CreateConnectionException(string message) : base(message) { }
        public CreateConnectionException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>An operation of an open VSConnection failed.</summary>
    public class VSConnectionException : Exception
    {
        public VSConnectionException(string message) : base(message) { }
        public VSConnectionException(string message, Exception inner) : base(message, inner) { }
    }
}
