using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.Package.Common;

namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>
    /// Starts the IDE's routine debugger on a procedure, and tells the IDE whether its debug
    /// command shows and is enabled. The debugger belongs to the IDE: without one the command
    /// shows where the server can debug, but stays disabled.
    /// </summary>
    public static class DebugLaunch
    {
        /// <summary>The state of the debug command for the stored procedure debugger.</summary>
        public static void QueryStatusDebug(VSConnection vsConnection, string procedureName, string procedureSchema, string specificName, out bool visible, out bool enabled)
        {
            visible = vsConnection != null && vsConnection.IsFeatureSupported(ProviderFeature.Debugger);
            enabled = visible && !string.IsNullOrEmpty(procedureName) && VSServiceProvider.DteInst != null;
        }

        /// <summary>The state of the debug command for the unified debugger.</summary>
        public static void QueryStatusLaunchUnifiedDebugger(VSProc procProvider, string procedureName, string procedureSchema, string specificName, out bool visible, out bool enabled)
        {
            VSConnection vsConnection = procProvider == null ? null : procProvider.VsConnectionInst;
            visible = vsConnection != null && vsConnection.IsFeatureSupported(ProviderFeature.UnifiedDebugger);
            enabled = visible && !string.IsNullOrEmpty(procedureName) && VSServiceProvider.DteInst != null;
        }

        public static void LaunchDebugger(VSConnection vsConnection, string procedureName, string procedureSchema, string specificName)
        {
            bool visible, enabled;
            QueryStatusDebug(vsConnection, procedureName, procedureSchema, specificName, out visible, out enabled);
            Launch(enabled, procedureSchema, procedureName);
        }

        public static void LaunchUnifiedDebugger(VSProc procProvider, string procedureName, string procedureSchema, string specificName)
        {
            LaunchUnifiedDebugger(procProvider, procedureName, procedureSchema, specificName, null);
        }

        /// <summary>The unified debugger on one version of a procedure (z/OS native SQL procedures).</summary>
        public static void LaunchUnifiedDebugger(VSProc procProvider, string procedureName, string procedureSchema, string specificName, string version)
        {
            bool visible, enabled;
            QueryStatusLaunchUnifiedDebugger(procProvider, procedureName, procedureSchema, specificName, out visible, out enabled);
            Launch(enabled, procedureSchema, procedureName);
        }

        private static void Launch(bool enabled, string procedureSchema, string procedureName)
        {
            if (!enabled)
                throw new InvalidOperationException("LaunchDebugger: no debugger for " + procedureSchema + "." + procedureName);
            VSServiceProvider.DteInst.ExecuteCommand("Debug.Start", "");
        }
    }
}
