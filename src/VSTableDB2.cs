/*
 * Supplies the DB2 table behaviour: a DB2 column-properties page, web-service deployment built on
 * a select-all command, COMMENT ON TABLE DDL, and cleanup of the privilege XML that the base class
 * returns. GetXmlDbObjectDetailsDeep copies the PRIVILEGETABLES element into a separate document.
 * It folds each later row with the same grantee and grantee type into the first such row, through
 * mergePrivilege and processPrivilegeValues. It then swaps the merged element back into the
 * original document.
 */
using System;
using System.Xml;
using IBM.Data.Tools.IBMObjects;

using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	public class VSTableDB2:VSTable
	{
		private String SQLSTatementSeperator = IBM.Data.Tools.IBMObjects.Core.StatementSeparator;
		public VSTableDB2(VSConnection vsConnection) : base(vsConnection)
		{
		}
		/// <summary>
		/// Each call builds a fresh DB2 column-properties object for the current connection,
		/// replacing whatever UIParamPropertiesInst held.
		/// </summary>
		public override void CreateUIParamPropertyInst()
		{		
			UIParamPropertiesInst = new TableColumnPropertiesDB2(VsConnectionInst);
		}
		public override bool  DeployMSWebService(string schemaName, string objectName)
		{
			// Schema and object names are concatenated unquoted into the query. Only the command's
			// DbCommandInst is handed to the web-service provider, and its result is returned as
			// is.
			VSCommand dbCmd = base.VsConnectionInst.CreateCommand("select * from "+schemaName+"."+objectName);
			return(base.VsConnectionInst.MSWebServiceProvider.DeployMSWebService(schemaName, objectName, dbCmd.DbCommandInst));
		}

		public override bool DeployIBMWebService(string schemaName, string objectName)
		{   
			VSCommand dbCmd = base.VsConnectionInst.CreateCommand("select * from "+schemaName+"."+objectName);
			return(base.VsConnectionInst.IBMWebServiceProvider.DeployIBMWebService(schemaName, objectName, dbCmd.DbCommandInst));
		}
		/// this method is used to massage the output from the system catalogs
		/// to reflect privileges on the object to a specific grantee and their
		/// associated authid name.
		/// <summary>
		/// The COMMENT ON TABLE statement of the table, written as the view provider writes it for
		/// a view; null when the comment is null or blank.
		/// </summary>
		public override string GetComments(ITable dbObject)
		{
			AbstractTable table = dbObject as AbstractTable;
			if (table == null || table.Comment == null || table.Comment.Trim().Length == 0)
				return null;
			string ddl = BgenNewLine ? "\r\n\r\n" : "";
			// Single quotes in the comment are doubled so the literal stays intact; for example
			// it's becomes 'it''s'.
			return ddl + "COMMENT ON TABLE " + IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(table.SchemaName, table.Name, null) + " IS '" + table.Comment.Replace("'", "''") + "'";
		}

		public override String GetXmlDbObjectDetailsDeep(String schemaName, String uniqueName) 
		{ 
			IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncEntry(69);
			String originalTablePrivList = base.GetXmlDbObjectDetailsDeep(schemaName,uniqueName);
			XmlDocument originalXmlDoc = new XmlDocument();

			// Parsing happens outside the try, so malformed XML from the base class propagates to
			// the caller.
			originalXmlDoc.LoadXml(originalTablePrivList);

			try
			{
				XmlNode privTablesNode = originalXmlDoc.SelectSingleNode("NewDataSet/TABLE/PRIVILEGETABLES");
				string privTablesOuterXML = "";
				if (privTablesNode == null)
					return(originalTablePrivList);

				privTablesOuterXML = privTablesNode.OuterXml;    
				// Rows are merged in this separate document, so an exception inside the loops
				// leaves originalXmlDoc as loaded, and it is returned unchanged.
				XmlDocument tablePrivList = new XmlDocument();        
				tablePrivList.LoadXml(privTablesOuterXML);        
				XmlNodeList privNodeList = tablePrivList.SelectNodes("PRIVILEGETABLES/PRIVILEGETABLE");
				int privNodeListCt = privNodeList.Count;        

				for (int i = 0; i < privNodeListCt; i++)
				{
					XmlNode privNode = privNodeList[i];
					// rows already merged into an earlier grantee have been removed
					if (privNode == null || privNode.ParentNode == null)
						continue;

					string grantee = null;
					string granteeType = null;
					XmlNode nextNodeValue = privNode.SelectSingleNode("GRANTEE");
					if (nextNodeValue != null)
						grantee = nextNodeValue.InnerXml;
					nextNodeValue = privNode.SelectSingleNode("GRANTEETYPE");
					if (nextNodeValue != null)
						granteeType = nextNodeValue.InnerXml;

					// Only rows after i are compared, so each grantee keeps its first row, and
					// every later duplicate is folded into it and removed.
					for (int j = i + 1; j < privNodeListCt; j++)
					{
						string dupGrantee = null;
						string dupGranteeType = null;
						XmlNode dupNode = privNodeList[j];
						if (dupNode == null)
							continue;
						nextNodeValue = dupNode.SelectSingleNode("GRANTEE");
						if (nextNodeValue != null)
							dupGrantee = nextNodeValue.InnerXml;
						nextNodeValue = dupNode.SelectSingleNode("GRANTEETYPE");
						if (nextNodeValue != null)
							dupGranteeType = nextNodeValue.InnerXml;
						// Grantee and type must both match; rows with the same grantee but
						// different grantee types stay separate.
						if (!grantee.Equals(dupGrantee) || !granteeType.Equals(dupGranteeType))
							continue;

						// Each call writes the combined value back into privNode, so later
						// duplicates combine with the running result. For example, three rows
						// holding N, Y and G for one privilege leave the first row at Y and then
						// at G.
						mergePrivilege(privNode, dupNode, "Control".ToUpper());
						mergePrivilege(privNode, dupNode, "Alter".ToUpper());
						mergePrivilege(privNode, dupNode, "Delete".ToUpper());
						mergePrivilege(privNode, dupNode, "Insert".ToUpper());
						mergePrivilege(privNode, dupNode, "Index".ToUpper());

						// SELECT is combined inline with the same rule as mergePrivilege, reading
						// privNode's SELECT value directly.
						string privValue = null;
						string selectOrigValue = privNode.SelectSingleNode("Select".ToUpper()).InnerText;
						XmlNode selAvailValue = dupNode.SelectSingleNode("Select".ToUpper());
						if (selAvailValue != null)
						{
							processPrivilegeValues (selectOrigValue, selAvailValue.InnerText, out privValue);
							privNode.SelectSingleNode("Select".ToUpper()).InnerText = privValue;
						}

						mergePrivilege(privNode, dupNode, "References".ToUpper());
						mergePrivilege(privNode, dupNode, "Update".ToUpper());
						mergePrivilege(privNode, dupNode, "Trigger".ToUpper());

						// Detaching the duplicate leaves its ParentNode null, which makes the
						// outer loop skip it when i reaches that index.
						dupNode.ParentNode.RemoveChild(dupNode);
					}
				}

				// The merged element is appended as the last child of the first TABLE element, so
				// its position among TABLE's children can change.
				privTablesNode.ParentNode.RemoveChild(privTablesNode);
				XmlNode mergedPrivTablesNode = originalXmlDoc.ImportNode(tablePrivList.DocumentElement, true);
				XmlNode tableNode = originalXmlDoc.DocumentElement.SelectSingleNode("TABLE");
				if (tableNode != null)
					tableNode.AppendChild(mergedPrivTablesNode);
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PROP).TraceError, "Error in massaging xml for duplicates for Privileges in VSTableDB2 "); 
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PROP).TraceError, e.Message);
			    IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(69, 1, "Error in massaging xml for duplicates for Privileges in VSTableDB2 " + e.Message);
			}
			IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncRetcode(69, 0);
			return(originalXmlDoc.OuterXml);                                                                                                                                                                                                                      
		}

		/// <summary>
		/// Combines one privilege column of a duplicate row into the kept row; when the duplicate
		/// lacks that element, the kept value is left as it is.
		/// </summary>
		private void mergePrivilege(XmlNode privNode, XmlNode dupNode, string privName)
		{
			string origValue = null;
			string privValue = null;
			XmlNode nextNodeValue = privNode.SelectSingleNode(privName);
			if (nextNodeValue != null)
				origValue = nextNodeValue.InnerText;
			nextNodeValue = dupNode.SelectSingleNode(privName);
			if (nextNodeValue != null)
			{
				processPrivilegeValues (origValue, nextNodeValue.InnerText, out privValue);
				privNode.SelectSingleNode(privName).InnerText = privValue;
			}
		}

		/// <summary>
		/// Picks the stronger of two privilege flags, compared without regard to case: G outranks
		/// Y, and Y outranks any other value. Equal values keep origValue's spelling, and between
		/// two differing other values availValue wins. For example, N and Y give Y, and G and N
		/// give G.
		/// </summary>
		public void processPrivilegeValues(string origValue, string availValue, out string value)
		{
			if (origValue.ToUpper().Equals(availValue.ToUpper()))
				value = origValue;
			else if (origValue.ToUpper().Equals("G"))
				value = "G";
			else if (origValue.ToUpper().Equals("Y") && availValue.ToUpper().Equals("G"))
				value = "G";
			else if (origValue.ToUpper().Equals("Y"))
				value = "Y";
			else value = availValue;
		}
	}
}
