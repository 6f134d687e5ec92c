namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>A check constraint as the table designer creates it.</summary>
    public class CheckConstraint : Constraint
    {
        public CheckConstraint()
        {
        }
    }
}
