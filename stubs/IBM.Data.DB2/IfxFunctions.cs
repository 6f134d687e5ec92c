// Stand-in for the Informix server behind the DB2 .NET client stand-in, used only so the project runs here.
// Informix built-in functions that SQLite lacks and that the Informix catalog queries call,
// registered with SQLite once for the stand-in's stores.
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace IBM.Data.DB2
{
    static class IfxFunctions
    {
        private static bool registered;

        /// <summary>Makes DECODE, MOD, NVL, IFX_SUM and IFX_TYPE_NAME known to every SQLite connection opened after this.</summary>
        public static void Register()
        {
            if (registered)
                return;
            SqliteFunction.RegisterFunction(typeof(Decode));
            SqliteFunction.RegisterFunction(typeof(Mod));
            SqliteFunction.RegisterFunction(typeof(Nvl));
            SqliteFunction.RegisterFunction(typeof(Sum));
            SqliteFunction.RegisterFunction(typeof(TypeName));
            registered = true;
        }

        /// <summary>
        /// DECODE(expr, when1, then1, …[, else]): the then-value of the first when-value equal to
        /// expr; the else-value, or NULL, when none is.
        /// </summary>
        [SqliteFunction(Name = "DECODE", Arguments = -1, FuncType = FunctionType.Scalar)]
        class Decode : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args.Length < 3)
                    throw new ArgumentException("DECODE needs an expression and at least one when-then pair.");
                int i = 1;
                for (; i + 1 < args.Length; i += 2)
                {
                    if (Equal(args[0], args[i]))
                        return args[i + 1];
                }
                return i < args.Length ? args[i] : null;
            }

            private static bool Equal(object a, object b)
            {
                if (a == null || a is DBNull || b == null || b is DBNull)
                    return (a == null || a is DBNull) && (b == null || b is DBNull);
                if (IsNumber(a) && IsNumber(b))
                    return Convert.ToDecimal(a) == Convert.ToDecimal(b);
                return string.Equals(Convert.ToString(a), Convert.ToString(b), StringComparison.Ordinal);
            }

            private static bool IsNumber(object value)
            {
                return value is long || value is int || value is short || value is double || value is decimal;
            }
        }

        /// <summary>MOD(n, d): the remainder of n divided by d, with the sign of n; NULL for a NULL argument.</summary>
        [SqliteFunction(Name = "MOD", Arguments = 2, FuncType = FunctionType.Scalar)]
        class Mod : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] == null || args[0] is DBNull || args[1] == null || args[1] is DBNull)
                    return null;
                return Convert.ToInt64(args[0]) % Convert.ToInt64(args[1]);
            }
        }

        /// <summary>NVL(x, y): x, or y when x is NULL.</summary>
        [SqliteFunction(Name = "NVL", Arguments = 2, FuncType = FunctionType.Scalar)]
        class Nvl : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return args[0] == null || args[0] is DBNull ? args[1] : args[0];
            }
        }

        /// <summary>
        /// IFX_SUM(x), the stand-in's SUM on IDS servers: numbers are added as SUM adds them; strings
        /// are joined as sum() joins them through a plus(lvarchar, lvarchar) function, each next
        /// value in front of the ones before (so segments read in seqno order come in seqno desc).
        /// NULL values are skipped; no value gives NULL.
        /// </summary>
        [SqliteFunction(Name = "IFX_SUM", Arguments = 1, FuncType = FunctionType.Aggregate)]
        class Sum : SqliteFunction
        {
            public override void Step(object[] args, int stepNumber, ref object contextData)
            {
                object value = args[0];
                if (value == null || value is DBNull)
                    return;
                if (value is string || contextData is string)
                    contextData = Convert.ToString(value) + Convert.ToString(contextData);
                else if (value is double || contextData is double)
                    contextData = Convert.ToDouble(value) + (contextData == null ? 0 : Convert.ToDouble(contextData));
                else
                    contextData = Convert.ToInt64(value) + (contextData == null ? 0 : Convert.ToInt64(contextData));
            }

            public override object Final(object contextData)
            {
                return contextData;
            }
        }

        /// <summary>The names of the Informix type codes (syscolumns.coltype, sysproccolumns.paramtype modulo 256).</summary>
        internal static readonly Dictionary<int, string> TypeNames = new Dictionary<int, string>
        {
            { 0, "char" }, { 1, "smallint" }, { 2, "integer" }, { 3, "float" }, { 4, "smallfloat" }, { 5, "decimal" },
            { 6, "serial" }, { 7, "date" }, { 8, "money" }, { 9, "null" }, { 10, "datetime" }, { 11, "byte" },
            { 12, "text" }, { 13, "varchar" }, { 14, "interval" }, { 15, "nchar" }, { 16, "nvarchar" }, { 17, "int8" },
            { 18, "serial8" }, { 19, "set" }, { 20, "multiset" }, { 21, "list" }, { 22, "row" }, { 40, "lvarchar" },
            { 41, "blob" }, { 45, "boolean" }, { 52, "bigint" }, { 53, "bigserial" }
        };

        /// <summary>
        /// IFX_TYPE_NAME(paramtype, paramattr): a parameter's type as ifx_param_types lists it, with
        /// "inout " (paramattr 2) or "out " (paramattr 4) in front.
        /// </summary>
        [SqliteFunction(Name = "IFX_TYPE_NAME", Arguments = 2, FuncType = FunctionType.Scalar)]
        class TypeName : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] == null || args[0] is DBNull)
                    return null;
                string name;
                if (!TypeNames.TryGetValue((int)(Convert.ToInt64(args[0]) % 256), out name))
                    name = "varchar";
                long mode = args[1] == null || args[1] is DBNull ? 1 : Convert.ToInt64(args[1]);
                return mode == 2 ? "inout " + name : mode == 4 ? "out " + name : name;
            }
        }
    }
}
