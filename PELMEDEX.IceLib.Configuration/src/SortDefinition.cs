/*
 * Immutable pairing of one property and a sort direction, checked when built: the direction must
 * be a defined ListSortDirection and the property must be registered as sortable for its enum
 * type. SupportedSortProperties lists the allowed properties from the same registry, and Clone
 * rebuilds through the constructor so both checks run again.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
	public class SortDefinition<TPropertyEnum> where TPropertyEnum : struct
	{
		public SortDefinition(TPropertyEnum sortProperty, ListSortDirection sortDirection)
		{
			// Enum.IsDefined rejects cast values such as (ListSortDirection)5, leaving only
			// Ascending and Descending.
			if (!Enum.IsDefined(typeof(ListSortDirection), sortDirection))
			{
				throw new ArgumentOutOfRangeException(CommonResourceStrings.InvalidEnumArgument());
			}
			if (!ConfigurationMetadataRegistry.IsSortProperty<TPropertyEnum>(sortProperty))
			{
				// The message is a localized format string filled in with the rejected property's
				// name.
				throw new NotSupportedException(string.Format(Localization.LoadStringWithThreadCulture("PROPERTY_NOT_ALLOWED_FOR_SORT_FORMAT"), sortProperty.ToString()));
			}
			this._SortProperty = sortProperty;
			this._SortDirection = sortDirection;
		}

		public TPropertyEnum SortProperty
		{
			get
			{
				return this._SortProperty;
			}
		}

		public ListSortDirection SortDirection
		{
			get
			{
				return this._SortDirection;
			}
		}

		public static ReadOnlyCollection<TPropertyEnum> SupportedSortProperties
		{
			get
			{
				return ConfigurationMetadataRegistry.GetSortProperties<TPropertyEnum>();
			}
		}

		public override string ToString()
		{
			return string.Format("[SortDefinition: Property='{0}', Direction='{1}']", this._SortProperty, this._SortDirection);
		}

		internal SortDefinition<TPropertyEnum> Clone()
		{
			return new SortDefinition<TPropertyEnum>(this.SortProperty, this.SortDirection);
		}

		private readonly TPropertyEnum _SortProperty;

		private readonly ListSortDirection _SortDirection;
	}
}
