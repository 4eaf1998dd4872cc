using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>Arguments used when retrieving information from Interactions Manager QueueContentsChanged.</summary>
    internal class QueueContentsChanges
    {
        #region Constructors

        /// <summary>Constructs a QueueContentsChangedEventArgs instance.</summary>
        /// <remarks>Internal Only. Cannot be set by the user.</remarks>
        public QueueContentsChanges()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the list of interactions items that were added.
        /// </summary>
        public Collection<QueueItemAttributes> ItemsAdded
        {
            get
            {
                return _ItemsAdded;
            }
        }

        /// <summary>
        /// Gets whether this list of changes included items added.
        /// </summary>
        public bool IncludesItemsAdded
        {
            get
            {
                // False means no item of this kind was ever added, not that a list exists and is
                // empty.
                return (_ItemsAdded != null);
            }
        }

        /// <summary>
        /// Adds a QueueItem to the itemsAdded member.
        /// </summary>
        /// <param name="itemAdded">queueItem to be added to the itemsAdded Collection.</param>
        public void AddItemAdded(QueueItemAttributes itemAdded)
        {
            // Lazy creation is what lets IncludesItemsAdded tell whether any added item was
            // reported.
            if (_ItemsAdded == null)
            {
                _ItemsAdded = new Collection<QueueItemAttributes>();
            }
            
            // Nothing here checks for null or for duplicates. Every call appends, in the order of
            // the calls.
            _ItemsAdded.Add(itemAdded);
        }


        /// <summary>
        /// Gets the list of interactions items that were changed.
        /// </summary>
        public Collection<QueueItemAttributes> ItemsChanged
        {
            get
            {
                return _ItemsChanged;
            }
        }

        /// <summary>
        /// Gets whether this list of changes included items changed.
        /// </summary>
        public bool IncludesItemsChanged
        {
            get
            {
                return (_ItemsChanged != null);
            }
        }

        /// <summary>
        /// Adds a QueueItem to the ItemsChanged member.
        /// </summary>
        /// <param name="itemChanged">queueItem to be added to the itemsChanged Collection.</param>
        public void AddItemChanged(QueueItemAttributes itemChanged)
        {
            // Creates the list on first use, the same way as the added list, so
            // IncludesItemsChanged turns true only after an add.
            if (_ItemsChanged == null)
            {
                _ItemsChanged = new Collection<QueueItemAttributes>();
            }
            
            _ItemsChanged.Add(itemChanged);
        }


        /// <summary>
        /// Gets the list of interactions items that were removed.
        /// </summary>
        public Collection<QueueItem> ItemsRemoved
        {
            get
            {
                return _ItemsRemoved;
            }
        }

        /// <summary>
        /// Gets whether this list of changes included items removed.
        /// </summary>
        public bool IncludesItemsRemoved
        {
            get
            {
                return (_ItemsRemoved != null);
            }
        }

        /// <summary>
        /// Adds a QueueItem to the ItemsRemoved member.
        /// </summary>
        /// <param name="itemRemoved">queueItem to be added to the itemsChanged Collection.</param>
        public void AddItemRemoved(QueueItem itemRemoved)
        {
            // Creates the list on first use; removed items keep only the interaction and no
            // attribute names.
            if (_ItemsRemoved == null)
            {
                _ItemsRemoved = new Collection<QueueItem>();
            }
            
            _ItemsRemoved.Add(itemRemoved);
        }
        /// <summary>
        /// Gets the list of interactions items that were added
        /// </summary>
        public Collection<QueueConferenceItemAttributes> ConferenceItemsAdded
        {
            get
            {
                return _ConferenceItemsAdded;
            }
        }

        /// <summary>
        /// Gets whether this list of changes included items added.
        /// </summary>
        public bool IncludesConferenceItemsAdded
        {
            get
            {
                return (_ConferenceItemsAdded != null);
            }
        }

        /// <summary>
        /// Adds a QueueItem to the itemsAdded member.
        /// </summary>
        /// <param name="conferenceItemAdded">queueItem to be added to the itemsAdded Collection.</param>
        public void AddConferenceItemAdded(QueueConferenceItemAttributes conferenceItemAdded)
        {
            // Conference lists are kept separately from the plain queue item lists. Each one is
            // still null until its first add.
            if (_ConferenceItemsAdded == null)
            {
                _ConferenceItemsAdded = new Collection<QueueConferenceItemAttributes>();
            }

            _ConferenceItemsAdded.Add(conferenceItemAdded);
        }
        /// <summary>
        /// Gets the list of interactions items that were changed.
        /// </summary>
        public Collection<QueueConferenceItemAttributes> ConferenceItemsChanged
        {
            get
            {
                return _ConferenceItemsChanged;
            }
        }


        /// <summary>
        /// Gets whether this list of changes included items changed.
        /// </summary>
        public bool IncludesConferenceItemsChanged
        {
            get
            {
                return (_ConferenceItemsChanged != null);
            }
        }


        /// <summary>
        /// Adds a QueueItem to the ItemsChanged member.
        /// </summary>
        /// <param name="conferenceItemChanged">queueItem to be added to the itemsChanged Collection.</param>
        public void AddConferenceItemChanged(QueueConferenceItemAttributes conferenceItemChanged)
        {
            // Creates the list on first use, so IncludesConferenceItemsChanged stays false until
            // something is recorded.
            if (_ConferenceItemsChanged == null)
            {
                _ConferenceItemsChanged = new Collection<QueueConferenceItemAttributes>();
            }

            _ConferenceItemsChanged.Add(conferenceItemChanged);
        }


        /// <summary>
        /// Gets the list of interactions items that were removed.
        /// </summary>
        public Collection<QueueConferenceItem> ConferenceItemsRemoved
        {
            get
            {
                return _ConferenceItemsRemoved;
            }
        }


        /// <summary>
        /// Gets whether this list of changes included items removed.
        /// </summary>
        public bool IncludesConferenceItemsRemoved
        {
            get
            {
                return (_ConferenceItemsRemoved != null);
            }
        }


        /// <summary>
        /// Adds a QueueItem to the ItemsRemoved member.
        /// </summary>
        /// <param name="conferenceItemRemoved">queueItem to be added to the itemsChanged Collection.</param>
        public void AddConferenceItemRemoved(QueueConferenceItem conferenceItemRemoved)
        {
            // Creates the list on first use. Nothing is checked for null and duplicates are kept.
            if (_ConferenceItemsRemoved == null)
            {
                _ConferenceItemsRemoved = new Collection<QueueConferenceItem>();
            }

            _ConferenceItemsRemoved.Add(conferenceItemRemoved);
        }


        #endregion

        #region Private Data

        /// <summary>
        /// These collections are not synchronized. Filling them from more than one thread needs
        /// locking outside this class.
        /// </summary>
        private Collection<QueueItemAttributes> _ItemsAdded;
        private Collection<QueueItemAttributes> _ItemsChanged;
        private Collection<QueueItem> _ItemsRemoved;
        private Collection<QueueConferenceItemAttributes> _ConferenceItemsAdded;
        private Collection<QueueConferenceItemAttributes> _ConferenceItemsChanged;
        private Collection<QueueConferenceItem> _ConferenceItemsRemoved;

        #endregion
    }
}
