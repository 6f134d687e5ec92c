/*
 * Builds DB2 GRANT and REVOKE script text for the privilege entries of one database object. The
 * one-list GetGrantRevokeStatement scripts each entry as a fresh grant and puts a CREATE ROLE
 * statement first for each role on the server core. The two-list overload pairs each new entry
 * with an old one by grantee and grantee kind, then scripts only the difference. Both overloads
 * reset the shared missingUser and failedEntries state, set scObj, and join the per-entry text.
 * They then throw VSCreateDDLException carrying that text when a grantee is blank, duplicates
 * exist, or an entry failed. The per-entry methods collect privilege names into comma-terminated
 * GRANT and REVOKE prefixes and pass them to the virtual GenerateGrantRevokeStatement, whose base
 * version returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using IBM.Data.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;


namespace IBM.Data.Tools.Provider.DB2
{
    public class VSPrivilegeDB2 : VSPrivilege
    {
        public ArrayList YesNo;
        public ArrayList YesNoGrant;
        public string StatementSeparator;
        /// <summary>
        /// Loaded from the resource strings once, when the instance is created.
        /// </summary>
        public string UserPublic = CNLS.loadString("PRIVILEGE_PUBLIC");
        /// <summary>
        /// Set by either CreateGrantRevokeStatement overload when an entry's grantee is null or
        /// only whitespace. Reset at the start of each GetGrantRevokeStatement call, which reports
        /// it only after every entry is processed.
        /// </summary>
        private bool missingUser;
        // Messages of entries whose statement could not be built; reported like a missing user.
        private string failedEntries;
        /// <summary>
        /// Set by each GetGrantRevokeStatement call and read by the CreateGrantRevokeStatement
        /// overloads through GetObjectName. It becomes null when sc is not a ServerCore;
        /// GetObjectName then throws, and the entry's message goes to failedEntries.
        /// </summary>
        public ServerCore scObj;
        /// <summary>
        /// Replaced only when a ServerCore is supplied; otherwise the value from an earlier call
        /// stays.
        /// </summary>
        public ArrayList listOfRoles;

        public VSPrivilegeDB2(VSConnection vsConnection)
            : base(vsConnection)
        {
            // Copied from Core when the instance is constructed.
            this.StatementSeparator = Core.StatementSeparator;
        }


        /// <summary>
        /// No command object is built for privileges, so this returns null.
        /// </summary>
        public override VSCommand GetDbObject()
        {
            return null;
        }


		public override String GetGrantRevokeStatement(List<IPrivilege> listOfDbObjects, IServerCore sc)
        {
            string stmt = null;

            this.missingUser = false;
            this.failedEntries = "";
            // Duplicates are counted before any statement text is built. They do not stop
            // generation; they only turn the final result into an exception.
            bool enable = this.HasDuplicatePrivileges(listOfDbObjects);
            
            this.scObj = sc as ServerCore;

            if (this.scObj != null)
                this.listOfRoles = this.scObj.ListOfRoles;

            // Each role is written after a line holding only @. For roles R1 and R2 the prefix is
            // "\r\n@\r\nCREATE ROLE R1\r\n@\r\nCREATE ROLE R2\r\n@", and stmt starts from null,
            // which concatenates as empty.
            if (this.listOfRoles != null && this.listOfRoles.Count != 0)
            {
                for (int i = 0; i < this.listOfRoles.Count; i++)
                    stmt = stmt + "\r\n@\r\nCREATE ROLE " + this.listOfRoles[i];

                stmt += "\r\n@";
            }

            try
            {
                if (listOfDbObjects != null && listOfDbObjects.Count != 0)
                {
                    foreach (IPrivilege priv in listOfDbObjects)
                    {
                        // An item that is not a Privilege becomes null here.
                        // CreateGrantRevokeStatement reads its Grantee before entering its own
                        // try, so that NullReferenceException reaches the catch below and is
                        // wrapped in VSProviderException.
                        Privilege authPriv = priv as Privilege;
                        stmt = stmt + CreateGrantRevokeStatement(authPriv);
                    }
                }
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Security).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(61, 1, ex.StackTrace);
                throw new VSProviderException("GetGrantRevokeStatement(ListOfDbObjects) failed:", ex);
            }

            // The checks run in a fixed order: missing user and duplicates together, then each
            // alone, then per-entry failures. Only the first match is reported, and the script
            // built so far travels with the exception.
            if (this.missingUser && enable)
                throw new VSCreateDDLException(CNLS.loadString("AUTH_VIEW_ERRORS_MISSINGUSER") + " and " + CNLS.loadString("AUTH_VIEW_ERRORS_DUPLICATES"), stmt);

            if (this.missingUser)
                throw new VSCreateDDLException(
                    CNLS.loadString("AUTH_VIEW_ERRORS_MISSINGUSER"), stmt);

            if (enable)
                throw new VSCreateDDLException(CNLS.loadString("AUTH_VIEW_ERRORS_DUPLICATES"), stmt);

            if (this.failedEntries.Length != 0)
                throw new VSCreateDDLException(this.failedEntries, stmt);

            return stmt;
        }

        public virtual string GenerateGrantRevokeStatement(string privilegesGrantSQL, string privilegesRevokeSQL, string privilegesWithGrantOptionSQL, bool grantExists, bool revokeExists, bool withGrantOptionExists, string identifier, string privilegeType, string objName)
        {
            string stmt = null;
            return stmt;
        }

        /// <summary>
        /// Scripts a new entry with no prior state; nothing is revoked.
        /// </summary>
        public string CreateGrantRevokeStatement(Privilege priv)
        {
            string stmt = null;
            string privGrantSQL = "GRANT ";
            string privWithGrantOptionSQL = "GRANT ";
            string privilegedUser = "";
            string privilegedRole = "";
            string strContrl = "";
            string identifier = priv.Grantee;

            bool grantExists = false;
            bool withGrantOptionExists = false;
            try
            {
                SortedList privs = priv.Privileges;
                priv.NormalizePrivileges();

                // Any grantee that IsUser does not confirm is scripted as GROUP.
                if (priv.IsUser())
                    privilegedUser = "USER";
                else
                    privilegedUser = "GROUP";

                // A blank grantee is only flagged; the statement is still built, so the caller
                // gets text to show along with the error.
                if (identifier == null || identifier.Trim().Length == 0)
                    this.missingUser = true;

                // Values are compared in upper case against the localized yes and grant strings,
                // and any other value is skipped. For {ALTER: Yes, SELECT: Grant} this gives
                // "GRANT ALTER, " and "GRANT SELECT, ", with both flags set.
                for (int i = 0; i < privs.Count; i++)
                {
                    privilegedRole = privs.GetKey(i).ToString().ToUpper();
                    // When IsToBeDeleted() is true every value reads as PRIVILEGE_NO, so nothing is added to
                    // either GRANT list for this entry.
                    if (priv.IsToBeDeleted())
                        strContrl = CNLS.loadString("PRIVILEGE_NO").ToUpper();
                    else
                        strContrl = privs.GetByIndex(i).ToString().ToUpper();

                    if (strContrl.Equals(CNLS.loadString("PRIVILEGE_YES").ToUpper()))
                    {
                        privGrantSQL += privilegedRole + ", ";
                        grantExists = true;
                    }
                    else if (strContrl.Equals(CNLS.loadString("PRIVILEGE_GRANT").ToUpper()))
                    {
                        privWithGrantOptionSQL += privilegedRole + ", ";
                        withGrantOptionExists = true;
                    }
                }

                // Requires scObj to be set, which only the GetGrantRevokeStatement overloads do.
                string objName = GetObjectName(scObj);
                identifier = SQLIdentifierFormatter.FormatUserIdentifier(identifier);

                // Null is passed for the revoke list and false for revokeExists, so only grant
                // text can result.
                stmt = GenerateGrantRevokeStatement(privGrantSQL, null, privWithGrantOptionSQL, grantExists, false, withGrantOptionExists, identifier, privilegedUser, objName);
            }
            catch (Exception exc)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Security).TraceError, "Error in the CreateGrantRevokeStatement(Privilege priv) method in VSPrivilegeDB2");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Security).TraceError, exc.StackTrace);
                VsaiDB2Trace.FncData(62, 1, exc.StackTrace);
                // The entry adds nothing, because stmt stays null, and the caller throws with the
                // collected messages once all entries are done.
                this.failedEntries += exc.Message + "\r\n";
            }

            return stmt;
        }

        /// <summary>
        /// This method diffs the privs and passes the necessary components
        /// to GenerateGrantRevokeStatement to construct a grant/revoke
        /// statement to alter the privileges on the database object.
        /// </summary>
        public string CreateGrantRevokeStatement(Privilege newPriv, Privilege oldPriv)
        {
            string stmt = null;
            string privGrantSQL = "GRANT ";
            string privRevokeSQL = "REVOKE ";
            string privWithGrantOptionSQL = "GRANT ";
            string privilegedUser = "";
            string privilegedRole = "";
            string strNewCntrl = "";
            string identifier = newPriv.Grantee;

            bool grantExists = false;
            bool revokeExists = false;
            bool withGrantOptionExists = false;
            try
            {
                SortedList newPrives = newPriv.Privileges;
                // Old and new values are paired by position in the sorted lists, so both lists are
                // expected to hold the same keys. A shorter old list throws on GetByIndex, and the
                // entry lands in failedEntries.
                SortedList oldPrivs = oldPriv.Privileges;
                newPriv.NormalizePrivileges();

                if (newPriv.IsUser())
                    privilegedUser = "USER";
                else
                    privilegedUser = "GROUP";

                if (identifier == null || identifier.Trim().Length == 0)
                    this.missingUser = true;

                for (int i = 0; i < newPrives.Count; i++)
                {
                    privilegedRole = newPrives.GetKey(i).ToString().ToUpper();

                    // When IsToBeDeleted() is true every privilege is treated as PRIVILEGE_NO. An unchanged
                    // value then adds nothing, and a changed one lands in the revoke branch.
                    if (newPriv.IsToBeDeleted())
                        strNewCntrl = CNLS.loadString("PRIVILEGE_NO").ToUpper();
                    else
                        strNewCntrl = newPrives.GetByIndex(i).ToString().ToUpper();

                    string oldCntrl = oldPrivs.GetByIndex(i).ToString().ToUpper();

                    // Moving to yes from grant revokes the privilege and grants it again without
                    // the grant option. Moving to yes from any other value just grants it.
                    if (strNewCntrl.Equals(CNLS.loadString("PRIVILEGE_YES").ToUpper()))
                    {
                        if (strNewCntrl != oldCntrl)
                        {
                            if (oldCntrl.Equals(CNLS.loadString("PRIVILEGE_GRANT").ToUpper()))
                            {
                                privRevokeSQL += privilegedRole + ", ";
                                revokeExists = true;
                                privGrantSQL += privilegedRole + ", ";
                                grantExists = true;
                            }
                            else
                            {
                                privGrantSQL += privilegedRole + ", ";
                                grantExists = true;
                            }
                        }
                        else if (strNewCntrl.Trim().ToUpper().Equals("YES") && privilegedRole.Trim().Equals("CONTROL"))
                        {
                            privRevokeSQL += privilegedRole + ", ";
                            revokeExists = true;
                        }
                    }
                    else if (strNewCntrl.Equals(CNLS.loadString("PRIVILEGE_GRANT").ToUpper()))
                    {
                        if (strNewCntrl != oldCntrl)
                        {
                            privWithGrantOptionSQL += privilegedRole + ", ";
                            withGrantOptionExists = true;
                        }
                    }
                    else if (strNewCntrl != oldCntrl)
                    {
                        privRevokeSQL += privilegedRole + ", ";
                        revokeExists = true;
                    }
                }

                string objName = GetObjectName(scObj);
                identifier = SQLIdentifierFormatter.FormatUserIdentifier(identifier);

                // Unlike the single-entry overload, all three lists and flags are passed, so one
                // call can yield grant, revoke and grant-option text together.
                stmt = GenerateGrantRevokeStatement(privGrantSQL, privRevokeSQL, privWithGrantOptionSQL, grantExists, revokeExists, withGrantOptionExists, identifier, privilegedUser, objName);
            }
            catch (Exception exc)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Security).TraceError, "Error in the CreateGrantRevokeStatement(Privilege newPriv, Privilege oldPriv)");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Security).TraceError, exc.StackTrace);
                VsaiDB2Trace.FncData(62, 1, exc.StackTrace);
                this.failedEntries += exc.Message + "\r\n";
            }

            return stmt;
        }

        /// <summary>
        /// Returns Grant and Revoke statement
        /// </summary>
        /// <param name="listOfOldPrivObjects">Old Privileges</param>
        /// <param name="listOfNewPrivObjects">New Priveleges</param>
		public override String GetGrantRevokeStatement(List<IPrivilege> listOfOldPrivObjects, List<IPrivilege> listOfNewPrivObjects, IServerCore sc)
        {
            string stmt = null;

            this.scObj = sc as ServerCore;
            this.missingUser = false;
            this.failedEntries = "";
            // Duplicates are checked only among the new entries.
            bool enable = this.HasDuplicatePrivileges(listOfNewPrivObjects);

            try
            {
                Privilege newPriv, oldPriv;

                // A null new list throws here, and the exception is wrapped below.
                IEnumerator itNew = listOfNewPrivObjects.GetEnumerator();
                while (itNew.MoveNext())
                {
                    newPriv = itNew.Current as Privilege;

                    // Entries whose action flag equals TOBE_DELETED are diffed against a changed old
                    // entry. Others are diffed against their matching old entry, or scripted as a
                    // fresh grant when no old entry matches.
                    if (newPriv.ActionFlag == ServerCore.ACTION_FLAG.TOBE_DELETED.ToString())
                    {
                        // A changed entry with no matching old entry contributes nothing to the script.
                        oldPriv = FindOldPrivilege(listOfOldPrivObjects, newPriv, true);
                        if (oldPriv != null)
                            stmt = stmt + CreateGrantRevokeStatement(newPriv, oldPriv);
                    }
                    else
                    {
                        // With no old list every entry is scripted as a fresh grant. A matched
                        // entry whose privileges have not changed adds no text.
                        oldPriv = listOfOldPrivObjects != null ? FindOldPrivilege(listOfOldPrivObjects, newPriv, false) : null;
                        if (oldPriv == null)
                            stmt = stmt + CreateGrantRevokeStatement(newPriv);
                        else if (IsPrivilegeChanged(newPriv, oldPriv))
                            stmt = stmt + CreateGrantRevokeStatement(newPriv, oldPriv);
                    }
                }
            }
            catch (Exception exc)
            {
                // Unlike the one-list overload, nothing is traced before the exception is wrapped.
                throw new VSProviderException("GetGrantRevokeStatement(List<IPrivilege> listOfOldPrivObjects, List<IPrivilege> listOfNewPrivObjects) failed:", exc);
            }

            if (this.missingUser && enable)
                throw new VSCreateDDLException(
                    CNLS.loadString("AUTH_VIEW_ERRORS_MISSINGUSER") + " and "
                    + CNLS.loadString("AUTH_VIEW_ERRORS_DUPLICATES"), stmt);
            if (this.missingUser)
                throw new VSCreateDDLException(CNLS.loadString("AUTH_VIEW_ERRORS_MISSINGUSER"), stmt);
            if (enable)
                throw new VSCreateDDLException(CNLS.loadString("AUTH_VIEW_ERRORS_DUPLICATES"), stmt);

            if (this.failedEntries.Length != 0)
                throw new VSCreateDDLException(this.failedEntries, stmt);

            return stmt;
        }



        /// <summary>
        /// The first old entry for the same grantee and grantee kind, or null; with changedOnly, the
        /// first that also differs from the new entry (checked first, so a failing comparison
        /// skips the entry).
        /// </summary>
        private Privilege FindOldPrivilege(List<IPrivilege> listOfOldPrivObjects, Privilege newPriv, bool changedOnly)
        {
            // A null old list throws here when called from the TOBE_DELETED branch, and the caller
            // wraps the exception.
            foreach (IPrivilege item in listOfOldPrivObjects)
            {
                Privilege oldPriv = item as Privilege;
                // When changedOnly is set, IsPrivilegeChanged runs before the grantee test, so it
                // also runs for old entries of other grantees.
                if ((!changedOnly || IsPrivilegeChanged(newPriv, oldPriv)) && newPriv.Grantee.Equals(oldPriv.Grantee) && newPriv.IsUser() == oldPriv.IsUser())
                    return oldPriv;
            }
            return null;
        }

        /// <summary>
        /// Returns true at the first difference in action flag, grantee, delete state, grantee kind
        /// or privilege value. Any exception, such as a null grantee or an index past the end of
        /// the old list, counts as unchanged.
        /// </summary>
        private bool IsPrivilegeChanged(Privilege newPriv, Privilege oldPriv)
        {
            int oldIndex = 0;
            try
            {
                if (!newPriv.ActionFlag.Equals(oldPriv.ActionFlag))
                    return true;
                if (!newPriv.Grantee.Equals(oldPriv.Grantee))
                    return true;
                if (newPriv.IsToBeDeleted() != oldPriv.IsToBeDeleted())
                    return true;

                bool newFlag = newPriv.IsUser();
                if (!newFlag.Equals(oldPriv.IsUser()))
                    return true;

                SortedList list1 = newPriv.Privileges;
                SortedList list2 = oldPriv.Privileges;

                // Only the new list's length drives the loop. An old list with extra trailing keys
                // is therefore not compared beyond that length.
                for (int index = 0; index < list1.Count; ++index)
                {
                    // Outside AS400, values are compared position by position, without checking
                    // that the keys match.
                    if (!base.VsConnectionInst.DataConn.DbPlatformName.Equals("AS400"))
                    {
                        if (!list1.GetByIndex(index).ToString().Equals(list2.GetByIndex(index).ToString()))
                            return true;
                    }
                    else if (!list1.GetKey(index).Equals(list2.GetKey(oldIndex)))
                    {
                        // Undoes the loop's increment so the same new key is tried against the
                        // next old key.
                        --index;
                        ++oldIndex;
                    }
                    else if (list1.GetByIndex(index).Equals(list2.GetByIndex(oldIndex).ToString()))
                    {
                        ++oldIndex;
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks every pair once, so the cost grows with the square of the count. Two entries are
        /// duplicates only when both grantee and grantee kind match: [A user, A group] is not a
        /// duplicate, [A user, A user] is.
        /// </summary>
        private bool HasDuplicatePrivileges(List<IPrivilege> privileges)
        {
            bool flag = false;
            try
            {
                if (privileges != null)
                {
                    for (int index1 = 0; index1 < privileges.Count; ++index1)
                    {
                        Privilege privilege1 = privileges[index1] as Privilege;
                        for (int index2 = index1 + 1; index2 < privileges.Count; ++index2)
                        {
                            Privilege privilege2 = privileges[index2] as Privilege;
                            if (privilege1.Grantee.Equals(privilege2.Grantee) && privilege1.IsUser() == privilege2.IsUser())
                            {
                                flag = true;
                                return flag;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure such as a null grantee or a non-Privilege item is only traced. The
                // method then returns false, since flag is set just before the early return.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Security).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(63, 1, ex.StackTrace);
            }
            return flag;
        }

        /// <summary>
        /// This method is being used to get the proper object name.
        /// </summary>
        public virtual string GetObjectName(ServerCore sc)
        {
            // Builds the name from the server core's schema and name with no third part. Throws
            // when sc is null, which the per-entry methods catch and record.
            string objName = NameFormatter.FormatQualifiedName(sc.SchemaName, sc.Name, null);


            return objName;
        }
    }
}
