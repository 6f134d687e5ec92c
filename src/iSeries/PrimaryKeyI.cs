/*
 * Builds the DB2 for iSeries SQL for a table's primary key: a catalog query for an existing key's
 * columns, the CONSTRAINT clause that creates a key, and alter text that drops an old key and adds
 * a new one. GetAlterDDL hands both keys to getAlterExpression, which takes the drop text from
 * GetDropDDL and the add text from GetCreateDDL, which in turn uses getCreateExpression. The
 * statement separator is read once in the constructor and placed between the generated statements.
 */
using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
namespace IBM.Data.Tools.Provider.DB2.iSeries
{
    /// <summary>
    /// <para>Summary description for PrimaryKeyI.</para>
    /// </summary>
    public class PrimaryKeyI : VSPrimaryKeyDB2
    {
    private string statementSeparator;

	/// <summary>
	/// <para>The class constructor.</para>
	/// </summary>
	/// <param name="vsConnection">the connection</param>
	public  PrimaryKeyI(VSConnection vsConnection) : base(vsConnection)
	{
	    // Names up to 128 characters are allowed in the UI.
	    this.UIMaxLength = 128;
	    statementSeparator = Core.StatementSeparator;
	}

	public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName )
	{
	    string st;
	    // Both names are required, so a null or empty schema or table name is traced and rejected
	    // before any SQL is built.
	    if ((schemaName == null) || (schemaName.Length == 0) || (uniqueName == null) || (uniqueName.Length == 0))
	    {
		VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ISeries).TraceError, "ArgumentException: GetDbObjectDetails");
		VsaiDB2Trace.FncData(0x201,1,"ArgumentException: GetDbObjectDetails");
		throw new ArgumentException("GetDbObjectDetails");
	    }

	    // Doubling single quotes keeps names inside the SQL literals, so O'Brien becomes
	    // 'O''Brien'.
	    st = " where TABLE_SCHEM='" + schemaName.Replace("'", "''") + "'and TABLE_NAME = '" + uniqueName.Replace("'", "''") + "'";
	    return this.GetSQLCommand(getDetailsStatement(st));	    
	}


	private string getDetailsStatement(string whereSt)
	{
	    // Ordering by PK_NAME and then KEY_SEQ returns each key's columns together and in key
	    // order.
	    return("SELECT PK_NAME AS CONSTNAME, TABLE_SCHEM AS TABSCHEMA, TABLE_NAME AS TABNAME, COLUMN_NAME AS COLNAME, KEY_SEQ AS COLSEQ "  
					 + " FROM SYSIBM.SQLPRIMARYKEYS " + whereSt + " ORDER BY PK_NAME, KEY_SEQ");
 	}



	public override String GetAlterDDL(IPrimaryKey oldObj, IPrimaryKey newObj)
	{
	    String alterDDL = "";
	    PrimaryKey oldKey;
	    PrimaryKey newKey;
	    String alterExpression = null;
	    
	    oldKey = oldObj as PrimaryKey;
	    newKey = newObj as PrimaryKey;

	    // The result is empty only when neither argument is a PrimaryKey; one missing key still
	    // produces just a drop or just an add.
	    if ((oldKey == null) && (newKey == null))
		return alterDDL;

	    alterExpression = getAlterExpression(oldKey, newKey);
	    if ((alterExpression != null) && (alterExpression.Length > 0))
	    {
		alterDDL = alterExpression;
	    }
	    if (alterDDL.Length > 0)
	    {
		alterDDL += "\r\n";
	    }
	    return alterDDL;
	}

	private string getAlterExpression(PrimaryKey oldKey, PrimaryKey newKey)
	{
	    String dropExp = null, dropDDL;
	    String alterDDL = null;
	    Table table;

	    VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceInfo);

	    // Appending to the null string gives the drop text plus CRLF; that text is also kept in
	    // dropExp so the ALTER TABLE prefix can be placed before it.
	    if (oldKey != null)
	    {
		alterDDL += this.GetDropDDL(oldKey);
		alterDDL += "\r\n";
		dropExp = alterDDL;
	    }

	    if (newKey == null)
		return alterDDL;

	    // When the new key's parent is a Table, the text is rebuilt as separator, ALTER TABLE
	    // schema.name, then the drop text; otherwise the drop text stays as it is.
	    if ((dropExp != null) && (dropExp.Length > 0) && (newKey.Parent != null))
	    {
		table = newKey.Parent as Table;
		if (table != null)
		{
		    dropDDL = "ALTER TABLE " + NameFormatter.FormatQualifiedName(table.SchemaName, table.Name, null);
		    alterDDL = "\r\n" + statementSeparator + "\r\n";
		    alterDDL = alterDDL + dropDDL + "\n\r" + dropExp;
		}
	    }

	    // With no old key, alterDDL is still null here, so the result starts with " ADD ".
	    alterDDL = alterDDL + " ADD " + this.GetCreateDDL(newKey);
	    alterDDL += "\r\n";
	    return alterDDL;
	}
	public override String GetCreateDDL(IPrimaryKey dbObject)
	{
	    PrimaryKey pkey;
	    
	    String createDDL = "";


	    pkey = dbObject as PrimaryKey;
	    
	    if(pkey == null)
		return createDDL;
	    else
	    {
		createDDL = getCreateExpression(pkey);
	    }
	    
	
	    return createDDL;
	}

	private String getCreateExpression(PrimaryKey pkey)
	{
	    String konst = "", createStatement = "", constName=null;
	    String errorMsg = "";
	    Table tb = null;


            try
            {
		    VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceInfo);
		    VsaiDB2Trace.FncEntry(0x200);

		    if (pkey == null)
		    {
			return null;
		    }

		    // A missing name is recorded and set to "" so the clause can still be built for the
		    // exception.
		    if (!StringUtil.HasValue(pkey.Name))
		    {
			errorMsg += CNLS.loadString("USER_ERROR_PKEY_NO_NAME") + "\r\n";
			pkey.Name="";
		    }
		   
		    if((pkey.ListOfColumns == null) || (pkey.ListOfColumns.Count <= 0))
		    {
			 errorMsg += CNLS.loadString("USER_ERROR_PKEY_NO_COLUMNS") + "\r\n";
		    }

		    konst = pkey.ToString();
		    constName=pkey.Name;

		    tb = pkey.Parent as Table;
		    if ((tb != null) && (tb.SchemaName != null) && (tb.SchemaName.Length > 0))
		    {
			constName = NameFormatter.FormatQualifiedName(tb.SchemaName, pkey.Name, null);
		    }

		    createStatement = "\r\n\tCONSTRAINT "+ constName + " PRIMARY KEY " +"(" + konst +")";

            }
            catch(Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, e.Message);
		VsaiDB2Trace.FncData(0x200,1,e.Message);
            }

	    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, createStatement);
	    VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceInfo);
	    // Validation errors are raised together, with the partly built statement passed along in
	    // VSCreateDDLException.
	    if ((errorMsg != null) && (errorMsg.Length > 0))
	    {
		VsaiDB2Trace.FncData(0x200,2,errorMsg);
		VsaiDB2Trace.FncData(0x200,3,createStatement);
		throw new VSCreateDDLException(errorMsg, createStatement);
	    }
            return createStatement;
	}

        
    }
}
