using System;
using System.ComponentModel;
using Microsoft.VisualStudio.Data;
using IBM.Data.Tools.Utilities;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.db2vcmui;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	/// <summary>
	/// Mainframe variant: hides the comment from the property grid but keeps the same null-on-blank
	/// rule.
	/// </summary>
	public class CheckConstraintPropertiesZ : CheckConstraintPropertiesDB2
	{

		public CheckConstraintPropertiesZ() : base() 
		{
		}

		/// <summary>
		/// Initializes CheckConstraintPropertiesZ object with the
		/// supplied check constraint object.
		/// </summary>
		/// <param name="cc">A pre-instantiated check constraint object</param>
		public CheckConstraintPropertiesZ(CheckConstraint cc) : base(cc)
		{
		}

		/// <summary>
		/// User-supplied comments.
		/// </summary>
		[Browsable(false)]
		[Editor(typeof(string), typeof(string))]
		[Category("CHK_CONST_GENERAL")]
		[DisplayName("CHK_CONST_COMMENT")]
		[Description("CHK_CONST_COMMENT_Desc")]
		public override string Comment  
		{
			get
			{
				return m_chkConst.Comment;
			}
			set
			{
				// Blank or whitespace-only input is stored as null, so the mainframe sheet never
				// keeps an empty comment.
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
	}
}
