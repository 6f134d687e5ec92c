/*
 * Builds DB2 SQL text for check constraints: the clause that creates one, a DROP CHECK clause,
 * alter sequences and COMMENT ON statements, as overrides of VSConstraint. GetAlterDDL hands off
 * to GetDropAlterSQL, which picks a fragment from the new object's action flag and, for a changed
 * constraint, drops it and re-adds it through GetCreateDDL and GetConstraintCode. The
 * useOriginalNameForDrop field is state shared between GetDropAlterSQL and GetDropDDL.
 * GetConstraintCode gathers validation errors and throws them only after its exit trace is
 * written.
 */
using System;
using System.Data;
using Microsoft.VisualStudio.Data;
using System.Data.Common;
using System.Diagnostics;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.Provider.DB2
{
    public class VSConstraintDB2 : VSConstraint
    {
        /// <summary>
        /// Function identifier passed to every VsaiDB2Trace call in this class; the three constants
        /// below tag logged data as an error message, as text, or as the return code.
        /// </summary>
        private const int TraceFunctionTableGen = 39;
        private const int TraceDataErrorMessage = 1;
        private const int TraceDataText = 2;
        private const int TraceSuccess = 0;

        private string st_SQL_Terminator;
        /// <summary>
        /// Read by GetDropDDL to choose OriginalName over Name. GetDropAlterSQL sets it only around
        /// a single drop call, so a renamed constraint is dropped under its old name.
        /// </summary>
        protected bool useOriginalNameForDrop;

        public VSConstraintDB2(VSConnection vsConnection) : base(vsConnection)
        {
            st_SQL_Terminator = IBMObjects.Core.StatementSeparator;
        }
        #region Overridden methods
        public override void CreateUIParamPropertyInst()
        {
            this.UIParamPropertiesInst = new CheckConstraintPropertiesDB2();
        }

        public override string GetDropDDL(IConstraint dbObject)
        {
            string DDL = "";
            IBMObjects.Constraint constraint = dbObject as IBMObjects.Constraint;

            if (null == constraint)
                return DDL;
            // Produces only the clause, with no ALTER TABLE prefix, for example "DROP CHECK CK1";
            // input that is not a Constraint yields "".
            if (useOriginalNameForDrop)
                DDL = "DROP CHECK " + constraint.OriginalName;
            else
                DDL = "DROP CHECK " + constraint.Name;
            return DDL;

        }

        public override string GetDropSource(IConstraint dbObject)
        {
            const string newLineComment = "@";
            string delim;
            // With no configured terminator, "@" is used, so a drop of CK1 becomes "-- DROP CHECK
            // CK1\r\n@\r\n", which is a commented-out statement.
            if (!ScriptSettings.TryGetStatementTerminator(out delim))
                delim = newLineComment;
            return "-- " + GetDropDDL(dbObject) + "\r\n" + delim + "\r\n";
        }

        public override string GetCreateDDL(IConstraint dbObject)
        {
            string DDL = "";
            IBMObjects.Constraint constraint = dbObject as IBMObjects.Constraint;

            if (null == constraint)
                return DDL;
            DDL = GetConstraintCode(constraint);

            return DDL;
        }

        public override string GetAlterDDL(IConstraint oldDbObject, IConstraint newDbObject)
        {
            string DropAlterSQL = "";
            string DDL = "";
            IBMObjects.Constraint OldObj = oldDbObject as IBMObjects.Constraint;
            IBMObjects.Constraint NewObj = newDbObject as IBMObjects.Constraint;

            // Get the alter DDL for the properties changed, if any.
            DropAlterSQL = GetDropAlterSQL(OldObj, NewObj);
            // IsNullOrEmpty covers the null that GetDropAlterSQL returns when there is nothing to
            // change, so the result is then "".
            if (!string.IsNullOrEmpty(DropAlterSQL))
            {
                DDL += DropAlterSQL;
                DDL += "\r\n";
            }
            return DDL;
        }
        #endregion
        #region Constraint DDL Generation Functions

        /// <summary>
        /// For name "CK1" and expression "QTY &gt; 0" this returns "\r\n\tCONSTRAINT CK1 CHECK (QTY
        /// &gt; 0)"; a null constraint returns null.
        /// </summary>
        public string GetConstraintCode(IBMObjects.Constraint ck)
        {
            string DDL = "";
            string ErrorMsg = "";
            string nName = "";

            try
            {
                // ----------------------------------------------------------------
                // Trace the entry
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VSNONGUI).TraceInfo);
                VsaiDB2Trace.FncEntry(TraceFunctionTableGen);

                if (ck == null)
                    return null;

                // A missing name or expression is recorded and replaced with "" on the passed
                // object itself, so the DDL can still be built and travels with the exception.
                if (!StringUtil.HasValue(ck.Name))
                {
                    ErrorMsg += CNLS.loadString("USER_ERROR_CCHK_NO_NAME") + "\r\n";
                    ck.Name = "";
                }
                if (!StringUtil.HasValue(ck.TextExpression))
                {
                    ErrorMsg += CNLS.loadString("USER_ERROR_CCHK_NO_EXP") + "\r\n";
                    ck.TextExpression = "";
                }

                // Build the DDL given the check constraint expression & name.
                nName = ck.Name;
                DDL = "\r\n\tCONSTRAINT " + nName + " CHECK (" + ck.TextExpression + ")";
            }
            catch (Exception e)
            {
                // Exceptions here are logged and swallowed; DDL keeps whatever value it had.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSNONGUI).TraceError, e.Message);
                VsaiDB2Trace.FncData(TraceFunctionTableGen, TraceDataErrorMessage, e.Message);
            }

            // ----------------------------------------------------------------
            // Trace the exit
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSNONGUI).TraceError, DDL);
            VsaiDB2Trace.FncData(TraceFunctionTableGen, TraceDataText, DDL);
            VsaiDB2Trace.FncRetcode(TraceFunctionTableGen, TraceSuccess);
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VSNONGUI).TraceInfo);

            if (ErrorMsg.Length > 0)
            {
                // Thrown only after the exit trace, so the trace stays balanced; the exception
                // carries both the collected messages and the partial DDL.
                throw new VSCreateDDLException(ErrorMsg, DDL);
            }

            return DDL;
        }

        private string GetDropAlterSQL(IBMObjects.Constraint OldObj, IBMObjects.Constraint NewObj)
        {
            string Ret = null;

            // ActionFlag is stored as a string and compared against the enum member's name.
            if (NewObj.ActionFlag == IBMObjects.Constraint.ACTION_FLAG.MODIFIED.ToString())
            {
                // True means the name or expression differs, and an unchanged modified constraint
                // produces no SQL.
                if (CompareObjectConstraint(OldObj, NewObj))
                {
                    useOriginalNameForDrop = true;
                    Ret += GetDropDDL(NewObj);
                    useOriginalNameForDrop = false;
                    if (!string.IsNullOrEmpty(Ret))
                        Ret += "\r\n";
                    // With old name OLDCK this gives "DROP CHECK OLDCK\r\n ADD \r\n\tCONSTRAINT
                    // NEWCK CHECK (...)\r\n".
                    Ret += " ADD " + GetCreateDDL(NewObj);
                    Ret += "\r\n";
                }
            }
            else if (NewObj.ActionFlag == IBMObjects.Constraint.ACTION_FLAG.NEW.ToString())
            {
                Ret += " ADD " + GetCreateDDL(NewObj);
                Ret += "\r\n";
            }
            else if (NewObj.ActionFlag == IBMObjects.Constraint.ACTION_FLAG.DELETED.ToString())
            {
                // The flag is false here, so the drop uses the constraint's current Name.
                Ret += GetDropDDL(NewObj);
                if (!string.IsNullOrEmpty(Ret))
                    Ret += "\r\n";
            }

            // Stays null when the flag matches none of the three cases.
            return Ret;
        }

        /// <summary>
        /// Returns true when the constraints differ: one of them is null, or Name or TextExpression
        /// differs by case-sensitive comparison. Both null counts as equal.
        /// </summary>
        private bool CompareObjectConstraint(IBMObjects.Constraint OldObj, IBMObjects.Constraint NewObj)
        {
            bool retVal = false;

            try
            {
                if (OldObj == null && NewObj == null)
                {
                    return false;
                }
                if (OldObj == null || NewObj == null ||
                    string.Compare(OldObj.Name, NewObj.Name, false) != 0 ||
                    string.Compare(OldObj.TextExpression, NewObj.TextExpression, false) != 0)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSNONGUI).TraceError, e.Message);
                VsaiDB2Trace.FncData(TraceFunctionTableGen, TraceDataErrorMessage, e.Message);
            }

            return retVal;
        }

        #endregion
        #region Comment DDL Generation Functions

        public override string GetComments(IConstraint dbObject)
        {
            string returnDDL = null;
            try
            {
                // Get the constraint object
                IBMObjects.Constraint cns = dbObject as IBMObjects.Constraint;
                if (cns == null)
                {
                    return returnDDL;
                }
                Table tb = cns.Parent as Table;
                if (null == tb)
                {
                    return returnDDL;
                }
                // The statement is emitted for every constraint of a modified table, even when its
                // comment is blank; otherwise it is emitted only when the comment is non-blank.
                if (tb.ActionFlag.Equals(Table.ACTION_FLAG.MODIFIED.ToString()) || cns.Comment.Trim() != "")
                {
                    // Build the start of the constraint comment
                    returnDDL += "\r\n" +IBMObjects.Core.StatementSeparator + "\r\n";
                    returnDDL += "COMMENT ON CONSTRAINT ";
                    // The name is qualified in two steps: owner with table, then that result with
                    // the constraint name.
                    string owner = NameFormatter.FormatQualifiedName(tb.Owner, tb.Name, null);
                    returnDDL += NameFormatter.FormatQualifiedName(owner, cns.Name, null);

                    returnDDL += " IS '" + SQLIdentifierFormatter.FormatUserComment(cns.Comment) + "'";
                    returnDDL += "\r\n" + IBMObjects.Core.StatementSeparator + "\r\n";
                }
            }
            catch (Exception e)
            {
                // Any failure is logged with its stack trace, and whatever had been appended by
                // then, possibly null, is returned.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSNONGUI).TraceError, e.StackTrace);
            }
            return returnDDL;
        }
        #endregion
    }
}
