namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>A unique key of a table: its constraint name and its columns in key order.</summary>
    public class UniqueKey : ColumnsCore, IUniqueKey
    {
        public UniqueKey()
        {
            SetUnique(true);
        }
    }
}
