using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.Package.Common;
using Microsoft.VisualStudio.Shell.Interop;

namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>
    /// Starts the IDE's routine debugger on a procedure, and tells the IDE whether its debug
    /// command shows and is enabled. The debugger belongs to the IDE (the shell's debugger
    /// service): without one the command shows where the server can debug, but stays disabled.
    /// </summary>
    public static class DebugLaunch
    {
        /// <summary>The state of the debug command for the stored procedure debugger.</summary>
        public static void QueryStatusDebug(VSConnection vsConnection, string procedureName, string procedureSchema, string specificName, out bool visible, out bool enabled)
        {
            visible = vsConnection != null && vsConnection.IsFeatureSupported(ProviderFeature.Debugger);
            enabled = visible && !string.IsNullOrEmpty(procedureName) && Debugger != null;
        }

        /// <summary>The state of the debug command for the unified debugger.</summary>
        public static void QueryStatusLaunchUnifiedDebugger(VSProc procProvider, string procedureName, string procedureSchema, string specificName, out bool visible, out bool enabled)
        {
            VSConnection vsConnection = procProvider == null ? null : procProvider.VsConnectionInst;
            visible = vsConnection != null && vsConnection.IsFeatureSupported(ProviderFeature.UnifiedDebugger);
            enabled = visible && !string.IsNullOrEmpty(procedureName) && Debugger != null;
        }

        public static void LaunchDebugger(VSConnection vsConnection, string procedureName, string procedureSchema, string specificName)
        {
            bool visible, enabled;
            QueryStatusDebug(vsConnection, procedureName, procedureSchema, specificName, out visible, out enabled);
            Launch(enabled, "StoredProcedure", vsConnection == null ? null : vsConnection.ProceduresFolderProvider, procedureName, procedureSchema, specificName, null);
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
            Launch(enabled, "Unified", procProvider, procedureName, procedureSchema, specificName, version);
        }

        /// <summary>The shell's debugger; null where no IDE hosts the provider.</summary>
        private static IVsDebugger4 Debugger
        {
            get { return VSServiceProvider.GetService(typeof(SVsShellDebugger).GUID) as IVsDebugger4; }
        }

        /// <summary>
        /// Asks the IDE's debugger to start on the procedure: the target is the procedure's
        /// document moniker; the options name the debugger, the specific name, the version and
        /// where the procedure's body starts in its text.
        /// </summary>
        private static void Launch(bool enabled, string debugger, VSProc procProvider, string procedureName, string procedureSchema, string specificName, string version)
        {
            if (!enabled)
                throw new InvalidOperationException("LaunchDebugger: no debugger for " + procedureSchema + "." + procedureName);
            VSConnection vsConnection = procProvider.VsConnectionInst;
            string connectionName = vsConnection.DataConn.ConnectionName ?? vsConnection.DataConn.DatabaseAliasName;
            VsDebugTargetInfo4 target = new VsDebugTargetInfo4();
            target.dlo = (uint)DEBUG_LAUNCH_OPERATION.DLO_Custom;
            target.bstrExe = procProvider.GenerateMoniker(procedureName, procedureSchema, specificName, connectionName,
                vsConnection.DataConn.InvariantName, procedureSchema, version);
            target.bstrArg = procedureSchema + "." + procedureName;
            target.bstrOptions = "Debugger=" + debugger + ";SpecificName=" + specificName + ";Version=" + version
                + ";BodyOffset=" + procProvider.GetProcedureBodyOffsetForDebugger();
            target.bstrPortName = connectionName;
            VsDebugTargetProcessInfo[] results = new VsDebugTargetProcessInfo[1];
            Debugger.LaunchDebugTargets4(1, new VsDebugTargetInfo4[] { target }, results);
        }
    }
}
