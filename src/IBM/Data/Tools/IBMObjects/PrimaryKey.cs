namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>The primary key of a table: its constraint name and its columns in key order.</summary>
    public class PrimaryKey : ColumnsCore, IPrimaryKey
    {
        public PrimaryKey()
        {
            SetUnique(true);
        }
    }
}
