/*
 * Generates DB2 SQL text for indexes: drop, create, comment and alter scripts, plus a drop command
 * object. GetCreateDDL and GetDropDDL build single statements. GenerateDropStatement,
 * GenerateCreateStatement, GetAlterDDL and GetDropSource join those statements into scripts.
 * GetCreateDDL hands XML indexes to GetCreateForXMLIndexDDL, and both creators append the COMMENT
 * ON text from GetComments. Statements are split by separatorLine, and the stored connection is
 * read only to ask whether a feature is supported.
 */
namespace IBM.Data.Tools.Provider.DB2
{
    using System;
    using System.Collections.Generic;

    using IBM.Data.Tools.db2vcmui.nongui.utilities;
    using IBM.Data.Tools.db2vcxml;
    using IBM.Data.Tools.IBMObjects;
    using IBM.Data.Tools.Provider.Common;
    using IBM.Data.Tools.Utilities.Common;

    /// <summary>
    /// This is the DB2 specific implementation of VSIndex.
    /// </summary>
    public class VSIndexDB2 : VSIndex
    {
        // trace function identifiers
        private const int TraceGetDbObjectDrop = 50;
        private const int TraceGetComments = 51;
        private const int TraceGetAlterDDL = 52;
        private const int TraceGenerateDropStatement = 54;
        private const int TraceGenerateCreateStatement = 55;
        private const int TraceGetDropDDL = 56;
        private const int TraceGetDropSource = 57;
        private const int TraceGetCreateDDL = 58;

        // trace data kinds
        private const int TraceDataError = 1;
        private const int TraceDataInfo = 2;

        // private member variables
        private readonly string separatorLine = "\r\n" + Core.StatementSeparator;
        /// <summary>
        /// Read only by GetCreateDDL for the reverse-scan feature check; when it is null, no
        /// reverse-scan clause is written.
        /// </summary>
        private VSConnection conn;

        /// <summary>
        /// Create a new instance of the VSIndexDB2 class.
        /// </summary>
        /// <param name="vsConnection">VSConnection object corresponding to this object.</param>
        public VSIndexDB2(VSConnection vsConnection)
            : base(vsConnection)
        {
            // Same object handed to the base constructor; this copy is what GetCreateDDL reads.
            this.conn = vsConnection;
        }

        /// <summary>
        /// This method is called to generate an SQL statement to drop this object from the DB.
        /// </summary>
        /// <param name="schemaName">The name of the database schema in which this database object is defined.</param>
        /// <param name="uniqueName">The unique name of this database object.</param>
        /// <returns>An SQL statement that may be executed to drop this object from the DB.</returns>
        public override VSCommand GetDbObjectDrop(string schemaName, string uniqueName)
        {
            // A null or empty schema or name rejects the request, and it is traced before the
            // throw so the failure still shows in the logs.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderCommon).TraceError, "ArgumentException: GetDbObjectDrop");

                VsaiDB2Trace.FncData(TraceGetDbObjectDrop, TraceDataError, "ArgumentException: GetDbObjectDrop");

                throw new ArgumentException("GetDbObjectDrop");
            }

            // Lowercase keyword, joined to the name that GetFormattedString builds from schema and
            // name; the base class turns the text into the returned VSCommand.
            string stmt = "drop index ";

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceInfo);

            return base.GetSQLCommand(stmt + GUIUtilities.GetFormattedString(schemaName, uniqueName));
        }

        /// <summary>
        /// Provides the ability to execute a SQL Statement that will add comments to a Database Object.
        /// </summary>
        /// <param name="dbObject">The Database Object used to get the comments.</param>
        /// <returns>Returns a string with the SQL Statement to execute, or null if the index has no comment.</returns>
        public override string GetComments(IIndex dbObject)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceInfo);
            VsaiDB2Trace.FncEntry(TraceGetComments);

            // Null input and any IIndex that is not a DB2Index are handled alike and yield null.
            DB2Index index = dbObject as DB2Index;
            string stmt = null;
            string schemaName = null;
            string uniqueName = null;
            string comments = null;

            if (index == null)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceError, "GetComments: Index is null");
                VsaiDB2Trace.FncData(TraceGetComments, TraceDataError, "GetComments: Index is null");
                return stmt;
            }

            // A comment that is only whitespace counts as absent, so no COMMENT ON is emitted and
            // null is returned.
            if (index.Comment != null && index.Comment.Trim().Length > 0)
            {
                // stmt is null here; C# concatenation treats null as empty, so the statement
                // starts with a CRLF.
                stmt += "\r\n";
                stmt += "COMMENT ON INDEX ";
                schemaName = index.SchemaName;
                uniqueName = index.Name;

                comments = index.Comment;
                // Single quotes are doubled so the text survives inside the SQL string literal: a
                // comment of it's becomes 'it''s'.
                comments = comments.Replace("'", "''");

                stmt += GUIUtilities.GetFormattedString(schemaName, uniqueName);
                // Example: comment Hi gives CRLF, COMMENT ON INDEX, the formatted schema and index
                // name, then IS 'Hi', with no terminator or separator.
                stmt = stmt + " IS '" + comments + "'";

                VsaiDB2Trace.FncData(TraceGetComments, TraceDataInfo, stmt);
            }

            VsaiDB2Trace.FncRetcode(TraceGetComments, 0);

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceInfo);

            return stmt;
        }

        /// <summary>
        /// Gets the alter DDL for an Index object.
        /// </summary>
        /// <param name="idxObj">This is the index object for which the DDL is being generated.</param>
        /// <returns>A string containing the DDL for altering the index.</returns>
        public override string GetAlterDDL(IIndex idxObj)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceInfo);
            VsaiDB2Trace.FncEntry(TraceGetAlterDDL);
            DB2Index source = idxObj as DB2Index;
            string stmt = "";

            // Null or non-DB2Index input is only traced, and the method returns an empty string.
            if (source == null)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceError, "GetComments: Index is null");
                VsaiDB2Trace.FncData(TraceGetComments, TraceDataError, "GetComments: Index is null");
            }
            else
            {
                // ActionFlag is a string compared with enum member names; a flag matching none of
                // the four cases returns an empty string.
                if (source.ActionFlag == DB2Index.ACTION_FLAG.DELETED.ToString())
                {
                    // A drop on its own still gets a trailing separator so the text can be joined
                    // with other statements.
                    stmt += this.GetDropDDL(source);
                    stmt = stmt + "\r\n" + separatorLine + "\r\n";
                }
                else if (source.ActionFlag == DB2Index.ACTION_FLAG.NEW.ToString())
                {
                    stmt += this.GetCreateDDL(source);
                }
                else if (source.ActionFlag == DB2Index.ACTION_FLAG.MODIFIED.ToString())
                {
                    // A modified index is dropped and then created again. Both statements use the
                    // index's current schema and name, so the drop has to come first in the
                    // script.
                    stmt += this.GetDropDDL(source);
                    stmt = stmt + "\r\n" + separatorLine + "\r\n";
                    stmt += this.GetCreateDDL(source);
                }
                else if (source.ActionFlag == DB2Index.ACTION_FLAG.RENAMED.ToString())
                {
                    // As in the modified case, a separator is placed between the DROP and the
                    // CREATE so they remain separate statements in the script.
                    stmt += this.GetDropDDL(source);
                    stmt = stmt + "\r\n" + separatorLine + "\r\n";
                    stmt += this.GetCreateDDL(source);
                }
            }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceInfo);

            VsaiDB2Trace.FncRetcode(TraceGetAlterDDL, 0);

            return stmt;
        }

        /// <summary>
        /// Returns statement(s) that may be used to drop the specified indexes.
        /// </summary>
        /// <param name="listOfDbObjects">List of the index for which statements are to be generated.</param>
        /// <returns>Drop statement(s) for the specified indexes.</returns>
        public override string GenerateDropStatement(List<IIndex> listOfDbObjects)
        {
            // A null list is only traced, not thrown; the method goes on and returns an empty
            // string.
            if (listOfDbObjects == null)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceError, "GenerateDropStatement");
                VsaiDB2Trace.FncData(TraceGenerateDropStatement, TraceDataError, "GenerateDropStatement");
            }

            string stmt = "";

            try
            {
                if (listOfDbObjects != null)
                {
                    foreach (IIndex dbObject in listOfDbObjects)
                    {
                        string drop = this.GetDropDDL(dbObject);
                        // GetDropDDL returns an empty string for system-generated and non-DB2
                        // indexes; skipping those avoids a separator with no statement before it.
                        if (drop.Length > 0)
                        {
                            // Each drop is followed by CRLF, the separator line (which begins with
                            // its own CRLF) and another CRLF.
                            stmt = stmt + drop + "\r\n" + separatorLine + "\r\n";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while generating is rethrown as a provider exception, with the
                // original as the inner exception.
                throw new VSProviderException("GenerateDropStatement failed:", e);
            }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceInfo);

            VsaiDB2Trace.FncRetcode(TraceGenerateDropStatement, 0);

            return stmt;
        }

        /// <summary>
        /// Returns statement(s) that may be used to create the specified indexes.
        /// </summary>
        /// <param name="listOfDbObjects">List of the index for which statements are to be generated.</param>
        /// <returns>Create statement(s) for the specified indexes.</returns>
        public override string GenerateCreateStatement(List<IIndex> listOfDbObjects)
        {
            string stmt = "";
            string sCreate = null;

            bool bXMLUserError = false;

            bool bUserErrorOccured = false;

            if (listOfDbObjects == null)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceError, "GenerateCreateStatement");
                VsaiDB2Trace.FncData(TraceGenerateCreateStatement, TraceDataError, "GenerateCreateStatement");
            }

            try
            {
                if (listOfDbObjects != null)
                {
                    // Opening separator block so the create text can follow earlier script text;
                    // it is written even if every index is later skipped.
                    if (listOfDbObjects.Count > 0)
                    {
                        stmt = stmt + "\r\n" + separatorLine + "\r\n";
                    }

                    foreach (IIndex dbObject in listOfDbObjects)
                    {
                        IIndex obj = dbObject;
                        DB2Index index = obj as DB2Index;

                        // System-generated indexes are left out of both validation and output.
                        if (index.IsSystemGenerated())
                        {
                            continue;
                        }

                        // Validation only sets flags. DDL is still generated for an invalid index,
                        // so the caller receives the full script inside the exception.
                        if (index.Name.Trim().Length == 0)
                        {
                            bUserErrorOccured = true;
                        }

                        if (index.GetColumns() == null ||
                            index.GetColumns().Trim().Length == 0)
                        {
                            // XML indexes take their key from the XML column, so an empty column
                            // list is an error only for other index types.
                            if (index.GetIndexType().ToUpper() != "XML INDEX")
                            {
                                bUserErrorOccured = true;
                            }
                        }

                        // XML indexes need a pattern, a SQL type and an XML column; if any one is
                        // null or empty, the XML error flag is set.
                        if (index.GetIndexType().ToUpper() == "XML INDEX")
                        {
                            if (index.GetXmlPattern() == null ||
                                index.GetXmlPattern().Length == 0)
                            {
                                bXMLUserError = true;
                            }

                            if (index.GetSqlType() == null ||
                                index.GetSqlType().Length == 0)
                            {
                                bXMLUserError = true;
                            }

                            if (index.GetXmlColumn() == null ||
                                index.GetXmlColumn().Length == 0)
                            {
                                bXMLUserError = true;
                            }
                        }

                        // For XML indexes, GetCreateDDL passes the work on to
                        // GetCreateForXMLIndexDDL.
                        stmt += this.GetCreateDDL(obj);
                    }
                }
            }
            catch (Exception e)
            {
                throw new VSProviderException("GenerateCreateStatement failed:", e);
            }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceInfo);

            // Checked only after the whole list is processed. When both flags are set, the general
            // index error is reported rather than the XML one, and the generated script goes in as
            // the second argument.
            if (bUserErrorOccured)
            {
                // The message joins two localized strings, each ending in CRLF.
                sCreate = CNLS.loadString("USER_ERROR_INDEX_DEF") + "\r\n";
                sCreate = sCreate + CNLS.loadString("INDEX_VIEW_USER_ERRORS") + "\r\n";
                throw new VSCreateDDLException(sCreate, stmt);
            }

            if (bXMLUserError)
            {
                sCreate = CNLS.loadString("USER_ERROR_XMLINDEX_DEF") + "\r\n";
                sCreate = sCreate + CNLS.loadString("XMLINDEX_VIEW_USER_ERRORS") + "\r\n";
                throw new VSCreateDDLException(sCreate, stmt);
            }

            VsaiDB2Trace.FncRetcode(TraceGenerateCreateStatement, 0);

            return stmt;
        }

        /// <summary>
        /// Returns the drop ddl for the specified Index.
        /// </summary>
        /// <param name="obj">DB2 Index object that we have to drop.</param>
        /// <returns>A string representing the drop ddl for the Index specified.</returns>
        public override string GetDropDDL(IIndex obj)
        {
            string stmt = "";
            string schemaName = null;
            string uniqueName = null;
            // Null is only traced here; the cast below turns it into the empty result.
            if (obj == null)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceError, "GetDropDDL");
                VsaiDB2Trace.FncData(TraceGetDropDDL, TraceDataError, "GetDropDDL");
            }

            DB2Index index = obj as DB2Index;
            if (index == null)
            {
                return "";
            }

            // System-generated indexes get no explicit drop; the empty string tells callers such
            // as GenerateDropStatement to skip them.
            if (index.IsSystemGenerated())
            {
                return "";
            }
            else
            {
                stmt = "";
                schemaName = "";
                uniqueName = "";
                uniqueName = index.Name;
                schemaName = index.SchemaName;
                // Produces DROP INDEX and the formatted schema and name with no terminator or
                // separator; callers add those.
                stmt += "DROP INDEX " + (GUIUtilities.GetFormattedString(schemaName, uniqueName));
            }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceInfo);

            VsaiDB2Trace.FncRetcode(TraceGetDropDDL, 0);

            return stmt;
        }

        /// <summary>
        /// Returns the drop source for the specified Index.
        /// </summary>
        /// <param name="dbObject">IIndex object that we have to drop.</param>
        /// <returns>A string representing the drop source for the Index specified.</returns>
        public override string GetDropSource(IIndex dbObject)
        {
            string cmtOut;
            string stmt;

            if (dbObject == null)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceError, "GetDropDDL");
                VsaiDB2Trace.FncData(TraceGetDropSource, TraceDataError, "GetDropSource");
            }

            // The terminator comes from the script settings, falling back to @ when
            // TryGetStatementTerminator reports none.
            cmtOut = (ScriptSettings.TryGetStatementTerminator(out cmtOut)) ? cmtOut : "@";
            stmt = this.GetDropDDL(dbObject);
            // Empty drop text (system-generated or non-DB2 index) is returned as is, without a
            // comment marker or terminator.
            if (stmt != null && stmt.Length != 0)
            {
                // The drop is written as an SQL line comment with the terminator on the next line,
                // for example -- DROP INDEX and the name, then @.
                stmt = "-- " + stmt + "\r\n" + cmtOut + "\r\n";
            }

            return stmt;
        }

        /// <summary>
        /// This function will generate the DDL necessary to recreate the specified XML Index object.
        /// </summary>
        /// <param name="idx">The Index object.</param>
        /// <returns>string ddl necesary to recreate the object as it currently exists. </returns>
        public string GetCreateForXMLIndexDDL(DB2Index idx)
        {
            string uniqueName = "";
            string schema = "";
            string groupByDefaultClause = "";
            string declareNamespace = "";
            string stmt = null;
            string groupBy = "";
            string colName = "";

            // groupBy receives the table schema and colName the table name; together they form
            // formattedTableName.
            groupBy = idx.GetTableSchema();
            uniqueName = idx.Name;
            // The index and table names go through GetDelimitedIdentifier before formatting, while
            // both schema values are used as read.
            uniqueName = GUIUtilities.GetDelimitedIdentifier(uniqueName);
            colName = idx.GetTableName();
            colName = GUIUtilities.GetDelimitedIdentifier(colName);
            schema = idx.SchemaName;
            string formattedIndName = "";
            string formattedTableName = "";

            formattedTableName = GUIUtilities.GetFormattedString(groupBy, colName);
            formattedIndName = GUIUtilities.GetFormattedString(schema, uniqueName);
            string unique = "";
            string sIndexType = "";
            string columnName = "";
            if (idx.IsUnique())
            {
                unique = " UNIQUE ";
            }

            if (idx.GetNamespaceDeclaration() != null)
            {
                declareNamespace = idx.GetNamespaceDeclaration();
            }

            // A declaration that is not blank becomes declare namespace X; and is placed inside
            // the quoted XMLPATTERN literal, ahead of the pattern.
            if (declareNamespace.Trim().Length > 0)
            {
                declareNamespace = "declare namespace " + declareNamespace + ";";
            }

            if (idx.GetXmlColumn() != null)
            {
                columnName = idx.GetXmlColumn();
                // Parentheses in the XML column are flattened: ( becomes a space and ) is removed,
                // so A(B) turns into A B.
                columnName = columnName.Replace("(", " ");
                columnName = columnName.Replace(")", "");
            }

            if (idx.GetXmlPattern() != null)
            {
                groupByDefaultClause = idx.GetXmlPattern();
            }

            if (idx.GetSqlType() != null)
            {
                sIndexType = idx.GetSqlType();
            }

            string xCreateIndex = "";
            string xComment = "";
            string xBlank = "";
            // The XML create block opens with its own separator, which splits it from any text
            // before it.
            xBlank += "\r\n" + separatorLine + "\r\n";
            xCreateIndex += "CREATE " + unique + " INDEX " + formattedIndName + " ON ";
            // Example: a unique index on column DOC, with namespace text n, pattern /a and type
            // VARCHAR(20), gives CREATE UNIQUE INDEX, the index name, ON, the table(DOC), GENERATE
            // KEY USING XMLPATTERN 'declare namespace n;/a' AS SQL VARCHAR(20), then the separator
            // line.
            xCreateIndex += formattedTableName + "(" + columnName + ")  GENERATE KEY USING XMLPATTERN '" + declareNamespace + groupByDefaultClause + "' AS SQL " + sIndexType + separatorLine;
            xComment = "";
            // GetComments returns null when there is no comment; only a real COMMENT ON statement
            // gets a separator of its own.
            xComment = this.GetComments(idx);
            if (xComment != null && xComment.Trim().Length > 0)
            {
                xComment += separatorLine;
            }

            stmt = xBlank + xCreateIndex + xComment + "\r\n";
            return stmt;
        }

        /// <summary>
        /// This function will generate the DDL necessary to recreate the specified Index object.
        /// </summary>
        /// <param name="obj">The Index object.</param>
        /// <returns>string ddl necesary to recreate the object as it currently exists. </returns>
        public override string GetCreateDDL(IIndex obj)
        {
            string name = "";
            string schema = "";
            string schemaAnd = "";
            string unique = "";
            string dropRule = "";
            string tableAnd = "";
            string commonName = "";
            string indexName = "";
            bool bDGTT = false;
            string stmt = "";
            string comments = "";

            if (obj == null)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceError, "GetCreateDDL");
                VsaiDB2Trace.FncData(TraceGetCreateDDL, TraceDataError, "GetCreateDDL");
            }

            DB2Index idx = obj as DB2Index;

            if (idx != null)
            {
                // The XML type is checked first, so the system-generated check below applies only
                // to other indexes. XML text is returned directly, without the trace exit calls at
                // the end.
                if (idx.GetIndexType().ToUpper() == "XML INDEX")
                {
                    stmt = this.GetCreateForXMLIndexDDL(idx);
                    return stmt;
                }

                if (idx.IsSystemGenerated())
                {
                    return "";
                }

                name = idx.Name;
                string tableName = "";
                tableName = idx.GetTableName();
                schemaAnd = idx.GetTableSchema();
                schema = idx.SchemaName;
                // indexName receives the formatted table schema and table name and goes after ON;
                // commonName holds the formatted index schema and index name.
                indexName = (GUIUtilities.GetFormattedString(schemaAnd, tableName));
                commonName = (GUIUtilities.GetFormattedString(schema, name));
                unique = "";

                // A null column list is treated as empty, and parentheses are flattened the same
                // way as the XML column.
                tableAnd = idx.GetColumns() ?? "";
                tableAnd = tableAnd.Replace("(", " ");
                tableAnd = tableAnd.Replace(")", "");
                string sIndCollation = "";
                string sReverseScans = "";
                dropRule = "";

                // New indexes can get CLUSTER, reverse-scan, PCTFREE and MINPCTUSED clauses.
                // Existing indexes get only PCTFREE and CLUSTER, and only where HasPercentFree or
                // HasCluster marks them as present.
                if (idx.IsNew())
                {
                    if (idx.IsCluster())
                    {
                        sIndCollation = " CLUSTER ";
                    }

                    if (this.conn != null)
                    {
                        bDGTT = false;
                        // A failed feature query is swallowed and leaves bDGTT false, which
                        // removes only the ALLOW clause.
                        try
                        {
                            bDGTT = this.conn.ListOfFeatures.IsFeatureSupported(ProviderFeature.S_DB2V91_SUPPORTS_GLOBAL_SCHEMA);
                        }
                        catch
                        {
                        }

                        // DISALLOW set on the index wins. ALLOW is written only when the
                        // connection reports the feature; otherwise no reverse-scan clause
                        // appears.
                        if (idx.DisallowReverseScans())
                        {
                            sReverseScans = " DISALLOW REVERSE SCANS ";
                        }
                        else if (bDGTT)
                        {
                            sReverseScans = " ALLOW REVERSE SCANS ";
                        }
                    }

                    if (idx.GetPercentFree() != null && idx.GetPercentFree().Trim().Length > 0)
                    {
                        dropRule = " PCTFREE " + idx.GetPercentFree() + " ";
                    }

                    if (idx.GetMinPercentUsed() != null && idx.GetMinPercentUsed().Trim().Length > 0)
                    {
                        dropRule = dropRule + " MINPCTUSED " + idx.GetMinPercentUsed();
                    }
                }
                else
                {
                    if (idx.HasPercentFree() && idx.GetPercentFree() != null && idx.GetPercentFree().Trim().Length > 0)
                    {
                        dropRule = " PCTFREE " + idx.GetPercentFree() + " ";
                    }

                    if (idx.HasCluster() && idx.IsCluster())
                    {
                        sIndCollation = " CLUSTER ";
                    }
                }

                // Clause order is CLUSTER, PCTFREE, MINPCTUSED, then reverse scans. For example, a
                // clustered index with PCTFREE 10, MINPCTUSED 20 and disallowed scans gives "
                // CLUSTER  PCTFREE 10  MINPCTUSED 20 DISALLOW REVERSE SCANS ".
                dropRule = sIndCollation + dropRule + sReverseScans;

                if (idx.IsUnique())
                {
                    unique = " UNIQUE ";
                }

                // Layout: CREATE [UNIQUE] INDEX index ON table(columns) options, then CRLF and the
                // separator line; the extra spaces are harmless in SQL.
                stmt = stmt + "CREATE " + unique + " INDEX " + (commonName) + " ON " + (indexName) + "(" + tableAnd + ") " + dropRule + "\r\n" + separatorLine;
                comments = "";
                comments = this.GetComments(idx);

                if (comments != null && comments.Trim().Length > 0)
                {
                    comments += separatorLine;
                }

                // Trailing CRLF ends the block; a non-DB2Index argument skips all of this and
                // returns an empty string.
                stmt = stmt + comments + "\r\n";
            }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.ProviderDB2).TraceInfo);

            VsaiDB2Trace.FncRetcode(TraceGetCreateDDL, 0);

            return stmt;
        }
    }
}
