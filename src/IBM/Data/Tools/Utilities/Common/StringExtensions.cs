namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>Checks on text that the web-service code makes.</summary>
    public static class StringExtensions
    {
        /// <summary>True when the text is neither null nor empty; white space counts as text.</summary>
        public static bool IsNotNullOrEmpty(string text)
        {
            return !string.IsNullOrEmpty(text);
        }
    }
}
