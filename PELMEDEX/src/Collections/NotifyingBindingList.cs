/*
 * Adapts NotifyingList<T> to data binding by implementing IBindingList, ITypedList and
 * IRaiseItemChangedEvents explicitly, so those members are reachable only through a cast to the
 * interface. Sorting orders items with a property comparer, reverses them for descending order and
 * then raises one Reset notification. Searching scans the items in order, reads the property by
 * reflection and compares values with Match. Binding property descriptors come from the element
 * type, or for a nested list from an XmlInclude type on the last accessor, and
 * GetPropertyDescriptorCollection then filters and wraps them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELMEDEX.Collections {
    /// <summary>
    /// A notifying <see cref="IList{T}"/> that supports the binding infrastructure.
    /// </summary>
    /// <typeparam name="T">Any non-nested type, or a type with a public no-parameter constructor.</typeparam>
    [Obsolete("Use ListBase instead.", false)]
    [Serializable()]
    public class NotifyingBindingList<T> : NotifyingList<T>, IBindingList, ITypedList, IRaiseItemChangedEvents
    {
        /// <summary>
        /// Private and not assigned anywhere in this class, so it keeps its default false and
        /// binding clients are told that items do not raise their own change events.
        /// </summary>
        private bool m_RaisesItemChangedEvents;
        private ListChangedEventHandler m_OnListChanged;
        private bool m_IsSorted;
        private ListSortDirection m_ListSortDirection;
        private PropertyDescriptor m_SortProperty;
        /// <summary>
        /// Element type used for reflection by AddNew, Find and GetItemProperties; it is fixed to
        /// typeof(T), so the runtime types of individual items are not consulted.
        /// </summary>
        private Type m_FinalType = typeof(T);
        /// <summary>
        /// One shared Reset argument object that ApplySort reuses; the index is -1 because a Reset
        /// carries no position.
        /// </summary>
        private ListChangedEventArgs m_ResetEvent = new ListChangedEventArgs(ListChangedType.Reset, -1);
        private bool m_AllowEdit = true;

        /// <summary>
        /// Initializes a new instance of <see cref="NotifyingBindingList{T}"/>.
        /// </summary>
        public NotifyingBindingList() : base()
        {
        }

        /// <summary>
        /// Raises the <see cref="IBindingList.ListChanged"/> event.
        /// </summary>
        /// <param name="ev">The <see cref="ListChangedEventArgs"/> for the event.</param>
        /// <remarks>This rasises the <see cref="IBindingList.ListChanged"/> event by invoking its delegate.</remarks>
        protected virtual void OnListChanged(ListChangedEventArgs ev)
        {
            // The field stays null until a handler subscribes, so with no listeners nothing is
            // invoked.
            if (m_OnListChanged != null)
            {
                m_OnListChanged(this, ev);
            }
        }

        #region " IBindingList Members "

        /// <summary>
        /// Explicit event backed by m_OnListChanged; OnListChanged is the only place that invokes
        /// it.
        /// </summary>
        event ListChangedEventHandler IBindingList.ListChanged
        {
            add
            {
                m_OnListChanged += value;
            }

            remove
            {
                m_OnListChanged -= value;
            }
        }

        bool IBindingList.AllowEdit
        {
            get
            {
                return m_AllowEdit;
            }
        }

        bool IBindingList.AllowNew
        {
            get
            {
                return true;
            }
        }

        bool IBindingList.AllowRemove
        {
            get
            {
                return true;
            }
        }

        bool IBindingList.SupportsChangeNotification
        {
            get
            {
                return true;
            }
        }

        bool IBindingList.SupportsSearching
        {
            get
            {
                return true;
            }
        }

        bool IBindingList.SupportsSorting
        {
            get
            {
                return true;
            }
        }

        object IBindingList.AddNew()
        {
            // T must have a public parameterless constructor; otherwise GetConstructor yields null
            // and this line throws. For the non-generic subclass, T is object, so a plain new
            // object is added.
            T newItem = (T)m_FinalType.GetConstructor(new Type[] { }).Invoke(null);
            Add(newItem);
            return newItem;
        }

        bool IBindingList.IsSorted
        {
            get
            {
                return m_IsSorted;
            }
        }

        ListSortDirection IBindingList.SortDirection
        {
            get
            {
                return m_ListSortDirection;
            }
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get
            {
                return m_SortProperty;
            }
        }

        /// <summary>
        /// Records the sort property and marks the list sorted without reordering anything or
        /// raising an event.
        /// </summary>
        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            m_IsSorted = true;
            m_SortProperty = property;
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            m_IsSorted = true;
            m_SortProperty = property;
            m_ListSortDirection = direction;

            // Always sorts ascending by the named property first; for example, values 3, 1, 2
            // become 1, 2, 3, and Descending then reverses them to 3, 2, 1.
            Sort(new PELMEDEX.ComponentModel.PropertyComparer<T>(property.Name));

            if (direction == ListSortDirection.Descending)
            {
                Reverse();
            }

            // One Reset is raised after the reorder because any position may have changed.
            OnListChanged(m_ResetEvent);
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            foreach (T item in this)
            {
                // Looks up the property by name on the element type for each item, so a type
                // mismatch between the property value and key makes Match throw an
                // ArgumentException instead of returning -1.
                if (this.Match(m_FinalType.GetProperty(property.Name).GetValue(item, null), key))
                    return this.IndexOf(item);
            }

            return -1;
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            // Clears only the sort property; IsSorted and the current item order are left as they
            // are.
            m_SortProperty = null;
        }

        void IBindingList.RemoveSort()
        {
            // Clears the sort state but does not restore the earlier item order.
            m_IsSorted = false;
            m_SortProperty = null;
        }

        #endregion

        #region " ITypedList Members "

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            ArrayList newProperties = null;

            // With null or empty accessors the element type's own properties are returned;
            // otherwise only an XmlInclude type on the last accessor supplies properties, and
            // without one an empty collection results.
            if (listAccessors is object && listAccessors.Length > 0)
            {
                PropertyDescriptor propDesc = listAccessors[listAccessors.Length - 1];
                Type relatedType = null;

                foreach (Attribute attr in propDesc.Attributes)
                {
                    if (attr is System.Xml.Serialization.XmlIncludeAttribute)
                    {
                        relatedType = ((System.Xml.Serialization.XmlIncludeAttribute)attr).Type;
                        break;
                    }
                }

                if (relatedType is object)
                {
                    newProperties = new ArrayList(TypeDescriptor.GetProperties(relatedType));
                }
            }
            else
            {
                newProperties = new ArrayList(TypeDescriptor.GetProperties(m_FinalType));
            }

            return GetPropertyDescriptorCollection(newProperties);
        }

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            // With accessors typed Order and Line the name becomes "Order_Line"; an empty,
            // non-null array yields an empty string, and null yields the runtime class name.
            string name = "";

            if (listAccessors is object)
            {
                foreach (PropertyDescriptor propertyDescription in listAccessors)
                {
                    name += propertyDescription.PropertyType.Name + "_";
                }

                name = name.TrimEnd('_');
            }
            else
            {
                name = this.GetType().Name;
            }

            return name;
        }

        #endregion

        #region " IRaiseItemChangedEvents "

        bool IRaiseItemChangedEvents.RaisesItemChangedEvents
        {
            get
            {
                return m_RaisesItemChangedEvents;
            }
        }

        #endregion

        #region " Helper Functions "

        /// <summary>
        /// Gets a <see cref="PropertyDescriptorCollection"/> for the specified properties.
        /// </summary>
        /// <param name="properties">The properties to get a <see cref="PropertyDescriptorCollection"/> for.</param>
        protected PropertyDescriptorCollection GetPropertyDescriptorCollection(ArrayList properties)
        {
            // Null or empty input gives an empty collection rather than null.
            if (properties is null || properties.Count == 0)
            {
                return new PropertyDescriptorCollection(null);
            }
            else
            {
                ArrayList serializableProperties = new ArrayList();
                foreach (PropertyDescriptor propDesc in properties)
                {
                    // If the bindable attribute is false exclude it
                    if (propDesc.Attributes.Matches(new BindableAttribute(false)))
                        continue;
                    // windows forms controls don't support binding to sqlTypes
                    // so we have to wrap them for binding purposes
                    if (propDesc.PropertyType.Namespace == "System.Data.SqlTypes")
                    {
                        // The SqlTypes property is replaced by the descriptor from
                        // Data.SqlPropertyDescriptor.GetProperty, matched on the same name and
                        // type.
                        serializableProperties.Add(Data.SqlPropertyDescriptor.GetProperty(propDesc.Name, propDesc.PropertyType));
                    }
                    else
                    {
                        serializableProperties.Add(propDesc);
                    }
                }

                // ToArray with an element type returns an array typed as PropertyDescriptor[],
                // which makes the cast below valid.
                object arrayObject = serializableProperties.ToArray(typeof(PropertyDescriptor));
                return new PropertyDescriptorCollection((PropertyDescriptor[])arrayObject);
            }
        }
        /// <summary>
        /// Used by Find. Strings are equal ignoring case under the current culture, so "Abc"
        /// matches "aBC". Other values must be value types of the same runtime type and are
        /// compared with Comparer.Default, so int 5 against long 5 throws an ArgumentException.
        /// </summary>
        protected bool Match(object data, object searchValue)
        {
            // The non-short-circuit OR is true when either side is null; the reference comparison
            // then returns true only when both are null.
            if (data is null | searchValue is null)
                return data == searchValue;

            bool isString = data is string;

            if (data.GetType() != searchValue.GetType())
                throw new ArgumentException(PELMEDEX.Properties.Resources.ObjectsMustBeSameType);

            if (!data.GetType().IsValueType && !isString)
                throw new ArgumentException(PELMEDEX.Properties.Resources.ObjectsMustBeValueType);

            if (isString)
            {
                string data1 = ((string)data).ToLower(System.Globalization.CultureInfo.CurrentCulture);
                string data2 = ((string)searchValue).ToLower(System.Globalization.CultureInfo.CurrentCulture);

                return data1 == data2;
            }

            return System.Collections.Comparer.Default.Compare(data, searchValue) == 0;
        }

        #endregion
    }

    #region " Non-generic Nested Type "

    /// <summary>
    /// A notifying <see cref="IBindingList"/> that allows any type of object.
    /// </summary>
    [Serializable()]
    [Obsolete("Use ListBase instead.", false)]
    public class NotifyingBindingList : NotifyingBindingList<object>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="NotifyingBindingList"/>.
        /// </summary>
        public NotifyingBindingList() : base()
        {
        }
    }

    #endregion
}
