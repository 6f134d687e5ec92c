using System;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>
    /// An object provider that also writes the DDL of its kind of model object (T: ITable,
    /// IIndex, ...): the platform's subclass gives the statements.
    /// </summary>
    public abstract class VSProviderObjectBase<T> : VSDbProviderObjectBase
    {
        protected VSProviderObjectBase(VSConnection vsConnection, string vsCacheElementStr) : base(vsConnection, vsCacheElementStr)
        {
        }

        /// <summary>The statement that creates the object.</summary>
        public virtual string GetCreateDDL(T dbObject)
        {
            throw new NotSupportedException("GetCreateDDL");
        }

        /// <summary>The statement that drops the object.</summary>
        public virtual string GetDropDDL(T dbObject)
        {
            throw new NotSupportedException("GetDropDDL");
        }

        /// <summary>The drop statement as the designer shows it with the object's source.</summary>
        public virtual string GetDropSource(T dbObject)
        {
            throw new NotSupportedException("GetDropSource");
        }

        /// <summary>The statements that change the old object into the new one.</summary>
        public virtual string GetAlterDDL(T oldDbObject, T newDbObject)
        {
            throw new NotSupportedException("GetAlterDDL");
        }

        /// <summary>
        /// Runs the DDL that creates the object, as the designer saves a new one; 0 when it ran.
        /// A platform that builds objects through server routines does its own.
        /// </summary>
        public virtual int ExecuteCreateObject(T dbObject, string sql)
        {
            if (dbObject == null || string.IsNullOrEmpty(sql))
                throw new ArgumentException("ExecuteCreateObject");
            VsConnectionInst.CreateCommand(sql).ExecuteCommand();
            return 0;
        }

        /// <summary>Runs the DDL that changes the old object into the new one; 0 when it ran.</summary>
        public virtual int ExecuteAlterObject(T oldDbObject, T newDbObject, string sql)
        {
            if (oldDbObject == null || newDbObject == null || string.IsNullOrEmpty(sql))
                throw new ArgumentException("ExecuteAlterObject");
            VsConnectionInst.CreateCommand(sql).ExecuteCommand();
            return 0;
        }

        /// <summary>The COMMENT statement of the object; null where it has no comment.</summary>
        public virtual string GetComments(T dbObject)
        {
            return null;
        }
    }
}
