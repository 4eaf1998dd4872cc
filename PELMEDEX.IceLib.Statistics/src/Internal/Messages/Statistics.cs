using System;
using System.Collections.Generic;
using System.IO;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.IceLib.Statistics.Internal.Messages;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Request with id 773 that asks for drill-down data for one statistic key and one drill-down
    /// id.
    /// </summary>
    internal class GetDrillDownDataRequest : PELMEDEX.IceLib.Internal.Messages.Request
    {
        protected string _StatisticKeyUri;
        protected bool _InternalUseOnlyHasSetStatisticKeyUri;
        public string StatisticKeyUri
        {
            get { return _StatisticKeyUri; }
            set { _StatisticKeyUri = value; _InternalUseOnlyHasSetStatisticKeyUri = true;}
        }
        protected string _DrillDownId;
        protected bool _InternalUseOnlyHasSetDrillDownId;
        public string DrillDownId
        {
            get { return _DrillDownId; }
            set { _DrillDownId = value; _InternalUseOnlyHasSetDrillDownId = true;}
        }
        /// <summary>
        /// This constant is never read in this class, and an unset version is not written at all.
        /// </summary>
        private const int DefaultValueForExplicitMessageVersion = 0;
        protected int _ExplicitMessageVersion;
        protected bool _InternalUseOnlyHasSetExplicitMessageVersion;
        public int ExplicitMessageVersion
        {
            get { return _ExplicitMessageVersion; }
            set { _ExplicitMessageVersion = value; _InternalUseOnlyHasSetExplicitMessageVersion = true;}
        }
        public override int ThinBridgeMessageId
        {
            get { return InternalThinManagerEventIds.eThinManagerReq_GetDrillDownData; }
        }
        
        
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStatisticKeyUri, "StatisticKeyUri");
            writer.Write(StatisticKeyUri);
            
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDrillDownId, "DrillDownId");
            writer.Write(DrillDownId);
            
            bool stillAllowingOptionalFieldsInSend = true;
            
            // Written only when explicitly assigned; assigning 0 still sends it, so 0 and absent
            // differ on the wire.
            if (_InternalUseOnlyHasSetExplicitMessageVersion)
            {
                AssertIsAllowedToSendOptionalField(stillAllowingOptionalFieldsInSend, "ExplicitMessageVersion");
                writer.Write(ExplicitMessageVersion);
            }
            else
            {
                stillAllowingOptionalFieldsInSend = false;
            }
            return true;
        }

        public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        
        internal GetDrillDownDataRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            StatisticKeyUri = reader.ReadString();
            DrillDownId = reader.ReadString();
            // Absent from older senders, in which case the field stays 0 and is marked unset.
            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                ExplicitMessageVersion = reader.ReadInt32();
            }
            return this;
        }
    }
}

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// One column of drill-down results: name, type hint, id and a list of string values. It is
    /// nested and carries no message id.
    /// </summary>
    internal class DrillDownData : PELMEDEX.IceLib.Internal.Messages.Message
    {
        protected string _Name;
        protected bool _InternalUseOnlyHasSetName;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; _InternalUseOnlyHasSetName = true;}
        }
        protected string _TypeHint;
        protected bool _InternalUseOnlyHasSetTypeHint;
        public string TypeHint
        {
            get { return _TypeHint; }
            set { _TypeHint = value; _InternalUseOnlyHasSetTypeHint = true;}
        }
        protected string _Id;
        protected bool _InternalUseOnlyHasSetId;
        public string Id
        {
            get { return _Id; }
            set { _Id = value; _InternalUseOnlyHasSetId = true;}
        }
        /// <summary>
        /// This list has no has-set flag and is always written, so an empty list goes out as a
        /// count of 0.
        /// </summary>
        protected List<string> _Values = new List<string>();
        public List<string> Values
        {
            get { return _Values; }
            set { _Values = value; }
        }

        
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetName, "Name");
            writer.Write(Name);
            
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetTypeHint, "TypeHint");
            writer.Write(TypeHint);
            
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetId, "Id");
            writer.Write(Id);
            
            // Length-prefixed with a 32-bit count; the reader needs this to find where the next
            // DrillDownData begins.
            writer.Write(_Values.Count);
            for (int i = 0; i < _Values.Count; i++)
            {
                string ValuesItem = _Values[i];
                writer.Write(ValuesItem);
            }
            return true;
        }

        public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            Name = reader.ReadString();
            TypeHint = reader.ReadString();
            Id = reader.ReadString();
            int ValuesArrayCount = reader.ReadInt32();
            List<string> ValuesNewValue = new List<string>();
            for (int i = 0; i < ValuesArrayCount; i++)
            {
                string ValuesItem = reader.ReadString();
                ValuesNewValue.Add(ValuesItem);
            }
            Values = ValuesNewValue;
            return this;
        }
    }
}

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Response with id 773, whose body is written after the base response header.
    /// </summary>
    internal class GetDrillDownDataResponse : PELMEDEX.IceLib.Internal.Messages.Response
    {
        protected string _StatisticKey;
        protected bool _InternalUseOnlyHasSetStatisticKey;
        public string StatisticKey
        {
            get { return _StatisticKey; }
            set { _StatisticKey = value; _InternalUseOnlyHasSetStatisticKey = true;}
        }
        protected string _DrillDownId;
        protected bool _InternalUseOnlyHasSetDrillDownId;
        public string DrillDownId
        {
            get { return _DrillDownId; }
            set { _DrillDownId = value; _InternalUseOnlyHasSetDrillDownId = true;}
        }
        /// <summary>
        /// Always sent as a count and items, with no optional trailing handling, so 0 types is
        /// encoded as a count of 0.
        /// </summary>
        protected List<DrillDownData> _Types = new List<DrillDownData>();
        public List<DrillDownData> Types
        {
            get { return _Types; }
            set { _Types = value; }
        }
        public override int ThinBridgeMessageId
        {
            get { return InternalThinManagerEventIds.eThinManagerReq_GetDrillDownData; }
        }
        
        
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStatisticKey, "StatisticKey");
            writer.Write(this.StatisticKey);
            
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDrillDownId, "DrillDownId");
            writer.Write(DrillDownId);
            
            writer.Write(_Types.Count);
            for (int i = 0; i < _Types.Count; i++)
            {
                DrillDownData TypesItem = _Types[i];
                TypesItem.SendTo(session, writer);
            }
            return true;
        }

        public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        
        internal GetDrillDownDataResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // An error response has no body, so the key, id and types keep their defaults. This
            // requires the sender to stop after the header on error.
            if (Error.IsInError)
            {
                return this;
            }
            this.StatisticKey = reader.ReadString();
            DrillDownId = reader.ReadString();
            int TypesArrayCount = reader.ReadInt32();
            List<DrillDownData> TypesNewValue = new List<DrillDownData>();
            for (int i = 0; i < TypesArrayCount; i++)
            {
                DrillDownData TypesItem = new DrillDownData();
                TypesItem.ReadFrom(session, reader);
                TypesNewValue.Add(TypesItem);
            }
            Types = TypesNewValue;
            return this;
        }
    }
}

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// The numeric values and XML names are both external formats, so changing either breaks stored
    /// or transmitted data.
    /// </summary>
    public enum BoundValueType
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("None")]
        None = 0,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Dynamic")]
        Dynamic = 1,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Fixed")]
        Fixed = 2,
    }
}

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Defines the basic operations for a source of statistic data.  The
    /// Managed Parameter Values Depot calls back on this to start and stop
    /// watching and to run queries. Impls must be threadsafe.
    /// </summary>
    internal interface IParameterValuesDepotProvider
    {
        /// <summary>
        /// Sends external requests with updated watch state information.
        /// </summary>
        /// <param name="itemsToWatch">A list of value items to request watch from the server.</param>
        /// <param name="itemsToNotWatch">A list of value items to request stop watch from the server.</param>
        void SendWatchRequest(System.Collections.Generic.List<ParameterValuesDepotWatcherCache.ValueItem> itemsToWatch, System.Collections.Generic.List<ParameterValuesDepotWatcherCache.ValueItem> itemsToNotWatch, bool stopping);

        /// <summary>
        /// Executes a parameter query for the depot.
        /// </summary>
        /// <param name="query">The query to execute.</param>
        /// <returns>The results.</returns>
        ParameterQueryResult ExecuteQuery(ParameterQuery query);

        /// <summary>
        /// Executes an query starting to listen for notification of changes
        /// to the query.
        /// </summary>
        /// <param name="query">The query to watch.</param>
        /// <returns>List of AssociatedParameterValuePath</returns>
        /// <remarks>
        /// This method is called by the depot watcher as part of setup.  In
        /// response to this we save a
        /// <see cref="AssociatedParameterSetWatcherCache.AssociatedParameterSetItem"/>
        /// for associating the query and its notification 
        /// and request the service start watching for updates to the query.
        /// </remarks>
        System.Collections.Generic.List<PELMEDEX.IceLib.Statistics.Internal.Messages.AssociatedParameterValuePath> StartWatchingQuery(AssociatedParameterSetQuery query);

        /// <summary>
        /// Stops watching an associated parameter set query.
        /// </summary>
        /// <param name="query">The query to stop watching.</param>
        void StopWatchingQuery(AssociatedParameterSetQuery query);

        /// <summary>
        /// Validates an associated parameter set query against server definition
        /// and returns <see cref="ValidatedAssociatedParameterSetValue"/>.  This value has type safe 
        /// accessors for US and multiple-US augmented queries.
        /// </summary>
        /// <param name="query">The query to validate.</param>
        /// <returns>A <see cref="ValidatedAssociatedParameterSetValue"/> which holds a 
        /// <see cref="ParameterQueryResultStatus"/>, if status is successful than the value will be available.</returns>
        ValidatedAssociatedParameterSetValue ValidateAssociatedParameterSet(AssociatedParameterSetQuery query);

        /// <summary>
        /// Resolves the given parameter values and creates DetailedParameterValue objects.
        /// </summary>
        System.Collections.Generic.IEnumerable<DetailedParameterValue> GetDetailedParameterValues(System.Collections.Generic.IEnumerable<ParameterValue> parameterValues);
    }
}

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Parameter value depot watcher interface. This interface allows the parameter values depot to deliver updates.
    /// </summary>
    internal interface IParameterValuesDepotWatcher
    {
        /// <summary>
        /// Notifies that a query result has updated.
        /// </summary>
        /// <param name="queryResultsChanged">Results of query.</param>
        void RaiseQueryResultsChanged(AssociatedParameterSetQueryEventArgs queryResultsChanged);
    }
}

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Defines the source that loads the statistic definitions of the catalog.
    /// </summary>
    internal interface IStatisticCatalogProvider
    {
        /// <summary>
        /// Loads the statistic definitions.
        /// </summary>
        /// <returns>The loaded definitions.</returns>
        StatisticCatalogChangedEventArgs LoadStatisticDefinitions();
    }
}

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Defines the interface for a statistic listener provider.  Because we have to implement most of the
    /// complex notification routing here rather than in IceLib due to impedence mismatch issues between managed and
    /// native implementations.  We call back on this class to do the actual work.  This interface defines the
    /// required parts of a statistics manager class needed to service requests from
    /// <see cref="PELMEDEX.IceLib.Statistics.StatisticListenerWatcherCache"/>.
    /// </summary>
    internal interface IStatisticListenerProvider
    {
        /// <summary>
        /// Sends external requests with updated watch state information.
        /// </summary>
        /// <param name="keysToWatch">A list of statistic keys to request watch from the server.</param>
        /// <param name="keysToRemove">A list of statistic keys to request stop watch from the server.</param>
        void SendStatWatchRequest(System.Collections.Generic.List<StatisticListenerWatcherCache.ValueItem> keysToWatch, System.Collections.Generic.List<StatisticListenerWatcherCache.ValueItem> keysToRemove, bool stopping);

        /// <summary>
        /// Performs the stat watch update.
        /// </summary>
        /// <param name="keyId">The key identifier.</param>
        /// <param name="reader">The reader.</param>
        void Perform_StatisticWatchUpdate(string keyId, PELMEDEX.Ion.Serialization.BinaryReader reader, System.Collections.Generic.Dictionary<IStatisticListenerWatcher, System.Collections.Generic.Dictionary<StatisticKey, StatisticValue>> notificationData);

        /// <summary>
        /// Performs the stat watch update.
        /// </summary>
        /// <param name="keyId">The key identifier.</param>
        void Perform_StatisticWatchUpdateWithNullValue(string keyId, System.Collections.Generic.Dictionary<IStatisticListenerWatcher, System.Collections.Generic.Dictionary<StatisticKey, StatisticValue>> notificationData);

        /// <summary>
        /// Performs the stat watch update.
        /// </summary>
        /// <param name="reader">The reader.</param>
        void Perform_BulkStatisticWatchUpdate(PELMEDEX.Ion.Serialization.BinaryReader reader);

        /// <summary>
        /// This overload works on the collected notification data, not on a reader, which lets
        /// accumulated updates be delivered in one pass.
        /// </summary>
        void Perform_BulkStatisticWatchUpdate(System.Collections.Generic.Dictionary<IStatisticListenerWatcher, System.Collections.Generic.Dictionary<StatisticKey, StatisticValue>> notificationData);

        /// <summary>
        /// Gets the manager.
        /// </summary>
        /// <value>The manager.</value>
        StatisticsManager Manager { get; }
    }
}

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Statistic listener watcher interface. This interface allows the statistic listener provider to deliver updates.
    /// </summary>
    internal interface IStatisticListenerWatcher
    {
        /// <summary>
        /// The two arrays are parallel, so the entry at each index of valuesUpdated belongs to the
        /// same index of keysUpdated.
        /// </summary>
        void StatisticUpdated(StatisticKey[] keysUpdated, StatisticValue[] valuesUpdated);
    }
}

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Describes the fundamental kinds of results that a
    /// <see cref="ParameterQuery"/> can have.
    /// </summary>
    public enum ParameterQueryResultStatus
    {
        /// <summary>
        /// Indicates that there is no value for this result.  This can happen
        /// if the status of the operation is not success.
        /// </summary>
        None,
        /// <summary>
        /// Indicates that the operation succeeded, and the result should have
        /// a value.
        /// </summary>
        Success,
        /// <summary>
        /// Indicates that the requested query is not currently supported by the 
        /// system.
        /// </summary>
        QueryNotSupported
    }

    /// <summary>
    /// Defines various flags associated with statistic definitions.
    /// </summary>
    [Flags]
    public enum StatisticDefinitionFlags
    {
        /// <summary>
        /// Indicates no flags are set.
        /// </summary>
        None = 0,
        /// <summary>
        /// Specifies that the statistic should be suppressed in UIs.
        /// </summary>
        SuppressInUI = 1,
        /// <summary>
        /// Specifies that the statistic should be suppressed in server-side 
        /// alerting.
        /// </summary>
        SuppressInAlerts = 2
    }
}

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Statistic Error value type enumerator.  Maps to the types of values that
    /// can appear as StatisticValue error values.
    /// </summary>
    public enum StatisticErrorValueType
    {
        /// <summary>
        /// Unknown error.  Invalid statistic key and no reason provided.
        /// </summary>
        None,

        /// <summary>
        /// The statistic key was malformed from the point of view of the provider's syntax requirements.
        /// </summary>
        MalformedStatKey,

        /// <summary>
        /// The provider does not know how to resolve the statistic key.
        /// </summary>
        UnknownStatKey,

        /// <summary>
        /// Indicates that the wait for locking resources timed out.
        /// </summary>
        StatProviderTooBusy,

        /// <summary>
        /// All other errors.
        /// </summary>
        Other = 99
    }
}

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// The numbers are stored explicitly and bound to XML names, so they must stay fixed even
    /// though Gigabytes comes before Kilobytes.
    /// </summary>
    public enum StatisticUnits
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("None")]
        None = 0,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Milliseconds")]
        Milliseconds = 1,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Seconds")]
        Seconds = 2,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Gigabytes")]
        Gigabytes = 3,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Kilobytes")]
        Kilobytes = 4,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Percent")]
        Percent = 5,
    }
}

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Defines the available statistic value types.
    /// </summary>
    public enum StatisticValueType
    {
        /// <summary>
        /// Indicates that a value is not supported.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("NotSupported")] NotSupported = 0,

        /// <summary>
        /// Indicates that a value is null.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("Null")] Null = 1,

        /// <summary>
        /// Indicates that a value is an error.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("Error")] Error = 2,

        /// <summary>
        /// Indicates that a value is an integer.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("Int")] Int = 3,

        /// <summary>
        /// Indicates that a value is a double.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("Double")] Double = 4,

        /// <summary>
        /// Indicates that a value is a string. (Note that this is distinct from a StatMessage.)
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("String")] String = 5,

        /// <summary>
        /// Indicates that a value is Bool.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("Bool")] Bool = 6,

        /// <summary>
        /// Indicates that a value is TimeStamp.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("TimeStamp")] TimeStamp = 7,

        /// <summary>
        /// Indicates that a value is TimeDuration.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("TimeDuration")] TimeDuration = 8,

        /// <summary>
        /// Indicates that a value is Duration.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("Duration")] Duration = 9,

        /// <summary>
        /// Indicates that a value is FutureDuration.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("FutureDuration")] FutureDuration = 10,

        /// <summary>
        /// Indicates that a value is FiniteDuration.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("FiniteDuration")] FiniteDuration = 11,

        /// <summary>
        /// Indicates that a value is Percent.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("Percent")] Percent = 12,

        /// <summary>
        /// Indicates that a value is StatusMessageKey.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("StatusMessage")] StatusMessageKey = 13,
    }
}
