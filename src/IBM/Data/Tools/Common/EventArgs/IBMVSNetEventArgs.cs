namespace IBM.Data.Tools.Common.EventArgs
{
    /// <summary>The data of an event raised by an object of the tools: its source and a value.</summary>
    public class IBMVSNetEventArgs : System.EventArgs
    {
        private readonly object source;
        private object eventDataObject;

        public IBMVSNetEventArgs(object source)
        {
            this.source = source;
        }

        public object Source
        {
            get { return source; }
        }

        public object EventDataObject
        {
            get { return eventDataObject; }
            set { eventDataObject = value; }
        }
    }
}
