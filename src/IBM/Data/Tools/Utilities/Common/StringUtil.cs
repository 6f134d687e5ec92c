namespace IBM.Data.Tools.Utilities.Common
{
    public static class StringUtil
    {
        /// <summary>True when the text is a whole number, with an optional sign.</summary>
        public static bool IsInteger(string text)
        {
            long value;
            return text != null && long.TryParse(text.Trim(), out value);
        }
    }
}
