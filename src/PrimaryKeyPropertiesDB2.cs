/*
 * Exposes a primary key to a property grid by wrapping a PrimaryKey object. A new key gets a
 * generated name built from the localized default key name. Names typed by the user are normalized
 * with IdentifierUtilities.ToCatalogName, and blank names are stored as null. Uniqueness and the
 * column list read and write the wrapped key directly.
 */
using System;
using System.Collections;
using System.ComponentModel;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.DB2
{
    public class PrimaryKeyPropertiesDB2 : PrimaryKeyProperties
    {
        private PrimaryKey m_primaryKey;

        public PrimaryKeyPropertiesDB2()
        {
            PrimaryKey keyINTERNAL = new PrimaryKey();
            m_primaryKey = keyINTERNAL;
            // UIUtilities.GetANewName builds the name from the localized default key name.
            m_primaryKey.Name = UIUtilities.GetANewName(CNLS.loadString("DEFAULT_PKEY_NAME"));
        }

        public PrimaryKeyPropertiesDB2(PrimaryKey key)
        {
            // Wrapping an existing key keeps its name.
            m_primaryKey = key;
        }

        [Browsable(false)]
        public override IPrimaryKey ContainedObject
        {
            get { return m_primaryKey; }
            // Assigning any IPrimaryKey that is not a PrimaryKey throws InvalidCastException.
            set { m_primaryKey = (IBM.Data.Tools.IBMObjects.PrimaryKey)value; }
        }

        #region Defining properties

        [Description("KEYS_LIST_NAME_Desc")]
        [Editor(typeof(string), typeof(string))]
        [Category("KEYS_LIST_GENERAL")]
        [DisplayName("KEYS_LIST_NAME")]
        public override string Name
        {
            get { return m_primaryKey.Name; }
            set
            {
                // A whitespace-only entry such as "  " counts as blank, so the name is cleared
                // rather than normalized.
                if (value == null || value.Trim().Length == 0)
                {
                    m_primaryKey.Name = null;
                    return;
                }
                // Non-blank names are passed through IdentifierUtilities.ToCatalogName before they
                // are stored.
                m_primaryKey.Name = db2vcmui.nongui.utilities.IdentifierUtilities.ToCatalogName(value);
            }
        }

        [Category("KEYS_LIST_PKEY_SPECS")]
        [TypeConverter(typeof(bool))]
        [Browsable(false)]
        [DisplayName("KEYS_LIST_IS_UNIQUE")]
        [Description("KEYS_LIST_IS_UNIQUE_Desc")]
        public override bool IsUnique
        {
            // IsUnique is hidden from the grid but still reads and writes the key through
            // IsUnique() and SetUnique().
            get { return m_primaryKey.IsUnique(); }
            set { m_primaryKey.SetUnique(value); }
        }

        [Editor(typeof(string), typeof(string))]
        [DisplayName("KEYS_LIST_COLUMNS")]
        [Category("KEYS_LIST_GENERAL")]
        [ReadOnly(true)]
        [Description("KEYS_LIST_COLUMNS_Desc")]
        [Browsable(false)]
        public override SortedList Columns
        {
            get { return m_primaryKey.ListOfColumns; }
            set
            {
                // Both null and non-null values are stored as given, so clearing the columns
                // leaves ListOfColumns null.
                if (value == null)
                {
                    m_primaryKey.ListOfColumns = null;
                    return;
                }
                m_primaryKey.ListOfColumns = value;
            }
        }

        #endregion
    }
}
