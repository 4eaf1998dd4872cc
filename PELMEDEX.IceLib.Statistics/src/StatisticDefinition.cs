using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Statistics.Internal.Messages;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Defines a statistic.
    /// </summary>
    public class StatisticDefinition
    {
        #region Private Members

        private readonly List<RequiredParametersDefinition> _RequiredParameters = new List<RequiredParametersDefinition>();
        private readonly List<DrillDown> _DrillDowns = new List<DrillDown>();
        private readonly static object _StatusMessageLock = new object();
        private SDData _Data;
        private static int _StatusMessageRefCount;
        private static StatusMessageList _StatusMessageList;

        #endregion

        /// <summary>
        /// A null display string falls back to the identifier's Uri, and a null description falls
        /// back to the display string. Null parameter or drill-down sequences leave the lists
        /// empty.
        /// </summary>
        internal StatisticDefinition(Session session, string id, string displayString, string description, string unitsDisplayString, 
            IEnumerable<RequiredParametersDefinition> requiredParameters, SWItem swItem, StatisticCategory category, 
            Dictionary<string, string> mappings, StatisticDefinitionFlags flags, int sortIndex, bool expanded, IEnumerable<DrillDown> drillDowns)
        {
            // Keys are compared ignoring case by default. A mappings dictionary passed in replaces
            // this one and keeps its own comparer.
            ValueMappings = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            Guard.ArgumentNotNullOrEmptyString(id, "id");
            Guard.ArgumentNotNull(category, "category");

            Session = session;
            Id = new StatisticIdentifier(id);
            DisplayString = displayString ?? Id.Uri;
            Description = description ?? DisplayString;
            UnitsDisplayString = unitsDisplayString ?? string.Empty;
            SortIndex = sortIndex;
            Expanded = expanded;

            if (requiredParameters != null)
            {
                _RequiredParameters.AddRange(requiredParameters);
            }

            if (drillDowns != null)
            {
                _DrillDowns.AddRange(drillDowns);
            }

            SWItem = swItem;
            Category = category;
            Flags = flags;

            if (mappings != null)
            {
                // The caller's dictionary is stored as given, not copied, so later changes to it
                // show through here.
                ValueMappings = mappings;
            }
        }
        #region Internal properties and methods

        /// <summary>
        /// Zero when the definition has no session.
        /// </summary>
        internal TimeSpan ClockSkew
        {
            get
            {
                return Session == null ? TimeSpan.Zero : Session.ClockSkew;
            }
        }

        internal Session Session { get; private set; }

        internal SWItem SWItem { get; private set; }

        internal Dictionary<string, string> ValueMappings { get; private set; } 

        /// <summary>
        /// Gets the sort index of the statistic.  This is only displayed to matrix clients.
        /// </summary>
        public int SortIndex { get; private set; }

        /// <summary>
        /// Gets whether or not the category is expanded in the clients by default.
        /// </summary>
        public bool Expanded { get; private set; }

        /// <summary>
        /// ValueType, Units, Precision and the bound properties all read from this data. They throw
        /// until SetData has been called.
        /// </summary>
        internal void SetData(SDData data)
        {
            Guard.ArgumentNotNull(data, "data");
            _Data = data;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the <see cref="StatisticIdentifier"/> for this statistic definition.
        /// </summary>
        public StatisticIdentifier Id { get; private set; }

        /// <summary>
        /// Gets the value type of this statistic, .
        /// </summary>
        public StatisticValueType ValueType { get { return _Data.ValueType; } }

        /// <summary>
        /// Gets a human readable display string for the statistic.
        /// </summary>
        public string DisplayString { get; private set; }

        /// <summary>
        /// Gets a human readable description for the statistic.
        /// </summary>
        public string Description { get; private set; } 

        /// <summary>
        /// Gets the measurement units of this statistic.
        /// </summary>
        public StatisticUnits Units { get { return _Data.Units; } }

        /// <summary>
        /// Gets a human readble display string for the units of measurement.
        /// </summary>
        public string UnitsDisplayString { get; private set; } 

        /// <summary>
        /// Gets a number of places after the decimal point appropriate to format a readable string for this statistic.
        /// </summary>
        public int Precision { get { return _Data.Precision; } }

        /// <summary>
        /// Gets the highest valid value for this statistic.  This is used to synthesize an immutable alert threshold.
        /// </summary>
        public StatisticValue UpperBoundValue { get { return _Data.UpperBoundValue; } }

        /// <summary>
        /// Gets the type of bound value that this statistic has.  This is used to determine the type of a synthesized immutable alert threshold.
        /// </summary>
        public BoundValueType UpperBoundType { get { return _Data.UpperBoundType; } }

        /// <summary>
        /// Gets the lowest valid value for this statistic.  This is used to synthesize an immutable alert threshold.
        /// </summary>
        public StatisticValue LowerBoundValue { get { return _Data.LowerBoundValue; } }

        /// <summary>
        /// Gets the type of bound value that this statistic has.  This is used to determine the type of a synthesized immutable alert threshold.
        /// </summary>
        public BoundValueType LowerBoundType { get { return _Data.LowerBoundType; } }

        /// <summary>
        /// Gets the array of parameter type id arrays for this statistic.
        /// </summary>
        public ReadOnlyCollection<RequiredParametersDefinition> RequiredParameters
        {
            get
            {
                return _RequiredParameters.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="DrillDown"/> objects for the statistic defintion.
        /// </summary>
        public ReadOnlyCollection<DrillDown> DrillDowns
        {
            get
            {
                return _DrillDowns.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the definition flags for a statistic definition.
        /// </summary>
        public StatisticDefinitionFlags Flags { get; private set; }

        /// <summary>
        /// Gets the <see cref="StatisticCategory"/> for this statistic definition.
        /// </summary>
        public StatisticCategory Category { get; private set; }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns a string representation of this object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            return string.Format("Statistic Id={0} {1}", Id.Uri, DisplayString);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reference count shared by all definitions. The first reference creates and starts the
        /// list. If starting fails, the count stays at zero, so the next call tries again.
        /// </summary>
        internal static void ReferenceStatusMessageList(Session session)
        {
            // This will be the first time a StatisitcDefinition object references the StatusMessageList.
            // Start watching it, so it will be available as a property.
            lock (_StatusMessageLock)
            {
                if (_StatusMessageRefCount == 0)
                {
                    try
                    {
                        _StatusMessageList = new StatusMessageList(PeopleManager.GetInstance(session));
                        _StatusMessageList.StartWatching();
                    }
                    catch (Exception ex)
                    {
                        // If this fails, we don't have the StatusMessageList, and thus don't bother with Increment/Decrement.
                        TraceTopics.Statistics.exception(ex);
                        return;
                    }
                }

                ++_StatusMessageRefCount;
            }
        }

        /// <summary>
        /// Each call must match a successful reference. Dropping the count to zero stops the list
        /// and clears it, even if stopping throws.
        /// </summary>
        internal static void DereferenceStatusMessageList()
        {
            lock (_StatusMessageLock)
            {
                --_StatusMessageRefCount;

                // No more StatisticDefinition objects reference the StatusMessageList, so stop watching it, and set the local to null.
                if (_StatusMessageRefCount == 0)
                {
                    try
                    {
                        _StatusMessageList.StopWatching();
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Statistics.exception(ex);
                    }

                    _StatusMessageList = null;
                }
            }
        }

        /// <summary>
        /// If no list is active, a reference is taken only for this lookup and released afterwards.
        /// The lock is re-entrant on the same thread, so the nested calls do not deadlock. Status
        /// message ids are matched ordinally, and null comes back on failure.
        /// </summary>
        internal static StatusMessageDetails GetStatusMessageDetails(string id, Session session)
        {
            StatusMessageDetails retVal = null;
            lock (_StatusMessageLock)
            {
                try
                {
                    var decrement = _StatusMessageList == null;
                    
                    if (decrement)
                    {
                        ReferenceStatusMessageList(session);
                    }

                    // If taking the temporary reference failed, the list is still null here. The
                    // exception is caught below, and null is returned.
                    ReadOnlyCollection<StatusMessageDetails> statusMessagesDetails = _StatusMessageList.GetList();
                    retVal = statusMessagesDetails.FirstOrDefault(obj => string.Compare(id, obj.Id, StringComparison.Ordinal) == 0); 

                    if (decrement)
                    {
                        DereferenceStatusMessageList();
                    }
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Statistics.exception(ex);
                }
            }
        
            return retVal;
        }

        #endregion
    }
}
