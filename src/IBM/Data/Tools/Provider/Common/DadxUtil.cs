/*
 * Turns a DB2 data adapter's commands and the web service dialog's settings into a DADX XML
 * document, which is returned as a string. generateDadx loads the base template through
 * genDadxTemplate. mapDACommands then appends one operation per included statement: the
 * select-or-procedure overload of genDadxCommNode and the insert, update and delete overload each
 * load their own operation template and fill in its name, documentation and statement. Both call
 * addParameter, which takes names, XML types and directions from ParamsToList and the map
 * functions. For stored procedures, getResultSetSchema adds result set and metadata nodes. Each
 * builder catches its own exceptions and reports failure as false, and the remaining helpers
 * translate type names and parse service URLs.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.IO;
using IBM.Data.DB2;
using System.Xml;
using IBM.Data.Tools.WebService.Common;
using IBM.Data.Tools.Utilities.Common;
using System.Collections.Generic;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.Provider.Common
{
	public class DadxUtil
	{
		public DadxUtil()
		{
		}

		internal static DB2DataAdapter dataAdapter;

		/// <summary>
		/// Loads the base DADX template into assemblyDocDoc. When a WSDL description is set and the
		/// root's first child is named dadx:operation, that child's text is replaced with the
		/// description; any other first child is left alone. Callers must not use assemblyDocDoc
		/// when false is returned.
		/// </summary>
		static internal bool genDadxTemplate(IBMWebServiceDlg wsUI, out XmlDocument assemblyDocDoc)
		{
			bool retvalue = new bool();
            assemblyDocDoc = null;
			XmlNode completDocNode = null;
            
            try
			{
                assemblyDocDoc = null;
                if (!XMLFileUtil.isXmlFile(WebServiceUtil.dadxTemplate, out assemblyDocDoc))
                    return false;

                //replace the information from here
                if (StringExtensions.IsNotNullOrEmpty(wsUI.WsCtl.WsdlDescr))
                {
                    // A template with no root element throws here, and the catch reports it as
                    // false.
                    completDocNode = assemblyDocDoc.DocumentElement.FirstChild;
                    if (completDocNode != null && string.Compare(completDocNode.Name, "dadx:operation") == 0)
                    {
                        completDocNode.InnerText = wsUI.WsCtl.WsdlDescr;
                    }
                }
                retvalue = true;
            }
			catch
			{
				retvalue = false;
			}
			return retvalue;

		}

        /// <summary>
        /// Returns true only when the template loaded and every included operation was added.
        /// dadxStr holds the serialized document whenever the template loaded, even if some
        /// operations failed, so false can come with partial XML. dadxStr stays null for a null
        /// adapter or a template that does not load.
        /// </summary>
        public static bool generateDadx(DB2DataAdapter db2Da, IBMWebServiceDlg wsUI, out string dadxStr)
        {
            bool retVal = false;
            XmlDocument wholeDoc;
            dadxStr = null;
            try
            {
                if (db2Da == null)
                    return false;
                if (genDadxTemplate(wsUI, out wholeDoc))
                {
                    // mapDACommands and the builders it calls only edit wholeDoc in place, so
                    // OuterXml reflects every operation appended before any failure.
                    retVal = mapDACommands(db2Da, wsUI, ref wholeDoc);
                    dadxStr = wholeDoc.OuterXml;
                }

            }
            catch
            {
                retVal = false;
              
            }
            return retVal;

        }
	

		/// <summary>
		/// Adds one operation per included statement and then sets the document description. The
		/// method returns false when any included operation could not be added, or on an exception.
		/// </summary>
		internal static bool mapDACommands(DB2DataAdapter db2Da, IBMWebServiceDlg wsUI, ref XmlDocument dadxDoc)
		{
			bool retVal = false;
			bool allAdded = true;
			XmlNode completNode = null;

			try
			{
				// The select test runs first and assigns allAdded outright; the other three AND
				// into it. A single failed operation therefore makes the result false while later
				// operations are still attempted, and operations are appended in the order select,
				// insert, update, delete.
				if (wsUI.WsCtl.IncudeSelect && StringExtensions.IsNotNullOrEmpty(wsUI.WsCtl.SelectStmt))
				{
					//true if all is well
					allAdded = genDadxCommNode(db2Da.SelectCommand, wsUI, ref dadxDoc);
				}

				if (wsUI.WsCtl.IncludeInsert && StringExtensions.IsNotNullOrEmpty(wsUI.WsCtl.InsertStmt))
				{
					allAdded &= genDadxCommNode(db2Da.InsertCommand, wsUI, DACommandTypes.INSERT, ref dadxDoc);
				}

				if (wsUI.WsCtl.IncludeUpdate && StringExtensions.IsNotNullOrEmpty(wsUI.WsCtl.UpdateStmt))
				{
					allAdded &= genDadxCommNode(db2Da.UpdateCommand, wsUI, DACommandTypes.UPDATE, ref dadxDoc);
				}

				if (wsUI.WsCtl.IncludeDelete && StringExtensions.IsNotNullOrEmpty(wsUI.WsCtl.DeleteStmt))
				{
					allAdded &= genDadxCommNode(db2Da.DeleteCommand, wsUI, DACommandTypes.DELETE, ref dadxDoc);
				}

				// Scans only the root's direct children and stops at the first dadx:documentation;
				// if there is none, the description is not written and the result is unaffected.
				completNode = dadxDoc.DocumentElement.FirstChild;
				while (completNode != null && string.Compare(completNode.Name, "dadx:documentation") != 0)
				{
					completNode = completNode.NextSibling;
				}

				if (completNode != null)
				{
					completNode.InnerText = wsUI.WsCtl.WsdlDescr;
				}

				retVal = allAdded;
			}
            catch
            {
                retVal = false;
            }

			return retVal;
		}

		/// <summary>
		/// Adds the select (or stored procedure call) operation built from its template to the dadx document
		/// </summary>
		/// <param name="db2Command">Select command of the data adapter</param>
		/// <param name="wsUI">Web service dialog holding the statements and descriptions</param>
		/// <param name="dadxDoc">Dadx document the operation is appended to</param>
		/// <returns>true if the operation was appended</returns>
		internal static bool genDadxCommNode(DB2Command db2Command, IBMWebServiceDlg wsUI, ref XmlDocument dadxDoc)
		{
			bool retVal = false;
			XmlNode methodNode = null;
			XmlNode descNode = null;
			bool createResultSetMetadata = false;
			XmlNode sqlNode = null;
			string sqlTag = null, stSqlTag = null;
			XmlNode sqlstmt = null;
			string queryString = null;
			XmlDocument dadxTemplateDoc;
			XmlNode dADxMainNode = null;
			XmlAttribute dadxAttribute;

			// db2Command is not checked; a null command throws on CommandType below and the catch
			// turns that into false.
			if (wsUI == null)
				return retVal;

			try
			{
				dadxTemplateDoc = new XmlDocument();
				string actionTemp = null;
				//load the call or select template based on stored procedure or an sql statement
				if (db2Command.CommandType == CommandType.StoredProcedure)
				{
					actionTemp = WebServiceUtil.dadxCallTemplate;
				}
				else
				{
					actionTemp = WebServiceUtil.dadxSelectTemplate;
				}

                if (!XMLFileUtil.isXmlFile(actionTemp, out dadxTemplateDoc))
                {
                    return false;
                }

				dADxMainNode = dadxTemplateDoc.DocumentElement;
				if (dADxMainNode == null)
					return false;

				// When the dialog does not include a select, this block is skipped and the
				// unmodified template root is still imported and appended at the end.
				if (dADxMainNode.Attributes != null && dADxMainNode.Attributes["name"] != null && wsUI.WsCtl.IncudeSelect)
				{
					//replace name attribute
					dADxMainNode.Attributes["name"].Value = "Select";

					//replace documentation section
					if (StringExtensions.IsNotNullOrEmpty(wsUI.WsCtl.SelectStmtDescr))
					{
						descNode = dADxMainNode.FirstChild;
						while (descNode != null && string.Compare(descNode.Name, "dadx:documentation") != 0)
						{
							descNode = descNode.NextSibling;
						}

						if (descNode != null)
						{
							descNode.InnerText = wsUI.WsCtl.SelectStmtDescr;
						}
					}

					createResultSetMetadata = false;
					// Looks for the first child named sqlTag that has a child named stSqlTag;
					// sqlNode then points at the statement container and sqlstmt at the element
					// that receives the SQL text. With no match both end null and the query
					// section keeps its template content.
					sqlNode = dADxMainNode.FirstChild;
					sqlTag = "dadx:query";
					stSqlTag = "dadx:SQL_query";

					if (db2Command.CommandType == CommandType.StoredProcedure)
					{
						sqlTag = "dadx:call";
						stSqlTag = "dadx:SQL_call";
					}

					sqlstmt = null;
					while (sqlNode != null)
					{
						if (string.Compare(sqlNode.Name, sqlTag) == 0)
						{
							sqlstmt = sqlNode.FirstChild;
							while (sqlstmt != null)
							{
								if (string.Compare(sqlstmt.Name, stSqlTag) == 0)
								{
									createResultSetMetadata = true;
									break;
								}
								sqlstmt = sqlstmt.NextSibling;
							}
						}

						if (createResultSetMetadata)
							break;

						//not the statement node, go some more down
						sqlNode = sqlNode.NextSibling;
					}

					//replace query section
					if (sqlstmt != null)
					{
						// For procedures the dialog's SelectStmt is used as the procedure name,
						// and addParameter wraps it as a call statement.
						queryString = wsUI.WsCtl.SelectStmt;
						if (sqlNode != null)
						{
							// addParameter must run before the text is assigned, because it
							// rewrites queryString by ref and adds one parameter element per
							// command parameter under sqlNode.
							addParameter(dadxTemplateDoc, db2Command, ref sqlNode, ref queryString);
						}
						sqlstmt.InnerText = queryString;
						// sqlNode is already a child of the root, so AppendChild moves it to be
						// the root's last child.
						dADxMainNode.AppendChild(sqlNode);

						if (dADxMainNode.Attributes != null)
						{
							// The xmlns:dadx attribute is removed before import, as is done for
							// each template node this class imports into another document.
							dadxAttribute = dADxMainNode.Attributes["xmlns:dadx"];
							if (dadxAttribute != null)
							{
								dADxMainNode.Attributes.Remove(dadxAttribute);
							}
						}
					}

					// CommandText is split by ParseUserIdentifiers and its first two entries are
					// passed to DeriveResultSetsDS. A name giving fewer than two entries throws,
					// so no operation is appended and false is returned. Each DataTable in the
					// returned set names one result set.
					if (db2Command.CommandType == CommandType.StoredProcedure)
					{
						ArrayList spPath = SQLIdentifierFormatter.ParseUserIdentifiers(db2Command.CommandText);
						DataSet spDS = wsUI.VsConnInst.ProceduresFolderProvider.DeriveResultSetsDS(spPath[0].ToString(), spPath[1].ToString());

						List<string> spList = new List<string>();
						foreach (DataTable d in spDS.Tables)
							spList.Add(d.TableName);

						XmlDocument resultSetDoc = new XmlDocument();
						string rsShapeDocStr = spDS.GetXml();

						// The DataSet's XML is parsed again so getResultSetSchema can read the
						// column rows of each table.
						if (XMLFileUtil.isXmlFile(rsShapeDocStr, out resultSetDoc))
						{
							// Argument order matters: result set nodes go into sqlNode inside the
							// template, while metadata nodes go straight onto the root of dadxDoc
							// and so precede this operation, which is appended afterwards.
							getResultSetSchema(spList, resultSetDoc, ref dadxTemplateDoc, ref dadxDoc, ref sqlNode);
						}
					}
				}

				// A deep import copies the finished template root into dadxDoc, including the
				// parameter and result nodes added under it.
				methodNode = dadxDoc.ImportNode(dADxMainNode, true);
				if (methodNode != null)
				{
					dadxDoc.DocumentElement.AppendChild(methodNode);
					retVal = true;
				}
			}
			catch
			{
				retVal = false;
			}

			return retVal;

		}

		/// <summary>
		/// Adds the insert, update or delete operation built from its template to the dadx document
		/// </summary>
		/// <param name="db2Command">Command of the data adapter</param>
		/// <param name="wsUI">Web service dialog holding the descriptions</param>
		/// <param name="commandType">Kind of the command</param>
		/// <param name="dadxDoc">Dadx document the operation is appended to</param>
		/// <returns>true if the operation was appended</returns>
		internal static bool genDadxCommNode(DB2Command db2Command, IBMWebServiceDlg wsUI, DACommandTypes commandType, ref XmlDocument dadxDoc)
		{
			bool retVal = false;
			XmlDocument wsTempDoc = null;
			XmlNode templateNode = null;//template node
			XmlNode docNode = null;
			XmlNode importNode = null;
			string templateInnerTag = null, templateTag = null;
			string sqlStmt = null, sqlDescription = null;
			bool createResultSetMetadata = false;
			bool stmtFound = false;
			XmlNode queryNode = null;
			XmlNode dadxSqlResultNode = null;
			string newMethodName = null;
			DACommandTypes thisCommType;
			XmlAttribute attNode;
			string actionTemp=null;

			// A null dialog or the NONE kind returns false with nothing appended.
			if (wsUI == null || commandType == DACommandTypes.NONE)
				return retVal;

			try
			{
				// Each of the three kinds supplies the operation name, its own template and the
				// dialog's description. createResultSetMetadata here only marks that the kind was
				// recognised; any other value returns false just below.
				switch (commandType)
				{
					case DACommandTypes.INSERT:
						createResultSetMetadata = true;
						newMethodName = "Insert";
						actionTemp = WebServiceUtil.dadxInsertTemplate;
						sqlDescription = wsUI.WsCtl.InsertStmtDescr;
						break;
					case DACommandTypes.UPDATE:
						createResultSetMetadata = true;
						newMethodName = "Update";
						actionTemp = WebServiceUtil.dadxUpdateTemplate;
						sqlDescription = wsUI.WsCtl.UpdateStmtDescr;
						break;
					case DACommandTypes.DELETE:
						createResultSetMetadata = true;
						newMethodName = "Delete";
						actionTemp = WebServiceUtil.dadxDeleteTemplate;
						sqlDescription = wsUI.WsCtl.DeleteStmtDescr;
						break;
					default:
						break;
				}

				if (!createResultSetMetadata)
					return retVal;

				//load transform template in the temp xml document
				wsTempDoc = new XmlDocument();
                if (!XMLFileUtil.isXmlFile(actionTemp, out wsTempDoc))
					return false;
				templateNode = wsTempDoc.DocumentElement;//main node to an xml file

				// If the template root has no name attribute, the template is imported unchanged,
				// with no documentation or statement filled in.
				if (templateNode != null && templateNode.Attributes != null && templateNode.Attributes["name"] != null)
				{
					templateNode.Attributes["name"].Value = newMethodName;
					docNode = templateNode.FirstChild;

					while (docNode != null && string.Compare(docNode.Name, "dadx:documentation") != 0)
					{
						docNode = docNode.NextSibling;
					}

					if (docNode != null)
					{
						docNode.InnerText = sqlDescription;
					}

					// The call tags are only defaults; each kind that reaches this point (insert,
					// update or delete) switches them to dadx:update and dadx:SQL_update.
					templateTag = "dadx:call";
					templateInnerTag = "dadx:SQL_call";
					thisCommType = commandType;

					switch (thisCommType)
					{
						case DACommandTypes.INSERT:
						case DACommandTypes.UPDATE:
						case DACommandTypes.DELETE:
							templateTag = "dadx:update";
							templateInnerTag = "dadx:SQL_update";
							break;
						default:
							break;
					}

					stmtFound = false;
					// This is the same two-level search as in the select overload: queryNode ends
					// on the statement container and dadxSqlResultNode on the element that gets
					// the SQL, or both end null.
					queryNode = templateNode.FirstChild;
					dadxSqlResultNode = null;

					while (queryNode != null)
					{
						if (string.Compare(queryNode.Name, templateTag) == 0)
						{
							dadxSqlResultNode = queryNode.FirstChild;
							while (dadxSqlResultNode != null)
							{
								if (string.Compare(dadxSqlResultNode.Name, templateInnerTag) == 0)
								{
									stmtFound = true;
									break;
								}
								dadxSqlResultNode = dadxSqlResultNode.NextSibling;
							}
						}

						if (stmtFound)
							break;

						//not the statement node, go some more down
						queryNode = queryNode.NextSibling;
					}

					//replace query section
					if (dadxSqlResultNode != null)
					{
						// The text comes from the command's CommandText, not from the dialog
						// statements that mapDACommands checked for being non-empty.
						sqlStmt = db2Command.CommandText;
						if (queryNode != null)
						{
							addParameter(wsTempDoc, db2Command, ref queryNode, ref sqlStmt);
						}
						dadxSqlResultNode.InnerText = sqlStmt;
						// Moves the statement container to be the root's last child; the
						// parameters addParameter added sit inside it.
						templateNode.AppendChild(queryNode);

						if (templateNode.Attributes != null)
						{
							attNode = templateNode.Attributes["xmlns:dadx"];
							if (attNode != null)
							{
								templateNode.Attributes.Remove(attNode);
							}
						}
					}
				}

				importNode = dadxDoc.ImportNode(templateNode, true);
				if (importNode != null)
				{
					dadxDoc.DocumentElement.AppendChild(importNode);
					retVal = true;
				}
			}
			catch
			{

				retVal = false;

			}

			return retVal;
		}//genDADxCommand

		/// <summary>
		/// Appends one parameter element per command parameter to queryNode and rewrites sqlText
		/// into named-marker form. Each '?' is replaced, left to right, by ':' plus the next
		/// parameter name; once no '?' remains, names are appended instead. For example, "UPDATE T
		/// SET C = ? WHERE K = ?" with parameters A and B gives "UPDATE T SET C = :A WHERE K = :B".
		/// ownerDoc must own queryNode, since each element is imported into it before being
		/// appended.
		/// </summary>
		internal static bool addParameter(XmlDocument ownerDoc, DB2Command db2Command, ref XmlNode queryNode, ref string sqlText)
		{
			int lastIndex;
			int index = 0;
			XmlDocument tempDoc;
			XmlNode newNode;
			XmlAttribute attNode;
			StringBuilder sqlStr;
			bool retVal = false;
			ArrayList nameArr = null, typeArr = null, directionArr = null;

			try
			{
                if (db2Command.CommandType == CommandType.StoredProcedure)
                {
                    // With parameters RETURN, X and Y and procedure name S.P, the loop builds
                    // "call S.P(:X, :Y" and the closing parenthesis is added after the loop.
                    sqlText = "call " + sqlText + "(";
                }
                sqlStr = new StringBuilder(sqlText);

				if (ParamsToList(db2Command, out nameArr, out typeArr, out directionArr))
				{
					while (index < nameArr.Count)
					{
						tempDoc = new XmlDocument();
						// A fresh copy of the parameter template is parsed for every parameter, so
						// each element is filled independently.
						tempDoc.LoadXml(WebServiceUtil.parameterTemplate);
						attNode = tempDoc.DocumentElement.Attributes["name"];
						if (attNode != null)
						{
							attNode.Value = (string)nameArr[index];
						}

						// For procedures, a parameter named RETURN gets no element and consumes no
						// '?' marker, because the loop skips it before the replacement step.
						if (db2Command.CommandType == CommandType.StoredProcedure && attNode.Value == "RETURN")
						{
							index++;
							continue;
						}

						attNode = tempDoc.DocumentElement.Attributes["type"];
						if (attNode != null)
						{
							attNode.Value = (string)typeArr[index];
						}

						attNode = tempDoc.DocumentElement.Attributes["kind"];
						if (attNode != null)
						{
							attNode.Value = (string)directionArr[index];
						}

						sqlText = sqlStr.ToString();
						// IndexOf searches from the start each time; earlier markers have already
						// been replaced, so it finds the next unfilled one.
						lastIndex = sqlText.IndexOf("?");
						if (lastIndex >= 0)
							sqlStr.Replace("?", ":" + (string)nameArr[index], lastIndex, 1);
						else
							sqlStr.Append((sqlStr[sqlStr.Length - 1] == '(' ? ":" : ", :") + (string)nameArr[index]);

						newNode = ownerDoc.ImportNode(tempDoc.DocumentElement, true);
						if (newNode != null)
						{
							if (newNode.Attributes != null)
							{
								attNode = newNode.Attributes["xmlns:dadx"];
								if (attNode != null)
								{
									newNode.Attributes.Remove(attNode);
								}
							}
							queryNode.AppendChild(newNode); //parameter node
						}

						index++;
					}
				}

				// If an exception stops the loop, sqlText keeps whatever the last loop pass
				// assigned, and the caller still receives that by ref.
				sqlText = sqlStr.ToString();
				if (db2Command.CommandType == CommandType.StoredProcedure)
				{
					sqlText = sqlText + ")";
				}
				retVal = true;
			}
			catch
			{
				retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// Fills three parallel lists in parameter order, so index i of each describes the same
		/// parameter: its name, its XML type from mapDB2TypeToXmlType and its direction from
		/// mapParameterDir. Either of the last two can be null for an unmapped value. The lists are
		/// created before the try, so they are non-null even on false, and an empty parameter
		/// collection gives true with three empty lists.
		/// </summary>
		internal static bool ParamsToList(DB2Command db2Command, out ArrayList parameterList, out ArrayList typeList, out ArrayList directionList)
		{
			IEnumerator parameterEnumerator;
			DB2Parameter parameter;
			bool retVal = false;
			string type;
			string direction;

			
			parameterList = new ArrayList();
			typeList = new ArrayList();
			directionList = new ArrayList();

			try
			{
				if (db2Command.Parameters.Count == 0)
					return true;
				
				parameterEnumerator = db2Command.Parameters.GetEnumerator();
			
				while (parameterEnumerator.MoveNext())
				{
					parameter = (DB2Parameter)parameterEnumerator.Current;
                    // DB2Type.ToString() gives the enum member's name, which the map compares
                    // ignoring case.
                    type = mapDB2TypeToXmlType(parameter.DB2Type.ToString());
                    direction = mapParameterDir(parameter.Direction.ToString());
                   
					typeList.Add(type);
					parameterList.Add(parameter.ParameterName);
					directionList.Add(direction);


				}
			
				retVal = true;
			}
			catch
			{
				retVal=false;

			}
			return retVal;

		}

		/// <summary>
		/// For each result set name R, a result element named R1 with metadata R is added to
		/// query_node. A metadata element named R with rowName R1 is added to the root of
		/// dadxTemplateDoc, which links the two. Each column row found for R in rsShapeDoc becomes
		/// a column element inside that metadata. query_node must belong to dadxTempl, because the
		/// result element is imported there.
		/// </summary>
		public static bool getResultSetSchema(List<string> list, XmlDocument rsShapeDoc, ref XmlDocument dadxTempl, ref XmlDocument dadxTemplateDoc, ref XmlNode query_node)
		{
			bool retVal = false;
			XmlNode valueNode = null;
			XmlDocument rsMetaDataDoc;
			XmlDocument rsDoc;
			XmlDocument columnDoc;
			XmlNode importedNode;
			XmlAttribute dadxAttribute;
			XmlNodeList columnNodes;
			string xpath;
			string columnType;

			try
			{
				// Null inputs, or a shape document without a root, return before any node is
				// added.
				if (dadxTempl == null || rsShapeDoc == null || rsShapeDoc.DocumentElement == null || query_node == null)
					return retVal;

				foreach (string resultSetName in list)
				{
					rsMetaDataDoc = null;
					// A metadata template that fails to load skips that result set entirely.
					if (!XMLFileUtil.isXmlFile(WebServiceUtil.rsMetaDataTemplate, out rsMetaDataDoc))
						continue;

					importedNode = null;
					dadxAttribute = null;
					// Throws if the template lacks these attributes; the catch then stops the
					// remaining result sets but keeps the nodes already appended.
					rsMetaDataDoc.DocumentElement.Attributes["name"].Value = resultSetName;
					rsMetaDataDoc.DocumentElement.Attributes["rowName"].Value = resultSetName + "1";

					rsDoc = null;
					if (XMLFileUtil.isXmlFile(WebServiceUtil.rsTemplate, out rsDoc))
					{
						rsDoc.DocumentElement.Attributes["name"].Value = resultSetName + "1";
						rsDoc.DocumentElement.Attributes["metadata"].Value = resultSetName;
						dadxAttribute = rsDoc.DocumentElement.Attributes["xmlns:dadx"];
						if (dadxAttribute != null)
						{
							rsDoc.DocumentElement.Attributes.Remove(dadxAttribute);
						}

						importedNode = dadxTempl.ImportNode(rsDoc.DocumentElement, true);
						if (importedNode != null)
						{
							query_node.AppendChild(importedNode);
						}
					}

					// DataSet.GetXml names its root after the DataSet, "NewDataSet" by default,
					// and writes each row as an element named after its table. Each matching
					// element is one row whose ColumnName, AllowDBNull and DataType children
					// describe one column. The RESULTSETS root is tried only when nothing matches.
					xpath = "NewDataSet/" + resultSetName;
					columnNodes = rsShapeDoc.SelectNodes(xpath);
					if (columnNodes == null || columnNodes.Count == 0)
					{
						xpath = "RESULTSETS/" + resultSetName;
						columnNodes = rsShapeDoc.SelectNodes(xpath);
					}

					columnDoc = null;
					foreach (XmlNode columnNode in columnNodes)
					{
						// The column template is reloaded for every row, so each column element
						// starts from clean template values.
						if (!XMLFileUtil.isXmlFile(WebServiceUtil.rsColumnTemplate, out columnDoc))
							continue;

						valueNode = columnNode.SelectSingleNode("ColumnName");
						if (valueNode != null)
						{
							columnDoc.DocumentElement.Attributes["name"].Value = valueNode.InnerText;
							columnDoc.DocumentElement.Attributes["as"].Value = valueNode.InnerText;
						}

						valueNode = columnNode.SelectSingleNode("AllowDBNull");
						if (valueNode != null)
						{
							// Convert.ToBoolean accepts only "True" or "False" text, ignoring
							// case, and any other value throws; the result is mapped by
							// getNullableValue.
							columnDoc.DocumentElement.Attributes["nullable"].Value = WebServiceUtil.getNullableValue(Convert.ToBoolean(valueNode.InnerText));
						}

						// A row without DataType throws on InnerText. A null or empty mapped type
						// leaves the template's type attribute as it was.
						valueNode = columnNode.SelectSingleNode("DataType");
						columnType = mapResultSetDataType(valueNode.InnerText);
						if (StringExtensions.IsNotNullOrEmpty(columnType))
						{
							columnDoc.DocumentElement.Attributes["type"].Value = columnType;
						}

						dadxAttribute = columnDoc.DocumentElement.Attributes["xmlns:dadx"];
						if (dadxAttribute != null)
						{
							columnDoc.DocumentElement.Attributes.Remove(dadxAttribute);
						}

						importedNode = rsMetaDataDoc.ImportNode(columnDoc.DocumentElement, true);
						if (importedNode != null)
						{
							rsMetaDataDoc.DocumentElement.AppendChild(importedNode);
						}
					}

					dadxAttribute = rsMetaDataDoc.DocumentElement.Attributes["xmlns:dadx"];
					if (dadxAttribute != null)
					{
						rsMetaDataDoc.DocumentElement.Attributes.Remove(dadxAttribute);
					}

					// Each metadata element is appended to the root itself, not to the operation,
					// so every result set's metadata appears once at top level.
					importedNode = dadxTemplateDoc.ImportNode(rsMetaDataDoc.DocumentElement, true);
					if (importedNode != null)
					{
						dadxTemplateDoc.DocumentElement.AppendChild(importedNode);
					}
				}
			}
			catch
			{
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// Function to map parameter direction to Dadx parmater direction
		/// </summary>
		/// <param name="direction">Original Parameter Direction</param>
		/// <returns>Parameter direction equivalent to DADX</returns>
		internal static string mapParameterDir(string direction)
		{
			if (!StringExtensions.IsNotNullOrEmpty(direction))
			{
				return null;
			}
			else if (string.Compare(direction,WebServiceUtil.ParamModes.Input,true) == 0)
			{
					return "in";
			}
			else if (string.Compare(direction, WebServiceUtil.ParamModes.InputOutput, true) == 0)
			{
				return "inout";
			}
			else if (string.Compare(direction, WebServiceUtil.ParamModes.Output, true) == 0)
			{
				return "out";
			}
			else
			{
				return null;
			}

		}


		/// <summary>
		/// Function to map Db2 type to XMLDataType
		/// </summary>
		/// <param name="db2Type">DB2Type of parameter to be included in the WSDL(DADX)</param>
		/// <returns>Converted xmlType</returns>
		internal static string mapDB2TypeToXmlType(string db2Type)
		{
			if (!StringExtensions.IsNotNullOrEmpty(db2Type))
			{
				return null;
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.VARCHAR, true) == 0)
			{
				return "xsd:string";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.CHAR, true) == 0)
			{
				return "xsd:string";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.CHARACTER, true) == 0)
			{
				return "xsd:string";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.TINYINT, true) == 0)
			{
				return "xsd:byte";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.SMALLINT, true) == 0)
			{
				return "xsd:short";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.INTEGER, true) == 0)
			{
				return "xsd:int";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.BIGINT, true) == 0)
			{
				return "xsd:long";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.CLOB, true) == 0)
			{
				return "xsd:string";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.TIMESTAMP, true) == 0)
			{
				return "xsd:dateTime";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.TIME, true) == 0)
			{
				return "xsd:time";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.DATE, true) == 0)
			{
				return "xsd:date";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.REAL, true) == 0)
			{
				return "xsd:float";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.FLOAT, true) == 0)
			{
				return "xsd:double";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.DECIMAL, true) == 0)
			{
				return "xsd:decimal";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.NUMERIC, true) == 0)
			{
				return "xsd:decimal";
			}
			else if (string.Compare(db2Type, WebServiceUtil.DB2Types.DOUBLE, true) == 0)
			{
				return "xsd:double";
			}
			else
			{
				return null;
			}

		}//mapXMLTypes

		/// <summary>
		/// Maps in the reverse direction against the XmlType constants. Because the forward map
		/// merges types, a round trip is not exact: CHAR becomes xsd:string and comes back as
		/// VARCHAR, and FLOAT becomes xsd:double and comes back as DOUBLE. Unmatched or empty input
		/// gives null.
		/// </summary>
		internal static string mapXmlTypeForProc(string xmlType)
		{
			if (!StringExtensions.IsNotNullOrEmpty(xmlType))
			{
				return null;
			}
			else if (string.Compare(xmlType, XmlType.xml_short, true) == 0)
			{
				return WebServiceUtil.DB2Types.SMALLINT;
			}
			else if (string.Compare(xmlType, XmlType.xml_long, true) == 0)
			{
				return WebServiceUtil.DB2Types.BIGINT;
			}
			else if (string.Compare(xmlType, XmlType.xml_string, true) == 0)
			{
				return WebServiceUtil.DB2Types.VARCHAR;
			}
			else if (string.Compare(xmlType, XmlType.xml_date, true) == 0)
			{
				return WebServiceUtil.DB2Types.DATE;
			}
			else if (string.Compare(xmlType, XmlType.xml_decimal, true) == 0)
			{
				return WebServiceUtil.DB2Types.DECIMAL;
			}
			else if (string.Compare(xmlType, XmlType.xml_double, true) == 0)
			{
				return WebServiceUtil.DB2Types.DOUBLE;
			}
			else if (string.Compare(xmlType, XmlType.xml_float, true) == 0)
			{
				return WebServiceUtil.DB2Types.REAL;
			}
			else if (string.Compare(xmlType, XmlType.xml_time, true) == 0)
			{
				return WebServiceUtil.DB2Types.TIME;
			}
			else if (string.Compare(xmlType, XmlType.xml_dateTime, true) == 0)
			{
				return WebServiceUtil.DB2Types.TIMESTAMP;
			}
			else if (string.Compare(xmlType, XmlType.xml_byte, true) == 0)
			{
				return WebServiceUtil.DB2Types.TINYINT;
			}
			else if (string.Compare(xmlType, XmlType.xml_int, true) == 0)
			{
				return WebServiceUtil.DB2Types.INTEGER;
			}
			else
			{
				return null;
			}

		}//mapXmlTypes

		/// <summary>
		/// Only CHARACTER, ignoring case, is rewritten, to the CHAR constant. Other names such as
		/// INTEGER pass through unchanged, and null or empty gives null.
		/// </summary>
		internal static string mapResultSetDataType(string dataType)
		{
			if (!StringExtensions.IsNotNullOrEmpty(dataType))
			{
				return null;
			}
			else if (string.Compare(dataType, WebServiceUtil.DB2Types.CHARACTER, true) == 0)
			{
				return WebServiceUtil.DB2Types.CHAR;
			}
			else
			{
				return dataType;
			}
		}

		internal static bool parseDadxSqlQueryNode(string schemaLocation, out string sqlQuery, out string sqlDesc)
		{
			sqlQuery=null;
			sqlDesc=null;

			bool retVal = false;

			try
			{
				string[] queryNodes = schemaLocation.Split('/');

                if (queryNodes != null && queryNodes.Length >= 6)
                {
                    if (StringExtensions.IsNotNullOrEmpty(queryNodes[4]) && StringExtensions.IsNotNullOrEmpty(queryNodes[5]))
                    {
						sqlDesc = queryNodes[4];
						sqlQuery = queryNodes[5];
						retVal = true;
                    }
				}
			}
			catch
			{
				retVal=false;
			}	

			return retVal;
		}

		/// <summary>
		/// True when a deployed service answers at its URL; wsdlUrl is then the URL of its WSDL
		/// (see parseDadxPortLocation). Any failure to reach the service gives false.
		/// </summary>
		internal static bool dadxExists(string url, out string wsdlUrl)
		{
			wsdlUrl = null;
			try
			{
				System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
				request.Method = "GET";
				// Timeout is in milliseconds, so the request waits up to ten seconds.
				request.Timeout = 10000;
				// GetResponse throws for error status codes such as 404, which the catch turns
				// into false. The using block closes the response before the URL is parsed.
				using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse())
				{
					if (response.StatusCode != System.Net.HttpStatusCode.OK)
						return false;
				}
				return parseDadxPortLocation(url, out wsdlUrl);
			}
			catch
			{
				return false;
			}
		}

		internal static bool parseDadxPortLocation(string locationURL, out string wsdlLocation)
		{
			wsdlLocation=null;

			bool retVal=false;

			try
			{
						
					wsdlLocation = locationURL.Substring(0,locationURL.LastIndexOf("/"))+ "/WSDL";
			
					retVal = true;
			}
			catch
			{
				retVal=false;
			}
			return retVal;

		}

        #region Dada File Generation

        /// <summary>
        /// XML schema type names that mapXmlTypeForProc compares against, ignoring case; they match
        /// the strings mapDB2TypeToXmlType returns.
        /// </summary>
        public class XmlType {
			public XmlType() {}
            public const string xml_long  = "xsd:long";
            public const string xml_string  = "xsd:string";
            public const string xml_date  = "xsd:date";
            public const string xml_decimal  = "xsd:decimal";
            public const string xml_double  = "xsd:double";
            public const string xml_int  = "xsd:int";
            public const string xml_float  = "xsd:float";
            public const string xml_short  = "xsd:short";
            public const string xml_time  = "xsd:time";
            public const string xml_dateTime  = "xsd:dateTime";
            public const string xml_byte  = "xsd:byte";
        }
        #endregion
    }
}
