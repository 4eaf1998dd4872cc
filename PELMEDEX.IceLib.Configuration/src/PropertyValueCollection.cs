using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace PELMEDEX.IceLib.Configuration {
	/// <summary>
	/// Overrides standard collections to add in modified and deleted flag to detect differences
	/// </summary>
	internal class PropertyValueCollection<TValue> : Collection<TValue>,
		IEditable, IEditableViaProxy, IDeepCloneable, IValueDefinedProvider, IConfigurationPropertyListener {

		#region Private Members

		/// <summary>Contains items added by a user</summary>
		private readonly Collection<TValue> _AddedItems;
		/// <summary>Contains the items removed by a user</summary>
		private readonly Collection<TValue> _RemovedItems;

		/// <summary>Instance of the IValueDefinedListener</summary>
		private IValueDefinedListener _ValueDefinedListener;
		/// <summary>Instance of the IConfigurationPropertyProvider</summary>
		private IConfigurationPropertyProvider _ConfigurationPropertyProvider;

		/// <summary>Class that tells whether an instance is editable or not</summary>
		private readonly EditableViaProxy _EditableViaProxy = new EditableViaProxy();
#endregion

		/// <summary>
		/// Default constructor
		/// </summary>
		public PropertyValueCollection() {
			// The added and removed lists start empty, so only edits made after construction are
			// reported as changes.
			_AddedItems = new Collection<TValue>();
			_RemovedItems = new Collection<TValue>();
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="copy"></param>
		public PropertyValueCollection(PropertyValueCollection<TValue> copy) {

			_AddedItems = new Collection<TValue>();
			_RemovedItems = new Collection<TValue>();

			// Copy items, use deep clone if it's a deep cloneable object
			foreach(TValue item in copy.Items) {
				// It's a deep clonable object, make a clone of it and track it
				if(item is IDeepCloneable) {
					// Clonable items are copied as clones so edits to the copy do not reach the
					// source's items. AddUntracked keeps the copied contents out of AddedItems, so
					// the new collection starts with no pending changes, whatever the source had
					// tracked.
					AddUntracked((TValue)((IDeepCloneable)item).Clone());
					continue;
				}

				AddUntracked(item);
			}

			SignalValueChanged();
		}

		#region Internal Methods


		/// <summary>
		/// Adds a value to the collection without marking this as a user modifed property
		/// </summary>
		/// <param name="item"></param>
		public void AddUntracked(TValue item) {
			// This calls the base InsertItem directly, which skips the read-only, create-only and
			// editability checks and the change tracking. The listener is still notified.
			SignalValueChanged();
			base.InsertItem(Items.Count, item);
		}

		/// <summary>
		/// Removes a value from the collection without marking this as a user modified property
		/// </summary>
		/// <param name="index"></param>
		public void RemoveUntracked(int index) {
			// Skips the restriction checks and tracking, like AddUntracked. The index must be in
			// range, or the base call throws.
			SignalValueChanged();
			base.RemoveItem(index);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Contains all the added items to this collection.
		/// NOTE: May contain duplicates
		/// </summary>
		public ReadOnlyCollection<TValue> AddedItems {
			// A new read-only wrapper is built on each call. It is a live view, so later edits
			// show through it.
			get { return new ReadOnlyCollection<TValue>(_AddedItems); }
		}

		/// <summary>
		/// Contains all the removed items from this collection.
		/// </summary>
		public ReadOnlyCollection<TValue> RemovedItems {
			get { return new ReadOnlyCollection<TValue>(_RemovedItems); }
		}

		#endregion

		#region Base Overridden Methods

		protected override void InsertItem(int index, TValue item) {
			// The checks run before anything else, so a refused edit throws with the listener not
			// notified, nothing tracked and the contents unchanged.
			CheckReadOnlyCreateOnly();

			_EditableViaProxy.ThrowIfNotEditable();

			SignalValueChanged();

			// Copy edit status to this object if we can
			EditableViaProxy.CopyEditableProxyToObject(_EditableViaProxy, item);

			// Tracking runs before the base insert. Inserting an item equal to one in RemovedItems
			// cancels that removal instead of recording an addition.
			TrackInsert(item);
			base.InsertItem(index, item);
		}

		protected override void SetItem(int index, TValue item) {
			CheckReadOnlyCreateOnly();

			_EditableViaProxy.ThrowIfNotEditable();

			SignalValueChanged();

			// Copy edit status to this object if we can
			EditableViaProxy.CopyEditableProxyToObject(_EditableViaProxy, item);

			// A replacement counts as removing the old item and inserting the new one. For
			// example, after Add(X) and then setting that slot to Y, AddedItems holds only Y,
			// because the removal of X cancels its own addition.
			TrackRemove(Items[index]);
			TrackInsert(item);
			base.SetItem(index, item);
		}

		protected override void ClearItems() {
			CheckReadOnlyCreateOnly();

			_EditableViaProxy.ThrowIfNotEditable();

			SignalValueChanged();

			// Each current item is tracked as removed. Items added since tracking began drop out
			// of AddedItems instead of showing as removals.
			foreach(TValue item in Items)
				TrackRemove(item);
			base.ClearItems();
		}

		protected override void RemoveItem(int index) {
			CheckReadOnlyCreateOnly();

			_EditableViaProxy.ThrowIfNotEditable();

			SignalValueChanged();

			TrackRemove(Items[index]);
			base.RemoveItem(index);
		}

		#endregion

		/// <summary>
		/// Removes the inserted item from the removed list or adds it to the inserted list
		/// </summary>
		/// <param name="item"></param>
		private void TrackInsert(TValue item) {
			// Contains and Remove use Equals. With duplicates, only the first matching entry is
			// taken out, so one insert cancels only one earlier removal.
			if(_RemovedItems.Contains(item))
				_RemovedItems.Remove(item);
			else
				_AddedItems.Add(item);
		}

		/// <summary>
		/// Removes the removed item from the added list or adds it to the removed list
		/// </summary>
		private void TrackRemove(TValue item) {
			// Removing an item that was added, then don't track it in the collection
			if(_AddedItems.Contains(item))
				_AddedItems.Remove(item);
			else
				_RemovedItems.Add(item);
		}

		#region Equality and Hashing

		/// <summary>
		/// Deep equal check
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj) {
			// Quick ref equal check
			if(Object.ReferenceEquals(this, obj))
				return true;

			// Other not a collection?
			PropertyValueCollection<TValue> other = obj as PropertyValueCollection<TValue>;
			if(other == null)
				return false;

			// Quick counts equal check
			int count = Count;
			if(count != other.Count)
				return false;

			// Deep equal check each element
			for(int index = 0; index < count; index++) {
				// Items are compared by position, so the same items in a different order count as
				// unequal.
				TValue thisVal = Items[index];
				TValue otherVal = other.Items[index];

				if(thisVal == null) {
					if(otherVal != null)
						return false;
				} else {
					if(!thisVal.Equals(otherVal))
						return false;
				}
			}

			// Passed all checks, deemed equal
			return true;
		}

		/// <summary>
		/// Returns the item count as the hash code
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode() {
			// The hash is the count. Any two equal collections have the same count, so the hash
			// stays consistent with Equals, though collections of the same size always collide.
			int hashCode = Count;

			return hashCode;
		}

		#endregion

		#region IEditable Inherited Members

		/// <summary>
		/// Returns whether this is editable or not
		/// </summary>
		public bool IsEditable {
			get { return _EditableViaProxy.IsEditable; }
		}

		#endregion

		#region IEditableViaProxy Inherited Members

		IEditable IEditableViaProxy.EditableProxy {
			get { return _EditableViaProxy.EditableProxy; }
			set {
				// The proxy is pushed to the existing items here. Items inserted or set later get
				// it in InsertItem and SetItem.
				_EditableViaProxy.EditableProxy = value;
				
				// Go through each item and assign the editable proxy
				foreach(TValue item in Items)
					EditableViaProxy.CopyEditableProxyToObject(_EditableViaProxy, item);
			}
		}

		#endregion

		#region IDeepCloneable Inherited Members

		object IDeepCloneable.Clone() {
			return new PropertyValueCollection<TValue>(this);
		}

		#endregion

		/// <summary>
		/// Returns a string the represents the collection
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			StringBuilder builder = new StringBuilder("[");

			// The flag is false until the first item is written, so no comma comes before it. For
			// example, a, null and b give "['a','<null>','b']".
			bool first = false;
			foreach(TValue val in Items) {
				if(first)
					builder.Append(",'");
				else
					builder.Append("'");

				// Append value or '<null>'
				builder.Append(val != null ? val.ToString() : "<null>");
				builder.Append("'");

				first = true;
			}

			builder.Append("]");
			return builder.ToString();
		}

		#region Implementation of IValueDefinedProvider

		/// <summary>
		/// Registers a listener of value defined events
		/// </summary>
		/// <param name="listener"></param>
		void IValueDefinedProvider.Register(IValueDefinedListener listener) {
			_ValueDefinedListener = listener;
		}

		/// <summary>
		/// Signals that a value has changed
		/// </summary>
		private void SignalValueChanged() {
			if(_ValueDefinedListener != null)
				_ValueDefinedListener.ValueChanged();
		}

		#endregion

		#region Implementation of IConfigurationPropertyListener

		/// <summary>
		/// Registers a property provider
		/// </summary>
		/// <param name="configurationPropertyProvider">Configuration property provider</param>
		void IConfigurationPropertyListener.RegisterProvider(IConfigurationPropertyProvider configurationPropertyProvider) {
			_ConfigurationPropertyProvider = configurationPropertyProvider;
		}

		/// <summary>
		/// Throws an exception if it is a read-only or create-only property
		/// </summary>
		private void CheckReadOnlyCreateOnly() {
			// Without a registered provider, no modify restriction applies.
			if(_ConfigurationPropertyProvider == null)
				return;

			// CreateOnly allows edits only while the owning object is still new. ReadOnly and
			// ReadOnlyForceSend always refuse them.
			if(_ConfigurationPropertyProvider.ModifyRestrictionType == PropertyModifyRestrictionType.ReadOnly ||
			   _ConfigurationPropertyProvider.ModifyRestrictionType == PropertyModifyRestrictionType.ReadOnlyForceSend ||
			   ((_ConfigurationPropertyProvider.ModifyRestrictionType == PropertyModifyRestrictionType.CreateOnly) &&
			    (!_ConfigurationPropertyProvider.IsNewObject)))
				throw new NotSupportedException(Localization.LoadStringWithThreadCulture("PROPERTY_SET_NOT_ALLOWED_READONLY"));
		}

		#endregion
	}
}
