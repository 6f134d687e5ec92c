/*
 * Supports foreign keys on this provider in three ways: it reads them from the
 * SYSIBM.SQLFOREIGNKEYS catalog, turns numeric delete and update rule codes into SQL keywords, and
 * builds the CONSTRAINT clause of a foreign key. GetDbObjectDetails builds a quoted where clause
 * and hands it to FormQuery, and the base class turns that into a command. GetCreateDDL passes
 * ForeignKey objects to GetFKCodeGen. GetFKCodeGen gathers user-facing problems as notes instead
 * of stopping at the first one, still builds the DDL, and then throws VSCreateDDLException
 * carrying both. Whether ON UPDATE is emitted depends on the feature list of the inherited vsConn.
 */
using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.DB2;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.db2vcxml;



namespace IBM.Data.Tools.Provider.DB2.iSeries
{
    public class ForeignKeyI : VSForeignKeyDB2
    {
        public ForeignKeyI(VSConnection vsConnection)
            : base(vsConnection)
        {
            UIMaxLength = 128;
        }


        public override IBM.Data.Tools.Provider.Common.VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            string where;
            #region Parameter validation
            // A null or empty value in either argument is traced and rejected before any SQL is
            // built.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDesign).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(507, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }
            #endregion

            where = " where FKTABLE_SCHEM='" + schemaName.Replace("'", "''") + "' and FKTABLE_NAME = '" + uniqueName.Replace("'", "''") + "'";

            // The where clause doubles single quotes so each name stays one SQL literal. For
            // example, schema A'B becomes 'A''B'. FormQuery places the clause between FROM and
            // ORDER BY.
            return base.GetSQLCommand(FormQuery(where));
        }


        private string FormQuery(string whereClause)
        {
            // The aliases rename catalog columns to the names the base class expects. KEY_SEQ is
            // selected twice because one sequence number pairs each foreign-key column with its
            // referenced column.
            string fmt_ = "SELECT FK_NAME AS CONSTNAME, FKTABLE_SCHEM AS TABSCHEMA, FKTABLE_NAME AS TABNAME, " +
              " PKTABLE_SCHEM AS REFTABSCHEMA, PKTABLE_NAME AS REFTABNAME, " +
              " DELETE_RULE, UPDATE_RULE, " +
              " FKCOLUMN_NAME, PKCOLUMN_NAME, " +
              " KEY_SEQ AS FKCOLSEQ, KEY_SEQ AS PKCOLSEQ " +
              "FROM SYSIBM.SQLFOREIGNKEYS ";
            // Sorting by table, constraint and KEY_SEQ keeps each constraint's rows together and
            // puts its columns in key order.
            string orderBy_ = " ORDER BY FKTABLE_SCHEM, FKTABLE_NAME, FK_NAME, KEY_SEQ";

            // Plain concatenation requires whereClause to start with a space, which the clause
            // from GetDbObjectDetails does.
            return fmt_ + whereClause + orderBy_;
        }


        // Returns the onDelete rule as a string value from the catalog value
        public override string ConvertOnDeleteRuleToString(string catalogStr)
        {
            string ret = "";


            try
            {
                // A null, empty or whitespace-only code yields an empty string without tracing.
                if (catalogStr == null || catalogStr.Trim().Length == 0)
                {
                    return ret;
                }

                // A non-numeric code makes Convert.ToInt32 throw. The catch below traces the error
                // and the method returns the empty string. For example, "2" parses to 2 and gives
                // SET NULL.
                int onDelete = Convert.ToInt32(catalogStr);
                switch (onDelete)
                {
                    case 0:
                        ret = "CASCADE";
                        break;
                    case 1:
                        ret = "RESTRICT";
                        break;
                    case 3:
                        ret = "NO ACTION";
                        break;
                    case 2:
                        ret = "SET NULL";
                        break;
                    case 4:
                        ret = "SET DEFAULT";
                        break;
                    // Codes outside 0 to 4 give an empty string, which GetFKCodeGen treats as no
                    // ON DELETE clause.
                    default:
                        ret = "";
                        break;
                }
            }
            catch (Exception e)
            {
                // Errors are only traced, not rethrown, so callers always get a string back.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDDL).TraceError, "Error converting onDelete to string");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDDL).TraceError, e.Message);
                VsaiDB2Trace.FncData(506, 1, e.Message);
            }


            return ret;
        }


        public override string ConvertOnUpdateRuleToString(string catalogStr)
        {
            string ret = "";


            try
            {
                if (catalogStr == null || catalogStr.Trim().Length == 0)
                {
                    return ret;
                }
                // Only codes 1 and 3 are mapped here; any other number, such as 0, yields an empty
                // string.
                int onUpdate = Convert.ToInt32(catalogStr);
                switch (onUpdate)
                {
                    case 1:
                        ret = "RESTRICT";
                        break;
                    case 3:
                        ret = "NO ACTION";
                        break;
                    default:
                        ret = "";
                        break;
                }
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDDL).TraceError, "Error converting onUpdate to string");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDDL).TraceError, e.Message);
                VsaiDB2Trace.FncData(505, 1, e.Message);
            }


            return ret;
        }


        /// <summary>
        /// <para>Purpose :                                                             </para>
        ///     Generates the CREATE DDL for a Foreign Key
        /// </summary>
        /// <param name="dbObject">
        ///   IForeignKey object
        /// </param>
        /// <returns>
        ///     DDL to create a foreign key on a table
        /// </returns>
        public override string GetCreateDDL(IForeignKey dbObject)
        {
            string ddl = "";
            ForeignKey key = dbObject as ForeignKey;

            #region Parameter validation
            // Objects that are not ForeignKey produce an empty string instead of an error.
            if (key != null)
            {
                ddl = GetFKCodeGen(key);
            }
            #endregion

            // A null dbObject also gives an empty string, because the as cast yields null.
            return ddl;
        }

        /// <summary>
        /// <para>Purpose :                                     </para>
        ///     Get the DDL to create a foreign key on a table
        /// </summary>
        /// <param name="fk">
        ///    ForeignKey object
        /// </param>
        /// <returns>
        ///     DDL to create a foreign key on a table
        /// </returns>
        public string GetFKCodeGen(ForeignKey fk)
        {
            // retDDL stays null if an exception is thrown before the clause is assembled. That
            // null is what gets returned, or what is carried in the thrown exception.
            string retDDL = null;
            string fkColumns = null;
            string constraintName = null;
            string notes = "";


            try
            {
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDDL).TraceInfo);
                VsaiDB2Trace.FncEntry(504);

                #region Parameter validation
                if (fk == null)
                {
                    return null;
                }
                #endregion

                // Validate that the constraint name is valid
                if (!StringUtil.HasValue(fk.Name))
                {
                    // Problems are appended to notes instead of thrown here, so one exception can
                    // report all of them together with the DDL built so far.
                    notes += CNLS.loadString("USER_ERROR_FKEY_NO_NAME") + "\r\n";
                    fk.Name = "";
                }

                if (fk.ListOfColumns == null || fk.ListOfColumns.Count == 0)
                {
                    notes += CNLS.loadString("USER_ERROR_FKEY_NO_COLUMNS") + "\r\n";
                }

                // A missing column list becomes an empty string, so the DDL is still built even
                // though a note has been recorded.
                fkColumns = fk.GetColumnList();
                if (fkColumns == null || fkColumns.Length == 0)
                {
                    fkColumns = "";
                }

                if (fk.GetRefTableName() == null || fk.GetRefTableName().Length == 0)
                {
                    notes += CNLS.loadString("USER_ERROR_FKEY_NO_TABLENAME") + "\r\n";
                    // After the missing-table note is recorded, SetRefTableName is called with an
                    // empty string.
                    fk.SetRefTableName("");
                }

                // The bare key name is used unless the parent is a Table with a non-empty schema.
                constraintName = fk.Name;
                Table parentTable = fk.Parent as Table;
                if (parentTable != null && parentTable.SchemaName != null && parentTable.SchemaName.Length > 0)
                {
                    // When the parent's schema is non-empty, the constraint name is produced by FormatQualifiedName
                    // from it and the key name, instead of using the bare name.
                    constraintName = IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(parentTable.SchemaName, fk.Name, null);
                }

                // Layout example: for a formatted name N, the columns from GetColumnList, and the
                // reference schema R with table T, the result is a new line plus tab with
                // CONSTRAINT N FOREIGN KEY and the columns. That is followed by a new line plus
                // two tabs with REFERENCES R.T and the output of ListPKCols.
                retDDL = "\r\n\tCONSTRAINT " + constraintName + " FOREIGN KEY " + fkColumns + "\r\n\t\tREFERENCES " + fk.GetRefSchema() + "." + fk.GetRefTableName() + " " + ListPKCols(fk);

                // ON DELETE is appended only when a delete action is set, so an empty action
                // leaves the database default in effect.
                if (fk.GetDeleteAction() != null && fk.GetDeleteAction().Length > 0)
                {
                    retDDL += "\r\n\t\tON DELETE " + fk.GetDeleteAction();
                }

                // Check if there was an ON UPDATE rule provided.
                bool supportsOnUpdate = vsConn.ListOfFeatures.IsFeatureSupported(ProviderFeature.OnUpdateCascade);
                // ON UPDATE needs two things: the connection must report OnUpdateCascade support,
                // and an update action must be set. Otherwise the rule is left out silently.
                if (supportsOnUpdate && fk.GetUpdateAction() != null && fk.GetUpdateAction().Length > 0)
                {
                    retDDL += "\r\n\t\tON UPDATE " + fk.GetUpdateAction();
                }
            }
            catch (Exception e)
            {
                // Unexpected exceptions are traced and swallowed, so the method may return partial
                // or null DDL.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDDL).TraceError, e.Message);
                VsaiDB2Trace.FncData(504, 1, e.Message);
            }

            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDDL).TraceError, retDDL);
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDDL).TraceInfo);

            // Any recorded note turns the result into a VSCreateDDLException. The exception
            // carries both the notes and the DDL, so the caller can show the problems next to what
            // was generated.
            if (notes.Length > 0)
            {
                VsaiDB2Trace.FncData(504, 2, notes);
                VsaiDB2Trace.FncData(504, 3, retDDL);
                throw new VSCreateDDLException(notes, retDDL);
            }
            return retDDL;
        }
    }
}
