// Informix built-in functions that SQLite lacks and that the Informix catalog queries call,
// registered with SQLite once for the stand-in's stores.
using System;
using Mono.Data.Sqlite;

namespace IBM.Data.DB2
{
    static class IfxFunctions
    {
        private static bool registered;

        /// <summary>Makes DECODE and MOD known to every SQLite connection opened after this.</summary>
        public static void Register()
        {
            if (registered)
                return;
            SqliteFunction.RegisterFunction(typeof(Decode));
            SqliteFunction.RegisterFunction(typeof(Mod));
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
    }
}
