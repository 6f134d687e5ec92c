using System.Collections;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>A privilege an object kind has, as the designer's privilege grid offers it: its name, choices and default.</summary>
    public class VSDBPrivilege
    {
        private readonly string name;
        private readonly ArrayList values;
        private readonly string defaultValue;

        public VSDBPrivilege(string name, ArrayList values, string defaultValue)
        {
            this.name = name;
            this.values = values;
            this.defaultValue = defaultValue;
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>The choices (Yes, No, and Grant where the privilege can be passed on).</summary>
        public ArrayList Values
        {
            get { return values; }
        }

        public string DefaultValue
        {
            get { return defaultValue; }
        }
    }
}
