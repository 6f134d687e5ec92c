using System;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	public partial class TableZ
	{
		/// <summary>
		/// The unique key clauses of the ALTER TABLE: each key the designer removed is dropped,
		/// each new key added and each changed key altered, by the unique key provider. A key
		/// that the provider rejects adds its message to validationErrors.
		/// </summary>
		private string generateUniqueKeysString(Table origTable, Table curTable)
		{
			string str = "";
			VSUniqueKey compObj = m_vsConnection.UniqueKeysObjectProvider;
			if (compObj == null || curTable.ListOfUniqueKeys == null)
				return str;
			foreach (object key in curTable.ListOfUniqueKeys.Keys)
			{
				UniqueKey uniqueKey = curTable.ListOfUniqueKeys[key] as UniqueKey;
				if (uniqueKey == null)
					continue;
				try
				{
					string keyDDL = null;
					if (uniqueKey.ActionFlag == ServerCore.ACTION_FLAG.DELETED.ToString())
						keyDDL = compObj.GetDropDDL(uniqueKey);
					else if (uniqueKey.ActionFlag == ServerCore.ACTION_FLAG.NEW.ToString())
						keyDDL = compObj.GetCreateDDL(uniqueKey);
					else if (uniqueKey.ActionFlag == ServerCore.ACTION_FLAG.MODIFIED.ToString())
						keyDDL = compObj.GetAlterDDL(uniqueKey, uniqueKey);
					if (keyDDL != null && keyDDL.Trim().Length != 0)
						str += (str.Length != 0 ? "\n\r" : "") + keyDDL;
				}
				catch (VSCreateDDLException e)
				{
					validationErrors = validationErrors + e.Message + "\r\n";
				}
			}
			return str;
		}
	}
}
