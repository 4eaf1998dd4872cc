/*
 * Defines the per-call state object that TrackerAdmin's asynchronous operations carry. Each
 * instance passes a task id and user state to its AsyncTaskState base, then stores the input the
 * operation needs and one completion callback of the matching event-args type. It also has
 * writable slots for a result. The constructors differ only in parameter types, so the callback's
 * delegate type decides which callback field gets set, and every other callback field stays null.
 * Inputs are readonly and fixed at construction; no constructor sets a result field, so those can
 * only be filled afterwards.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Tracker;
using PELMEDEX.IceLib.Internal;
namespace PELMEDEX.IceLib.Tracker
{
    ///<summary>
    /// Provides access to Tracker administration containing information about available Tracker attribute types.
    ///</summary>
    ///
    public partial class TrackerAdmin
    {
        /// <summary>
        /// Every constructor passes taskId and userState unchanged to AsyncTaskState; this class
        /// adds only fields and constructors that assign them, with no other behaviour.
        /// </summary>
        private class AsyncTrackerAdminState : AsyncTaskState
        {
            /// <summary>
            /// Shared input slot for any operation that takes a long, such as the id in the
            /// single-item queries. Constructors that take no long leave it at 0, so a 0 here does
            /// not by itself show that a value was passed.
            /// </summary>
            public readonly long _LongValue;
            /// <summary>
            /// Plain completion callback for operations that report no result value; only the
            /// overloads taking an AsyncCompletedEventHandler set it.
            /// </summary>
            public readonly AsyncCompletedEventHandler _CompletedCallback;
            /// <summary>
            /// Callback that reports a new long id. Each constructor that sets it pairs it with one
            /// type object: AddressType, TrackerAttributeType, InteractionAddressSubtype,
            /// InteractionAddressType, IndividualType, OrganizationType or Title.
            /// </summary>
            public readonly EventHandler<NewIdCompletedEventArgs<long>> _NewLongIdCompletedCallback;
            public readonly EventHandler<QueryResultCompletedEventArgs<AddressType>> _QueryAddressTypeCompletedCallback;
            public readonly EventHandler<QueryCollectionResultCompletedEventArgs<AddressType>> _QueryAddressTypesCompletedCallback;
            public readonly EventHandler<QueryResultCompletedEventArgs<TrackerAttributeType>> _QueryTrackerAttributeTypeCompletedCallback;
            public readonly EventHandler<QueryCollectionResultCompletedEventArgs<TrackerAttributeType>> _QueryTrackerAttributeTypesCompletedCallback;
            public readonly EventHandler<QueryResultCompletedEventArgs<InteractionAddressSubtype>> _QueryInteractionAddressSubtypeCompletedCallback;
            public readonly EventHandler<QueryCollectionResultCompletedEventArgs<InteractionAddressSubtype>> _QueryInteractionAddressSubtypesCompletedCallback;
            public readonly EventHandler<QueryResultCompletedEventArgs<InteractionAddressType>> _QueryInteractionAddressTypeCompletedCallback;
            public readonly EventHandler<QueryCollectionResultCompletedEventArgs<InteractionAddressType>> _QueryInteractionAddressTypesCompletedCallback;
            public readonly EventHandler<QueryResultCompletedEventArgs<IndividualType>> _QueryIndividualTypeCompletedCallback;
            public readonly EventHandler<QueryCollectionResultCompletedEventArgs<IndividualType>> _QueryIndividualTypesCompletedCallback;
            public readonly EventHandler<QueryResultCompletedEventArgs<OrganizationType>> _QueryOrganizationTypeCompletedCallback;
            public readonly EventHandler<QueryCollectionResultCompletedEventArgs<OrganizationType>> _QueryOrganizationTypesCompletedCallback;
            public readonly EventHandler<QueryResultCompletedEventArgs<Title>> _QueryTitleCompletedCallback;
            public readonly EventHandler<QueryCollectionResultCompletedEventArgs<Title>> _QueryTitlesCompletedCallback;
            /// <summary>
            /// Unlike the other callback fields, this one is not readonly, so it can be reassigned
            /// after construction; the constructor that sets it takes no input value.
            /// </summary>
            public EventHandler<QueryResultCompletedEventArgs<string>> _QueryStringCompletedCallback;
            /// <summary>
            /// The one constructor that sets this callback pairs it with a string input in
            /// _StringValue.
            /// </summary>
            public readonly EventHandler<IsUnknownOrSystemIndividualCompletedEventArgs> _IsUnknownOrSystemIndividualCompletedCallback;
            /// <summary>
            /// Only the (bool, string, ...) constructor sets this; every other overload leaves it
            /// false.
            /// </summary>
            public readonly bool _BoolValue;
            public readonly string _StringValue;
            /// <summary>
            /// Second string input, set only by the four-value constructor along with _StringValue
            /// and _LongValue; it is null in every other case.
            /// </summary>
            public readonly string _StringValue2;
            /// <summary>
            /// Not readonly, so it can change after construction; only the constructor paired with
            /// the TrackerAttributeType collection-query callback sets it.
            /// </summary>
            public AppliesToTypes _AppliesToTypes;
            public readonly AddressType _AddressType;
            public readonly TrackerAttributeType _TrackerAttributeType;
            public readonly InteractionAddressSubtype _InteractionAddressSubtype;
            public readonly InteractionAddressType _InteractionAddressType;
            public readonly IndividualType _IndividualType;
            public readonly OrganizationType _OrganizationType;
            public readonly Title _Title;
            /// <summary>
            /// Result slots from here down: no constructor assigns them, so they start at false, 0
            /// or null and hold a value only once some code writes one after construction.
            /// </summary>
            public bool _BoolReturn;
            public long _LongReturn;
            public AddressType _AddressTypeReturn;
            public Collection<AddressType> _AddressTypeCollectionReturn;
            public TrackerAttributeType _TrackerAttributeTypeReturn;
            public Collection<TrackerAttributeType> _TrackerAttributeTypeCollectionReturn;
            public InteractionAddressSubtype _InteractionAddressSubtypeReturn;
            public Collection<InteractionAddressSubtype> _InteractionAddressSubtypeCollectionReturn;
            public InteractionAddressType _InteractionAddressTypeReturn;
            public Collection<InteractionAddressType> _InteractionAddressTypeCollectionReturn;
            public IndividualType _IndividualTypeReturn;
            public Collection<IndividualType> _IndividualTypeCollectionReturn;
            public OrganizationType _OrganizationTypeReturn;
            public Collection<OrganizationType> _OrganizationTypeCollectionReturn;
            public Title _TitleReturn;
            public Collection<Title> _TitleCollectionReturn;
            /// <summary>
            /// The collection-query constructors, from this one through the Title one, take no
            /// input value, so taskId comes first. The callback's event-args type alone picks the
            /// overload: a handler for QueryCollectionResultCompletedEventArgs&lt;Title&gt; binds
            /// to the Title constructor and sets only _QueryTitlesCompletedCallback.
            /// </summary>
            public AsyncTrackerAdminState(long taskId, EventHandler<QueryCollectionResultCompletedEventArgs<AddressType>> completedCallback, object userState): base(taskId, userState)
            {
                _QueryAddressTypesCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(long taskId, EventHandler<QueryCollectionResultCompletedEventArgs<InteractionAddressSubtype>> completedCallback, object userState): base(taskId, userState)
            {
                _QueryInteractionAddressSubtypesCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(long taskId, EventHandler<QueryCollectionResultCompletedEventArgs<InteractionAddressType>> completedCallback, object userState): base(taskId, userState)
            {
                _QueryInteractionAddressTypesCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(long taskId, EventHandler<QueryCollectionResultCompletedEventArgs<IndividualType>> completedCallback, object userState): base(taskId, userState)
            {
                _QueryIndividualTypesCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(long taskId, EventHandler<QueryCollectionResultCompletedEventArgs<OrganizationType>> completedCallback, object userState): base(taskId, userState)
            {
                _QueryOrganizationTypesCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(long taskId, EventHandler<QueryCollectionResultCompletedEventArgs<Title>> completedCallback, object userState): base(taskId, userState)
            {
                _QueryTitlesCompletedCallback = completedCallback;
            }
            /// <summary>
            /// The string query uses the same three-parameter shape; its callback is stored in the
            /// one non-readonly callback field.
            /// </summary>
            public AsyncTrackerAdminState(long taskId, EventHandler<QueryResultCompletedEventArgs<string>> completedCallback, object userState): base(taskId, userState)
            {
                _QueryStringCompletedCallback = completedCallback;
            }
            /// <summary>
            /// From here on, the long input comes before taskId, and both are long, so swapping
            /// them still compiles. For example, new AsyncTrackerAdminState(taskId, id, cb, s)
            /// would store the task id in _LongValue. A null literal callback does not compile,
            /// because null converts to every delegate type among the overloads that share these
            /// leading parameters and none is a better match.
            /// </summary>
            public AsyncTrackerAdminState(long longValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState): base(taskId, userState)
            {
                _LongValue = longValue;
                _CompletedCallback = completedCallback;
            }
            /// <summary>
            /// Single-item query overloads follow: each stores the id in _LongValue and sets only
            /// the callback whose QueryResultCompletedEventArgs type argument matches, leaving
            /// _CompletedCallback null.
            /// </summary>
            public AsyncTrackerAdminState(long longValue, long taskId, EventHandler<QueryResultCompletedEventArgs<AddressType>> completedCallback, object userState): base(taskId, userState)
            {
                _LongValue = longValue;
                _QueryAddressTypeCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(long longValue, long taskId, EventHandler<QueryResultCompletedEventArgs<TrackerAttributeType>> completedCallback, object userState): base(taskId, userState)
            {
                _LongValue = longValue;
                _QueryTrackerAttributeTypeCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(long longValue, long taskId, EventHandler<QueryResultCompletedEventArgs<InteractionAddressSubtype>> completedCallback, object userState): base(taskId, userState)
            {
                _LongValue = longValue;
                _QueryInteractionAddressSubtypeCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(long longValue, long taskId, EventHandler<QueryResultCompletedEventArgs<InteractionAddressType>> completedCallback, object userState): base(taskId, userState)
            {
                _LongValue = longValue;
                _QueryInteractionAddressTypeCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(long longValue, long taskId, EventHandler<QueryResultCompletedEventArgs<IndividualType>> completedCallback, object userState): base(taskId, userState)
            {
                _LongValue = longValue;
                _QueryIndividualTypeCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(long longValue, long taskId, EventHandler<QueryResultCompletedEventArgs<OrganizationType>> completedCallback, object userState): base(taskId, userState)
            {
                _LongValue = longValue;
                _QueryOrganizationTypeCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(long longValue, long taskId, EventHandler<QueryResultCompletedEventArgs<Title>> completedCallback, object userState): base(taskId, userState)
            {
                _LongValue = longValue;
                _QueryTitleCompletedCallback = completedCallback;
            }
            /// <summary>
            /// String-input overloads: this one reports plain completion, and the next reports
            /// through IsUnknownOrSystemIndividualCompletedEventArgs. Both leave _LongValue at 0.
            /// </summary>
            public AsyncTrackerAdminState(string stringValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState): base(taskId, userState)
            {
                _StringValue = stringValue;
                _CompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(string stringValue, long taskId, EventHandler<IsUnknownOrSystemIndividualCompletedEventArgs> completedCallback, object userState): base(taskId, userState)
            {
                _StringValue = stringValue;
                _IsUnknownOrSystemIndividualCompletedCallback = completedCallback;
            }
            /// <summary>
            /// The only constructor that sets _AppliesToTypes. That makes the TrackerAttributeType
            /// collection query the one collection query that carries an input.
            /// </summary>
            public AsyncTrackerAdminState(AppliesToTypes appliesToTypes, long taskId, EventHandler<QueryCollectionResultCompletedEventArgs<TrackerAttributeType>> completedCallback, object userState): base(taskId, userState)
            {
                _AppliesToTypes = appliesToTypes;
                _QueryTrackerAttributeTypesCompletedCallback = completedCallback;
            }
            /// <summary>
            /// Stores the bool and the string with a plain completion callback; _LongValue stays 0
            /// and _StringValue2 stays null.
            /// </summary>
            public AsyncTrackerAdminState(bool boolValue, string stringValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState): base(taskId, userState)
            {
                _BoolValue = boolValue;
                _StringValue = stringValue;
                _CompletedCallback = completedCallback;
            }
            /// <summary>
            /// Parameter order is string, long, string, then taskId. Because longValue and taskId
            /// are both long, a caller who transposes them gets no compiler error, only the wrong
            /// value in _LongValue.
            /// </summary>
            public AsyncTrackerAdminState(string stringValue, long longValue, string stringValue2, long taskId, AsyncCompletedEventHandler completedCallback, object userState): base(taskId, userState)
            {
                _StringValue = stringValue;
                _LongValue = longValue;
                _StringValue2 = stringValue2;
                _CompletedCallback = completedCallback;
            }
            /// <summary>
            /// Type-object overloads come in pairs from here on. The AsyncCompletedEventHandler
            /// form sets _CompletedCallback, and the NewIdCompletedEventArgs&lt;long&gt; form sets
            /// _NewLongIdCompletedCallback. Both store the given object in the matching readonly
            /// field and leave _LongValue at 0.
            /// </summary>
            public AsyncTrackerAdminState(AddressType addressType, long taskId, AsyncCompletedEventHandler completedCallback, object userState): base(taskId, userState)
            {
                _AddressType = addressType;
                _CompletedCallback = completedCallback;
            }
            /// <summary>
            /// This pairs an AddressType with the new-id callback; only _AddressType and
            /// _NewLongIdCompletedCallback are set.
            /// </summary>
            public AsyncTrackerAdminState(AddressType addressType, long taskId, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState): base(taskId, userState)
            {
                _AddressType = addressType;
                _NewLongIdCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(TrackerAttributeType trackerAttributeType, long taskId, AsyncCompletedEventHandler completedCallback, object userState): base(taskId, userState)
            {
                _TrackerAttributeType = trackerAttributeType;
                _CompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(TrackerAttributeType trackerAttributeType, long taskId, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState): base(taskId, userState)
            {
                _TrackerAttributeType = trackerAttributeType;
                _NewLongIdCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(InteractionAddressSubtype interactionAddressSubtype, long taskId, AsyncCompletedEventHandler completedCallback, object userState): base(taskId, userState)
            {
                _InteractionAddressSubtype = interactionAddressSubtype;
                _CompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(InteractionAddressSubtype interactionAddressSubtype, long taskId, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState): base(taskId, userState)
            {
                _InteractionAddressSubtype = interactionAddressSubtype;
                _NewLongIdCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(InteractionAddressType interactionAddressType, long taskId, AsyncCompletedEventHandler completedCallback, object userState): base(taskId, userState)
            {
                _InteractionAddressType = interactionAddressType;
                _CompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(InteractionAddressType interactionAddressType, long taskId, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState): base(taskId, userState)
            {
                _InteractionAddressType = interactionAddressType;
                _NewLongIdCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(IndividualType individualType, long taskId, AsyncCompletedEventHandler completedCallback, object userState): base(taskId, userState)
            {
                _IndividualType = individualType;
                _CompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(IndividualType individualType, long taskId, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState): base(taskId, userState)
            {
                _IndividualType = individualType;
                _NewLongIdCompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(OrganizationType organizationType, long taskId, AsyncCompletedEventHandler completedCallback, object userState): base(taskId, userState)
            {
                _OrganizationType = organizationType;
                _CompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(OrganizationType organizationType, long taskId, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState): base(taskId, userState)
            {
                _OrganizationType = organizationType;
                _NewLongIdCompletedCallback = completedCallback;
            }
            /// <summary>
            /// The final pair does the same for Title: plain completion here, and the new-id
            /// callback in the next overload.
            /// </summary>
            public AsyncTrackerAdminState(Title title, long taskId, AsyncCompletedEventHandler completedCallback, object userState): base(taskId, userState)
            {
                _Title = title;
                _CompletedCallback = completedCallback;
            }
            public AsyncTrackerAdminState(Title title, long taskId, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState): base(taskId, userState)
            {
                _Title = title;
                _NewLongIdCompletedCallback = completedCallback;
            }
        }
    }
}
