/*
 * Adds DB2-specific behaviour to the shared web-service designer support. It supplies DB2
 * parameter property objects and fills blank parameter names in a details table. It decides
 * whether a function's SQL body has changed, first trimming the original body on OS390 and AS400
 * servers through InsertCreateDefinition. GetXmlDbObjectDetailsDeep rebuilds the base catalog XML
 * so that each grantee appears once under PRIVILEGEROUTINES, merging EXECUTE values through
 * fnessPrivilegeValues. GetFunctionBeginningString builds a COMMENT ON statement followed by a
 * caller-supplied statement.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

using IBMObjects                = IBM.Data.Tools.IBMObjects;        //use this when IBMObjects is cast by others

namespace IBM.Data.Tools.Provider.DB2
{
    public class VSWebServiceDB2 : VSWebService
	{
        public VSWebServiceDB2(VSConnection vsConnection) : base(vsConnection)
        {
        }
        /// <summary>
        /// Replaces the parameter property object with a DB2 one bound to the same connection held
        /// by this instance.
        /// </summary>
        public override void CreateUIParamPropertyInst()
        {
            UIParamPropertiesInst = new UDFParamPropertiesDB2(this.VsConnectionInst);
        }

        /// <summary>
        /// Unnamed parameters get their type name in angle brackets as PARMNAME
        /// </summary>
        /// <param name="dt"></param>
        protected override void customizeVSDataTableDetails(ref DataTable dt)
        {
            // A null table is rejected before the base customisation runs, so the base method
            // never sees null.
            if (dt == null)
                throw new ArgumentException("customizeVSDataTable");
            else
            {
                base.customizeVSDataTableDetails(ref dt);

                // The column is created when missing so the assignments below cannot fail, and a
                // new column starts empty, so every row then gets a name. For example, a row with
                // TYPENAME "INTEGER " and a blank PARMNAME becomes "<INTEGER>".
                if (dt.Columns["PARMNAME"] == null)
                    dt.Columns.Add("PARMNAME");
                foreach (DataRow dr in dt.Rows)
                    if (dr["PARMNAME"].ToString().Trim().Length == 0)
                        dr["PARMNAME"] = "<" + dr["TYPENAME"].ToString().Trim() + ">";
            }
        }
        
        /// <summary>
        /// Returns false when either function is null, when both bodies are null or when both are
        /// empty, and returns true when exactly one body is null. Otherwise it extracts the body of
        /// the original with LocateSPBody and compares it case-sensitively to the current body.
        /// </summary>
        public bool isSQLBodyDirty(IBMObjects.UserDefinedFunction orig_FN, IBMObjects.UserDefinedFunction cur_FN)
        {
            bool retVal = false;
            string curValue = "";
            DataConn dbms = orig_FN == null ? null : orig_FN.Parent as IBM.Data.Tools.IBMObjects.DataConn;
            
            // For OS390 and AS400 the original's RoutineBody is overwritten in place before any
            // null checks, so the caller's object keeps the trimmed text afterwards.
            if (dbms != null && (dbms.DbPlatformName.ToUpper() == "OS390" || dbms.DbPlatformName.ToUpper() == "AS400"))
            {
                orig_FN.RoutineBody = InsertCreateDefinition(orig_FN.RoutineBody);
            }

            if (cur_FN == null || orig_FN == null)
                return retVal;
            if (orig_FN.RoutineBody == null && cur_FN.RoutineBody == null)
                return retVal;
            if (orig_FN.RoutineBody != null && cur_FN.RoutineBody != null
                && orig_FN.RoutineBody.Length == 0 && cur_FN.RoutineBody.Length == 0)
                return retVal;

            curValue = "";
            if (orig_FN.RoutineBody == null || cur_FN.RoutineBody == null)
                retVal = true;
            else
            {
                curValue = IBM.Data.Tools.GUI.Designers.IBMVSDesignerUtilities.LocateSPBody(orig_FN.RoutineBody);
                if (string.Compare(curValue, cur_FN.RoutineBody, false) != 0)
                    retVal = true;
                else
                    retVal = false;
            }
            return retVal;
        }
        
        /// <summary>
        /// Cuts the body so it starts at the earlier of the first "--" or the first "RETURN ", both
        /// found case-insensitively on an upper-cased copy. For "CREATE FUNCTION F() RETURNS INT
        /// RETURN 1", "RETURNS" does not match because no space follows it, so the result is
        /// "RETURN 1". A null body or a body with neither marker comes back unchanged.
        /// </summary>
        private string InsertCreateDefinition(string curRoutineBody)
        {
            if (curRoutineBody == null)
                return curRoutineBody;
            string curBody = curRoutineBody.ToUpper();
            int returnIndex = curBody.IndexOf("RETURN ");
            int dashIndex = curBody.IndexOf("--");
            // The comment marker wins when it is present and either comes before RETURN or RETURN
            // is absent.
            if (dashIndex >= 0 && (returnIndex > dashIndex || returnIndex < 0))
            {
                return curRoutineBody.Substring(dashIndex);
            }
            else if (returnIndex >= 0)
            {
                return curRoutineBody.Substring(returnIndex);
            }
            else
            {
                return curRoutineBody;
            }
        }

        //get the xmlstring for FUNCTION - with massaging to remove duplicates from the PRIVILEGEROUTINES
        //removes dups from PRIVILEGEROUTINES
        public override string GetXmlDbObjectDetailsDeep(string schemaName, string uniqueName)
        {
            // Loading the base XML happens outside the try block, so a malformed catalog string
            // throws to the caller instead of being traced. The resolver is cleared so the
            // document does not resolve external resources.
            string catalog = base.GetXmlDbObjectDetailsDeep(schemaName, uniqueName);
            XmlDocument xDoc1 = new XmlDocument();
            xDoc1.XmlResolver = null;
            xDoc1.LoadXml(catalog);
		    try {
                XmlNode xNode=null;
				xNode=xDoc1.SelectSingleNode("NewDataSet/FUNCTION/PRIVILEGEROUTINES");
				string xNodeString = "";
				if(xNode!=null)
				{
					xNodeString=xNode.OuterXml;
				    XmlDocument xDoc = new XmlDocument();
				    xDoc.XmlResolver = null;
				    xDoc.LoadXml(xNodeString);
				    // The privileges are deduplicated in a separate copy, so the original node
				    // stays in xDoc1 until it is swapped out below.
				    XmlNodeList xNodeList = xDoc.SelectNodes("PRIVILEGEROUTINES/PRIVILEGEROUTINE");
				    int xNodeListCount = xNodeList.Count;
				    int as_count=0, i=0;

				    for (as_count = 0; as_count < xNodeListCount; as_count++) 
				    {
					    XmlNode node = xNodeList[as_count];
					    //skip nodes already removed as duplicates
					    if (node == null || node.ParentNode == null)
						    continue;

					    XmlNode xNode1=null, xNode2=null;
					    string strGrantee = null, strGranteeType = null;

					    xNode1=node.SelectSingleNode("GRANTEE");
					    if (xNode1 != null)
						    strGrantee = xNode1.InnerXml;
					    xNode1=node.SelectSingleNode("GRANTEETYPE");
					    if (xNode1 != null)
						    strGranteeType = xNode1.InnerXml;

					    // Each entry is compared only with later entries. An entry counts as a
					    // duplicate when both GRANTEE and GRANTEETYPE inner XML match exactly.
					    for (i = as_count+1; i < xNodeListCount; i++)
					    {
						    XmlNode curNode = xNodeList[i];
						    if (curNode == null)
							    continue;

						    string strAvailGrantee = null, strAvailGranteeType = null;
						    xNode2=curNode.SelectSingleNode("GRANTEE");
						    if (xNode2 != null)
							    strAvailGrantee = xNode2.InnerXml;
						    xNode2=curNode.SelectSingleNode("GRANTEETYPE");
						    if (xNode2 != null)
							    strAvailGranteeType = xNode2.InnerXml;

						    if (strGrantee.Equals(strAvailGrantee) && strGranteeType.Equals(strAvailGranteeType))
						    {
							    // found a duplicate: merge its execute privilege into node and remove it
							    string strOrigVal = null, strNewVal = null;
							    // The merged privilege is read from and written to the EXECUTE
							    // child element.
							    xNode1=node.SelectSingleNode("Execute".ToUpper());
							    if (xNode1 != null)
								    strOrigVal = xNode1.InnerText;

							    XmlNode xExecNode = curNode.SelectSingleNode("Execute".ToUpper());
							    if (xExecNode != null)
							    {
								    strNewVal = xExecNode.InnerText;

								    //get the new exec privilege value now
								    string value;
								    // For example, an original "Y" and a duplicate "G" give "G",
								    // which is then written onto the entry that is kept.
								    fnessPrivilegeValues(strOrigVal, strNewVal, out value);

								    node.SelectSingleNode("Execute".ToUpper()).InnerText=value;
							    }
							    // Once removed, the duplicate has no parent, so the outer loop
							    // skips it when it reaches that index.
							    curNode.ParentNode.RemoveChild(curNode);
						    }
					    }
				    }

				    //  remove PRIVILEGEROUTINES from xDoc1
				    xNode.ParentNode.RemoveChild(xNode);

				    //append the PRIVILEGEROUTINES without duplicates into xDoc1
				    XmlNode xDocDupRemove = xDoc1.ImportNode(xDoc.DocumentElement, true);
				    // The deduplicated block is added as the last child of FUNCTION, so its
				    // position can differ from where it appeared in the base XML.
				    XmlNode xdocFn = xDoc1.DocumentElement.SelectSingleNode("FUNCTION");
				    if (xdocFn != null)
					    xdocFn.AppendChild(xDocDupRemove);

				    return xDoc1.OuterXml;
				}//xNode!=null
				else
					return catalog;
            } 
		    catch (Exception e) 
		    {
			    // On any failure the error is traced and xDoc1 is returned as it stands at that
			    // point.
			    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderExtensionDB2).TraceError, "Error in massaging xml for duplicates for Privileges in VSfnDB2 " ); 
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ProviderExtensionDB2).TraceError,  e.Message); 
                VsaiDB2Trace.FncData(84, 1, "Error in massaging xml for duplicates for Privileges in VSfnDB2 " + e.Message);
            }
            return xDoc1.OuterXml;
        }
        
        /**
         * This method finds what the final value of execute privilege should be.
         * G wins over Y, Y wins over any other value.
         */
        public void fnessPrivilegeValues(string origValue, string availValue, out string value) 
        {
            //same value on both
            if (origValue.ToUpper().Equals(availValue.ToUpper()))
                value = origValue;
            //orig is G: the value is G
            else if (origValue.ToUpper().Equals("G"))
                value = "G";
            //orig is Y: the value is G if avail is G, else Y
            else if (origValue.ToUpper().Equals("Y"))
            {
                // Both comparisons ignore case, and when the two values are equal the original's
                // casing is kept. For example, ("y", "N") gives "Y", ("N", "G") gives "G" through
                // the last branch, and ("G", anything) gives "G".
                if (availValue.ToUpper().Equals("G"))
                    value = "G";
                else
                    value = "Y";
            }
            //all other cases
            else
                value = availValue;
        }
    
        /// <summary>
        /// Get the COMMENT ON statement for the function, followed by the given statement.
        /// </summary>
        /// <param name="function">IBM.Data.Tools.IBMObjects.IFunction</param>
        /// <param name="statement">statement appended after the comment</param>
        /// <returns>string</returns>
        private string GetFunctionBeginningString(IFunction function, string statement)
        {
            // Appending to the null sqlcmd with += treats null as empty, so the first append
            // yields just the new text.
            IBMObjects.UserDefinedFunction func = null;
            // Stays null when function is not an IBMObjects.UserDefinedFunction, and the method returns null.
            string sqlcmd = null;

            func = function as IBMObjects.UserDefinedFunction;
            if (func != null)
            {
                /////////////////////////////////////////////////////////////////////
                // ADD COMMENT
                /////////////////////////////////////////////////////////////////////
                if (func.GetSpecificName() != null && func.GetSpecificName().Length != 0)
                {
                    // COMMENT ON SPECIFIC FUNC .....
                    sqlcmd += "COMMENT ON SPECIFIC FUNCTION "
                        + IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(func.SchemaName,
                            func.GetSpecificName(), null)
                        + " IS '"
                        + SQLIdentifierFormatter.FormatUserComment(func.Comment)
                        + "'\r\n"
                        + statement + "\r\n";
                }
                else
                {
                    // COMMENT ON FUNC SCHEMA.FUNC.. IS .....
                    sqlcmd += "COMMENT ON FUNCTION ";
                    // The schema is added unquoted, followed by a dot, only when it is non-empty.
                    // With schema "S" the result starts "COMMENT ON FUNCTION S." followed by the
                    // quoted function name.
                    if (func.SchemaName != null && func.SchemaName.Length != 0)
                        sqlcmd += func.SchemaName + ".";
                    sqlcmd += func.GetQuotedName() + " IS '"
                        + SQLIdentifierFormatter.FormatUserComment(func.Comment)
                        + "'\r\n"
                        + statement + "\r\n";
                }
            }
            return sqlcmd;
        }
    }
}
