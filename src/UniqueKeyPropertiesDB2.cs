/*
 * Wraps a UniqueKey object so that its name, uniqueness flag and column list can be shown and
 * edited as properties. The attributes on each property supply keys for the category, display name
 * and description text. Each property reads and writes straight through to the held key. The
 * parameterless constructor creates and names that key, while the other constructor takes a key as
 * given.
 */
namespace IBM.Data.Tools.Provider.DB2
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using IBM.Data.Tools.IBMObjects;
	using IBM.Data.Tools.Property;
	using IBM.Data.Tools.Utilities.Common;

	public class UniqueKeyPropertiesDB2 : UniqueKeyProperties
	{
		private UniqueKey m_uniqueKey;

		public UniqueKeyPropertiesDB2() : base()
		{
			m_uniqueKey = new UniqueKey();
			// Because GetANewName is virtual, a subclass override, such as the short-name version,
			// supplies this name.
			m_uniqueKey.Name = GetANewName();
		}

		public UniqueKeyPropertiesDB2(UniqueKey key) : base()
		{
			// An existing key passed in keeps its own name rather than getting a generated one.
			m_uniqueKey = key;
		}

		public virtual string GetANewName()
		{
			return UIUtilities.GetANewName(CNLS.loadString("DEFAULT_FKEY_NAME"));
		}

		[Browsable(false)]
		public override IUniqueKey ContainedObject
		{
			get { return m_uniqueKey; }
			// A value that is not a UniqueKey throws InvalidCastException here, while null passes
			// the cast.
			set { m_uniqueKey = (UniqueKey) value; }
		}

		[
			Category("KEYS_LIST_GENERAL"),
			DisplayName("KEYS_LIST_NAME"),
			Description("KEYS_LIST_NAME_Desc"),
			Editor(typeof(String), typeof(String))
		]

		public override string Name
		{
			get { return m_uniqueKey.Name; }
			set 
			{ 
				// Null and blank or whitespace-only input both store null; other text is passed
				// through IdentifierUtilities.ToCatalogName first.
				if (value == null)
					m_uniqueKey.Name = null;
				else
					if (value.Trim().Length == 0)
						m_uniqueKey.Name = null;
					else
						m_uniqueKey.Name = IBM.Data.Tools.db2vcmui.nongui.utilities.IdentifierUtilities.ToCatalogName(value);
			}
		}

		[
			Category("KEYS_LIST_UKEY_SPECS"),
			DisplayName("KEYS_LIST_IS_UNIQUE"),
			Description("KEYS_LIST_IS_UNIQUE_Desc"),
			Browsable(false),
			TypeConverterAttribute(typeof(System.Boolean))
		]
		public override bool IsUnique
		{
			get { return m_uniqueKey.IsUnique(); }
			set { m_uniqueKey.SetUnique(value); }
		}

		[
			Category("KEYS_LIST_GENERAL"),
			DisplayName("KEYS_LIST_COLUMNS"),
			Description("KEYS_LIST_COLUMNS_Desc"),
			Browsable(false),
			ReadOnly(true),
			Editor(typeof(String), typeof(String))
		]
		public override SortedList Columns
		{
			get { return (m_uniqueKey.ListOfColumns); }
			set 
			{ 
				// Both branches store the value as given, so null clears the key's column list.
				if (value == null)
					m_uniqueKey.ListOfColumns = null;
				else
					m_uniqueKey.ListOfColumns = value;
			}
		}	
	}
}
