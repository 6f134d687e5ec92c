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
    }
}
