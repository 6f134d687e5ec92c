using System;
using IBM.Data.DB2;
using IBM.Data.Tools.WebService.Common;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>
    /// Maps the provider's values to the concepts of the IDE's data designers; the code generators
    /// ask it for the .NET type of a DB2 type.
    /// </summary>
    public class VSDataObjectConceptMapper
    {
        /// <summary>
        /// For the concept FRAMEWORKDATATYPE, values[0] is a DB2 type name (a DB2Type member, case
        /// ignored) and the answer is the full name of its .NET type, as TypeMapping maps it:
        /// INTEGER gives System.Int32. A type the mapping lacks, and any other concept, give null.
        /// </summary>
        public object MapValuesToConcept(string typeName, string conceptName, object[] values)
        {
            if (string.Compare(conceptName, "FRAMEWORKDATATYPE", StringComparison.OrdinalIgnoreCase) != 0
                || values == null || values.Length == 0 || values[0] == null)
                return null;
            DB2Type db2Type;
            try
            {
                db2Type = (DB2Type)Enum.Parse(typeof(DB2Type), values[0].ToString(), true);
            }
            catch (ArgumentException)
            {
                return null;
            }
            Type frameworkType = TypeMapping.Mapping[db2Type];
            return frameworkType == null ? null : frameworkType.FullName;
        }
    }
}
