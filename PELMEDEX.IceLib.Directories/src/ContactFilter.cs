using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;
using Conversions = PELMEDEX.IceLib.Internal.Conversions;
using System.Text.RegularExpressions;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Directories
{
	/// <summary>
	/// Defines an individual group of item in the contact query expression.
	/// </summary>
	public class ContactFilterGroup : ContactFilterItem
	{
		//
		// Private members.
		//
		/// <summary>
		/// Contains the list of filter items. 
		/// </summary>
		private readonly ReadOnlyCollection<ContactFilterItem> _FilterItems;

		/// <summary>
		/// When true, the group returns true if any of the filter items match.
		/// When false, the group returns true if all of the filter items match.
		/// </summary>
		private readonly bool _MatchAny = true;
		//
		// Constructors
		//
		/// <summary>
		/// Creates the instance with the specified list of filter items.
		/// </summary>
		/// <param name="filterItems">The items that the group will evaluate.</param>
		/// <param name="matchAny">When true, the group returns true if any of the filter items match.
		/// When false, the group returns true if all of the filter items match.</param>
		public ContactFilterGroup(IList<ContactFilterItem> filterItems, bool matchAny)
		{
			// Parameter check.
			Guard.ArgumentNotNull(filterItems, "filterItems");

			// The list is wrapped, not copied, so later changes to the caller's list show through
			// FilterItems.
			_FilterItems = new ReadOnlyCollection<ContactFilterItem>(filterItems);
			_MatchAny = matchAny;
		}

		//
		// Public Properties
		//

		/// <summary>
		/// Gets the item collection.
		/// </summary>
		/// <value>The collection of items that the group will evaluate.</value>
		public ReadOnlyCollection<ContactFilterItem> FilterItems { get { return _FilterItems; } }

		/// <summary>
		/// Gets when true, the group returns true if any of the filter items match.
		/// When false, the group returns true if all of the filter items match.
		/// </summary>
		/// <value>The behavior of the group.</value>
		public bool MatchAny { get { return _MatchAny; } }

		//
		// Internal methods
		//

		/// <summary>
		/// Tests if the contactEntry matches this filter item.
		/// The entries conditions specified in the FilterItems property are evaluated.
		/// </summary>
		/// <param name="contactEntryImpl">The entry being evaluated.</param>
		/// <returns>Returns true or false, indicating if the contact item matched the filter item.</returns>
		internal override bool MatchesFilterItem(ContactEntryImpl contactEntryImpl)
		{
			// If any match is wanted and one is found return true.
			if (_MatchAny == true)
			{
				// Short-circuits on the first match; an empty group with MatchAny set never
				// matches.
				foreach (ContactFilterItem item in _FilterItems)
				{
					if (item.MatchesFilterItem(contactEntryImpl))
					{
						return true;
					}
				}

				// Nothing matched
				return false;
			}

			// Else all must be matched ot return true
			foreach (ContactFilterItem item in _FilterItems)
			{
				// Short-circuits on the first failure; an empty group with MatchAny cleared always
				// matches.
				if (!item.MatchesFilterItem(contactEntryImpl))
				{
					return false;
				}
			}

			return true;

		}
	}

	#region ContactFilterMatch
	/// <summary>
	/// Defines an individual item in the contact query expression.
	/// </summary>
	public class ContactFilterMatch : ContactFilterItem
	{
		//
		// Private members
		//

		/// <summary>
		/// Contains the property to be filtered.
		/// </summary>
		private readonly ContactProperty _Property;

		/// <summary>
		/// Contains the type of comparison operation.
		/// </summary>
		private readonly ContactFilterType _FilterType;

		/// <summary>
		/// Contains the list of expression used to match values from contact entries.
		/// </summary>
		private readonly ReadOnlyCollection<string> _FilterExpressions;

		//
		// Constructors
		//

		/// <summary>
		/// Creates a new instance with the specified property, type, and filter expression.
		/// </summary>
		/// <param name="property">The field to filter.</param>
		/// <param name="filterType">The type of comparison operation.</param>
		/// <param name="filterExpression">The expression to match.</param>
		public ContactFilterMatch(ContactProperty property, ContactFilterType filterType, string filterExpression)
		{
			// Parameter checks.
			if (property == ContactProperty.AccessRights && filterType == ContactFilterType.Wildcards)
			{
				// Access rights are bit flags, so a wildcard pattern has no meaning for them and
				// is refused up front.
				throw new ArgumentException(string.Format(Localization.LoadStringWithThreadCulture("INVALID_PARAMETER_VALUE_ERROR"), "filterType"));
			}

			// Set the references for internal use.
			_Property = property;
			_FilterType = filterType;

			// Convert a single string to a collection
			Collection<string> expressions = new Collection<string>();
			// A null expression is stored as is, so matching later hands null to string
			// comparison.
			expressions.Add(filterExpression);
			_FilterExpressions = new ReadOnlyCollection<string>(expressions);
		}

		/// <summary>
		/// Creates a new instance with the specified property, type, and filter expressions.
		/// </summary>
		/// <param name="property">The field to filter.</param>
		/// <param name="filterType">The type of comparison operation.</param>
		/// <param name="filterExpressions">A list of expressions to match against.</param>
		public ContactFilterMatch(ContactProperty property, ContactFilterType filterType, IList<string> filterExpressions)
		{
			// Parameter checks.
			if (property == ContactProperty.AccessRights && filterType == ContactFilterType.Wildcards)
			{
				throw new ArgumentException(string.Format(Localization.LoadStringWithThreadCulture("INVALID_PARAMETER_VALUE_ERROR"), "filterType"));
			}

			// Set the references for internal use.
			_Property = property;
			_FilterType = filterType;
			// The caller's list is wrapped, not copied, and a null list is not checked here.
			_FilterExpressions = new ReadOnlyCollection<string>(filterExpressions);
		}

		//
		// Public properties
		//

		/// <summary>
		/// Gets the property being evaluated by the filter.
		/// </summary>
		/// <value>The property being evaluated by the filter.</value>
		public ContactProperty Property { get { return _Property; } }

		/// <summary>
		/// Gets the filter expression.
		/// </summary>
		/// <value>The expression that the specified contact property will be compared to.</value>
		public ReadOnlyCollection<string> FilterExpressions { get { return _FilterExpressions; } }

		/// <summary>
		/// Gets the comparison type.
		/// </summary>
		/// <value>The type of comparison that will be done for the specified contact property.</value>
		public ContactFilterType FilterType { get { return _FilterType; } }

		/// <summary>
		/// Gets the filter expressions, but guaranteed to be in a pear5 compatible format.
		/// </summary>
		internal ReadOnlyCollection<string> FilterExpressionsForWire
		{
			get 
			{ 
				//
				// For pearl 5 compat, need to convert the lookup string.
				//
				if (this.FilterType == ContactFilterType.Wildcards)
				{
					// Only wildcard expressions are converted for the wire; every other filter
					// type returns the stored collection unchanged.
					List<string> newFilterExpressions = new List<string>(_FilterExpressions.Count);
					foreach (string expr in _FilterExpressions)
					{
						newFilterExpressions.Add(Conversions.GetPerl5CompatibleLookupString(expr).ToString());
					}
					return newFilterExpressions.AsReadOnly();
				}

				return _FilterExpressions;
			}
		}

		//
		// Internal methods
		//

		/// <summary>
		/// Tests if the contactEntry matches this filter item.
		/// The Filter properties are evaluated.
		/// </summary>
		/// <param name="contactEntryImpl">The entry being evaluated.</param>
		/// <returns>Returns true or false, indicating if the contact item matched the filter item.</returns>
		internal override bool MatchesFilterItem(ContactEntryImpl contactEntryImpl)
		{
			// The property decides how the field is read: phone fields compare their display
			// string, access rights compare as flags, and workgroups and skills match on any
			// element.
			switch (_Property)
			{
				// All the phone fields.
				case ContactProperty.BusinessPhone:
				case ContactProperty.BusinessPhone2:
				case ContactProperty.HomePhone2:
				case ContactProperty.MobilePhone:
				case ContactProperty.Fax:
				case ContactProperty.Pager:
				case ContactProperty.AssistantPhone:
				case ContactProperty.HomePhone:
				case ContactProperty.VoicemailLocation:
					return PhoneNumberCompare(contactEntryImpl.GetPhoneNumberField(_Property));

				case ContactProperty.AccessRights:
					return AccessRightsCompare(contactEntryImpl.GetAccessRightsField(_Property));
				case ContactProperty.Workgroups:
					return StringCollectionCompare(contactEntryImpl.GetStringCollectionField(_Property));
				case ContactProperty.Skills:
					return StringCollectionCompare(contactEntryImpl.GetStringCollectionField(_Property));

				default:
					// Every other property is compared as a plain string field.
					return FilterStringCompare(contactEntryImpl.GetStringField(_Property));
			}


		}

	


		/// <summary>
		/// Compares a ContactEntry phone number against the filters specified in the FilterExpressions property.
		/// The DisplayNumber is evaluated.
		/// </summary>
		/// <param name="phoneNumber">The phone number from the contact entry.</param>
		/// <returns>Returns true or false, indicating if the phone number matched the filter item.</returns>
		private bool PhoneNumberCompare(DirectoryPhoneNumber phoneNumber)
		{
			return FilterStringCompare(phoneNumber.DisplayString);
		}

		/// <summary>
		/// Compares a ContactEntry string field against the filters specified in the FilterExpressions property.
		/// </summary>
		/// <param name="fieldVal">The field value from the contact entry.</param>
		/// <returns>Returns true or false, indicating if the field matched the filter expression.</returns>
		private bool FilterStringCompare(string fieldVal)
		{
			bool matched = false;
			switch (this._FilterType)
			{
				case ContactFilterType.Exact:
				{
					foreach (String filter in _FilterExpressions)
					{
						// Exact matching ignores case, and any one expression is enough.
						matched = (String.Compare(fieldVal, filter, true) == 0);
						if (matched)
							break;
					}
					break;
				}

				case ContactFilterType.Prefix:
				{
					foreach (String filter in _FilterExpressions)
					{
						// Prefix matching ignores case; a null culture means the current culture
						// is used.
						matched = fieldVal.StartsWith(filter, true, null);
						if (matched)
							break;
					}
					break;
				}

				case ContactFilterType.Exists:
				{
					// Exists and Empty ignore the expressions and test only the field length.
					matched = fieldVal.Length > 0;
					break;
				}

				case ContactFilterType.Empty:
				{
					matched = fieldVal.Length == 0;
					break;
				}

				case ContactFilterType.Wildcards:
				{
					// Each expression is converted to a Regex on every call, and the first hit
					// stops the loop.
					foreach (String filter in _FilterExpressions)
					{
						Regex re = Conversions.ConvertLookupStringToRegex(filter);
						matched = re.IsMatch(fieldVal);
						if (matched)
							break;
					}
					break;
				}
			}

			// A filter type with no case here, for example one added later, never matches.
			return matched;
		}

		
		/// <summary>
		/// Compares a ContactEntry AccessRights field against the filters specified in the FilterExpressions property.
		/// </summary>
		/// <param name="rights">The AccessRights from the contact entry.</param>
		/// <returns>Returns true or false, indicating if the AccessRights matched the filter expression.</returns>
		private bool AccessRightsCompare(ContactAccessRights rights)
		{
			bool matched = false;
			switch (this._FilterType)
			{
				case ContactFilterType.Exact:
				{
					foreach (String filter in _FilterExpressions)
					{
						uint filterBitFlags = 0;
						// A value that does not parse leaves the flags at 0, which is then
						// converted like any other value.
						uint.TryParse(filter, out filterBitFlags);
						ContactAccessRights filterRights = ContactEntryImpl.ConvertToAccessRights(filterBitFlags);
						matched = (rights == filterRights);
						if (matched)
							break;
					}
					break;
				}

				case ContactFilterType.Prefix:
				{
					foreach (String filter in _FilterExpressions)
					{
						uint filterBitFlags = 0;
						uint.TryParse(filter, out filterBitFlags);
						ContactAccessRights filterRights = ContactEntryImpl.ConvertToAccessRights(filterBitFlags);
						// Prefix on access rights means any shared bit: with rights of 5 and a
						// filter of 4, the AND is 4 and the entry matches.
						matched = (rights & filterRights) > 0;
						if (matched)
							break;
					}
					break;
				}

				case ContactFilterType.Exists:
				{
					matched = (rights != ContactAccessRights.None);
					break;
				}

				case ContactFilterType.Empty:
				{
					matched = (rights == ContactAccessRights.None);
					break;
				}
			}

			return matched;
		}

		/// <summary>
		/// Compares an array from ContactEntry against the filters specified in the FilterExpressions property.
		/// The entry is considered to match as soon as there is a match of any element in the collection.
		/// </summary>
		/// <param name="collection">The collection to evaluate.</param>
		/// <returns>Returns true or false, indicating if the there was a match on the list.</returns>
		private bool StringCollectionCompare(ReadOnlyCollection<string> collection)
		{
			bool matched = false;

			// An empty collection never matches, even when the filter type is Empty.
			foreach (string element in collection)
			{
				if (FilterStringCompare(element))
				{
					matched = true;
					break;
				}
			}

			return matched;
		}
	}
	#endregion

	/// <summary>
	/// Defines a field and direction that will be used to sort retrieved contacts.
	/// </summary>
	public class ContactSortItem
	{
		//
		// Private Members
		//
		
		/// <summary>
		/// Contains the property to sort by.
		/// </summary>
		private readonly ContactProperty _Property;

		/// <summary>
		/// Contains the value indicating the sort direction.
		/// </summary>
		private readonly System.ComponentModel.ListSortDirection _SortDirection;

		//
        // Constructors
        //

		/// <summary>
		/// Creates a new instance with the specified sorting parameters.
		/// </summary>
		/// <param name="property">The contact property to sort by.</param>
		/// <param name="sortDirection">The sort direction.</param>
		public ContactSortItem(ContactProperty property, System.ComponentModel.ListSortDirection sortDirection)
		{
			_Property = property;
			_SortDirection = sortDirection;
		}

		//
		// Public properties
		//

		/// <summary>
		/// Gets the property to sort by.
		/// </summary>
		/// <value>The field used to sort the contacts retrieved.</value>
		public ContactProperty Property { get { return _Property; } }

		/// <summary>
		/// Gets the sort direction.
		/// </summary>
		/// <value>The direction used to sort the contacts retrieved.</value>
		public System.ComponentModel.ListSortDirection SortDirection { get { return _SortDirection; } }
	}
}
