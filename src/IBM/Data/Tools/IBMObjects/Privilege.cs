using System.Collections;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// The privileges that one grantee holds on one object: each privilege name (SELECT,
    /// INSERT, …) with its value, "Y" held, "G" held with grant option, "N" not held.
    /// </summary>
    public class Privilege : ServerCore, IPrivilege
    {
        private string grantee = "";
        private string granteeType = "";
        private SortedList privileges = new SortedList();

        public Privilege()
        {
        }

        public string Grantee
        {
            get { return grantee; }
            set { grantee = value; }
        }

        /// <summary>"U" user, "G" group, "R" role.</summary>
        public string GranteeType
        {
            get { return granteeType; }
            set { granteeType = value; }
        }

        /// <summary>Privilege name to its value.</summary>
        public SortedList Privileges
        {
            get { return privileges; }
            set { privileges = value; }
        }
    }
}
