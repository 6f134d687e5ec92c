// Stands in for the IDE's data designer API (Microsoft.VisualStudio.Data), which no registry serves.

using System;

namespace Microsoft.VisualStudio.Data
{
    /// <summary>A forward-only reader of rows as the IDE's data designers read them.</summary>
    public abstract class DataReader : IDisposable
    {
        /// <summary>Moves to the next row; false when there is none.</summary>
        public abstract bool Read();

        /// <summary>The number of items (columns) of a row.</summary>
        public abstract int ItemCount { get; }

        public abstract string GetName(int index);

        public abstract object GetItem(int index);

        public abstract object GetItem(string name);

        public abstract bool IsNullItem(int index);

        public virtual void Close()
        {
        }

        public void Dispose()
        {
            Close();
        }
    }
}
