/*
 * Wraps one ForeignKey so a property grid can show and edit it. The parameterless constructor
 * builds a fresh key with a generated name, while the other constructor and the ContainedObject
 * setter adopt an existing key. Every property then reads and writes whichever key _key holds at
 * that moment. The name, referenced table, schema and both action setters turn null or blank text
 * into null and pass other text through IdentifierUtilities.ToCatalogName, while the two column
 * lists are stored as given. QueryListBox supplies the key-type choices and QueryDialog supplies
 * no dialog.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
namespace IBM.Data.Tools.Provider.DB2.Informix
{
	/// <summary>
	/// Property-grid wrapper over a foreign key object of type ForeignKey; each property reads and
	/// writes that object directly, so edits made in the grid change the wrapped key itself.
	/// </summary>
	public class ForeignKeyPropertiesIfx:ForeignKeyProperties
	{
		/// <summary>
		/// Every property dereferences this field, so passing null to the second constructor or
		/// assigning null through ContainedObject makes later property access throw
		/// NullReferenceException.
		/// </summary>
		private ForeignKey _key = null;
		public ForeignKeyPropertiesIfx():base()
		{
			_key = new ForeignKey();
			// GetANewName is virtual and is called from this constructor, so a subclass override
			// runs before that subclass's own constructor body and cannot rely on fields set
			// there.
			_key.Name = GetANewName();
		}

        public ForeignKeyPropertiesIfx(ForeignKey key)
			: base()
		{
			// The key passed in keeps the name it carries.
			_key = key;
		}

		public virtual string GetANewName()
		{
			// The localized DEFAULT_FKEY_NAME text is the base handed to UIUtilities.GetANewName,
			// whose result becomes the new key's name.
			return UIUtilities.GetANewName(CNLS.loadString("DEFAULT_FKEY_NAME"));
		}
		[Browsable(false)]
		public override IForeignKey ContainedObject
		{
			get
			{
				return _key;
			}
			set
			{
				// The cast throws InvalidCastException if the value is an IForeignKey of any type
				// other than ForeignKey.
				_key = (ForeignKey)value;
			}
		}
		[Category("KEYS_LIST_GENERAL"),
		Description("KEYS_LIST_NAME_Desc"),
		Editor(typeof(string), typeof(string)),
		DisplayName("KEYS_LIST_NAME")]
		public override string Name
		{
			get
			{
				return _key.Name;
			}
			set
			{
				if (value != null)
				{
					// Whitespace-only input such as "   " is treated like null and clears the
					// name.
					if(value.Trim().Length != 0)
					{
						// Non-blank names pass through IdentifierUtilities.ToCatalogName before being stored, so
						// the stored value may differ from what was typed.
						_key.Name = IdentifierUtilities.ToCatalogName(value);
					}
					else
					{
						_key.Name = null;
					}
				}
				else
				{
					_key.Name = null;
				}
			}
		}

	
		[DisplayName("KEYS_LIST_FKEY_COLUMNS"),
		Editor(typeof(string), typeof(string)),
		ReadOnly(true),
		Category("KEYS_LIST_GENERAL"),
		Description("KEYS_LIST_FKEY_COLUMNS_Desc"),
		Browsable(false)]
		
		public override SortedList Columns
		{
			get
			{
				return _key.ListOfColumns;
			}
			set
			{
				// Both branches store the incoming list as it is, so null clears the columns and
				// any other list goes straight to ListOfColumns.
				if(value == null)
				{
					_key.ListOfColumns = null;
				}
				else
				{
					_key.ListOfColumns = value;
				}
			}
		}
		[DisplayName("KEYS_LIST_FKEY_EXTERNAL_PKEYS"),
		Editor(typeof(string), typeof(string)),
		ReadOnly(true),
		Category("KEYS_LIST_GENERAL"),
		Description("KEYS_LIST_FKEY_EXTERNAL_PKEYS_Desc"),
		Browsable(false)]
		public override SortedList ExternalPrimaryKeys
		{
			get
			{
				return _key.GetRefColumns();
			}
			set
			{
				if(value == null)
				{
					_key.SetRefColumns(null);
				}
				else
				{
					_key.SetRefColumns(value);
				}
			}
		}
		[DisplayName("KEYS_LIST_FKEY_BASE_TABLE"),
		Editor(typeof(string), typeof(string)),
		ReadOnly(true),
		Category("KEYS_LIST_FKEY_SPECS"),
		Description("KEYS_LIST_FKEY_BASE_TABLE_Desc")]
		public override string ForeignKeyTableName
		{
			get
			{
				return _key.GetRefTableName();
			}
			// Same rule as Name: null or blank becomes null, anything else passes through
			// IdentifierUtilities.ToCatalogName.
			set
			{
				if(value == null)
				{
					_key.SetRefTableName(null);
				}
				else if(value.Trim().Length == 0)
				{
					_key.SetRefTableName(null);
				}
				else
				{
					_key.SetRefTableName(IdentifierUtilities.ToCatalogName(value));
				}
			}
		}
		[DisplayName("KEYS_LIST_FKEY_BASE_TABLE_SCHEMA"),
		Editor(typeof(string), typeof(string)),
		ReadOnly(true),
		Category("KEYS_LIST_FKEY_SPECS"),
		Description("KEYS_LIST_FKEY_BASE_TABLE_SCHEMA_Desc")]
		public override string ForeignKeyTableSchema
		{
			get
			{
				return _key.GetRefSchema();
			}
			set
			{
				if(value == null)
				{
					_key.SchemaName = null;
				}
				else if(value.Trim().Length == 0)
				{
					_key.SchemaName = null;
				}
				else
				{
					_key.SchemaName = IdentifierUtilities.ToCatalogName(value);
				}
			}
		}
		
		[DisplayName("KEYS_LIST_ACTION_ON_UPDATE"),
		Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor)),
		ReadOnly(true),
		Category("KEYS_LIST_FKEY_SPECS"),
		Description("KEYS_LIST_ACTION_ON_UPDATE_Desc")]
		public override string ActionOnUpdate
		{
			get
			{
				return _key.GetUpdateAction();
			}
			set
			{
				if(value == null)
				{
					_key.SetUpdateAction(null);
				}
				else if(value.Trim().Length == 0)
				{
					_key.SetUpdateAction(null);
				}
				else
				{
					// Action text is normalized with the same ToCatalogName call used for
					// identifiers, so the stored action may differ in form from the text chosen in
					// the editor.
					_key.SetUpdateAction(IdentifierUtilities.ToCatalogName(value));
				}
			}
		}
		
		[DisplayName("KEYS_LIST_ACTION_ON_DELETE"),
		Description("KEYS_LIST_ACTION_ON_DELETE_Desc"),
		Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor)),
		ReadOnly(true),
		Category("KEYS_LIST_FKEY_SPECS")]
		public override string ActionOnDelete
		{
			get
			{
				return _key.GetDeleteAction();
			}
			set
			{
				if(value == null)
				{
					_key.SetDeleteAction(null);
				}
				else if(value.Trim().Length == 0)
				{
					_key.SetDeleteAction(null);
				}
				else
				{
					_key.SetDeleteAction(IdentifierUtilities.ToCatalogName(value));
				}
			}
		}
		public override Form QueryDialog(string whichProp)
		{
			// No property of this key opens a dialog, and null is returned for every whichProp.
			Form thisForm = null;
			return thisForm;
		}
		
		public override object QueryListBox(string whichProp)
		{
			object[] newValues;
			// whichProp is compared with the localized label loaded for KEYS_LIST_TYPE, so callers
			// must pass the display text rather than the resource key. A null whichProp throws
			// NullReferenceException.
			if(whichProp.Equals(CNLS.loadString("KEYS_LIST_TYPE")))
			{
				// The choices come back as localized text in the order primary, unique, foreign
				// key.
				newValues = new object[] 
				{
					CNLS.loadString("KEYS_LIST_PKEY"),
					CNLS.loadString("KEYS_LIST_UKEY"),
					CNLS.loadString("KEYS_LIST_FKEY")
				};
				return newValues;
			}
			else
			{
				// Every other property, including ActionOnUpdate and ActionOnDelete, gets null,
				// meaning this method offers no list for it.
				newValues = null;
				return newValues;
			}
		}
	}
}
