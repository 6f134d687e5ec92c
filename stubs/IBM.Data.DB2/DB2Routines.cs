// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.
// Server routines that the project CALLs are plain C# handlers registered here; they do their
// work through the calling connection, on the stand-in's store.

using System;
using System.Globalization;
using System.Collections.Generic;
using System.Data;

namespace IBM.Data.DB2
{
    /// <summary>One call of a server routine.</summary>
    public sealed class DB2RoutineCall
    {
        internal DB2RoutineCall(DB2Command command, string name, IList<DB2Parameter> arguments)
        {
            Command = command;
            Name = name;
            Arguments = arguments;
        }

        /// <summary>The calling command; its connection reaches the store.</summary>
        public DB2Command Command { get; }

        public DB2Connection Connection
        {
            get { return Command.Connection; }
        }

        /// <summary>The routine's qualified name, upper-cased.</summary>
        public string Name { get; }

        /// <summary>
        /// The arguments in order. A "?" argument is the caller's parameter itself, so the
        /// routine sets output values on it; a literal argument is a new input parameter.
        /// </summary>
        public IList<DB2Parameter> Arguments { get; }
    }

    /// <summary>The server's routines, by qualified name (case-insensitive).</summary>
    public static class DB2Routines
    {
        private static readonly Dictionary<string, Func<DB2RoutineCall, DataSet>> s_routines =
            new Dictionary<string, Func<DB2RoutineCall, DataSet>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>An argument's value as trimmed text; null for NULL.</summary>
        internal static string Text(DB2Parameter parameter)
        {
            return parameter.Value == null || parameter.Value is DBNull ? null : Convert.ToString(parameter.Value, CultureInfo.InvariantCulture).Trim();
        }

        static DB2Routines()
        {
            DB2EasRoutines.Register();
            DB2CatalogDdl.Register();
            DB2ZosRoutines.Register();
            DB2DebugRoutines.Register();
        }

        /// <summary>
        /// Registers a routine. The handler returns the routine's result sets, or null for none;
        /// it raises DB2Exception for a server error.
        /// </summary>
        public static void Register(string name, Func<DB2RoutineCall, DataSet> handler)
        {
            lock (s_routines)
            {
                s_routines[name] = handler;
            }
        }

        internal static Func<DB2RoutineCall, DataSet> Find(string name)
        {
            lock (s_routines)
            {
                Func<DB2RoutineCall, DataSet> handler;
                return s_routines.TryGetValue(name, out handler) ? handler : null;
            }
        }
    }
}
