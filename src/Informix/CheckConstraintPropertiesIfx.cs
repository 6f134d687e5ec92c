/*
 * Presents an Informix check constraint as a set of editable properties by wrapping an IBMObjects
 * CheckConstraint held in m_chkConst. Each property reads from or writes to that object. Its
 * attribute values are resource keys such as CHK_CONST_NAME, which control how the property is
 * shown. The setters for Name, Comment and Expression turn blank input into null.
 * AddPropertyCommands registers all four properties by name. The field declared with new hides the
 * base class field of the same name, so base code that uses its own field does not see this
 * object.
 */
using System;
using System.ComponentModel;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// CheckConstraintPropertiesIfx implements check constraint properties for Informix
    /// </summary>
    public class CheckConstraintPropertiesIfx : CheckConstraintProperties
    {
        /// <summary>      
        /// m_chkConst is a reference to m_chkConst object
        /// </summary>
        protected new IBM.Data.Tools.IBMObjects.CheckConstraint m_chkConst;
        protected static int m_Num;
        //Constructors
        public CheckConstraintPropertiesIfx()
        {
            // Without an existing constraint, a fresh backing object is created here, so the
            // properties never start without one.
            m_chkConst = new IBM.Data.Tools.IBMObjects.CheckConstraint();
            // The starting name comes from UIUtilities.GetANewName, given the localized
            // DEFAULT_CHKC_NAME text rather than a fixed literal.
            m_chkConst.Name = UIUtilities.GetANewName(CNLS.loadString("DEFAULT_CHKC_NAME"));
        }

        public CheckConstraintPropertiesIfx(IBM.Data.Tools.IBMObjects.CheckConstraint cc)
        {
            // The supplied constraint becomes the backing object that every property below reads
            // and writes.
            m_chkConst = cc;
        }

        /// <summary>      
        /// Associated check constraint object
        /// </summary>
        [Browsable(false)]
        public override IConstraint ContainedObject
        {
            get
            {
                return m_chkConst;
            }
            set
            {
                // The cast throws InvalidCastException for any IConstraint that is not this
                // CheckConstraint type, while null passes through and is stored.
                m_chkConst = (IBM.Data.Tools.IBMObjects.CheckConstraint)value;
            }
        }
  
        /// <summary>
        /// Check constraint name
        /// </summary>
        [Category("CHK_CONST_GENERAL")]
        [DisplayName("CHK_CONST_NAME")]
        [Description("CHK_CONST_NAME_Desc")]
        [Editor(typeof(System.String),typeof(System.String))]
        public override String Name
        {
            get
            {
                return m_chkConst.Name;
            }
            set
            {
                // Null, empty or whitespace-only input clears the name to null rather than storing
                // blanks; other text passes through IdentifierUtilities.ToCatalogName first.
                if ((value == null) || (value.Trim().Length == 0))
                	m_chkConst.Name = null;
                else
                	m_chkConst.Name = IBM.Data.Tools.db2vcmui.nongui.utilities.IdentifierUtilities.ToCatalogName(value);
            }
        }  

        /// <summary>
        /// Indicates whether check constraint is enabled for inserts and updates
        /// </summary>
        [Category("CHK_CONST_GENERAL")]
        [DisplayName("CHK_CONST_ENFORCE")]
        [Description("CHK_CONST_ENFORCE_Desc")]
        [Browsable(false)]
        [TypeConverter(typeof(System.Boolean))]
        public override bool EnforceForInsertsAndUpdates
        {
            get
            {
                return m_chkConst.EnforceForInsertsAndUpdates;
            }
            set
            {
                // Unlike the string properties, the flag is stored without any normalization.
                m_chkConst.EnforceForInsertsAndUpdates = value;
            }
        }

        /// <summary>
        /// Comment string for this check constraint
        /// </summary>
        [Category("CHK_CONST_GENERAL")]
        [DisplayName("CHK_CONST_COMMENT")]
        [Description("CHK_CONST_COMMENT_Desc")]
        [Browsable(false)]
        [Editor(typeof(System.String),typeof(System.String))]
        public override String Comment
        {
            get
            {
                return m_chkConst.Comment;
            }
            set
            {
                // Blank input is cleared as for Name, but other text is stored as typed, with no
                // conversion or trimming; for example, " note " keeps its spaces.
                if ((value == null) || (value.Trim().Length == 0))
                	m_chkConst.Comment = null;
                else
                	m_chkConst.Comment = value;
            }
        }  

        /// <summary>
        /// Condition string for this check constraint
        /// </summary>
        [Category("CHK_CONST_GENERAL")]
        [DisplayName("CHK_CONST_EXPRESSION")]
        [Description("CHK_CONST_EXPRESSION_Desc")]
        [ReadOnly(true)]
        [Browsable(false)]
        [Editor(typeof(System.String),typeof(System.String))]
        public override string Expression
        {
            get
            {
                // Expression is exposed under that name but is backed by the object's
                // TextExpression.
                return m_chkConst.TextExpression;
            }
            set
            {
                // Same rule as Name: blank becomes null, otherwise the condition passes through
                // IdentifierUtilities.ToCatalogName before storing.
                if ((value == null) || (value.Trim().Length == 0))
                	m_chkConst.TextExpression = null;
                else
                	m_chkConst.TextExpression = IBM.Data.Tools.db2vcmui.nongui.utilities.IdentifierUtilities.ToCatalogName(value);
            }
        }  

        public override void AddPropertyCommands()
        {
            // Any exception while registering is swallowed, so a failure leaves only the commands
            // added before it.
            try
            {
                 PropertyCommands.Add(new PropertyCommand("Name", true, false));
                 PropertyCommands.Add(new PropertyCommand("EnforceForInsertsAndUpdates", true, false));
                 PropertyCommands.Add(new PropertyCommand("Expression", true, false));
                 // Comment is the only one of the four registered with false as its second
                 // argument.
                 PropertyCommands.Add(new PropertyCommand("Comment", false, false));
            }
            catch (Exception)
            {
            }
        }
    }
}
