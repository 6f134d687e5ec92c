namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>The kind of a trace probe: an error, or the value of a parameter or statement.</summary>
    public enum CDE
    {
        CDE_ERROR = 1,
        CDE_PARM = 2
    }

    /// <summary>The functions of the z/OS routine providers traced by name.</summary>
    public enum VsaiDB2ServiceTraceID
    {
        FncGetDbObjectDrop,
        FncGetDbObjectDetails,
        FncGetRunRoutineCmdTableUDF
    }

    /// <summary>The z/OS view provider's traced functions.</summary>
    public enum VsaiDB2TraceCategory
    {
        GET_VIEW_SQL,
        VIEW_ALTER_DDL,
        PRIVILEGE_ERROR
    }

    /// <summary>The probes of the z/OS view provider's traced functions.</summary>
    public enum VsaiDB2TraceIdentifier
    {
        GET_VW_COL,
        GET_VW_COL_SCHM_NME,
        ARG_ERR,
        VIEW_INFO,
        VIEW_DDL,
        ALTR_VIEW_DDL,
        ERR_MSG,
        PRVLG_EXCPT,
        ALTR_PRVLG_DDL
    }
}
