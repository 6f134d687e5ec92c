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

    /// <summary>A provider call failed.</summary>
    public class VSProviderException : Exception
    {
        public VSProviderException(string message) : base(message) { }
        public VSProviderException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>The DDL of an object could not be run on the server.</summary>
    public class VSExecuteDDLException : Exception
    {
        public VSExecuteDDLException(string message) : base(message) { }
        public VSExecuteDDLException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// The designer's object is not valid for its DDL: the message says why, and DDL holds the
    /// statements written as far as they went.
    /// </summary>
    public class VSCreateDDLException : Exception
    {
        private readonly string ddl;

        public VSCreateDDLException(string message, string ddl) : base(message)
        {
            this.ddl = ddl;
        }

        public string DDL
        {
            get { return ddl; }
        }
    }
}
