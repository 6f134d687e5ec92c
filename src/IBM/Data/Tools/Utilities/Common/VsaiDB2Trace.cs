using System.Diagnostics;

namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>
    /// Function trace of the DB2 provider: entry, data and return code of numbered functions,
    /// written when the VsaiDataProvider switch is at Verbose.
    /// </summary>
    public static class VsaiDB2Trace
    {
        public const int exception = 1;
        public const int step = 2;

        private static bool On
        {
            get { return VSTrace.GetTraceSwitch(VSComponent.VsaiDataProvider).TraceVerbose; }
        }

        public static void FncEntry(object function)
        {
            if (On)
                Trace.WriteLine("VSAI " + function + " entry");
        }

        public static void FncData(object function, object probe, string data)
        {
            if (On)
                Trace.WriteLine("VSAI " + function + " " + probe + ": " + data);
        }

        public static void FncRetcode(object function, int returnCode)
        {
            if (On)
                Trace.WriteLine("VSAI " + function + " rc=" + returnCode);
        }

        /// <summary>A point reached inside a numbered function.</summary>
        public static void FncProbe(object function, object probe)
        {
            if (On)
                Trace.WriteLine("VSAI " + function + " " + probe);
        }

        /// <summary>Functions traced by name rather than by number.</summary>
        public enum vsaiDB2FC
        {
            frmTriggerPropertiesI_SetProviderDefaults,
            TriggerPropertiesI_GenerateDefaultTriggerText,
            TriggerPropertiesI_EnableDisableProperties_Alter,
            VSPrivilegeTableI_GetPrivileges,
            VSPrivilegeTableI_GenerateGrantRevokeStatement,
            VSPrivilegeViewI_GetPrivileges,
            VSPrivilegeViewI_GenerateGrantRevokeStatement
        }

        /// <summary>Probes of the functions traced by name.</summary>
        public enum vsaiDB2Rs
        {
            Error_1 = 1,
            Error_2 = 2
        }
    }
}
