namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>
    /// Makes the server commands that the IDE's routine debugger runs to talk to the debug session
    /// manager and the client; each platform builds them for its own server routines.
    /// </summary>
    public abstract class DebuggerCommandBuilder
    {
        public abstract VSCommand GetInitializeClientCommand();
        public abstract VSCommand GetRecvClientReportsCommand();
        public abstract VSCommand GetSendClientCommandsCommand();
        public abstract VSCommand GetSendClientRequestsCommand();
        public abstract VSCommand GetTerminateClientCommand();
        public abstract VSCommand GetEndSessionManagerCommand();
        public abstract VSCommand GetLookupSessionManagerCommand();
        public abstract VSCommand GetPingSessionManagerCommand();
        public abstract VSCommand GetRunSessionManagerCommand();
    }
}
