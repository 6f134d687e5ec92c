namespace IBM.Data.Tools.db2vcxml
{
    /// <summary>Text helpers of the model and the providers.</summary>
    public static class StringUtil
    {
        /// <summary>True when text holds something other than white space.</summary>
        public static bool HasValue(string text)
        {
            return text != null && text.Trim().Length != 0;
        }

        /// <summary>True when the text is a whole number, with an optional sign.</summary>
        public static bool IsInteger(string text)
        {
            long value;
            return text != null && long.TryParse(text.Trim(), out value);
        }

        /// <summary>
        /// Doubles every double quote, so that the text can stand inside a C# verbatim string
        /// (@"...") or a Visual Basic string literal of generated code. Null stays null.
        /// </summary>
        public static void EscapeDoubleQuotes(ref string text)
        {
            if (text != null)
                text = text.Replace("\"", "\"\"");
        }
    }
}
