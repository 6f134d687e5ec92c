namespace IBM.Data.Tools.db2vcxml
{
    public static class StringUtil
    {
        /// <summary>True when text holds something other than white space.</summary>
        public static bool HasValue(string text)
        {
            return text != null && text.Trim().Length != 0;
        }
    }
}
