/*
 * Supplies iSeries check-constraint support: a property wrapper that stores blank comments as
 * null, and a constraint provider that reads check constraints from QSYS2.SYSCHKCST joined to
 * QSYS2.SYSCST and writes their DDL. GetDbObjectDetails checks its arguments, escapes them into a
 * filter and hands it to getSelectStatement, which places the filter between the fixed join
 * conditions and the ORDER BY. GetCreateDDL passes only CheckConstraint objects on to
 * GetConstraintCode. GetConstraintCode collects every missing-field problem, still builds the
 * clause, and then throws with both the messages and the partial DDL.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using IBM.Data.DB2;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
	public class CheckConstraintPropertiesI : CheckConstraintPropertiesDB2
	{
		public CheckConstraintPropertiesI()
			: base()
		{
		}

		public CheckConstraintPropertiesI(CheckConstraint cc)
			: base(cc)
		{
		}

		#region Public Properties

		[
			DisplayName("CHK_CONST_COMMENT"),
			Description("CHK_CONST_COMMENT_Desc"),
			Category("CHK_CONST_GENERAL"),
			Editor(typeof(string), typeof(string)),
			Browsable(false)
		]
		override public string Comment
		{
			get
			{
				return m_chkConst.Comment;
			}
			// Null, empty and whitespace-only text all clear the comment to null; any other value
			// is stored as given, without trimming.
			set
			{
				if (value == null)
				{
					m_chkConst.Comment = null;
				}
				else if (value.Trim().Length == 0)
				{
					m_chkConst.Comment = null;
				}
				else
				{
					m_chkConst.Comment = value;
				}
			}
		}
		#endregion
	}

	public class ConstraintI : VSConstraintDB2
	{
		/// <summary>
		/// Identifiers passed to VsaiDB2Trace: this one tags DDL generation and CatalogTraceId tags
		/// the catalog lookup.
		/// </summary>
		private const int DdlGenTraceId = 502;
		private const int CatalogTraceId = 503;

        public ConstraintI(VSConnection vsConnection) : base(vsConnection)
        {
            this.UIMaxLength = 128;                      
        }

        /// <summary>
        /// The UI gets a CheckConstraintPropertiesI, so Comment edits go through its blank-to-null
        /// setter.
        /// </summary>
        public override void CreateUIParamPropertyInst()
		{
			this.UIParamPropertiesInst = new CheckConstraintPropertiesI();
		}

		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{
			string m_Cmd, m_tmp;

			if (schemaName == null || uniqueName == null
				|| schemaName.Length == 0 || uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceError, "ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(CatalogTraceId, 1, "ArgumentException: GetDbObjectDetails");
				throw new System.ArgumentException("GetDbObjectDetails");
			}

			// Single quotes are doubled, so a schema O'HARA becomes 'O''HARA' inside the literal;
			// the filter begins with "and" because it follows the fixed WHERE conditions.
			m_tmp = " and TABLE_SCHEMA='" + schemaName.Replace("'", "''") + "'" +
					"and TABLE_NAME = '" + uniqueName.Replace("'", "''") + "'";
			m_Cmd = getSelectStatement(m_tmp);

			return GetSQLCommand(m_Cmd);
		}

		private string getSelectStatement(string filter)
		{
		string v_selectStatement =  "SELECT a.CONSTRAINT_NAME AS ConstName, " +
									"b.TABLE_SCHEMA AS TabSchema, " +
									"b.TABLE_NAME AS TabName, " +
									"a.CHECK_CLAUSE AS text " +
									" FROM QSYS2.SYSCHKCST as a, QSYS2.SYSCST as b " +
									" WHERE a.CONSTRAINT_NAME = b.CONSTRAINT_NAME" +
									" AND a.CONSTRAINT_SCHEMA = b.CONSTRAINT_SCHEMA" +
									" AND b.CONSTRAINT_TYPE = 'CHECK' ";
		string v_orderBy = " ORDER BY b.TABLE_SCHEMA, b.TABLE_NAME, a.CONSTRAINT_NAME";
		// The filter sits between the WHERE and the ORDER BY, so it must start with AND to extend
		// the existing conditions.
		return v_selectStatement + filter + v_orderBy;
		}

		public override string GetCreateDDL(IConstraint dbObject)
		{
		string v_createStr = "";
		CheckConstraint v_dbObject = dbObject as CheckConstraint;

		// Any IConstraint that is not a CheckConstraint yields an empty string, not an error.
		if (v_dbObject != null) 
			v_createStr = GetConstraintCode(v_dbObject);

		return v_createStr;
		}

		public string GetConstraintCode(CheckConstraint ck)
		{
			string v_createStr = "", v_exMessage = "";

			try
			{
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DdlGen).TraceInfo);
				VsaiDB2Trace.FncEntry(DdlGenTraceId);

				if (ck == null)
				{
					return null;
				}

				// Problems are collected instead of thrown at once, so a constraint missing both
				// name and expression reports both; blank fields are set to "" so the clause can
				// still be built.
				if (!StringUtil.HasValue(ck.Name))
				{
					v_exMessage = v_exMessage + CNLS.loadString("USER_ERROR_CCHK_NO_NAME") + "\r\n";
					ck.Name = "";
				}

				if (!StringUtil.HasValue(ck.TextExpression))
				{
					v_exMessage = v_exMessage + CNLS.loadString("USER_ERROR_CCHK_NO_EXP") + "\r\n";
					ck.TextExpression = "";
				}

				String v_name = ck.Name;
				Table v_parent = ck.Parent as Table;
				// The name is qualified through NameFormatter only when the parent is a Table with
				// a non-empty schema; otherwise the bare name is used.
				if (v_parent != null)
				{
					String v_schema = v_parent.SchemaName;
					if (v_schema != null && v_schema.Length != 0)
					{
						v_name = NameFormatter.FormatQualifiedName(v_schema, ck.Name, null);
					}
				}

				// For expression X > 0 this gives a line break and tab, then CONSTRAINT, the
				// formatted name and CHECK (X > 0).
				v_createStr = "\r\n\tCONSTRAINT " + v_name + " CHECK (" + ck.TextExpression + ")";
			}
			catch (Exception ex)
			{
				// Exceptions are only traced, so the method goes on with whatever v_createStr
				// held, possibly "".
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DdlGen).TraceError, ex.Message);
				VsaiDB2Trace.FncData(DdlGenTraceId, 1, ex.Message);
			}

			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DdlGen).TraceError, v_createStr);
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DdlGen).TraceInfo);

			// The throw comes after tracing, and the VSCreateDDLException carries the partial DDL
			// along with the messages.
			if (v_exMessage.Length != 0)
			{
				VsaiDB2Trace.FncData(DdlGenTraceId, 2, v_exMessage);
				VsaiDB2Trace.FncData(DdlGenTraceId, 3, v_createStr);
				throw new VSCreateDDLException(v_exMessage,v_createStr);
			}
			return v_createStr;
		}
	}
}
