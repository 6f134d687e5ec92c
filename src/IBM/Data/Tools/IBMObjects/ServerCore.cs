using System.Collections.Generic;
using System.Xml.Serialization;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// An object that lives in a schema: its schema and owner, the privileges held on it, and
    /// what the designer did to it (the action flag, compared by its name).
    /// </summary>
    public class ServerCore : Core, IServerCore
    {
        /// <summary>What the designer did to an object.</summary>
        public enum ACTION_FLAG
        {
            /// <summary>Read from the server and left as it was.</summary>
            UNCHANGED,
            /// <summary>Created in the designer.</summary>
            NEW,
            /// <summary>Read from the server and changed.</summary>
            MODIFIED,
            /// <summary>Read from the server and removed.</summary>
            DELETED,
            /// <summary>Read from the server and given a new name.</summary>
            RENAMED,
            /// <summary>A privilege that is to be revoked.</summary>
            TOBE_DELETED,
            /// <summary>A column whose value the server computes.</summary>
            COMPUTED_COLUMN
        }

        private string schema = "";
        private string owner = "";
        private string actionFlag = ACTION_FLAG.UNCHANGED.ToString();
        private List<IPrivilege> listOfPrivileges = new List<IPrivilege>();
        private System.Collections.ArrayList listOfRoles = new System.Collections.ArrayList();

        public ServerCore()
        {
        }

        [XmlAttribute]
        public virtual string SchemaName
        {
            get { return schema; }
            set { schema = value; }
        }

        [XmlAttribute]
        public virtual string Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        /// <summary>The name of an ACTION_FLAG member.</summary>
        [XmlAttribute]
        public string ActionFlag
        {
            get { return actionFlag; }
            set { actionFlag = value; }
        }

        /// <summary>Roles that the privileges name and that are to be created before the GRANT statements.</summary>
        [XmlElement("Role", typeof(string))]
        public System.Collections.ArrayList ListOfRoles
        {
            get { return listOfRoles; }
            set { listOfRoles = value; }
        }

        [XmlIgnore]
        public List<IPrivilege> ListOfPrivileges
        {
            get { return listOfPrivileges; }
            set { listOfPrivileges = value; }
        }

        /// <summary>The XmlSerializer form of ListOfPrivileges.</summary>
        [XmlElement("Privilege")]
        public Privilege[] PrivilegesXml
        {
            get { return listOfPrivileges.ConvertAll(p => (Privilege)p).ToArray(); }
            set { listOfPrivileges = new List<IPrivilege>(value ?? new Privilege[0]); }
        }
    }
}
