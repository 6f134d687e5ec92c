using System.Xml.Serialization;
namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>A view: its columns and triggers, its statement text and its check option.</summary>
    public class View : AbstractTable, IView
    {
        private string definitionText = "";
        private string checkOption = "";

        public View()
        {
        }

        /// <summary>The view's full statement text as the catalog keeps it (SYSCAT.VIEWS.TEXT).</summary>
        public string GetDefinitionText() { return definitionText; }
        public void SetDefinitionText(string value) { definitionText = value; }

        /// <summary>"CASCADED", "LOCAL" or empty for none.</summary>
        public string GetCheckOption() { return checkOption; }
        public void SetCheckOption(string value) { checkOption = value; }

        /// <summary>True for a view the system owns (the catalog's own views).</summary>
        [XmlIgnore]
        public bool IsSystem { get; set; }

        // The XmlSerializer form of the members above.
        public string DefinitionText { get { return definitionText; } set { definitionText = value; } }
        public string CheckOption { get { return checkOption; } set { checkOption = value; } }
    }
}
