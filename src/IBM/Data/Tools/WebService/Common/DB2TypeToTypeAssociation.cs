using System;
using System.Collections;
using IBM.Data.DB2;

namespace IBM.Data.Tools.WebService.Common
{
	/// <summary>
	/// This class is a dictionary-based mapping between
	/// DB2Type and corresponding System Type.
	/// </summary>
	public class DB2TypeToTypeAssociation : System.Collections.DictionaryBase
	{
		public DB2TypeToTypeAssociation() : base()
		{
		}

		/// <summary>
		/// This is the default indexer used for setting/retrieving
		/// values from the collection.
		/// </summary>
		public virtual System.Type this[DB2Type key]
		{
			get
			{
				// Throws InvalidCastException if the stored value is not a System.Type; returns
				// null when the key is absent.
				return (System.Type)Dictionary[key];
			}
			set
			{
				Dictionary[key] = value;
			}
		}

		/// <summary>
		/// Add an entry to the collection.
		/// </summary>
		public virtual void Add(DB2Type key, System.Type value)
		{
			// DictionaryBase throws ArgumentException when the key is already present; use the
			// indexer to overwrite.
			Dictionary.Add (key, value);
		}

		/// <summary>
		/// Return true if and only if the collection contains 
		/// an entry with the specified key.
		/// </summary>
		public virtual bool Contains(DB2Type key)
		{
			return Dictionary.Contains(key);
		}

		/// <summary>
		/// Return true if and only if the collection contains 
		/// an entry with the specified key.
		/// </summary>
		public virtual bool ContainsKey(DB2Type key)
		{
			// Same check as Contains, kept so callers can use either name.
			return Dictionary.Contains(key);
		}

		/// <summary>
		/// Return true if and only if the collection contains 
		/// an entry with the specified value.
		/// </summary>
		public virtual bool ContainsValue(System.Type value)
		{
			System.Type current = null;
			bool found = false;

			IEnumerator enumerator = Dictionary.Values.GetEnumerator ();
			while (enumerator.MoveNext ())
			{
				current = (System.Type)enumerator.Current;
				// Compares references, not Equals, so only the identical Type instance counts as
				// found; a null value matches a null entry.
				if ((object)current == (object)value)
				{
					found = true;
					break;
				}
			}

			return found;
		}

		/// <summary>
		/// Remove the entry with the specified key.
		/// </summary>
		public virtual void Remove(DB2Type key)
		{
			Dictionary.Remove (key);
		}

		/// <summary>
		/// Get a collection containing the set of keys.
		/// </summary>
		public virtual System.Collections.ICollection Keys	
		{    
			get
			{
				return Dictionary.Keys;
			}
		}

		/// <summary>
		/// Get a collection containing the list of values
		/// </summary>
		public virtual System.Collections.ICollection Values	
		{    
			get 
			{
				return Dictionary.Values;
			}
		}
	}

}
