using System;

namespace IBM.Data.Tools.DataType.Common
{
    /// <summary>A type name or a value does not fit a data type.</summary>
    public class VSDataTypeException : Exception
    {
        public VSDataTypeException(string message) : base(message) { }
        public VSDataTypeException(string message, Exception inner) : base(message, inner) { }
    }
}
