using System.Text.RegularExpressions;

namespace IBM.Data.Tools.GUI.Designers
{
    /// <summary>Helpers of the routine designers.</summary>
    public static class IBMVSDesignerUtilities
    {
        private static readonly Regex bodyStart = new Regex(
            @"(?:\b[A-Za-z_@#$][A-Za-z0-9_@#$]*\s*:\s*)?\bBEGIN\b|\bRETURN\b",
            RegexOptions.IgnoreCase);

        /// <summary>
        /// The body of a routine in the text of its CREATE statement, as the designer edits it: from
        /// the first BEGIN (with its label, as in "P1: BEGIN") or, for a one-statement body, from
        /// the first RETURN, to the end; string literals, delimited names and comments of the
        /// header are skipped. Text with neither keyword comes back whole; null stays null.
        /// </summary>
        public static string LocateSPBody(string routineText)
        {
            if (routineText == null)
                return null;
            string masked = MaskLiteralsAndComments(routineText);
            Match m = bodyStart.Match(masked);
            if (!m.Success)
                return routineText;
            return routineText.Substring(m.Index);
        }

        /// <summary>The text with literals, delimited names and comments blanked, same length.</summary>
        private static string MaskLiteralsAndComments(string text)
        {
            char[] chars = text.ToCharArray();
            int i = 0;
            while (i < chars.Length)
            {
                char c = chars[i];
                if (c == '\'' || c == '"')
                {
                    int j = i + 1;
                    while (j < chars.Length && chars[j] != c)
                        j++;
                    Blank(chars, i, j);
                    i = j + 1;
                }
                else if (c == '-' && i + 1 < chars.Length && chars[i + 1] == '-')
                {
                    int j = i;
                    while (j < chars.Length && chars[j] != '\n')
                        j++;
                    Blank(chars, i, j - 1);
                    i = j;
                }
                else if (c == '/' && i + 1 < chars.Length && chars[i + 1] == '*')
                {
                    int j = text.IndexOf("*/", i + 2);
                    j = j < 0 ? chars.Length - 1 : j + 1;
                    Blank(chars, i, j);
                    i = j + 1;
                }
                else
                {
                    i++;
                }
            }
            return new string(chars);
        }

        private static void Blank(char[] chars, int from, int to)
        {
            for (int k = from; k <= to && k < chars.Length; k++)
                chars[k] = ' ';
        }
    }
}
