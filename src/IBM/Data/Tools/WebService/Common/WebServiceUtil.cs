using System.Resources;

namespace IBM.Data.Tools.WebService.Common
{
    /// <summary>
    /// The templates that web services are generated from (WebServiceUtil.resx): the DADX
    /// document and its parts, and the page, resource and configuration files of an ASP.NET
    /// service; and the type and parameter-mode names that the DADX mapping compares with.
    /// </summary>
    public static class WebServiceUtil
    {
        private static readonly ResourceManager templates =
            new ResourceManager("IBM.Data.Tools.WebService.Common.WebServiceUtil", typeof(WebServiceUtil).Assembly);

        /// <summary>The DADX document with its documentation element, before the operations are added.</summary>
        public static string dadxTemplate { get { return templates.GetString("dadxTemplate"); } }

        /// <summary>An operation that runs a query (dadx:query / dadx:SQL_query).</summary>
        public static string dadxSelectTemplate { get { return templates.GetString("dadxSelectTemplate"); } }

        /// <summary>An operation that calls a procedure (dadx:call / dadx:SQL_call).</summary>
        public static string dadxCallTemplate { get { return templates.GetString("dadxCallTemplate"); } }

        /// <summary>The Insert operation (dadx:update / dadx:SQL_update).</summary>
        public static string dadxInsertTemplate { get { return templates.GetString("dadxInsertTemplate"); } }

        /// <summary>The Update operation (dadx:update / dadx:SQL_update).</summary>
        public static string dadxUpdateTemplate { get { return templates.GetString("dadxUpdateTemplate"); } }

        /// <summary>The Delete operation (dadx:update / dadx:SQL_update).</summary>
        public static string dadxDeleteTemplate { get { return templates.GetString("dadxDeleteTemplate"); } }

        /// <summary>A statement's parameter, with name, type and kind attributes.</summary>
        public static string parameterTemplate { get { return templates.GetString("parameterTemplate"); } }

        /// <summary>A result set of a call, with name and metadata attributes.</summary>
        public static string rsTemplate { get { return templates.GetString("rsTemplate"); } }

        /// <summary>The shape of a result set, with name and rowName attributes.</summary>
        public static string rsMetaDataTemplate { get { return templates.GetString("rsMetaDataTemplate"); } }

        /// <summary>A column of a result set's shape, with name, type, nullable and as attributes.</summary>
        public static string rsColumnTemplate { get { return templates.GetString("rsColumnTemplate"); } }

        /// <summary>The page of a C# service; {0} language, {1} class, {2} file extension, {3} namespace, {4} class.</summary>
        public static string asmx { get { return templates.GetString("asmx"); } }

        /// <summary>The page of a Visual Basic service; {0} language, {1} class, {2} namespace, {3} class.</summary>
        public static string asmxVb { get { return templates.GetString("asmxVb"); } }

        /// <summary>The empty resource file beside a service's page.</summary>
        public static string asmxResx { get { return templates.GetString("asmxResx"); } }

        /// <summary>The web site's Web.config.</summary>
        public static string webConfig { get { return templates.GetString("webConfig"); } }

        /// <summary>The Web.config of a C# web site, whose services may also be called from script.</summary>
        public static string webConfig1 { get { return templates.GetString("webConfig1"); } }

        /// <summary>The nullable attribute of a result-set column: "true" or "false".</summary>
        public static string getNullableValue(bool allowNull)
        {
            return allowNull ? "true" : "false";
        }

        /// <summary>The names of the parameter directions (System.Data.ParameterDirection).</summary>
        public static class ParamModes
        {
            public const string Input = "Input";
            public const string InputOutput = "InputOutput";
            public const string Output = "Output";
        }

        /// <summary>The names of the DB2 data types that the DADX mapping knows.</summary>
        public static class DB2Types
        {
            public const string BIGINT = "BIGINT";
            public const string CHAR = "CHAR";
            public const string CHARACTER = "CHARACTER";
            public const string CLOB = "CLOB";
            public const string DATE = "DATE";
            public const string DECIMAL = "DECIMAL";
            public const string DOUBLE = "DOUBLE";
            public const string FLOAT = "FLOAT";
            public const string INTEGER = "INTEGER";
            public const string NUMERIC = "NUMERIC";
            public const string REAL = "REAL";
            public const string SMALLINT = "SMALLINT";
            public const string TIME = "TIME";
            public const string TIMESTAMP = "TIMESTAMP";
            public const string TINYINT = "TINYINT";
            public const string VARCHAR = "VARCHAR";
        }
    }
}
