/*
 * Declares seven static lookup tables mapping strings to integers, shared by every caller through
 * the class; none is initialized here, so each is null until assigned.
 */
using System.Collections.Generic;
using IBM.Data.Tools.Provider.Common;

internal class ValueSets
{
	internal static Dictionary<string, int> DB2Build;
	internal static Dictionary<string, int> DB2Version;
	internal static Dictionary<string, int> Language;
	internal static Dictionary<string, int> ValueSetD;
	internal static Dictionary<string, int> ValueSetE;
	internal static Dictionary<string, int> ValueSetF;
	internal static Dictionary<string, int> ValueSetG;
}
