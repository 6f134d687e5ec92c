/*
 * Loads the framework's registered data provider factory table when the object is built, then
 * answers queries against it. Lookups by invariant name scan every row, and can also require a
 * version substring in the row's assembly-qualified name. The two assembly helpers split a row's
 * assembly-qualified name, load that assembly by reflection, and read either its file version
 * attribute or the version part of its full name.
 */
using System;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data;
using System.Data.Common;

namespace DbProvidersEnum
{
	namespace Name
	{
        //class to help query DataProviders list provided by .Net Framework
        //useful for checking availability of Providers
		class DbProviderInfo 
        {
            /// <summary>
            /// Filled once by the constructor and only read after that.
            /// </summary>
            DataTable _providerTable;

            public DbProviderInfo() 
            {
                _providerTable = System.Data.Common.DbProviderFactories.GetFactoryClasses();
            }
                        
            //Returns true if provider exists in enumeration list
            public bool ContainsInvariantName(string invariantName) 
            {
				// Passing null for the version makes the overload accept the first row whose
				// invariant name matches.
				return ContainsInvariantName(invariantName, null);
            }

			public string GetAsmVersion(String invariantName)
			{
				String vsn = null;

				if (_providerTable == null) throw new ArgumentNullException();

				DataRow dr = null;
				object t = null;
				string[] sa = null;
				string an = null;
				System.Reflection.Assembly A = null;
				object []Attrib = null;

				// Rows.Find searches by the table's primary key using a fixed key, not
				// invariantName; a missing row makes the method return null.
				dr = _providerTable.Rows.Find("IBM.Data.DB2");
				if (dr == null) return vsn;

				t = dr["AssemblyQualifiedName"];
				if (t == null) return vsn;

				sa = t.ToString().Split(new char[] { ',' }, 2);
				if ((sa == null) || ( sa.Length <= 1 ))	return vsn;

				an = sa[1].Trim();

				if ((an == null) || ( an == "" )) return vsn;
				// Assembly.Load throws if the assembly cannot be resolved, and that exception is
				// not caught here.
				A = System.Reflection.Assembly.Load(an);
				Attrib = A.GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute),false);
				if (Attrib == null) return vsn;
				if (Attrib.Length <= 0) return vsn;

				// Only the first attribute returned is read.
				System.Reflection.AssemblyFileVersionAttribute afV = Attrib[0] as System.Reflection.AssemblyFileVersionAttribute;
				if (afV == null) return vsn;

				vsn = afV.Version;
				
				return vsn;
			}

            public string GetAssemblyName(string invariantName)
            {
                string name = null;
                string aN = null;

                if (_providerTable == null) throw new ArgumentNullException();

                DataRow dR = null;
                object t = null;
                System.Reflection.Assembly A = null;

                // This uses the same fixed key lookup as GetAsmVersion, so the parameter has no
                // effect on the result.
                dR = _providerTable.Rows.Find("IBM.Data.DB2");

                if (dR == null) return name;

                string[] saa = null;
                t = dR["AssemblyQualifiedName"];
                if (t == null) return name;

                saa = t.ToString().Split(new char[] { ',' }, 2);   //NAME, VERSION, ... the Assembly Name is second
                if ((saa == null) || (saa.Length <= 1)) return name;

                aN = saa[1].Trim();
                       
                if ((aN == null) || (aN == "")) return name;

                A = System.Reflection.Assembly.Load(aN);

                object FLadL = A.FullName;

                string strFN = FLadL.ToString();

                string[] fna = null;
                char[] tsa = new char[1] { ',' };
                fna = strFN.Split(tsa);

                name = fna[1];     //version number

                return name;
            } //GetAssemblyName

        //return true if invariantName provider exists on system
        //AND the provider version is the same as was registered
        public bool ContainsInvariantName(string invariantName, string invariantVersion)
        {
			if (_providerTable == null) throw new ArgumentNullException();

            foreach (DataRow r in _providerTable.Rows)
            {
				// A row whose name matches but whose version does not is skipped rather than
				// ending the search, so a later row with the same name can still match.
				if (ContainsInvariantNameInDataRow(r, invariantName))
                {
                    if (invariantVersion == null) return true;

                    if (ContainsInvariantNameInDataRowQualify(r, invariantVersion))
                        return true;
                }
            }

            return false;
        }

        //Search the row for an existance of the string value
        private bool ContainsInvariantNameInDataRow(DataRow r, string value)
        {
            foreach (DataColumn c in _providerTable.Columns)
            {
                string n = c.ColumnName.ToString();
                if (n == "InvariantName")
                {
                    string s = r[c].ToString();
                    // string.Compare here is case-sensitive, so a name that differs only in case
                    // does not match.
                    if (string.Compare(s, value) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //Search the row for the AssemblyQualifiedName containing the value
        //slightly different then.. InvariantName == value
        private bool ContainsInvariantNameInDataRowQualify(DataRow r, string value)
        {
            foreach ( DataColumn c in _providerTable.Columns)
            {
                string n = c.ColumnName.ToString();
                if ( n == "AssemblyQualifiedName" )
                {
                    string s = r[c].ToString();
                    if (s.Contains("Version=" + value))
                    {
                        return true;
                    }
                }
            }

            // A table without an AssemblyQualifiedName column never matches here.
            return false;
        }

		} // DbProviderInfo
	} // Name
}
