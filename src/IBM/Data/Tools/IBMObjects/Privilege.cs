using System.Xml.Serialization;
using System.Collections;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// The privileges that one grantee holds on one object: each privilege name (SELECT,
    /// INSERT, …) with its value in the designer's words: CNLS PRIVILEGE_YES held, PRIVILEGE_GRANT
    /// held with grant option, PRIVILEGE_NO not held.
    /// </summary>
    public class Privilege : ServerCore, IPrivilege
    {
        private string grantee = "";
        private string granteeType = "";
        private SortedList privileges = new SortedList();

        public Privilege()
        {
        }

        [XmlAttribute]
        public string Grantee
        {
            get { return grantee; }
            set { grantee = value; }
        }

        /// <summary>"U" user, "G" group, "R" role.</summary>
        [XmlAttribute]
        public string GranteeType
        {
            get { return granteeType; }
            set { granteeType = value; }
        }

        /// <summary>Privilege name to its value.</summary>
        [XmlIgnore]
        public SortedList Privileges
        {
            get { return privileges; }
            set { privileges = value; }
        }

        /// <summary>True when the grantee is a user, false for a group or role.</summary>
        public bool IsUser()
        {
            return granteeType == null || granteeType.Trim().Length == 0 ||
                string.Compare(granteeType.Trim(), "U", true) == 0;
        }

        /// <summary>True when every privilege of this grantee is to be revoked.</summary>
        public bool IsToBeDeleted()
        {
            return ActionFlag == ACTION_FLAG.TOBE_DELETED.ToString();
        }

        /// <summary>
        /// Gives every privilege a value before statements are built from the list: a privilege
        /// without one is not held (PRIVILEGE_NO), and values are trimmed.
        /// </summary>
        public void NormalizePrivileges()
        {
            for (int i = 0; i < privileges.Count; i++)
            {
                object value = privileges.GetByIndex(i);
                string text = value == null ? "" : value.ToString().Trim();
                privileges.SetByIndex(i, text.Length == 0 ? IBM.Data.Tools.Utilities.Common.CNLS.loadString("PRIVILEGE_NO") : text);
            }
        }

        /// <summary>The XmlSerializer form of Privileges: one attribute a privilege, e.g. SELECT="Y".</summary>
        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] PrivilegeValuesXml
        {
            get
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                System.Xml.XmlAttribute[] attributes = new System.Xml.XmlAttribute[privileges.Count];
                for (int i = 0; i < privileges.Count; i++)
                {
                    attributes[i] = doc.CreateAttribute(privileges.GetKey(i).ToString());
                    attributes[i].Value = System.Convert.ToString(privileges.GetByIndex(i));
                }
                return attributes;
            }
            set
            {
                privileges = new SortedList();
                foreach (System.Xml.XmlAttribute attribute in value ?? new System.Xml.XmlAttribute[0])
                    privileges[attribute.Name] = attribute.Value;
            }
        }
    }
}
