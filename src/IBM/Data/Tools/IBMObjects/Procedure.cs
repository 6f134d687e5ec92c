using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>A stored procedure: a routine with a count of the result sets it returns.</summary>
    public class Procedure : Routine, IProcedure
    {
        private int resultSetCount;

        public Procedure()
        {
        }

        public Procedure(DataConn dataConn) : base(dataConn)
        {
        }

        public int GetResultSetCount() { return resultSetCount; }
        public void SetResultSetCount(int value) { resultSetCount = value; }
    }
}
