namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>A view: its columns and triggers, its SELECT text and its check option.</summary>
    public class View : AbstractTable, IView
    {
        private string text = "";
        private string checkOption = "";

        public View()
        {
        }

        /// <summary>The view's full statement text as the catalog keeps it.</summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>"CASCADED", "LOCAL" or empty for none.</summary>
        public string CheckOption
        {
            get { return checkOption; }
            set { checkOption = value; }
        }
    }
}
