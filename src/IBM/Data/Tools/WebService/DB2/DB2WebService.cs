/*
 * Deploys, redeploys and drops database-backed web services through the DB2 provider, moving each
 * step through dialogs and synchronous server tasks. Deployment starts from a select command and
 * lets DB2CommandBuilder derive delete, insert and update statements, which the user can edit. It
 * then turns the adapter and dialog into DADX text and runs a deploy task. Redeployment fills the
 * same dialog from the cached XML definition instead. After a server task succeeds, the connection
 * is reinitialized and updateSchemaInfo writes the dialog's definition to the special-object cache
 * as XML. replaceDeploy and drop later read that XML, with its TestUrl attribute and SELECT,
 * INSERT, DELETE and UPDATE child elements.
 */
using System;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using IBM.Data.DB2;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.VSCache;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.Package.Common;
using IBM.Data.Tools.Task.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.WebService.Common;

namespace IBM.Data.Tools.WebService.DB2
{
	/// <summary>
	/// Provider-specific implementation of the base web-service operations; each instance method
	/// works on the connection the base class exposes as VsConnInst.
	/// </summary>
	internal class VSIBMWebServiceDB2: IBMWebService
	{
		/// <summary>
		/// Only passes the connection to the base class, which keeps it for VsConnInst.
		/// </summary>
		public VSIBMWebServiceDB2(VSConnection connection):base(connection)
		{
		}
		/// <summary>
		/// Deploy web service using the DB2 provider. The user can edit the generated statements
		/// before the service is deployed; on success the definition is cached.
		/// </summary>
		/// <param name="schemaName">Schema name</param>
		/// <param name="serviceName">Web service name</param>
		/// <param name="command">SQL Command with possibly embedded parameter markers</param>
		/// <returns></returns>
		public override bool DeployIBMWebService(String schemaName,String serviceName,DbCommand command)
		{
			// Stays false on every early return and on any caught exception; it becomes true only
			// after the deploy task reports no error and updateSchemaInfo succeeds.
			bool l_ret;
			l_ret=false;
			try
			{
				String wsName;
				// Default name shown in the dialog, e.g. schema ADMIN and service ORDERS give
				// ADMIN_ORDERS; the user may edit it, and the edited value is read back after the
				// dialog closes.
				wsName=schemaName+"_"+serviceName;
				VSConnection enableConn;
				enableConn=null;
				bool enabled;
				enabled=false;
				DbConnection dbConn;
				// Captured before any dialog so the same DbConnection can be passed back to
				// InitializeConnection before the commands are built and again before the cache is
				// written.
				dbConn=base.VsConnInst.DbConnectionInst;
				// Deployment needs stored enable information; if there is none, the user is asked
				// for a connection string, and any result other than OK ends the method with
				// false.
				if(IBMWSUtils.getEnableInfo(out enableConn))
				{
					enabled=true;
				}
				else
				{
					EnableWSDialog enableDlg;
					enableDlg=new EnableWSDialog();
					DialogResult enableResult;
					enableResult=enableDlg.ShowDialog();
					if(enableResult==DialogResult.OK)
					{
						IBMWSUtils.setEnableInfo(enableDlg.ConnectionString);
						enabled=true;
					}
				}
				if(!enabled)
				{
					return l_ret;
				}
				// Reinitializes the shared connection with its own provider and DbConnection
				// before the adapter and builder are created from the command.
				base.VsConnInst.InitializeConnection(base.VsConnInst.VsProviderInst,dbConn);
				DB2Command selectCmd;
				// A command that is not a DB2Command yields null here, so reading its command text
				// below throws and the outer catch reports DeployError.
				selectCmd=command as DB2Command;
				DB2DataAdapter adapter;
				adapter=new DB2DataAdapter(selectCmd);
				DB2CommandBuilder builder;
				// The builder derives statements from the select command; each Get call below has
				// its own empty catch, so a statement it cannot build stays out of the dialog and
				// its include flag is not set to true.
				builder=new DB2CommandBuilder(adapter);
				IBMWebServiceDlg dlg;
				dlg=new IBMWebServiceDlg(base.VsConnInst);
				dlg.Text=CNLS.loadString("DeployIBMWebService");
				dlg.WsCtl.WsNameVal=wsName;
				dlg.WsCtl.SelectStmt=adapter.SelectCommand.CommandText;
				dlg.WsCtl.IncudeSelect=true;
				try
				{
					// The true argument is the ADO.NET overload that asks for parameter names
					// taken from column names where possible.
					adapter.DeleteCommand=builder.GetDeleteCommand(true);
					dlg.WsCtl.DeleteStmt=adapter.DeleteCommand.CommandText;
					dlg.WsCtl.IncludeDelete=true;
				}
				catch
				{
				}
				try
				{
					adapter.InsertCommand=builder.GetInsertCommand(true);
					dlg.WsCtl.InsertStmt=adapter.InsertCommand.CommandText;
					dlg.WsCtl.IncludeInsert=true;
				}
				catch
				{
				}
				try
				{
					adapter.UpdateCommand=builder.GetUpdateCommand(true);
					dlg.WsCtl.UpdateStmt=adapter.UpdateCommand.CommandText;
					dlg.WsCtl.IncludeUpdate=true;
				}
				catch
				{
				}
				try
				{
					// Fills the select command's parameter collection; a failure is ignored so the
					// dialog still opens.
					DB2CommandBuilder.DeriveParameters(adapter.SelectCommand);
				}
				catch
				{
				}
				DialogResult dlgResult;
				dlgResult=dlg.ShowDialog();
				// Only Cancel aborts here; any other dialog result continues to deployment.
				if(dlgResult==DialogResult.Cancel)
				{
					return l_ret;
				}
				// The possibly edited name is the one passed to the deploy task and cached.
				wsName=dlg.WsCtl.WsNameVal;
				// Each of the four blocks below reconciles the adapter with the dialog: an
				// unchanged statement keeps its parameters, an edited one gets new text and
				// derived parameters, and an excluded one gets empty text. Each block has its own
				// catch, so a failure in one leaves the others processed.
				try
				{
					if(dlg.WsCtl.IncudeSelect)
					{
						if(adapter.SelectCommand.CommandText!=dlg.WsCtl.SelectStmt)
						{
							adapter.SelectCommand.CommandText=dlg.WsCtl.SelectStmt;
							DB2CommandBuilder.DeriveParameters(adapter.SelectCommand);
						}
					}
					else
					{
						adapter.SelectCommand.CommandText="";
					}
				}
				catch
				{
				}
				try
				{
					if(dlg.WsCtl.IncludeInsert)
					{
						if(adapter.InsertCommand!=null)
						{
							if(adapter.InsertCommand.CommandText!=dlg.WsCtl.InsertStmt)
							{
								adapter.InsertCommand.CommandText=dlg.WsCtl.InsertStmt;
								DB2CommandBuilder.DeriveParameters(adapter.InsertCommand);
							}
						}
						else
						{
							// The builder produced no insert command, but the user entered one, so
							// a new command is created that shares the select command's connection
							// before its parameters are derived.
							DB2Command insertCmd;
							insertCmd=new DB2Command(dlg.WsCtl.InsertStmt);
							insertCmd.Connection=adapter.SelectCommand.Connection;
							adapter.InsertCommand=insertCmd;
							DB2CommandBuilder.DeriveParameters(adapter.InsertCommand);
						}
					}
					else
					{
						adapter.InsertCommand.CommandText="";
					}
				}
				catch
				{
				}
				try
				{
					if(dlg.WsCtl.IncludeDelete)
					{
						if(adapter.DeleteCommand!=null)
						{
							if(adapter.DeleteCommand.CommandText!=dlg.WsCtl.DeleteStmt)
							{
								adapter.DeleteCommand.CommandText=dlg.WsCtl.DeleteStmt;
								DB2CommandBuilder.DeriveParameters(adapter.DeleteCommand);
							}
						}
						else
						{
							// Same case as for insert: a user-entered delete statement without a
							// builder-made command gets a new command on the select command's
							// connection.
							DB2Command deleteCmd;
							deleteCmd=new DB2Command(dlg.WsCtl.DeleteStmt);
							deleteCmd.Connection=adapter.SelectCommand.Connection;
							adapter.DeleteCommand=deleteCmd;
							DB2CommandBuilder.DeriveParameters(adapter.DeleteCommand);
						}
					}
					else
					{
						adapter.DeleteCommand.CommandText="";
					}
				}
				catch
				{
				}
				try
				{
					if(dlg.WsCtl.IncludeUpdate)
					{
						if(adapter.UpdateCommand!=null)
						{
							if(adapter.UpdateCommand.CommandText!=dlg.WsCtl.UpdateStmt)
							{
								adapter.UpdateCommand.CommandText=dlg.WsCtl.UpdateStmt;
								DB2CommandBuilder.DeriveParameters(adapter.UpdateCommand);
							}
						}
						else
						{
							// Same case for update: a new command on the select command's
							// connection holds the user's statement.
							DB2Command updateCmd;
							updateCmd=new DB2Command(dlg.WsCtl.UpdateStmt);
							updateCmd.Connection=adapter.SelectCommand.Connection;
							adapter.UpdateCommand=updateCmd;
							DB2CommandBuilder.DeriveParameters(adapter.UpdateCommand);
						}
					}
					else
					{
						adapter.UpdateCommand.CommandText="";
					}
				}
				catch
				{
				}
				try
				{
					String dadx;
					dadx=null;
					// generateDadx reads both the adapter commands and the dialog; when it returns
					// false no task is created and only an error box is shown.
					if(!DadxUtil.generateDadx(adapter,dlg,out dadx))
					{
						MessageBox.Show(CNLS.loadString("DeployError"),CNLS.loadString("GeneralError"));
					}
					else
					{
						TaskServerDataAccess server;
						server=new TaskServerDataAccess();
						TaskDeployWebService task;
						// The task runs synchronously under the dialog's service name; a non-empty
						// error string means failure, and that text is appended to the localized
						// DeployError message.
						task=server.createTaskDeployWS(wsName,dadx,base.VsConnInst,server,VSServiceProvider.TaskManagerInst);
						String error;
						error=null;
						task.RunSync(out error);
						if(StringUtil.HasValue(error))
						{
							MessageBox.Show(CNLS.loadString("DeployError")+error,CNLS.loadString("GeneralError"));
						}
						else
						{
							String cacheKey;
							cacheKey=null;
							bool schemaChanged;
							schemaChanged=false;
							// The connection is reinitialized again before the definition is
							// written to the cache.
							base.VsConnInst.InitializeConnection(base.VsConnInst.VsProviderInst,dbConn);
							// task.url becomes the cached TestUrl; only when caching succeeds does
							// the method report success, and only then are the WSDL save and the
							// test client attempted.
							if(updateSchemaInfo(base.VsConnInst,dlg,task.url,out cacheKey,out schemaChanged))
							{
								VSServiceProvider.OutputManagerInst.AddMessage(CNLS.loadString("DeploySuccess"));
								l_ret=true;
								if(StringUtil.HasValue(dlg.WsCtl.WsdlLocation))
								{
									try
									{
										bool overwrite;
										overwrite=true;
										String wsdlFile;
										// With location D:\ws and name ADMIN_ORDERS the file is
										// D:\ws\ADMIN_ORDERS.wsdl; a location that already ends in
										// a backslash gives the same path without a doubled
										// separator.
										wsdlFile=dlg.WsCtl.WsNameVal+".wsdl";
										if(!dlg.WsCtl.WsdlLocation.EndsWith("\\"))
										{
											wsdlFile=dlg.WsCtl.WsdlLocation+"\\"+wsdlFile;
										}
										else
										{
											wsdlFile=dlg.WsCtl.WsdlLocation+wsdlFile;
										}
										// An existing file prompts Yes/No; answering No skips the
										// download and leaves the file untouched.
										if(File.Exists(wsdlFile))
										{
											DialogResult overwriteResult;
											overwriteResult=MessageBox.Show(CNLS.loadString("OverwriteMsg"),CNLS.loadString("DeployIBMWebService"),MessageBoxButtons.YesNo);
											if(overwriteResult==DialogResult.No)
											{
												overwrite=false;
											}
										}
										if(overwrite)
										{
											String wsdlUrl;
											wsdlUrl=null;
											// dadxExists maps the deployed URL to a WSDL URL; the
											// file is downloaded only when that URL is non-empty,
											// and any failure here is swallowed, so success
											// already recorded stays true.
											if(DadxUtil.dadxExists(task.url,out wsdlUrl))
											{
												if(StringUtil.HasValue(wsdlUrl))
												{
													WebClient client;
													client=new WebClient();
													client.DownloadFile(wsdlUrl,wsdlFile);
												}
											}
										}
									}
									catch
									{
									}
								}
								// Starts IExplore.exe minimized with the deployed URL as its
								// argument.
								if(dlg.WsCtl.OpenTestClient)
								{
									ProcessStartInfo startInfo;
									startInfo=new ProcessStartInfo("IExplore.exe");
									startInfo.WindowStyle=ProcessWindowStyle.Minimized;
									startInfo.Arguments=task.url;
									Process.Start(startInfo);
								}
							}
						}
					}
				}
				catch
				{
					// Covers DADX generation, the task, caching and the test client start; any
					// exception there is reported as a deployment error, and l_ret keeps whatever
					// value it had.
					MessageBox.Show(CNLS.loadString("DeployError"),CNLS.loadString("GeneralError"));
					VSServiceProvider.OutputManagerInst.AddMessage(CNLS.loadString(" DeployError"));
				}
			}
			catch
			{
				// Catches failures before the DADX step, such as in the enable dialog or the
				// command setup, and reports them as a deployment error.
				MessageBox.Show(CNLS.loadString("DeployError"),CNLS.loadString("GeneralError"));
				VSServiceProvider.OutputManagerInst.AddMessage(CNLS.loadString("DeployError"));
			}
			return l_ret;
		}
		/// <summary>
		/// Redeploy an existing web service with possibly changed statements.
		/// </summary>
		/// <param name="name">name of the web service</param>
		/// <returns></returns>
		public override bool replaceDeploy(String name)
		{
			// Becomes true only when the replace task succeeds and updateSchemaInfo stores the new
			// definition.
			bool l_ret;
			l_ret=false;
			VSWebService webService;
			webService=new VSWebService(base.VsConnInst);
			String xml;
			// Reads the XML that updateSchemaInfo cached under this name.
			xml=Model.createMaster().GetVSSpecialServerObject(webService,name);
			DB2Command cmd;
			// This first command becomes the adapter's SelectCommand; cmd is later reassigned to
			// new insert, delete and update commands, so only this instance remains the select
			// command.
			cmd=new DB2Command();
			DB2DataAdapter adapter;
			adapter=new DB2DataAdapter(cmd);
			XmlDocument doc;
			doc=new XmlDocument();
			// Text that does not load as XML ends the method with false before any dialog is
			// shown.
			if(!XmlUtil.TryLoadXml(xml,out doc))
			{
				return l_ret;
			}
			String testUrl;
			// Group and service name are parsed from TestUrl, so an empty value ends with false.
			testUrl=doc.DocumentElement.Attributes["TestUrl"].Value;
			if(!StringUtil.HasValue(testUrl))
			{
				return l_ret;
			}
			String group;
			group=null;
			String serviceName;
			serviceName=null;
			// The parsed group and service name identify the deployed service for the replace
			// task, independent of any name edited in the dialog.
			IBMWSUtils.getGroupFromUrl(testUrl,out group,out serviceName);
			IBMWebServiceDlg dlg;
			dlg=new IBMWebServiceDlg(base.VsConnInst);
			XmlAttribute attr;
			// Each Description attribute is optional; a missing one leaves the dialog's field
			// unchanged.
			attr=doc.DocumentElement.Attributes["Description"];
			if(attr!=null)
			{
				dlg.WsCtl.WsdlDescr=attr.Value;
			}
			XmlNode node;
			// Element names are the enum names that updateSchemaInfo writes; Include flags hold
			// the True or False strings written by bool.ToString, which Convert.ToBoolean reads
			// back.
			node=doc.DocumentElement.SelectSingleNode(DACommandTypes.SELECT.ToString());
			if(node!=null)
			{
				dlg.WsCtl.SelectStmt=node.InnerText;
				attr=node.Attributes["Description"];
				if(attr!=null)
				{
					dlg.WsCtl.SelectStmtDescr=attr.Value;
				}
				attr=node.Attributes["IncludeSelect"];
				if(attr!=null)
				{
					dlg.WsCtl.IncudeSelect=Convert.ToBoolean(attr.Value);
				}
				// The cached select text goes into the adapter's select command, so the
				// reconciliation below can tell whether the user changed it.
				cmd.CommandText=dlg.WsCtl.SelectStmt;
			}
			node=doc.DocumentElement.SelectSingleNode(DACommandTypes.INSERT.ToString());
			if(node!=null)
			{
				dlg.WsCtl.InsertStmt=node.InnerText;
				attr=node.Attributes["Description"];
				if(attr!=null)
				{
					dlg.WsCtl.InsertStmtDescr=attr.Value;
				}
				attr=node.Attributes["IncludeInsert"];
				if(attr!=null)
				{
					dlg.WsCtl.IncludeInsert=Convert.ToBoolean(attr.Value);
				}
				// Each cached statement gets its own command on the adapter, which the
				// reconciliation below compares against the dialog.
				cmd=new DB2Command(dlg.WsCtl.InsertStmt);
				adapter.InsertCommand=cmd;
			}
			node=doc.DocumentElement.SelectSingleNode(DACommandTypes.DELETE.ToString());
			if(node!=null)
			{
				dlg.WsCtl.DeleteStmt=node.InnerText;
				attr=node.Attributes["Description"];
				if(attr!=null)
				{
					dlg.WsCtl.DeleteStmtDescr=attr.Value;
				}
				attr=node.Attributes["IncludeDelete"];
				if(attr!=null)
				{
					dlg.WsCtl.IncludeDelete=Convert.ToBoolean(attr.Value);
				}
				cmd=new DB2Command(dlg.WsCtl.DeleteStmt);
				adapter.DeleteCommand=cmd;
			}
			node=doc.DocumentElement.SelectSingleNode(DACommandTypes.UPDATE.ToString());
			if(node!=null)
			{
				dlg.WsCtl.UpdateStmt=node.InnerText;
				attr=node.Attributes["Description"];
				if(attr!=null)
				{
					dlg.WsCtl.UpdateStmtDescr=attr.Value;
				}
				attr=node.Attributes["IncludeUpdate"];
				if(attr!=null)
				{
					dlg.WsCtl.IncludeUpdate=Convert.ToBoolean(attr.Value);
				}
				cmd=new DB2Command(dlg.WsCtl.UpdateStmt);
				adapter.UpdateCommand=cmd;
			}
			// The current name is shown as the default; the dialog value is used for caching
			// afterwards.
			dlg.WsCtl.WsNameVal=name;
			DialogResult dlgResult;
			dlgResult=dlg.ShowDialog();
			// Unlike deployment, any result other than OK aborts here.
			if(dlgResult!=DialogResult.OK)
			{
				return l_ret;
			}
			// Same reconciliation as in DeployIBMWebService; because the adapter commands already
			// hold the cached text, an unchanged statement skips DeriveParameters.
			try
			{
				if(dlg.WsCtl.IncudeSelect)
				{
					if(adapter.SelectCommand.CommandText!=dlg.WsCtl.SelectStmt)
					{
						adapter.SelectCommand.CommandText=dlg.WsCtl.SelectStmt;
						DB2CommandBuilder.DeriveParameters(adapter.SelectCommand);
					}
				}
				else
				{
					adapter.SelectCommand.CommandText="";
				}
			}
			catch
			{
			}
			try
			{
				if(dlg.WsCtl.IncludeInsert)
				{
					if(adapter.InsertCommand!=null)
					{
						if(adapter.InsertCommand.CommandText!=dlg.WsCtl.InsertStmt)
						{
							adapter.InsertCommand.CommandText=dlg.WsCtl.InsertStmt;
							DB2CommandBuilder.DeriveParameters(adapter.InsertCommand);
						}
					}
					else
					{
						DB2Command insertCmd;
						insertCmd=new DB2Command(dlg.WsCtl.InsertStmt);
						insertCmd.Connection=adapter.SelectCommand.Connection;
						adapter.InsertCommand=insertCmd;
						DB2CommandBuilder.DeriveParameters(adapter.InsertCommand);
					}
				}
				else
				{
					adapter.InsertCommand.CommandText="";
				}
			}
			catch
			{
			}
			try
			{
				if(dlg.WsCtl.IncludeDelete)
				{
					if(adapter.DeleteCommand!=null)
					{
						if(adapter.DeleteCommand.CommandText!=dlg.WsCtl.DeleteStmt)
						{
							adapter.DeleteCommand.CommandText=dlg.WsCtl.DeleteStmt;
							DB2CommandBuilder.DeriveParameters(adapter.DeleteCommand);
						}
					}
					else
					{
						DB2Command deleteCmd;
						deleteCmd=new DB2Command(dlg.WsCtl.DeleteStmt);
						deleteCmd.Connection=adapter.SelectCommand.Connection;
						adapter.DeleteCommand=deleteCmd;
						DB2CommandBuilder.DeriveParameters(adapter.DeleteCommand);
					}
				}
				else
				{
					adapter.DeleteCommand.CommandText="";
				}
			}
			catch
			{
			}
			try
			{
				if(dlg.WsCtl.IncludeUpdate)
				{
					if(adapter.UpdateCommand!=null)
					{
						if(adapter.UpdateCommand.CommandText!=dlg.WsCtl.UpdateStmt)
						{
							adapter.UpdateCommand.CommandText=dlg.WsCtl.UpdateStmt;
							DB2CommandBuilder.DeriveParameters(adapter.UpdateCommand);
						}
					}
					else
					{
						DB2Command updateCmd;
						updateCmd=new DB2Command(dlg.WsCtl.UpdateStmt);
						updateCmd.Connection=adapter.SelectCommand.Connection;
						adapter.UpdateCommand=updateCmd;
						DB2CommandBuilder.DeriveParameters(adapter.UpdateCommand);
					}
				}
				else
				{
					adapter.UpdateCommand.CommandText="";
				}
			}
			catch
			{
			}
			try
			{
				String dadx;
				dadx=null;
				// When generateDadx returns false nothing is shown and the method returns false.
				if(DadxUtil.generateDadx(adapter,dlg,out dadx))
				{
					DbConnection dbConn;
					dbConn=base.VsConnInst.DbConnectionInst;
					TaskServerDataAccess server;
					server=new TaskServerDataAccess();
					TaskReplaceWebService task;
					// The replace task targets the group and service name parsed from the old
					// TestUrl.
					task=server.createTaskReplaceWS(group,dadx,serviceName,base.VsConnInst,server,VSServiceProvider.TaskManagerInst);
					String error;
					error=null;
					task.RunSync(out error);
					if(StringUtil.HasValue(error))
					{
						MessageBox.Show(CNLS.loadString("RedeployError")+error,CNLS.loadString("GeneralError"));
						VSServiceProvider.OutputManagerInst.AddMessage(CNLS.loadString("RedeployError"));
					}
					else
					{
						// The cached entry under the old name is removed. updateSchemaInfo then
						// stores the new one under the dialog's name, so a renamed service moves
						// to its new key.
						base.VsConnInst.InitializeConnection(base.VsConnInst.VsProviderInst,dbConn);
						Model.createMaster().RemoveVSSpecialObject(new VSWebService(base.VsConnInst),name);
						String cacheKey;
						cacheKey=null;
						bool schemaChanged;
						schemaChanged=false;
						// The old testUrl is kept as the cached TestUrl, while the WSDL download
						// below uses task.url.
						if(updateSchemaInfo(base.VsConnInst,dlg,testUrl,out cacheKey,out schemaChanged))
						{
							VSServiceProvider.OutputManagerInst.AddMessage(CNLS.loadString("RedeploySuccess"));
							l_ret=true;
							if(StringUtil.HasValue(dlg.WsCtl.WsdlLocation))
							{
								try
								{
									bool overwrite;
									overwrite=true;
									String wsdlFile;
									wsdlFile=dlg.WsCtl.WsNameVal+".wsdl";
									if(!dlg.WsCtl.WsdlLocation.EndsWith("\\"))
									{
										wsdlFile=dlg.WsCtl.WsdlLocation+"\\"+wsdlFile;
									}
									else
									{
										wsdlFile=dlg.WsCtl.WsdlLocation+wsdlFile;
									}
									if(File.Exists(wsdlFile))
									{
										DialogResult overwriteResult;
										overwriteResult=MessageBox.Show(CNLS.loadString("OverwriteMsg"),CNLS.loadString("DeployIBMWebService"),MessageBoxButtons.YesNo);
										if(overwriteResult==DialogResult.No)
										{
											overwrite=false;
										}
									}
									if(overwrite)
									{
										String wsdlUrl;
										wsdlUrl=null;
										// WSDL saving follows the same path rules and overwrite
										// prompt as in deployment; failures are swallowed without
										// changing the result.
										if(DadxUtil.dadxExists(task.url,out wsdlUrl))
										{
											if(StringUtil.HasValue(wsdlUrl))
											{
												WebClient client;
												client=new WebClient();
												client.DownloadFile(wsdlUrl,wsdlFile);
											}
										}
									}
								}
								catch
								{
								}
							}
						}
					}
				}
			}
			catch
			{
			}
			// Any exception after the dialog closes is swallowed, so the caller only sees false
			// unless the success path was reached first.
			return l_ret;
		}
		/// <summary>
		/// Drop web service using the DB2 provider
		/// </summary>
		/// <param name="name">name of the web service</param>
		/// <returns></returns>
		public override bool drop(String name)
		{
			// Becomes true only after the server removal succeeds and the cached entry is removed.
			bool l_ret;
			l_ret=false;
			try
			{
				VSWebService webService;
				webService=new VSWebService(base.VsConnInst);
				String xml;
				// An empty cached definition gives DeleteError without contacting the server.
				xml=Model.createMaster().GetVSSpecialServerObject(webService,name);
				if(StringUtil.HasValue(xml))
				{
					XmlDocument doc;
					doc=new XmlDocument();
					// With no resolver, loading the XML does not fetch any external resource.
					doc.XmlResolver=null;
					doc.LoadXml(xml);
					String testUrl;
					// A missing TestUrl attribute throws here and the outer catch reports
					// DeleteError.
					testUrl=doc.DocumentElement.Attributes["TestUrl"].Value;
					if(StringUtil.HasValue(testUrl))
					{
						String group;
						group=null;
						String serviceName;
						serviceName=null;
						IBMWSUtils.getGroupFromUrl(testUrl,out group,out serviceName);
						DbConnection dbConn;
						dbConn=base.VsConnInst.DbConnectionInst;
						TaskServerDataAccess server;
						server=new TaskServerDataAccess();
						TaskRemoveWebService task;
						// The remove task is identified by the group and service name parsed from
						// TestUrl.
						task=server.createTaskRemoveWS(group,serviceName,base.VsConnInst,server,VSServiceProvider.TaskManagerInst);
						String error;
						error=null;
						task.RunSync(out error);
						if(StringUtil.HasValue(error))
						{
							MessageBox.Show(CNLS.loadString("DeleteError")+error,CNLS.loadString("GeneralError"));
							VSServiceProvider.OutputManagerInst.AddMessage(CNLS.loadString("DeleteError"));
						}
						else
						{
							// The cached entry is removed only after the server reports no error,
							// so a failed removal keeps the definition available for another
							// attempt.
							base.VsConnInst.InitializeConnection(base.VsConnInst.VsProviderInst,dbConn);
							Model.createMaster().RemoveVSSpecialObject(new VSWebService(base.VsConnInst),name);
							VSServiceProvider.OutputManagerInst.AddMessage(CNLS.loadString("DeleteSuccess"));
							l_ret=true;
						}
					}
					else
					{
						// An empty TestUrl means the service cannot be located, so DeleteError is
						// reported without a task.
						MessageBox.Show(CNLS.loadString("DeleteError"),CNLS.loadString("GeneralError"));
						VSServiceProvider.OutputManagerInst.AddMessage(CNLS.loadString("DeleteError"));
					}
				}
				else
				{
					MessageBox.Show(CNLS.loadString("DeleteError"),CNLS.loadString("GeneralError"));
					VSServiceProvider.OutputManagerInst.AddMessage(CNLS.loadString("DeleteError"));
				}
			}
			catch
			{
				MessageBox.Show(CNLS.loadString("DeleteError"),CNLS.loadString("GeneralError"));
				VSServiceProvider.OutputManagerInst.AddMessage(CNLS.loadString("DeleteError"));
			}
			return l_ret;
		}
		/// <summary>
		/// Store the web service definition of the dialog in the cache
		/// </summary>
		/// <param name="connection">connection of the web service</param>
		/// <param name="dlg">dialog holding the web service definition</param>
		/// <param name="testUrl">test URL of the web service</param>
		/// <param name="cacheKey">always null</param>
		/// <param name="schemaChanged">always false</param>
		/// <returns></returns>
		public static bool updateSchemaInfo(VSConnection connection,IBMWebServiceDlg dlg,String testUrl,out String cacheKey,out bool schemaChanged)
		{
			// Returns true only when the cache store returns a non-empty result.
			bool l_ret;
			l_ret=false;
			// The out parameters are set before the try block, so they keep these values on every
			// path, including an exception.
			schemaChanged=false;
			cacheKey=null;
			try
			{
				XmlDocument doc;
				doc=new XmlDocument();
				XmlNode node;
				// The root element takes the enum name and carries name, TestUrl, WSDL_Location
				// and Description attributes; each statement becomes a child element named after
				// its command type.
				node=doc.CreateElement(ObjectType.WEBSERVICE.ToString());
				doc.AppendChild(node);
				XmlAttribute attr;
				attr=doc.CreateAttribute("name");
				attr.Value=dlg.WsCtl.WsNameVal;
				node.Attributes.Append(attr);
				attr=doc.CreateAttribute("TestUrl");
				attr.Value=testUrl;
				node.Attributes.Append(attr);
				attr=doc.CreateAttribute("WSDL_Location");
				attr.Value=dlg.WsCtl.WsdlLocation;
				node.Attributes.Append(attr);
				attr=doc.CreateAttribute("Description");
				attr.Value=dlg.WsCtl.WsdlDescr;
				node.Attributes.Append(attr);
				node=doc.CreateElement(DACommandTypes.SELECT.ToString());
				attr=doc.CreateAttribute("Description");
				attr.Value=dlg.WsCtl.SelectStmtDescr;
				node.Attributes.Append(attr);
				attr=doc.CreateAttribute("IncludeSelect");
				bool include;
				include=dlg.WsCtl.IncudeSelect;
				// bool.ToString writes True or False, which replaceDeploy reads back with
				// Convert.ToBoolean.
				attr.Value=include.ToString();
				node.Attributes.Append(attr);
				doc.DocumentElement.AppendChild(node);
				// Text is stored only for an included, non-empty statement; an excluded one is
				// stored as an empty element that still carries its description and flag.
				if(dlg.WsCtl.IncudeSelect&&StringUtil.HasValue(dlg.WsCtl.SelectStmt))
				{
					node.InnerText=dlg.WsCtl.SelectStmt;
				}
				node=doc.CreateElement(DACommandTypes.INSERT.ToString());
				attr=doc.CreateAttribute("Description");
				attr.Value=dlg.WsCtl.InsertStmtDescr;
				node.Attributes.Append(attr);
				attr=doc.CreateAttribute("IncludeInsert");
				include=dlg.WsCtl.IncludeInsert;
				attr.Value=include.ToString();
				node.Attributes.Append(attr);
				doc.DocumentElement.AppendChild(node);
				if(dlg.WsCtl.IncludeInsert&&StringUtil.HasValue(dlg.WsCtl.InsertStmt))
				{
					node.InnerText=dlg.WsCtl.InsertStmt;
				}
				node=doc.CreateElement(DACommandTypes.DELETE.ToString());
				attr=doc.CreateAttribute("Description");
				attr.Value=dlg.WsCtl.DeleteStmtDescr;
				node.Attributes.Append(attr);
				attr=doc.CreateAttribute("IncludeDelete");
				include=dlg.WsCtl.IncludeDelete;
				attr.Value=include.ToString();
				node.Attributes.Append(attr);
				doc.DocumentElement.AppendChild(node);
				if(dlg.WsCtl.IncludeDelete&&StringUtil.HasValue(dlg.WsCtl.DeleteStmt))
				{
					node.InnerText=dlg.WsCtl.DeleteStmt;
				}
				node=doc.CreateElement(DACommandTypes.UPDATE.ToString());
				attr=doc.CreateAttribute("Description");
				attr.Value=dlg.WsCtl.UpdateStmtDescr;
				node.Attributes.Append(attr);
				attr=doc.CreateAttribute("IncludeUpdate");
				include=dlg.WsCtl.IncludeUpdate;
				attr.Value=include.ToString();
				node.Attributes.Append(attr);
				doc.DocumentElement.AppendChild(node);
				if(dlg.WsCtl.IncludeUpdate&&StringUtil.HasValue(dlg.WsCtl.UpdateStmt))
				{
					node.InnerText=dlg.WsCtl.UpdateStmt;
				}
				VSWebService webService;
				webService=new VSWebService(connection);
				// Any cached entry under the same name is removed before the new XML is stored.
				Model.createMaster().RemoveVSSpecialObject(webService,dlg.WsCtl.WsNameVal);
				String stored;
				// The whole document is stored as one XML string; a non-empty return counts as
				// success.
				stored=Model.createMaster().SetVSSpecialServerObjects(webService,doc.OuterXml);
				if(StringUtil.HasValue(stored))
				{
					l_ret=true;
				}
			}
			catch (Exception)
			{
				// Any exception during building or storing yields false, with the out values left
				// as set at the start.
				l_ret=false;
			}
			return l_ret;
		}
	}
}
