using System;
using System.ComponentModel;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.Provider.DB2
{
	public class CheckConstraintPropertiesDB2 : CheckConstraintProperties 
	{
		protected CheckConstraint m_chkConst;
		/// <summary>
		/// Static, so any value placed here is shared by every instance, not held per constraint.
		/// </summary>
		protected static int m_Num = 0;

		public CheckConstraintPropertiesDB2() : base()
		{
			m_chkConst = new CheckConstraint ();
			// Only the parameterless constructor assigns a default name; the other one keeps
			// whatever name the passed object carries.
			m_chkConst.Name = UIUtilities.GetANewName(CNLS.loadString("DEFAULT_CHKC_NAME"));
		}

		public CheckConstraintPropertiesDB2 (CheckConstraint cc)
		{
			// The caller's object is held, not copied, so edits through this sheet change it
			// directly.
			m_chkConst = cc;
		}
		
		/// <summary>
		/// The containing check constraint object managed in this node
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
				// The cast throws InvalidCastException for any IConstraint that is not a CheckConstraint.
				m_chkConst = (CheckConstraint) value;
			}
		}

		[Description("CHK_CONST_NAME_Desc")]
		[Editor(typeof(string), typeof(string))]
		[Category("CHK_CONST_GENERAL")]
		[DisplayName("CHK_CONST_NAME")]
		public override string Name
		{
			get
			{
				return m_chkConst.Name;
			}
			set
			{
				// Blank or whitespace-only names become null; other names go through
				// IdentifierUtilities.ToCatalogName before they are stored.
				if ( value != null && value.Trim().Length > 0 )
				{
					m_chkConst.Name = IdentifierUtilities.ToCatalogName(value);
				}
				else
				{
					m_chkConst.Name = null;
				}
			}
		} //Name
		
		/// <summary>
		/// Set this flag to alter constraint to enforce constraint for INSERTs and UPDATEs.
		/// </summary>
		[Description("CHK_CONST_ENFORCE_Desc")]
		[TypeConverter(typeof(bool))]
		[Browsable(false)]
		[DisplayName("CHK_CONST_ENFORCE")]
		[Category("CHK_CONST_GENERAL")]
		public override bool EnforceForInsertsAndUpdates  
		{
			get
			{
				return m_chkConst.EnforceForInsertsAndUpdates;
			}
			set
			{
				m_chkConst.EnforceForInsertsAndUpdates = value;
			}
		}

		/// <summary>
		/// User-supplied comments.
		/// </summary>
		[Description("CHK_CONST_COMMENT_Desc")]
		[Editor(typeof(string), typeof(string))]
		[Category("CHK_CONST_GENERAL")]
		[DisplayName("CHK_CONST_COMMENT")]
		public override string Comment  
		{
			get
			{
				return m_chkConst.Comment;
			}
			set
			{
				// Unlike Name and Expression, a non-blank comment is stored exactly as typed,
				// without IdentifierUtilities.ToCatalogName.
				if ( value != null && value.Trim().Length > 0 )
				{
					m_chkConst.Comment = value;
				}
				else
				{
					m_chkConst.Comment = null;
				}
			}
		} //Comment

		[ReadOnly(true)]
		[Category("CHK_CONST_GENERAL")]
		[Editor(typeof(string), typeof(string))]
		[Description("CHK_CONST_EXPRESSION_Desc")]
		[DisplayName("CHK_CONST_EXPRESSION")]
		[Browsable(false)]
		public override string Expression  
		{
			get
			{
				return m_chkConst.TextExpression;
			}
			set
			{
				if ( value != null && value.Trim().Length > 0 )
				{
					m_chkConst.TextExpression = IdentifierUtilities.ToCatalogName(value);
				}
				else
				{
					m_chkConst.TextExpression = null;
				}
			}
		} //Expression

		/// <summary>
		/// Populate the PropertyCommands collection.
		/// </summary>
		public override void AddPropertyCommands()
		{
			try
			{
				// add property commands
				this.PropertyCommands.Add(new PropertyCommand("Name", true, false));
				// The order of these commands is the order in which the properties are registered.
				this.PropertyCommands.Add(new PropertyCommand("EnforceForInsertsAndUpdates", true, false));
				this.PropertyCommands.Add(new PropertyCommand("Expression", true, false));
				this.PropertyCommands.Add(new PropertyCommand("Comment", true, false));
			}
			catch(Exception)
			{
			}
		} // AddPropertyCommands()

	} //CheckConstraintPropertiesDB2

}
