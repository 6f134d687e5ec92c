/*
 * Generates DB2 SQL and XML for views on top of the shared VSView behaviour. Web service
 * deployment builds a select-all command over the view and hands it, with the names, to the
 * connection's MS or IBM web service provider. GetAlterDDL compares an old and a new view: a
 * change in select text (normalised by TrimSelectStmt), check option, schema or name yields drop
 * plus create DDL. Otherwise it gathers trigger changes from the connection's trigger provider and
 * grant/revoke statements from its privilege provider. GetXmlDbObjectDetailsDeep rewrites the base
 * XML so each grantee keeps one PRIVILEGEVIEW entry, combining duplicate flags through
 * processPrivilegeValues.
 */
using System;
using System.Data.Sql;
using Microsoft.VisualStudio.Data;
using System.Xml;
using System.Resources;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.Provider.DB2
{
    /// <summary>
    /// VSViewDB2 Provider Object
    /// </summary>
    public class VSViewDB2 : VSView
    {

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="vsConnection"></param>
        public VSViewDB2(VSConnection vsConnection) : base(vsConnection) { }



        /// <summary>
        /// Deploy MS webservice for this table
        /// </summary>
        /// <param name="schemaName">schema name</param>
        /// <param name="objectName">objectname</param>
        /// <returns>success/failure</returns>
        public override bool DeployMSWebService(string schemaName, string objectName)
        {
            // The schema and object names are joined unquoted into a select-all query. The command
            // is only created here and then passed, together with the same names, to the MS
            // provider for deployment.
            string command = "select * from " + schemaName + "." + objectName;
            VSCommand sqlCommand = VsConnectionInst.CreateCommand(command);
            return (VsConnectionInst.MSWebServiceProvider.DeployMSWebService(schemaName, objectName, sqlCommand.DbCommandInst));
        }

        /// <summary>
        /// Deploy IBM webservice for this table
        /// </summary>
        /// <param name="schemaName">schema name</param>
        /// <param name="objectName">object name</param>
        /// <returns>success/failure</returns>
        public override bool DeployIBMWebService(string schemaName, string objectName)
        {
            // Same query shape as the MS path, but the command goes to the connection's IBM web
            // service provider instead.
            string command = "select * from " + schemaName + "." + objectName;
            VSCommand sqlCommand = VsConnectionInst.CreateCommand(command);
            return (VsConnectionInst.IBMWebServiceProvider.DeployIBMWebService(schemaName, objectName, sqlCommand.DbCommandInst));
        }

        /// <summary>
        /// returns sourceValue from the SELECT keyword on, without the carriage returns, the check option clauses and the outer spaces
        /// </summary>
        /// <param name="sourceValue">string which needs to be trimmed</param>
        /// <returns></returns>
        string TrimSelectStmt(string sourceValue)
        {
            string newStmt = "";
            if (sourceValue != null && sourceValue.Trim().Length > 0)
            {
                // The upper-cased copy serves only to find SELECT regardless of case; the
                // substring is taken from the original text, so the returned statement keeps its
                // own casing. Example: "create view V as select a from t WITH LOCAL  CHECK OPTION"
                // ends up as "select a from t" after the later steps.
                newStmt = sourceValue.ToUpper();
                newStmt = sourceValue.Substring(newStmt.IndexOf("SELECT"), (sourceValue.Length - newStmt.IndexOf("SELECT")));
                // These removals are literal, case-sensitive matches, so only clauses spelled
                // exactly like these strings are dropped before the comparison in GetAlterDDL.
                newStmt = newStmt.Replace("WITH CASCADED  CHECK OPTION", "");
                newStmt = newStmt.Replace("WITH LOCAL  CHECK OPTION", "");
            }

            // CRLF pairs go first so that any lone LF left afterwards is also removed; lines are
            // joined without inserting a space. Null or blank input skips the block above and ends
            // up as an empty string.
            newStmt = newStmt.Replace("\r\n","");
            newStmt = newStmt.Replace("\n", "");

            newStmt = newStmt.Trim();

            return newStmt;
        }

        /// <summary>
        /// Construct Alter DDL for View
        /// </summary>
        /// <param name="oldObj">instance of View Interface which has the old view definition</param>
        /// <param name="newObj">instance of View Interface which has the new view definition</param>
        /// <returns>string containing the DDL for alter view</returns>
        public override string GetAlterDDL(IView oldObj, IView newObj)
        {
            string retValue = "";
            string createDDL = "", dropDDL = "";
            // Each argument is viewed both as View, for definition text and check option, and as
            // Core, for name and parent; the AbstractTable casts below supply schema, triggers and
            // privileges.
            View oldViewObject = oldObj as View;
            View newViewObject = newObj as View;
            Core oldCoreObject = oldObj as Core;
            Core newCoreObject = newObj as Core;

            string triggerDDL = null;
            string selectStmt = null;

            // Drop & Recreate when the statement, check option, schema or name changed
            if ((null != oldViewObject.GetDefinitionText()) &&
                (TrimSelectStmt(oldViewObject.GetDefinitionText().Trim()) != TrimSelectStmt(newViewObject.GetDefinitionText().Trim()) ||
                 oldViewObject.GetCheckOption().Trim().ToUpper() != newViewObject.GetCheckOption().Trim().ToUpper() ||
                 ((AbstractTable)oldCoreObject).SchemaName != ((AbstractTable)newCoreObject).SchemaName ||
                 oldCoreObject.Name.Trim() != newCoreObject.Name.Trim()))
            {
                // When the old view has no name yet but the new one does, the drop is generated
                // from the new object, so it targets the new name; oldCoreObject still refers to
                // the old object for the later trigger and privilege calls.
                if (0 == oldCoreObject.Name.Length && newCoreObject.Name.Length > 0)
                {
                    oldObj = newObj;
                }

                // Any change among the compared properties leads to dropping the whole view and
                // recreating it from newObj rather than altering it in place.
                dropDDL = GetDropDDL(oldObj);
                createDDL = GetCreateDDL(newObj);

                // BgenNewLine only controls whether a CRLF separates the drop and create
                // statements.
                if (BgenNewLine == true)
                {
                    retValue = dropDDL + "\r\n" + createDDL;
                }
                else
                {
                    retValue = dropDDL + createDDL;
                }
            }

            // Trigger and privilege changes are only generated when no drop/recreate text was
            // produced, so a recreate result never carries them.
            if ((null == retValue) || (retValue.Trim() == ""))
            {
                // Returns null when the connection chain is missing or the provider throws; the
                // check below then leaves retValue unchanged.
                triggerDDL = GetAlterDDLForTrigger(oldCoreObject, newCoreObject);
                if (triggerDDL != null && triggerDDL.Trim() != "")
                {
                    retValue += triggerDDL;
                }

                // Get the grant/revoke statements from both Objects
                selectStmt = GetAlterSelectStr(oldCoreObject, newCoreObject);
                if (selectStmt != null && selectStmt.Trim().Length > 0)
                {
                    // The separator is a newline followed by a carriage return, and it is added
                    // even when retValue is still empty, so a privilege-only change starts with
                    // it.
                    retValue = retValue + "\n\r" + selectStmt;
                }
            }

            return retValue;

        }

        /// <summary>
        /// This function gets the Trigger's DDL
        /// </summary>
        /// <param name="pOldObject">The instance of oldObject</param>
        /// <param name="pNewObject">The instance of NewObject</param>
        /// <returns>The trigger DDL written as a string</returns>
        string GetAlterDDLForTrigger(Core pOldObject, Core pNewObject)
        {
            VSTrigger vsTriggerDB2 = null;
            DataConn dataConn = null;
            string strDDL = null;

            try
            {
                // The trigger provider is reached through the new object's parent connection; if
                // the parent is not a DataConn, or any link is null, no DDL is generated and null
                // is returned.
                dataConn = pNewObject.Parent as DataConn;
                if (null != dataConn)
                {
                    if (null != dataConn.VsConnInst)
                    {
                        vsTriggerDB2 = dataConn.VsConnInst.TriggerObjectProvider;
                        if (null != vsTriggerDB2)
                        {
                            // Both the old and the new trigger lists are handed to the provider,
                            // which builds the statement text.
                            strDDL = vsTriggerDB2.GenerateAlterStatement(((AbstractTable)pOldObject).ListOfTriggers,
                            ((AbstractTable)pNewObject).ListOfTriggers);
                        }
                    }
                }
            }
            catch (Exception exc)
            {

                // Failures are only traced, with the stack trace sent to both trace channels, and
                // then swallowed, so callers see null instead of an exception.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CdbTrigger).TraceError, exc.StackTrace);
                VsaiDB2Trace.FncData(81, 1, exc.StackTrace);
            }

            return strDDL;
            
        }
        /// <summary>
        /// This function gets the grant/revoke statements for the privileges
        /// </summary>
        /// <param name="pOldObject">The instance of oldObject</param>
        /// <param name="pNewObject">The instance of NewObject</param>
        /// <returns>The grant/revoke DDL written as a string</returns>
        string GetAlterSelectStr(Core pOldObject, Core pNewObject)
        {
            VSPrivilege vsPrivilegeDB2 = null;
            DataConn dataConn = null;
            string strDDL = "";

            dataConn = pNewObject.Parent as DataConn;
            try
            {
                // Privilege DDL is requested only when the old list exists and the new list exists
                // with at least one entry; otherwise the result stays an empty string.
                if (((AbstractTable)pOldObject).ListOfPrivileges != null &&
                    ((AbstractTable)pNewObject).ListOfPrivileges != null && ((AbstractTable)pNewObject).ListOfPrivileges.Count > 0)
                {
                    vsPrivilegeDB2 = dataConn.VsConnInst.PrivilegeViewObjectProvider;
                    if (null != vsPrivilegeDB2)
                    {
                        // The new object is also passed as IServerCore alongside both privilege
                        // lists.
                        strDDL += vsPrivilegeDB2.GetGrantRevokeStatement(((AbstractTable)pOldObject).ListOfPrivileges,
                            ((AbstractTable)pNewObject).ListOfPrivileges, (IServerCore)pNewObject);

                    }


                }


            }
            catch (Exception exc)
            {

                // As with triggers, errors are traced and swallowed, and the caller receives the
                // empty string.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CdbDB2).TraceError, exc.StackTrace);
                VsaiDB2Trace.FncData(82, 1, exc.StackTrace);
            }

            return strDDL;

           
        }

        /// <summary>
        /// Get the comment on the View as DB2 string
        /// </summary>
        /// <param name="dbObject">The instance of  IView</param>
        /// <returns>The comment statement in string form.</returns>
        public override string GetComments(IView dbObject)
        {
            string ddl = null;
            string comment = null;
            string schemaName = "";
            string tableOrViewName = "";
            AbstractTable dB2Object = dbObject as AbstractTable;
            comment = dB2Object.Comment;
            tableOrViewName = dB2Object.Name;
            schemaName = dB2Object.SchemaName;
            // A null or blank comment leaves ddl null, so the method returns null rather than an
            // empty statement.
            if (comment != null && comment.Trim().Length != 0)
            {
                if (BgenNewLine == true)
                {
                    // ddl is still null here; C# concatenation treats null as empty, so the result
                    // starts with two CRLF pairs.
                    ddl += "\r\n\r\n";
                }

                // The statement uses COMMENT ON TABLE even for a view, and single quotes in the
                // comment are doubled: a comment It's becomes 'It''s'.
                ddl = ddl + "COMMENT ON TABLE " +
                         IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(schemaName, tableOrViewName, null) +
                         " IS '" + comment.Replace("'", "''") + "'";

            }

            return ddl;
        }


        /// <summary>
        /// Massage Privilege Values
        /// </summary>
        /// <param name="schemaName"></param>
        /// <param name="uniqueName"></param>
        /// <returns></returns>
        public override string GetXmlDbObjectDetailsDeep(string schemaName, string uniqueName)
        {
            // The base XML is parsed outside the try block, so malformed input propagates to the
            // caller instead of being traced.
            string returnString = base.GetXmlDbObjectDetailsDeep(schemaName, uniqueName);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(returnString);
            try
            {

#region Merge Privileges
                XmlNode privilegeViewsNode = null;
                // Without a PRIVILEGEVIEWS element under VIEW, the base string is returned
                // unchanged through the else branch.
                privilegeViewsNode = doc.SelectSingleNode("VIEW/PRIVILEGEVIEWS");
                string outerXmlStr = "";
                if (privilegeViewsNode != null)
                {
                    outerXmlStr = privilegeViewsNode.OuterXml;
                    XmlNodeList privilegeViewList;
                    int privilegeViewCount;
                    XmlDocument tempDoc;
                    tempDoc = new XmlDocument();
                    // Load the node in a new xmldoc since privilegeViewsNode wont have PrivilegeViews as its invariably the root

                    tempDoc.LoadXml(outerXmlStr);
                    // Get the nodes

                    privilegeViewList = tempDoc.SelectNodes("PRIVILEGEVIEWS/PRIVILEGEVIEW");
                    // The count is read once, and nodes removed during merging stay in the list
                    // but lose their parent, which the ParentNode check below relies on.
                    privilegeViewCount = privilegeViewList.Count;

                    // Merge the privilege values of every later privilege with the same grantee and grantee type
                    // into the current one and remove the later privilege
                    for (int privilegeViewIndex = 0; privilegeViewIndex < privilegeViewCount; privilegeViewIndex++)
                    {
                        string entityN = null, entityNType = null;
                        XmlNode currentPrivilegeViewNode = privilegeViewList[privilegeViewIndex];
                        if (currentPrivilegeViewNode == null || currentPrivilegeViewNode.ParentNode == null)
                        {
                            // Already merged into an earlier privilege
                            continue;
                        }

                        XmlNode grantee = currentPrivilegeViewNode.SelectSingleNode("GRANTEE");
                        if (grantee != null)
                        {
                            entityN = grantee.InnerXml;
                        }
                        grantee = null;
                        grantee = currentPrivilegeViewNode.SelectSingleNode("GRANTEETYPE");
                        if (grantee != null)
                        {
                            entityNType = grantee.InnerXml;
                        }

                        for (int nextPrivilegeViewIndex = privilegeViewIndex + 1; nextPrivilegeViewIndex < privilegeViewCount; nextPrivilegeViewIndex++)
                        {
                            string entityNPlus1 = null, entityNPlus1Type = null;
                            XmlNode nextPrivilegeViewNode = privilegeViewList[nextPrivilegeViewIndex];
                            if (nextPrivilegeViewNode == null)
                            {
                                continue;
                            }

                            grantee = null;
                            grantee = nextPrivilegeViewNode.SelectSingleNode("GRANTEE");
                            if (grantee != null)
                            {
                                entityNPlus1 = grantee.InnerXml;
                            }
                            grantee = null;
                            grantee = nextPrivilegeViewNode.SelectSingleNode("GRANTEETYPE");
                            if (grantee != null)
                            {
                                entityNPlus1Type = grantee.InnerXml;
                            }

                            // Two entries count as the same grantee only when both the GRANTEE and
                            // the GRANTEETYPE strings are equal, compared case-sensitively; a
                            // missing element on the later entry gives null, which never equals a
                            // present value.
                            if (!entityN.Equals(entityNPlus1) ||
                                !entityNType.Equals(entityNPlus1Type))
                            {
                                continue;
                            }

                            // This means these are recs of the same grantee
                            XmlNode privilegeNode;
                            string orgValue;
                            string availValue;
                            string actualValue;

                            orgValue = null;
                            availValue = null;
                            // "Control".ToUpper() selects the CONTROL element. The current entry's
                            // value is the original and the later entry's value the available one;
                            // the merged value is written back only when the later entry has the
                            // element.
                            privilegeNode = currentPrivilegeViewNode.SelectSingleNode("Control".ToUpper());
                            if (privilegeNode != null)
                            {
                                orgValue = privilegeNode.InnerText;
                            }
                            privilegeNode = nextPrivilegeViewNode.SelectSingleNode("Control".ToUpper());
                            if (privilegeNode != null)
                            {
                                availValue = privilegeNode.InnerText;
                                processPrivilegeValues(orgValue, availValue, out actualValue);
                                currentPrivilegeViewNode.SelectSingleNode("Control".ToUpper()).InnerText = actualValue;
                            }

                            orgValue = null;
                            availValue = null;
                            // DELETE, INSERT and UPDATE follow the same read, merge and write-back
                            // pattern as CONTROL.
                            privilegeNode = currentPrivilegeViewNode.SelectSingleNode("Delete".ToUpper());
                            if (privilegeNode != null)
                            {
                                orgValue = privilegeNode.InnerText;
                            }
                            privilegeNode = nextPrivilegeViewNode.SelectSingleNode("Delete".ToUpper());
                            if (privilegeNode != null)
                            {
                                availValue = privilegeNode.InnerText;
                                processPrivilegeValues(orgValue, availValue, out actualValue);
                                currentPrivilegeViewNode.SelectSingleNode("Delete".ToUpper()).InnerText = actualValue;
                            }

                            orgValue = null;
                            availValue = null;
                            privilegeNode = currentPrivilegeViewNode.SelectSingleNode("Insert".ToUpper());
                            if (privilegeNode != null)
                            {
                                orgValue = privilegeNode.InnerText;
                            }
                            privilegeNode = nextPrivilegeViewNode.SelectSingleNode("Insert".ToUpper());
                            if (privilegeNode != null)
                            {
                                availValue = privilegeNode.InnerText;
                                processPrivilegeValues(orgValue, availValue, out actualValue);
                                currentPrivilegeViewNode.SelectSingleNode("Insert".ToUpper()).InnerText = actualValue;
                            }

                            orgValue = null;
                            availValue = null;
                            // Unlike the other privileges, SELECT is read without a null check, so
                            // the current entry is expected to carry a SELECT element; if it does
                            // not, the exception lands in the catch block below.
                            privilegeNode = currentPrivilegeViewNode.SelectSingleNode("Select".ToUpper());
                            orgValue = privilegeNode.InnerText;
                            privilegeNode = nextPrivilegeViewNode.SelectSingleNode("Select".ToUpper());
                            if (privilegeNode != null)
                            {
                                availValue = privilegeNode.InnerText;
                                processPrivilegeValues(orgValue, availValue, out actualValue);
                                currentPrivilegeViewNode.SelectSingleNode("Select".ToUpper()).InnerText = actualValue;
                            }

                            orgValue = null;
                            availValue = null;
                            privilegeNode = currentPrivilegeViewNode.SelectSingleNode("Update".ToUpper());
                            if (privilegeNode != null)
                            {
                                orgValue = privilegeNode.InnerText;
                            }
                            privilegeNode = nextPrivilegeViewNode.SelectSingleNode("Update".ToUpper());
                            if (privilegeNode != null)
                            {
                                availValue = privilegeNode.InnerText;
                                processPrivilegeValues(orgValue, availValue, out actualValue);
                                currentPrivilegeViewNode.SelectSingleNode("Update".ToUpper()).InnerText = actualValue;
                            }

                            // The merged duplicate is removed from tempDoc; its null ParentNode
                            // makes the outer loop skip it when its index comes up.
                            nextPrivilegeViewNode.ParentNode.RemoveChild(nextPrivilegeViewNode);

                        } // end for nextPrivilegeViewIndex

                    } // end for privilegeViewIndex


                    // Replace the privileges in the document with the merged ones
                    privilegeViewsNode.ParentNode.RemoveChild(privilegeViewsNode);

                    // The merged element belongs to tempDoc, so it is deep-copied into doc with
                    // ImportNode before it can be appended.
                    XmlNode tempNode1 = doc.ImportNode(tempDoc.DocumentElement, true);

                    XmlNode privilegeViewDocNode = doc.SelectSingleNode("VIEW");

                    if (privilegeViewDocNode != null)
                    {
                        // The merged PRIVILEGEVIEWS is appended as the last child of VIEW rather
                        // than at its original position.
                        privilegeViewDocNode.AppendChild(tempNode1);
                    }

                }
                else
                {
                    return returnString;
                }
#endregion
            }
            catch (Exception e)
            {
                // After logging, the method still returns doc.OuterXml, which reflects only the
                // steps completed before the exception.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CdbDB2).TraceError, "Error in massaging xml for duplicates for Privileges in VSViewDB2 ");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CdbDB2).TraceError, e.Message);
                VsaiDB2Trace.FncData(83, 1, "Error in massaging xml for duplicates for Privileges in VSViewDB2 " + e.StackTrace);
            }

            return doc.OuterXml;

        }

        /// <summary>
        /// Merges two privilege flags into one, ranking G above Y above any other value. Equal
        /// values (ignoring case) keep origValue; G on either side gives G; Y against anything but
        /// G gives Y; otherwise availValue wins. Examples: (N, Y) gives Y, (Y, G) gives G, (Y, N)
        /// gives Y.
        /// </summary>
        public void processPrivilegeValues(string origValue, string availValue, out string value)
        {
            if (origValue.ToUpper().Equals(availValue.ToUpper()))
            {
                value = origValue;
            }
            else if (origValue.ToUpper().Equals("G"))
            {
                value = "G";
            }
            else if (origValue.ToUpper().Equals("Y"))
            {
                if (availValue.ToUpper().Equals("G"))
                {
                    value = "G";
                }
                else
                {
                    value = "Y";
                }
            }
            else
                value = availValue;
        }
    }

}
