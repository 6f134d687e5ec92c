/*
 * Builds the unique-key part of an LUW table's ALTER script from the designer's old and new Table
 * models. Each key of the new model goes to the connection's unique key provider, with its old
 * definition when it is marked modified, and the returned DDL is concatenated. Keys the provider
 * rejects are collected and, at the end, reported through validationErrors under a localized
 * heading.
 */
using System;
using System.Collections;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public partial class TableLUW
    {
        /// <summary>
        /// Generate alter unique key statements, as createForeignKeyDDL does for foreign keys:
        /// each new or changed key is passed with its old definition to the unique key provider.
        /// </summary>
        /// <param name="oldObj">Object to alter</param>
        /// <param name="newObj">Latest Object</param>
        /// <returns>a string which contains the sql to add or change the unique keys</returns>
        private string createUniqueKeyDDL(Table oldObj, Table newObj)
        {
            string ddl = "";
            string defaultValidationMessages = "";

            try
            {
                VSUniqueKey ukProvider = this.mydbConnection.UniqueKeysObjectProvider;
                // With no provider, or no keys in the new table, no DDL is produced and an empty
                // string is returned.
                if (ukProvider != null && newObj.ListOfUniqueKeys != null && newObj.ListOfUniqueKeys.Count != 0)
                {
                    IEnumerator keys = newObj.ListOfUniqueKeys.Keys.GetEnumerator();
                    while (keys.MoveNext())
                    {
                        try
                        {
                            UniqueKey newKey = newObj.ListOfUniqueKeys[keys.Current] as UniqueKey;
                            if (newKey == null)
                                continue;

                            UniqueKey oldKey = null;
                            int i = -1;
                            // Only a MODIFIED key looks up its old definition. GetByIndex(i - 1)
                            // reads the position just before the index that Core.ContainsMatch
                            // reports. New and other keys pass null as the old key.
                            if (newKey.ActionFlag == ServerCore.ACTION_FLAG.MODIFIED.ToString()
                                && oldObj.ListOfUniqueKeys != null
                                && Core.ContainsMatch(oldObj.ListOfUniqueKeys, newKey.Key, out i) && i >= 0)
                            {
                                oldKey = oldObj.ListOfUniqueKeys.GetByIndex(i - 1) as UniqueKey;
                            }

                            string ukDDL = ukProvider.GetAlterDDL(oldKey, newKey);
                            if (ukDDL != null && ukDDL.Trim().Length != 0)
                                ddl += ukDDL;
                        }
                        catch (VSCreateDDLException e)
                        {
                            // A rejected key does not stop the loop. Its message is collected, and
                            // its DDL is added with a trailing comma, only when the message is
                            // non-empty.
                            if (e.Message != null && e.Message.Length != 0)
                            {
                                defaultValidationMessages += e.Message + "\r\n";
                                ddl += e.DDL + ", ";
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any other failure ends the whole pass. It is only traced, and the DDL gathered
                // so far is still returned.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, e.Message);
                VsaiDB2Trace.FncData(588, 1, e.Message);
            }

            if (defaultValidationMessages.Length > 0)
            {
                validationErrors += CNLS.loadString("USER_ERROR_UNIQUE_KEY_DEF") + "\r\n";
                validationErrors += defaultValidationMessages + "\r\n";
                VsaiDB2Trace.FncData(588, 2, validationErrors);
            }
            return ddl;
        }
    }
}
