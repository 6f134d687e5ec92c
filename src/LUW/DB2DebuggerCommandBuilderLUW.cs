/*
 * Adapts the unified debugger command builder to LUW by reusing each base command and replacing
 * only its CommandText with a DB2DEBUG procedure name, while returning null for the session
 * manager lookup and run commands.
 */
using IBM.Data.Tools.Provider.Common;
using IBM.Data.DB2;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
	/// <summary>
	/// Implementations of the DB2DebuggerCommandBuilder for LUW.
	/// </summary>
	class DB2DebuggerCommandBuilderLUW : DB2UnifiedDebuggerCommandBuilder
	{
     
		/// <summary>
		/// Passes the connection straight to the base builder; this class keeps no state of its
		/// own.
		/// </summary>
		public DB2DebuggerCommandBuilderLUW (VSConnectionDB2 conn) : base(conn)
		{}

		/// <summary>
		/// Each non-null override follows this pattern: take the base command so its existing setup
		/// is kept, then point CommandText at the matching LUW procedure.
		/// </summary>
		public override VSCommand GetEndSessionManagerCommand()
		{
			VSCommand cmd = base.GetEndSessionManagerCommand();
            cmd.DbCommandInst.CommandText = "DB2DEBUG.DBG_EndSessionManager";
			return cmd;
		}

        public override IBM.Data.Tools.Provider.Common.VSCommand GetInitializeClientCommand()
        {
            VSCommand cmd = base.GetInitializeClientCommand();
            cmd.DbCommandInst.CommandText = "DB2DEBUG.DBG_InitializeClient";
            return cmd;
        }
        
        /// <summary>
        /// Null signals that LUW has no such command, so callers must check the result before
        /// executing it.
        /// </summary>
        public override IBM.Data.Tools.Provider.Common.VSCommand GetLookupSessionManagerCommand()
        {
            // there is no DB2DEBUG.DBG_LookupSessionManager on LUW, so we can simply ignore this call.
            return null;
        }

        public override IBM.Data.Tools.Provider.Common.VSCommand GetPingSessionManagerCommand()
        {
            VSCommand cmd = base.GetPingSessionManagerCommand();
            cmd.DbCommandInst.CommandText = "DB2DEBUG.DBG_PingSessionManager";
            return cmd;
        }
        
        public override IBM.Data.Tools.Provider.Common.VSCommand GetRecvClientReportsCommand()
        {
            VSCommand cmd = base.GetRecvClientReportsCommand();
            cmd.DbCommandInst.CommandText = "DB2DEBUG.DBG_RecvClientReports";
            return cmd;
        }

        /// <summary>
        /// Like the lookup command, this yields null, so a caller expecting a command to run gets
        /// none.
        /// </summary>
        public override IBM.Data.Tools.Provider.Common.VSCommand GetRunSessionManagerCommand()
        {
            // ignore since there is no DB2DEBUG.DBG_RunSessionManager on LUW.
            return null;
        }

        public override IBM.Data.Tools.Provider.Common.VSCommand GetSendClientCommandsCommand()
        {
            VSCommand cmd = base.GetSendClientCommandsCommand();
            cmd.DbCommandInst.CommandText = "DB2DEBUG.DBG_SendClientCommands";
            return cmd;
        }
        
        public override IBM.Data.Tools.Provider.Common.VSCommand GetSendClientRequestsCommand()
        {
            VSCommand cmd = base.GetSendClientRequestsCommand();
            cmd.DbCommandInst.CommandText = "DB2DEBUG.DBG_SendClientRequests";
            return cmd;
        }

        /// <summary>
        /// The terminate command mirrors initialize: the same base reuse, with DBG_TerminateClient
        /// as the procedure name.
        /// </summary>
        public override IBM.Data.Tools.Provider.Common.VSCommand GetTerminateClientCommand()
        {
            VSCommand cmd = base.GetTerminateClientCommand();
            cmd.DbCommandInst.CommandText = "DB2DEBUG.DBG_TerminateClient";
            return cmd;
        }
	}
}
