namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>A stored procedure as the Informix and LUW providers name it; see Procedure.</summary>
    public class StoredProcedure : Procedure
    {
        public StoredProcedure()
        {
        }

        public StoredProcedure(DataConn dataConn) : base(dataConn)
        {
        }
    }
}
