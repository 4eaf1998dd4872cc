using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using PELMEDEX.Collections;
using PELMEDEX.Xml.Serialization;

namespace PELMEDEX.ComponentModel.RecentItems
{
    /// <summary>
    /// Implements a recent item manager.
    /// </summary>
    [Serializable]
    public class RecentItemManager : XmlSerializationBase, IComponent, IDeserializationCallback
    {
        /// <summary>
        /// Raised when a <see cref="RecentItem"/> is added.
        /// </summary>
        public event EventHandler<RecentItemEventArgs> RecentItemAdded
        {
            add { m_RecentItemAdded += value; }
            remove { m_RecentItemAdded -= value; }
        }
        [NonSerialized]
        private EventHandler<RecentItemEventArgs> m_RecentItemAdded;

        /// <summary>
        /// Keyed by type name, which is FullName for the typed overloads. After each Add, each list
        /// is held newest first.
        /// </summary>
        private SerializableDictionary<string, List<RecentItem>> m_Items =
            new SerializableDictionary<string, List<RecentItem>>();

        /// <summary>
        /// The default cap is 10 items per type name. A new value only takes effect at the next Add
        /// or deserialization, when that list is trimmed.
        /// </summary>
        private int m_RecentCount = 10;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecentItemManager"/> class.
        /// </summary>
        public RecentItemManager()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecentItemManager"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public RecentItemManager(IContainer container)
            : this()
        {
            // container must be non-null.
            container.Add(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecentItemManager"/> class.
        /// </summary>
        /// <param name="recentCount">The recent count.</param>
        public RecentItemManager(int recentCount) : this()
        {
            m_RecentCount = recentCount;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecentItemManager"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="recentCount">The recent count.</param>
        public RecentItemManager(IContainer container, int recentCount)
            : this(recentCount)
        {
            // container must be non-null.
            container.Add(this);
        }

        #region Serialized Properties

        /// <summary>
        /// Gets or sets the recent item collections.
        /// </summary>
        [Description("Gets or sets the recent item collections.")]
        public SerializableDictionary<string, List<RecentItem>> Items
        {
            get { return m_Items; }
            // A replaced dictionary is not re-sorted or trimmed until the next Add or
            // deserialization callback.
            set { m_Items = value; }
        }

        /// <summary>
        /// Gets or sets the number of recent items to store.
        /// </summary>
        [Description("Gets or sets the number of recent items to store.")]
        public int RecentCount
        {
            get { return m_RecentCount; }
            set { m_RecentCount = value; }
        }

        #endregion

        /// <summary>
        /// Adds the specified name.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ID">The identifier.</param>
        /// <param name="name">The name.</param>
        public void Add<T>(string ID, string name)
        {
            // Add<T> and Add(typeof(T), ...) share one list. For example, T = string uses the key
            // "System.String".
            Add(typeof(T).FullName, ID, name);
        }

        /// <summary>
        /// Adds the specified type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="ID">The identifier.</param>
        /// <param name="name">The name.</param>
        public void Add(Type type, string ID, string name)
        {
            Add(type.FullName, ID, name);
        }

        /// <summary>
        /// Adds the specified type name.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="ID">The identifier.</param>
        /// <param name="name">The name.</param>
        public void Add(string typeName, string ID, string name)
        {
            // A list is created on first use of a type name.
            if (!m_Items.ContainsKey(typeName))
            {
                m_Items.Add(typeName, new List<RecentItem>());
            }
            // The ID match uses string ==, which is ordinal and case-sensitive. A repeated ID
            // keeps its original name and is only touched.
            RecentItem itemTemp = m_Items[typeName].Find(delegate(RecentItem item) 
            { return item.ID == ID; });
            if (itemTemp == null)
            {
                itemTemp = new RecentItem(ID, name);
                m_Items[typeName].Add(itemTemp);
            }
            else
            {
                itemTemp.Touch();
            }
            // The list is re-sorted after every Add, so a new or touched item moves to the front
            // before the tail is trimmed.
            MassageList(m_Items[typeName]);
            // The event is raised both for a new item and for a re-touched one.
            OnRecentItemAdded(typeName, itemTemp);
        }

        /// <summary>
        /// Gets the sorted enumerator, walking the stored list from its last item to its first.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <returns></returns>
        public IEnumerable<RecentItem> GetSortedEnumerator(string typeName)
        {
            // Even reading an unknown type name adds an empty list to Items. Because this is an
            // iterator, that happens only when enumeration starts.
            if (!m_Items.ContainsKey(typeName))
            {
                m_Items.Add(typeName, new List<RecentItem>());               
            }
            // MassageList keeps lists newest first, so walking backwards yields items from oldest
            // to newest.
            for (int index = m_Items[typeName].Count - 1; index >= 0; index--)
            {
                yield return m_Items[typeName][index];
            }
        }


        private void MassageList(List<RecentItem> list)
        {
            // List.Sort is not stable, so items with equal timestamps may change places.
            list.Sort(new RecentItemComparer());
            if (list.Count > RecentCount)
            {
                // The start index works out to RecentCount, so only the oldest tail is dropped.
                // For example, 12 items with RecentCount 10 call RemoveRange(10, 2).
                list.RemoveRange(list.Count -(list.Count-RecentCount), list.Count-RecentCount);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:RecentItemAdded"/> event.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="recentItem">The recent item.</param>
        protected virtual void OnRecentItemAdded(string typeName, RecentItem recentItem)
        {
            if (m_RecentItemAdded != null)
            {
                m_RecentItemAdded(this, new RecentItemEventArgs(typeName, recentItem));
            }
        }

        #region IComponent Members

        ///<summary> 
        /// Gets or sets the <see cref="T:System.ComponentModel.ISite"/> associated with the <see cref="T:System.ComponentModel.IComponent"/>.
        ///</summary>
        ///
        ///<returns>
        /// The <see cref="T:System.ComponentModel.ISite"/> object associated with the component; or null, if the component does not have a site.
        ///</returns>
        ///
        ///<filterpriority>3</filterpriority>
        [SoapIgnore]
        [XmlIgnore]
        public ISite Site
        {
            // Excluded from XML and SOAP serialization, so a deserialized manager has no site.
            get { return m_Site; }
            set { m_Site = value; }
        }
        [NonSerialized]
        private ISite m_Site;

        #endregion

        #region IDisposable Members

        ///<summary>
        /// Gets a value indicating whether the value has been disposed ('true'; otherwise 'false').
        ///</summary>
        ///
        ///<returns>
        /// The disposed state.
        ///</returns>
        ///
        ///<filterpriority>2</filterpriority>
        [Browsable(false)]
        public bool IsDisposed
        {
            get { return m_IsDisposed; }
        }
        private bool m_IsDisposed;

        [field: NonSerialized]
        private event EventHandler m_Disposed;

        /// <summary> 
        /// Occurs when the component is disposed by a call to the <see langword="Dispose" /> method. 
        ///</summary>
        ///<filterpriority>1</filterpriority>
        public event EventHandler Disposed
        {
            add { m_Disposed += value; }
            remove { m_Disposed -= value; }
        }

        /// <summary>
        /// Releases all resources used by the component.
        /// </summary>
        public void Dispose()
        {
            // A second call does nothing.
            if (!m_IsDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Subscribers are cleared before Disposed is raised. Disposed is raised once
                    // and then dropped.
                    m_RecentItemAdded = null;
                    if (m_Disposed != null)
                    {
                        m_Disposed(this, EventArgs.Empty);
                        m_Disposed = null;
                    }
                }
            }
            finally
            {
                // The manager is marked disposed even if a Disposed handler throws.
                m_IsDisposed = true;
            }
        }

        #endregion

        #region IDeserializationCallback Members

        /// <summary> 
        /// Indicates that deserialization is complete.
        ///</summary>
        ///<param name="sender">The sender (<see langword="null" />)</param>
        public void OnDeserialization(object sender)
        {
            // Runtime serialization formatters call this after rebuilding the object graph;
            // XmlSerializer does not. Each stored list is re-sorted and trimmed to RecentCount.
            foreach (List<RecentItem> items in m_Items.Values)
            {
               MassageList(items);
            }
        }

        #endregion

    }
}
