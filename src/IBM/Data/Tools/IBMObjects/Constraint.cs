namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>A check constraint of a table: its name and its condition.</summary>
    public class Constraint : ServerCore, IConstraint
    {
        private string textExpression = "";
        private bool enforceForInsertsAndUpdates = true;

        public Constraint()
        {
        }

        /// <summary>The condition, without the CHECK keyword and parentheses.</summary>
        public string TextExpression
        {
            get { return textExpression; }
            set { textExpression = value; }
        }

        public bool EnforceForInsertsAndUpdates
        {
            get { return enforceForInsertsAndUpdates; }
            set { enforceForInsertsAndUpdates = value; }
        }
    }
}
