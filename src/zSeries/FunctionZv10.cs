using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    /// <summary>
    /// Extends FunctionZ class to provide specific support for DB2 z/OS V10
    /// </summary>
    public class FunctionZv10 : FunctionZ
    {
        /// <summary>
        /// Constructor for function object for z/OS V10
        /// </summary>
        /// <param name="vsConnection">VSConnection class for the connection</param>
        public FunctionZv10(VSConnection vsConnection) : base(vsConnection) => UIParamPropertiesInst = new UDFPARAMOS390Properties(VsConnectionInst);

        /// <summary>
        /// Instantiate the UDFPARAMOS390Properties object for this connection
        /// </summary>
        public override void CreateUIParamPropertyInst() => UIParamPropertiesInst = new UDFPARAMOS390Properties(VsConnectionInst);

        /// <summary>
        /// Gets SQL to get the source for an external function
        /// </summary>
        /// <param name="owner">Schema containing the function</param>
        /// <param name="uniqueName">Specific name of the function</param>
        /// <returns>DDL Statement to get source</returns>
        public override VSCommand GetSourceSQL(string owner, string uniqueName)
        {
            // The routine-type filter keeps only functions, so a procedure sharing the specific
            // name and schema is not returned; both values are escaped because they are spliced
            // into the literal.
            string strWhere = @"SELECT TEXT FROM SYSIBM.SYSROUTINES WHERE ROUTINETYPE='F' AND SPECIFICNAME = '" + EscapeSqlLiteral(uniqueName) + @"' and SCHEMA = '" + EscapeSqlLiteral(owner) + @"'";
            return GetSQLCommand(strWhere);
        }

        /// <summary>
        /// Doubles single quotes so a value can be placed inside an SQL string literal
        /// </summary>
        /// <param name="value">Value to escape</param>
        /// <returns>Escaped value</returns>
        private static string EscapeSqlLiteral(string value)
        {
            // Null passes through unchanged and then concatenates as an empty string, giving a
            // predicate like SCHEMA = ''. Example: O'BRIEN becomes O''BRIEN.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
