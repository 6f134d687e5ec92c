// Stand-in for the Visual Studio IDE's debugger (the shell's IVsDebugger4 service), so that the
// provider's code that starts it runs without the IDE: it records each target it is asked to
// launch (the debug engine, the document moniker, the arguments and options) and starts nothing.
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell.Interop;

namespace VisualStudioIde
{
    public class DebuggerStandIn : IVsDebugger4
    {
        private readonly List<VsDebugTargetInfo4> launched = new List<VsDebugTargetInfo4>();

        /// <summary>The targets asked for, in order.</summary>
        public IList<VsDebugTargetInfo4> Launched
        {
            get { return launched; }
        }

        public void LaunchDebugTargets4(uint cTargets, VsDebugTargetInfo4[] rgDebugTargetInfo, VsDebugTargetProcessInfo[] pLaunchResults)
        {
            if (rgDebugTargetInfo == null || rgDebugTargetInfo.Length < cTargets)
                throw new ArgumentException("LaunchDebugTargets4: " + cTargets + " target(s) asked for, fewer given");
            for (int i = 0; i < cTargets; i++)
            {
                launched.Add(rgDebugTargetInfo[i]);
                if (pLaunchResults != null && i < pLaunchResults.Length)
                    pLaunchResults[i].dwProcessId = (uint)launched.Count;
            }
        }

        public void EnumCurrentlyDebuggingProjects(out IEnumHierarchies ppEnum)
        {
            ppEnum = null;
        }
    }
}
