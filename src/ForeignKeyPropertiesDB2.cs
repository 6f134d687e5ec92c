/*
 * Wraps a single foreign key object so a property grid can show and edit it: each overridden
 * property reads from or writes to the wrapped key. Text setters turn null or whitespace-only
 * input into null and pass other text through IdentifierUtilities.ToCatalogName. The parameterless
 * constructor creates a fresh key with a generated name, while the other wraps a caller's key as
 * it is. QueryListBox supplies combo choices for the key type, and QueryDialog supplies no dialog.
 */
using System;
using IBM.Data.DB2;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;
using System.ComponentModel;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Collections;
using IBM.Data.Tools.Utilities.Common;
using System.Collections.Generic;

namespace IBM.Data.Tools.Provider.DB2
{
	public class ForeignKeyPropertiesDB2 : ForeignKeyProperties
	{
		/// <summary>
		/// Every property reads and writes through this one key, so edits made here show up for any
		/// other holder of the same instance.
		/// </summary>
		private IBM.Data.Tools.IBMObjects.ForeignKey foreignKey;

		public ForeignKeyPropertiesDB2()
		{
			IBMObjects.ForeignKey key = new IBMObjects.ForeignKey();
			foreignKey = key;
			// GetANewName is virtual and called here, so an override runs before a derived class's
			// constructor body has set its own fields.
			foreignKey.Name = GetANewName();
		}

		public ForeignKeyPropertiesDB2(IBMObjects.ForeignKey key)
		{
			// Wrapping an existing key keeps its name.
			foreignKey = key;
		}

		public virtual string GetANewName()
		{
			// The localized default foreign key name is the base from which
			// UIUtilities.GetANewName builds the generated name.
			return UIUtilities.GetANewName(CNLS.loadString("DEFAULT_FKEY_NAME"));
		}
		[Browsable(false)]
		public override IForeignKey ContainedObject 
		{
			get 
			{
				return foreignKey;
			}

			set 
			{
				// The value must be a ForeignKey instance, or the cast throws InvalidCastException.
				foreignKey = (ForeignKey)value;
			}
		}

		//Properties for Control	

		[Category("KEYS_LIST_GENERAL"),
		DisplayName("KEYS_LIST_NAME"),
		Editor(typeof(string),typeof(string)),
		Description("KEYS_LIST_NAME_Desc")]
		public override string Name 
		{
			get 
			{
				return foreignKey.Name;
			}
			set 
			{
				// Null and blank input both clear the name; for example "   " trims to length zero
				// and stores null rather than a converted identifier.
				if (value == null) 
				{
					foreignKey.Name = null;
				}
				else if (value.Trim().Length == 0) 
				{
					foreignKey.Name = null;
				}
				else 
				{
					foreignKey.Name = IdentifierUtilities.ToCatalogName(value);
				}
			}
		}

		[Category("KEYS_LIST_GENERAL"),
		Browsable(false),
		ReadOnly(true),
		DisplayName("KEYS_LIST_FKEY_COLUMNS"),
		Editor(typeof(string),typeof(string)),
		Description("KEYS_LIST_FKEY_COLUMNS_Desc")]
		public override SortedList Columns 
		{
			get 
			{
				return foreignKey.ListOfColumns;
			}
			set 
			{
				// A null list is stored as null, so readers of Columns must cope with a missing
				// list.
				if (value == null) 
				{
					foreignKey.ListOfColumns = null;
				}
				else 
				{
					foreignKey.ListOfColumns = value;
				}
			}
		}
		
		[Category("KEYS_LIST_GENERAL"),
		Browsable(false),
		ReadOnly(true),
		DisplayName("KEYS_LIST_FKEY_EXTERNAL_PKEYS"),
		Editor(typeof(string),typeof(string)),
		Description("KEYS_LIST_FKEY_EXTERNAL_PKEYS_Desc")]
		public override SortedList ExternalPrimaryKeys 
		{
			get 
			{
				// Referenced columns go through the key's ref-column accessors, kept apart from
				// its own ListOfColumns.
				return foreignKey.GetRefColumns();
			}
			set 
			{
				if (value == null) 
				{
					foreignKey.SetRefColumns(null);
				}
				else 
				{
					foreignKey.SetRefColumns(value);
				}
			}
		}

		[Category("KEYS_LIST_FKEY_SPECS"),
		DisplayName("KEYS_LIST_FKEY_BASE_TABLE"),
		ReadOnly(true),
		Editor(typeof(string),typeof(string)),
		Description("KEYS_LIST_FKEY_BASE_TABLE_Desc")]
		public override string ForeignKeyTableName 
		{
			get 
			{
				// The base table name is kept as the key's referenced table name.
				return foreignKey.GetRefTableName();
			}
			set 
			{
				// Same null, blank and ToCatalogName handling as Name, applied to the referenced
				// table name.
				if (value == null) 
				{
					foreignKey.SetRefTableName(null);
				}
				else if (value.Trim().Length == 0) 
				{
					foreignKey.SetRefTableName(null);
				}
				else 
				{
					foreignKey.SetRefTableName(IdentifierUtilities.ToCatalogName(value));
				}
			}
		}

		[Category("KEYS_LIST_FKEY_SPECS"),
		DisplayName("KEYS_LIST_FKEY_BASE_TABLE_SCHEMA"),
		ReadOnly(true),
		Editor(typeof(string),typeof(string)),
		Description("KEYS_LIST_FKEY_BASE_TABLE_SCHEMA_Desc")]
		public override string ForeignKeyTableSchema 
		{
			get 
			{
				// The getter reads the referenced schema while the setter writes the key's own schema.
				return foreignKey.GetRefSchema();
			}

			set 
			{
				if (value == null) 
				{
					foreignKey.SchemaName = null;
				} 
				else if (value.Trim().Length == 0) 
				{
					foreignKey.SchemaName = null;
				}
				else 
				{
					foreignKey.SchemaName = IdentifierUtilities.ToCatalogName(value);
				}
			}
		}

		[Category("KEYS_LIST_FKEY_SPECS"),
		Editor(typeof(PropertyCombo),typeof(UITypeEditor)),
		ReadOnly(true),
		DisplayName("KEYS_LIST_ACTION_ON_UPDATE"),
		Description("KEYS_LIST_ACTION_ON_UPDATE_Desc")]
		public override string ActionOnUpdate
		{
			get 
			{ 
				return foreignKey.GetUpdateAction();
			}
			set
			{ 
				// Blank text clears the update action; other text is stored after ToCatalogName
				// conversion, the same rule used for names.
				if (value == null) 
				{
					foreignKey.SetUpdateAction(null);
				}
				else if (value.Trim().Length == 0) 
				{
					foreignKey.SetUpdateAction(null);
				}
				else 
				{
					foreignKey.SetUpdateAction(IdentifierUtilities.ToCatalogName(value));
				}
			}
		}

		[Category("KEYS_LIST_FKEY_SPECS"),
		Editor(typeof(PropertyCombo),typeof(UITypeEditor)),
		ReadOnly(true),
		DisplayName("KEYS_LIST_ACTION_ON_DELETE"),
		Description("KEYS_LIST_ACTION_ON_DELETE_Desc")]
		public override string ActionOnDelete 
		{
			get 
			{
				return foreignKey.GetDeleteAction();
			}
			set 
			{
				// Mirrors ActionOnUpdate: null or blank clears the delete action, anything else is
				// converted before storing.
				if (value == null) 
				{
					foreignKey.SetDeleteAction(null);
				}
				else if (value.Trim().Length == 0) 
				{
					foreignKey.SetDeleteAction(null);
				}
				else 
				{ 
					foreignKey.SetDeleteAction(IdentifierUtilities.ToCatalogName(value));
				}
			}
		}

		public override Form QueryDialog(string whichProp) 
		{
			// No property opens a dialog here; null comes back for every whichProp.
			Form theReturn = null;

			return theReturn;
		}

		public override object QueryListBox(string whichProp) 
		{ 
			string[] returnArray = null;
			// whichProp is compared with the localized KEYS_LIST_TYPE label, so callers pass the
			// displayed label text; a null whichProp throws NullReferenceException, and any other
			// property gets null, meaning no list.
			if (whichProp.Equals(CNLS.loadString("KEYS_LIST_TYPE"))) 
			{
				// The three choices are the primary, unique and foreign key labels, in that order.
				returnArray = new string[3];
				returnArray[0] = CNLS.loadString("KEYS_LIST_PKEY");
				returnArray[1] = CNLS.loadString("KEYS_LIST_UKEY");	
				returnArray[2] = CNLS.loadString("KEYS_LIST_FKEY");	
			}
			return returnArray;
		}
	}
}
