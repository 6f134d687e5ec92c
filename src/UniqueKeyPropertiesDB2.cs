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
		private UniqueKey asObj;

		public UniqueKeyPropertiesDB2() : base()
		{
			asObj = new UniqueKey();
			// The virtual call runs before subclass constructors, so an override must not rely on
			// its own fields.
			asObj.Name = GetANewName();
		}

		public UniqueKeyPropertiesDB2(UniqueKey key) : base()
		{
			asObj = key;
			// An existing key passed in always starts with an empty name rather than keeping its
			// own or getting a generated one.
			asObj.Name = "";
		}

		public virtual string GetANewName()
		{
			return UIUtilities.GetANewName(CNLS.loadString("DEFAULT_FKEY_NAME"));
		}

		[Browsable(false)]
		public override IUniqueKey ContainedObject
		{
			get { return asObj; }
			set { asObj = (UniqueKey) value; }
		}

		[
			Category("KEYS_LIST_GENERAL"),
			DisplayName("KEYS_LIST_NAME"),
			Description("KEYS_LIST_NAME_Desc"),
			Editor(typeof(String), typeof(String))
		]

		public override string Name
		{
			get { return asObj.Name; }
			set 
			{ 
				// Null and blank or whitespace-only input both store null; other text is passed
				// through a.c first.
				if (value == null)
					asObj.Name = null;
				else
					if (value.Trim().Length == 0)
						asObj.Name = null;
					else
						asObj.Name = IBM.Data.Tools.db2vcmui.nongui.utilities.IdentifierUtilities.ToCatalogName(value);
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
			get { return asObj.IsUnique(); }
			set { asObj.SetUnique(value); }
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
			get { return (asObj.ListOfColumns); }
			set 
			{ 
				// Both branches just assign the value, so null is stored as null.
				if (value == null)
					asObj.ListOfColumns = null;
				else
					asObj.ListOfColumns = value;
			}
		}	
	}
}
