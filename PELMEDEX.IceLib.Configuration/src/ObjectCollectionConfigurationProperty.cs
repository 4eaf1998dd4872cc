using System;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Configuration.Validators;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// A configuration property that holds a collection of child configuration objects.
	/// </summary>
	///<typeparam name="TPropertyEnum">The type of all properties.</typeparam>
	///<typeparam name="TValue">The type this property contains.</typeparam>
	///<typeparam name="TChildPropertyEnum">The type of the child properties.</typeparam>
	internal class ObjectCollectionConfigurationProperty<TPropertyEnum, TValue, TChildPropertyEnum> : GeneralConfigurationProperty<TPropertyEnum, Collection<TValue>> where TValue : EditableListConfigurationObject<TChildPropertyEnum> where TChildPropertyEnum : struct where TPropertyEnum : struct
	{
		/// <summary>
		/// Set only by CalculateCollectionSize; it does not follow later changes to the collection.
		/// </summary>
		private int _CollectionCount;

		private void RegisterValueDefinedProvider()
		{
			// Property defined provider allows children to tell the parent it has changed.
			var valueDefinedProvider = Value as IValueDefinedProvider;
			if (valueDefinedProvider != null)
				valueDefinedProvider.Register(this);
		}

		/// <summary>
		/// This represents an ObjectCollectionConfigurationProperty.
		/// </summary>
		///<param name="propertyEnum">The property this property represents.</param>
		///<param name="propertyId">The config property name of this property.</param>
		internal ObjectCollectionConfigurationProperty(TPropertyEnum propertyEnum, string propertyId) : base(propertyEnum, propertyId)
		{
			// Starts with an empty collection so Value is never null and children can report
			// changes.
			ForceDefaultInitialValue(new PropertyValueCollection<TValue>());
			// Registration runs after Value is set; a collection that does not implement
			// IValueDefinedProvider is not registered.
			RegisterValueDefinedProvider();
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		///<param name="copy">The ObjectCollectionConfigurationProperty to copy.</param>
		protected ObjectCollectionConfigurationProperty(ObjectCollectionConfigurationProperty<TPropertyEnum, TValue, TChildPropertyEnum> copy) : base(copy)
		{
			RegisterValueDefinedProvider();
		}

		/// <summary>
		/// This represents an ObjectCollectionConfigurationProperty.
		/// </summary>
		///<param name="propertyEnum">The property this property represents.</param>
		///<param name="propertyId">The config property name of this property.</param>
		///<param name="propertyConverter">The converter to use on this property.</param>
		internal ObjectCollectionConfigurationProperty(TPropertyEnum propertyEnum, string propertyId, IPropertyConverter<Collection<TValue>> propertyConverter) : base(propertyEnum, propertyId, propertyConverter)
		{
			RegisterValueDefinedProvider();
		}

		///<summary>
		/// Clones this class.
		///</summary>
		///<returns>A clone of this class.</returns>
		internal override object CloneImpl()
		{
			return new ObjectCollectionConfigurationProperty<TPropertyEnum, TValue, TChildPropertyEnum>(this);
		}

		/// <summary>
		/// Returns true if anything within this property has changed.
		/// </summary>
		/// <param name="originalVersion">The previous value of this property.</param>
		/// <returns>True if anything within this property has changed.</returns>
		internal override bool HasChanged(object originalVersion)
		{
			// A change in count or order counts as a change even if no child reports Changed.
			if (!Equals(originalVersion))
				return true;
			// Same children in the same order, but an edited child still marks the property
			// changed.
			return Value.Any(child => child.Changed);
		}

		/// <summary>
		/// Returns true if this ObjectCollectionConfigurationProperty is equal to another.
		/// </summary>
		///<param name="obj">The other ObjectCollectionConfigurationProperty.</param>
		///<returns>True if this ObjectCollectionConfigurationProperty is equal to another.</returns>
		public override bool Equals(object obj)
		{
			// Compares by position, so the same children in another order are not equal.
			var other = obj as ObjectCollectionConfigurationProperty<TPropertyEnum, TValue, TChildPropertyEnum>;
			if (other != null)
			{
				int valueCount = other.Value.Count;
				if (valueCount != Value.Count)
					return false;
				for (int i = 0; i < valueCount; i++)
				{
					var childConfigurationObject = Value[i];
					var otherChildConfigurationObject = other.Value[i];
					if (!childConfigurationObject.Equals(otherChildConfigurationObject))
						return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns what this object's hash code is.
		/// </summary>
		///<returns>What the hash code of this object is.</returns>
		public override int GetHashCode()
		{
			// Uses the base hash, which does not follow the element-wise Equals above.
			return base.GetHashCode();
		}

		/// <summary>
		/// Overridden. Tests validity of the property.
		/// </summary>
		///<param name="failedValidator">The failed validator if this check fails.</param>
		///<returns><b>true</b> if valid, otherwise <b>false</b></returns>
		internal override bool IsValidImpl(out Validator failedValidator)
		{
			// Stops at the first invalid child and reports its validator; an empty collection is
			// valid.
			foreach (var configObject in Value)
			{
				if (!configObject.IsValid(out failedValidator))
					return false;
			}

			failedValidator = null;
			return true;
		}

		/// <summary>
		/// Stores the current number of items in the collection.
		/// </summary>
		public void CalculateCollectionSize()
		{
			_CollectionCount = Value.Count;
		}
	}
}
