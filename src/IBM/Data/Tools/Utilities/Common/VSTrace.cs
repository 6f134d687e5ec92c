/*
 * Keeps one VSTraceSwitch per component enum value, made on first request and cached by name under
 * a lock, so every later request for that value gets the same switch and its level. The write
 * helpers test only the condition passed in, and write to Trace rather than to the switch's
 * TraceSource.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>A trace switch of one component, with the trace source that its messages go to.</summary>
    public class VSTraceSwitch : TraceSwitch
    {
        private readonly TraceSource source;

        public VSTraceSwitch(string name) : base(name, name)
        {
            source = new TraceSource(name);
        }

        public TraceSource Source
        {
            get { return source; }
        }
    }

    /// <summary>Trace output of the provider, switched per component.</summary>
    public static class VSTrace
    {
        private static readonly Dictionary<string, VSTraceSwitch> switches = new Dictionary<string, VSTraceSwitch>();

        public static VSTraceSwitch GetTraceSwitch(Enum component)
        {
            // The key joins enum type and value: VSComponent.DB2 gives "VSComponent.DB2".
            string name = component.GetType().Name + "." + component;
            // The Dictionary is not thread-safe, so lookup and add share the lock.
            lock (switches)
            {
                VSTraceSwitch traceSwitch;
                if (!switches.TryGetValue(name, out traceSwitch))
                {
                    traceSwitch = new VSTraceSwitch(name);
                    switches.Add(name, traceSwitch);
                }
                return traceSwitch;
            }
        }

        /// <summary>The switch of the DB2 provider's own classes.</summary>
        public static VSTraceSwitch DB2Switch
        {
            get { return GetTraceSwitch(VSComponent.DB2); }
        }

        public static void SetTraceLevel(Enum component, TraceLevel level)
        {
            // The switch is cached, so the level holds for later lookups of that component.
            GetTraceSwitch(component).Level = level;
        }

        public static void WriteLineIf(bool condition, string message)
        {
            if (condition)
                Trace.WriteLine(message);
        }

        public static void WriteExceptionIf(bool condition, Exception e)
        {
            if (condition && e != null)
                Trace.WriteLine(e.ToString());
        }

        public static void EnterIf(bool condition)
        {
            // StackFrame(1) is the caller's frame, so the caller's method name is traced.
            if (condition)
                Trace.WriteLine("Enter " + new StackFrame(1).GetMethod().Name);
        }

        public static void ExitIf(bool condition)
        {
            if (condition)
                Trace.WriteLine("Exit " + new StackFrame(1).GetMethod().Name);
        }
    }
}
