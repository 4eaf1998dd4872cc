using System;
using System.Collections.Generic;

namespace PELMEDEX.Collections
{
	/// <summary>
	/// Summary description for NamedValueCollection.
	/// </summary>
	[Serializable]
	public class NamedValueCollection<T> : NotifyingList<NamedValue<T>>
	{
		#region Constructors
		/// <summary>
		/// Implicit Default XML Serialization constructor
		/// </summary>
		public NamedValueCollection()
		{
		}
		#endregion

		#region Explicit Properties
		/// <summary>
		/// Gets or sets a string value from this namevalue collection
		/// </summary>
		public T this[string name]
		{
			get
			{
				return FindValue(name);
			}
			set
			{
				// Entries with the same name are replaced, so the new value is the one Find returns.
				while (Remove(name))
				{
				}
				Add(name, value);
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Extension to the add operator that takes in the parameters for NameValue
		/// </summary>
		/// <param name="name">Name object</param>
		/// <param name="value">Value object</param>
		public void Add(string name, T value)
		{
			Add(new NamedValue<T>(name, value));
		}

		/// <summary>
		/// Finds a specific NameValue object within the list by reference
		/// </summary>
		/// <param name="namedValue">Named Object to find</param>
		/// <returns>Found NameValue object, or null if not found</returns>
		public NamedValue<T> Find(NamedValue<T> namedValue)
		{
			foreach (NamedValue<T> value in this)
			{
				// Reference identity is used, so an equal but separate instance is not found.
				if (ReferenceEquals(value, namedValue))
				{
					return value;
				}
			}
			return null;
		}

		/// <summary>
		/// Check for containment in the List Collection
		/// </summary>
		public bool Contains(string name)
		{
			return (Find(name) != null);
		}

		/// <summary>
		/// Finds a specific NameValue objects within the list using the name property
		/// </summary>
		/// <param name="name">Name object</param>
		/// <returns>Found NameValue object, or null if not found</returns>
		public NamedValue<T> Find(string name)
		{
			foreach (NamedValue<T> value in this)
			{
				// Matching ignores case and surrounding spaces, using the current culture. A null
				// name throws here.
				if (value.Name.ToLower().Trim().CompareTo(name.ToLower().Trim()) == 0)
				{
					return value;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds a specfic NameValue object based on the provided NameValue index
		/// </summary>
		/// <param name="namedValue">NameValue object</param>
		/// <returns>Found NameValue index, or -1 if not found</returns>
		public int FindIndex(NamedValue<T> namedValue)
		{
			// Like Find(string), this ignores case and surrounding spaces, and it finds the last
			// match.
			return FindIndex(namedValue.Name);
		}

		/// <summary>
		/// Finds a specific NameValue object using the name property
		/// </summary>
		/// <param name="name">Name object to find</param>
		/// <returns>Found NameValue index, or -1 if not found</returns>
		public int FindIndex(string name)
		{
			int foundIndex = Count - 1;

			while (foundIndex >= 0)
			{
				if (this[foundIndex].Name.ToLower().Trim().CompareTo(name.ToLower().Trim()) == 0)
				{
					break;
				}
				foundIndex--;
			}

			return foundIndex;
		}

		/// <summary>
		/// Finds a NameValue value using the name string
		/// </summary>
		/// <param name="name">Name of the found NameValue object</param>
		/// <returns>The found value.  Returns null if none found</returns>
		public T FindValue(string name)
		{
			NamedValue<T> rtnValue = Find(name);

			if (rtnValue != null)
			{
				return rtnValue.Value;
			}

            return default(T);
		}

		/// <summary>
		/// Updates the specified namevalue using the name property as the identifier
		/// </summary>
		/// <param name="namedValue">NamedValue to update</param>
		public bool Update(NamedValue<T> namedValue)
		{
			// The replacement goes to the end of the list, so the position changes and both
			// Removed and Added fire.
			var found = FindIndex(namedValue);

			if (found >= 0)
			{
				this.RemoveAt(found);
				this.Add(namedValue);
				return true;
			}

		    return false;
		}

		/// <summary>
		/// Remove the first named value node that matches this namedValue.
		/// </summary>
		/// <param name="namedValue">namedValue to remove</param>
		public bool Remove(NamedValue<T> namedValue)
		{
			// The match is by name, and the last match is removed, not the first.
			return Remove(namedValue.Name);
		}

		/// <summary>
		/// Remove the first element that matches the name given
		/// </summary>
		public bool Remove(string name)
		{

			// The name is compared as in Contains(string), ignoring case and spaces.
			int foundIndex = FindIndex(name);

			if (foundIndex >= 0)
			{
				this.RemoveAt(foundIndex);
				return true;
			}

		    return false;
		}

		#endregion
	}
}
