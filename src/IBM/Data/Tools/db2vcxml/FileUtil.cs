using System.Text;

namespace IBM.Data.Tools.db2vcxml
{
    /// <summary>Names of the files that the tools write.</summary>
    public static class FileUtil
    {
        /// <summary>
        /// Makes a catalog name fit to name both a generated file and the class in it: every
        /// character that is not a letter, a digit or _ becomes _, and a leading digit gets a _
        /// before it; "MY ORDERS" becomes MY_ORDERS, "2010$SALES" becomes _2010_SALES. Null stays null.
        /// </summary>
        public static void fixNameToFileFriendlyCodeGen(ref string name)
        {
            if (name == null)
                return;
            StringBuilder fixedName = new StringBuilder(name.Length + 1);
            foreach (char c in name)
                fixedName.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
            if (fixedName.Length > 0 && char.IsDigit(fixedName[0]))
                fixedName.Insert(0, '_');
            name = fixedName.ToString();
        }
    }
}
