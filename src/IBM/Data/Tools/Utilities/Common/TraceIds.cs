namespace IBM.Data.Tools.Utilities.Common
{
    // The names that trace lines carry: the function that writes (VsaiDB2Trace's first argument),
    // what the line holds (its second), and the switches picked by a constant.

    /// <summary>What a user-interface trace line holds.</summary>
    public enum UITrace
    {
        FE_EXCEPTION_FOUND,
        FI_USER_FLOW
    }

    /// <summary>The level of a trace line.</summary>
    public enum DBTraceType
    {
        Error,
        Info,
        Warning
    }

    /// <summary>Functions of the DB2 provider that write trace lines.</summary>
    public enum DB2Component
    {
        VsaiDB2SPPrivilegeRoutineLUWGenerateGrantRevokeStatement,
        VsaiDB2SPPrivilegeRoutineLUWGetDbObjectDetails,
        VsaiDB2SPPrivilegeRoutineLUWGetPrivileges
    }

    /// <summary>DDL functions that write trace lines.</summary>
    public enum VsaiDB2FCE
    {
        CREATE_DDL,
        ALTER_DDL,
        PROCESS_PRIVILEGE,
        PROCESS_PRIVILEGES
    }

    /// <summary>What a DDL trace line holds.</summary>
    public enum VsaiDB2TraceCommonNLS
    {
        VSAI_RETURN_DATA,
        VSAI_EXCEPTION_DATA
    }

    /// <summary>Key functions that write trace lines, and the return code of one that ends well.</summary>
    public static class VsaiDB2pFnc
    {
        public const int CODE_FCT_OK = 0;

        public const string GetUKCodeGen = "GetUKCodeGen";
        public const string CompareKeyStructure = "CompareKeyStructure";
        public const string GetDbObjectDetails = "GetDbObjectDetails";
        public const string GetDbObjectDetailsV6 = "GetDbObjectDetailsV6";
        public const string GetSQLStatement = "GetSQLStatement";
        public const string GetSQLStatementV6 = "GetSQLStatementV6";
        public const string FncProvider = "FncProvider";
        public const string VerifyCreateDDL = "VerifyCreateDDL";
        public const string GetAlterDDL = "GetAlterDDL";
    }

    /// <summary>What a key function's trace line holds.</summary>
    public enum VsaiDB2pDta
    {
        excepn_obj,
        msgs_collector,
        rcs_doc,
        sql_stmt,
        xcpt_last
    }

    /// <summary>The trace switches of the provider's catalog queries.</summary>
    public static class DB2ProviderConstants
    {
        public const VSComponent TraceLevelProvider = VSComponent.Provider;
        public const VSComponent TraceLevelDbObj = VSComponent.vsComponentDataObjects;
    }
}
