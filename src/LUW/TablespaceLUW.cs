/*
 * Lists tablespaces with their storage settings and the name of their buffer pool, joining
 * SYSCAT.TABLESPACES to SYSCAT.BUFFERPOOLS on the pool id. The inner join drops any tablespace
 * whose pool id has no match. Rows are sorted by tablespace name and read with uncommitted read.
 */
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public class TablespaceLUW : VSTablespace
    {
        public TablespaceLUW(VSConnection vsConnection) : base(vsConnection) { }
        public override VSCommand GetDbObject()
        {
            return base.GetSQLCommand("SELECT DISTINCT t.TBSpace, "+
                "t.TbSpaceType, t.Datatype,"+
                "t.Extentsize,  t.PreFetchSize, "+
                "t.Overhead, t.TransferRate,"+
                "t.NGName, " +
                "t.BufferpoolId, b.bpName,  " +
                "t.Remarks, t.TBSpaceId , t.PAGESIZE"+
                 " from SYSCAT.tablespaces as t, SYSCAT.bufferpools as b "+
                 " where t.Bufferpoolid = b.Bufferpoolid "+
                 " ORDER BY TBSpace " +
				" FOR FETCH ONLY WITH UR"  // Uncommitted READ
                );
        }
    }
}
