// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace IBM.Data.DB2
{
    /// <summary>One error reported by the server: SQLCODE, SQLSTATE and text.</summary>
    public sealed class DB2Error
    {
        internal DB2Error(string message, int nativeError, string sqlState, string source)
        {
            Message = message;
            NativeError = nativeError;
            SQLState = sqlState;
            Source = source;
        }

        public string Message { get; }

        /// <summary>The SQLCODE, e.g. -204.</summary>
        public int NativeError { get; }

        public string SQLState { get; }

        public string Source { get; }

        public override string ToString()
        {
            return Message;
        }
    }

    /// <summary>The errors of one DB2Exception.</summary>
    public sealed class DB2ErrorCollection : IEnumerable
    {
        private readonly List<DB2Error> _errors = new List<DB2Error>();

        internal void Add(DB2Error error)
        {
            _errors.Add(error);
        }

        public int Count
        {
            get { return _errors.Count; }
        }

        public DB2Error this[int index]
        {
            get { return _errors[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return _errors.GetEnumerator();
        }
    }

    /// <summary>
    /// An error raised by the server or the client. Message carries "SQLnnnnN" text with the
    /// SQLSTATE, as the server words it.
    /// </summary>
    [Serializable]
    public sealed class DB2Exception : DbException
    {
        private readonly DB2ErrorCollection _errors = new DB2ErrorCollection();

        internal DB2Exception(int sqlCode, string sqlState, string text, string serverType, Exception inner = null)
            : base(Format(sqlCode, sqlState, text, serverType), inner)
        {
            _errors.Add(new DB2Error(Message, sqlCode, sqlState, "IBM.Data.DB2"));
        }

        public DB2ErrorCollection Errors
        {
            get { return _errors; }
        }

        /// <summary>The SQLCODE of the first error.</summary>
        public int SqlCode
        {
            get { return _errors.Count > 0 ? _errors[0].NativeError : 0; }
        }

        public string SqlState
        {
            get { return _errors.Count > 0 ? _errors[0].SQLState : null; }
        }

        private static string Format(int sqlCode, string sqlState, string text, string serverType)
        {
            string number = Math.Abs(sqlCode).ToString("0000");
            string letter = sqlCode < 0 ? "N" : "W";
            return "ERROR [" + sqlState + "] [" + (string.IsNullOrEmpty(serverType) ? "DB2" : serverType) + "] SQL"
                + number + letter + "  " + text + "  SQLSTATE=" + sqlState;
        }
    }
}
