namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>A stored procedure that may belong to a module (DB2 9.7 on).</summary>
    public class StoredProcedure : Procedure, IStoredProcedure
    {
        private string moduleName = "";

        public StoredProcedure()
        {
        }

        public StoredProcedure(DataConn dataConn) : base(dataConn)
        {
        }

        public string GetModuleName() { return moduleName; }
        public void SetModuleName(string value) { moduleName = value; }
    }
}
