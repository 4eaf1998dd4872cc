/*
 * Holds the per-call state of TrackerUser's asynchronous operations in one class, with a field for
 * each kind of input, a field for each completion callback type and a slot for each result type.
 * Each constructor is one call's entry point: it forwards the task id and user state to the base
 * constructor, stores that call's inputs in the typed input fields and sets exactly one callback
 * field, leaving every other field at its default. Overloads are told apart by parameter types,
 * chiefly the callback's delegate type, so the callback argument picks which fields get filled.
 * Inputs and callbacks are readonly and fixed at construction; only the result slots change
 * afterwards.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
	public partial class TrackerUser
	{
		/// <summary>
		/// The inputs, callbacks and result slots of the asynchronous calls other than the two
		/// lookups declared in TrackerUser.IndividualDetailsAndICUserInformation.cs. Inputs are
		/// named by type and position (the second string input is _StringValue2), callbacks by the
		/// kind of completion they report.
		/// </summary>
		private partial class AsyncTrackerUserState
		{
			/// <summary>
			/// Readonly, like every input field, so only a constructor can set it; when unset it
			/// reads null.
			/// </summary>
			public readonly string _StringValue2;
			public readonly string _StringValue3;
			/// <summary>
			/// Unset value-type inputs read 0 and false, so the state alone cannot tell a passed 0
			/// or false from no input at all.
			/// </summary>
			public readonly long _LongValue;
			public readonly bool _BoolValue;
			public readonly bool _BoolValue2;
			/// <summary>
			/// Entity inputs: each constructor fills at most one of them, so the one that is
			/// non-null shows which object the call was given.
			/// </summary>
			public readonly Annotation _Annotation;
			public readonly Individual _Individual;
			public readonly IndividualAddress _IndividualAddress;
			public readonly IndividualInteractionAddress _IndividualInteractionAddress;
			public readonly Location _Location;
			public readonly LocationAddress _LocationAddress;
			public readonly LocationInteractionAddress _LocationInteractionAddress;
			public readonly Organization _Organization;
			public readonly OrganizationAddress _OrganizationAddress;
			public readonly OrganizationInteractionAddress _OrganizationInteractionAddress;
			public readonly TrackerAttribute _TrackerAttribute;

			/// <summary>
			/// Callback fields: each constructor sets exactly one of them, and the rest stay null.
			/// </summary>
			public readonly EventHandler<QueryCollectionResultCompletedEventArgs<ICUserId>> _QueryICUsersCompletedCallback;
			public readonly EventHandler<QueryCollectionResultCompletedEventArgs<MultipartAccountCode>> _IndividualMultipartAccountCodesCompletedCallback;
			public readonly EventHandler<GetLocationDetailsCompletedEventArgs> _GetLocationDetailsCompletedCallback;
			/// <summary>
			/// The plain completion handler carries no typed result, and many constructors share
			/// this one field for it.
			/// </summary>
			public readonly AsyncCompletedEventHandler _CompletedCallback;
			/// <summary>
			/// Shared by the constructors that take a location, organization or individual address
			/// or interaction address, or an annotation; the input field that is non-null shows
			/// which one was used.
			/// </summary>
			public readonly EventHandler<NewIdCompletedEventArgs<long>> _NewLongIdCompletedCallback;
			public readonly EventHandler<GetOrganizationDetailsCompletedEventArgs> _GetOrganizationDetailsCompletedCallback;
			/// <summary>
			/// Shared by the organization, individual and location constructors.
			/// </summary>
			public readonly EventHandler<NewIdCompletedEventArgs<string>> _NewStringIdCompletedCallback;
			public readonly EventHandler<IsUnknownOrSystemIndividualCompletedEventArgs> _IsUnknownOrSystemIndividualCompletedCallback;
			public readonly EventHandler<QueryCollectionResultCompletedEventArgs<LocationName>> _QueryLocationNamesCompletedCallback;
			public readonly EventHandler<QueryResultCompletedEventArgs<LocationInteractionAddress>> _QueryLocationInteractionAddressCompletedCallback;
			public readonly EventHandler<QueryResultCompletedEventArgs<IndividualInteractionAddress>> _QueryIndividualInteractionAddressCompletedCallback;
			public readonly EventHandler<QueryCollectionResultCompletedEventArgs<MultipartAccountCodeExtended>> _QueryAllMultipartAccountCodesCompletedCallback;
			public readonly EventHandler<GetInteractionDetailsCompletedEventArgs> _GetInteractionDetailsCompletedCallback;
			public readonly EventHandler<CanViewInteractionCompletedEventArgs> _CanViewInteractionCompletedCallback;
			public readonly EventHandler<QueryCollectionResultCompletedEventArgs<OrganizationName>> _QueryOrganizationNamesCompletedCallback;
			public readonly EventHandler<QueryResultCompletedEventArgs<Organization>> _QueryOrganizationCompletedCallback;
			public readonly EventHandler<GetPossibleDuplicateIndividualCompletedEventArgs> _GetPossibleDuplicateIndividualCompletedCallback;
			public readonly EventHandler<QueryResultCompletedEventArgs<LocationAddress>> _QueryLocationAddressCompletedCallback;
			public readonly EventHandler<AddUpdateCompletedEventArgs> _AddUpdateCompletedCallback;
			public readonly EventHandler<GetCurrentSegmentOrganizationIndividualCompletedEventArgs> _GetCurrentSegmentOrganizationIndividualCompletedCallback;
			public readonly EventHandler<QueryResultCompletedEventArgs<IndividualAddress>> _QueryIndividualAddressCompletedCallback;

			// Result slots: written by the perform step, read by the completion step.
			public Collection<ICUserId> _ICUserIdCollectionReturn;
			/// <summary>
			/// The result slots are not readonly because they are filled after construction; a slot
			/// that no step writes stays null, 0 or false.
			/// </summary>
			public Collection<MultipartAccountCode> _MultipartAccountCodeCollectionReturn;
			public LocationDetails _LocationDetailsReturn;
			/// <summary>
			/// _LongReturn and _StringReturn are named by type, not by call, so any call whose
			/// result is a long or a string can use the same slot.
			/// </summary>
			public long _LongReturn;
			public OrganizationDetails _OrganizationDetailsReturn;
			public string _StringReturn;
			/// <summary>
			/// Defaults to false, so a read made before any write sees false rather than failing.
			/// </summary>
			public bool _BoolReturn;
			public Collection<LocationName> _LocationNameCollectionReturn;
			public LocationInteractionAddress _LocationInteractionAddressReturn;
			public IndividualInteractionAddress _IndividualInteractionAddressReturn;
			public Collection<MultipartAccountCodeExtended> _MultipartAccountCodeExtendedCollectionReturn;
			public InteractionDetails _InteractionDetailsReturn;
			public Collection<OrganizationName> _OrganizationNameCollectionReturn;
			public Organization _OrganizationReturn;
			public LocationAddress _LocationAddressReturn;
			public SegmentOrganizationIndividualDetails _SegmentOrganizationIndividualDetailsReturn;
			public IndividualAddress _IndividualAddressReturn;

			/// <summary>
			/// Two string inputs, stored in order, for the ICUserId collection query; _StringValue3
			/// and _LongValue stay at their defaults.
			/// </summary>
			public AsyncTrackerUserState(string stringValue, string stringValue2, long taskId, EventHandler<QueryCollectionResultCompletedEventArgs<ICUserId>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_StringValue2 = stringValue2;
				_QueryICUsersCompletedCallback = completedCallback;
			}

			/// <summary>
			/// Several constructors here take the same parameter list (string, task id, callback,
			/// user state) and differ only in the callback type, so the delegate type of the
			/// handler passed selects the overload; an untyped null callback matches all of them
			/// and does not compile as ambiguous.
			/// </summary>
			public AsyncTrackerUserState(string stringValue, long taskId, EventHandler<QueryCollectionResultCompletedEventArgs<MultipartAccountCode>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_IndividualMultipartAccountCodesCompletedCallback = completedCallback;
			}

			/// <summary>
			/// The only input is the string; the LocationDetails result slot starts null.
			/// </summary>
			public AsyncTrackerUserState(string stringValue, long taskId, EventHandler<GetLocationDetailsCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_GetLocationDetailsCompletedCallback = completedCallback;
			}

			/// <summary>
			/// Both leading parameters are long, so swapping them still compiles: (5, 12, handler,
			/// state) stores 5 in _LongValue and passes 12 as the task id.
			/// </summary>
			public AsyncTrackerUserState(long longValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_LongValue = longValue;
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// The only constructor that fills _BoolValue2: (id, true, false, ...) sets _BoolValue
			/// true and _BoolValue2 false, and swapping the two bools compiles without complaint.
			/// </summary>
			public AsyncTrackerUserState(string stringValue, bool boolValue, bool boolValue2, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_BoolValue = boolValue;
				_BoolValue2 = boolValue2;
				_CompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(LocationAddress locationAddress, long taskId, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_LocationAddress = locationAddress;
				_NewLongIdCompletedCallback = completedCallback;
			}

			/// <summary>
			/// LocationInteractionAddress is a class, so the state holds the caller's own instance,
			/// not a copy; changes made to it after this constructor runs are seen through
			/// _LocationInteractionAddress.
			/// </summary>
			public AsyncTrackerUserState(LocationInteractionAddress locationInteractionAddress, long taskId, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_LocationInteractionAddress = locationInteractionAddress;
				_NewLongIdCompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(string stringValue, long taskId, EventHandler<GetOrganizationDetailsCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_GetOrganizationDetailsCompletedCallback = completedCallback;
			}

			/// <summary>
			/// One of the entity constructors that report a string id; the organization goes to
			/// _Organization, and the individual and location inputs stay null.
			/// </summary>
			public AsyncTrackerUserState(Organization organization, long taskId, EventHandler<NewIdCompletedEventArgs<string>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_Organization = organization;
				_NewStringIdCompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(string stringValue, long taskId, EventHandler<IsUnknownOrSystemIndividualCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_IsUnknownOrSystemIndividualCompletedCallback = completedCallback;
			}

			/// <summary>
			/// The long comes first and the task id comes after the three strings, so (7, "a", "b",
			/// "c", 9, ...) stores _LongValue 7, the strings in order, and task id 9.
			/// </summary>
			public AsyncTrackerUserState(long longValue, string stringValue, string stringValue2, string stringValue3, long taskId, EventHandler<QueryCollectionResultCompletedEventArgs<LocationName>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_LongValue = longValue;
				_StringValue = stringValue;
				_StringValue2 = stringValue2;
				_StringValue3 = stringValue3;
				_QueryLocationNamesCompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(string stringValue, long taskId, EventHandler<QueryResultCompletedEventArgs<LocationInteractionAddress>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_QueryLocationInteractionAddressCompletedCallback = completedCallback;
			}

			/// <summary>
			/// Two strings, task id, callback: the same parameter types as the ICUserId,
			/// interaction-details, plain-completion, segment and individual-address constructors,
			/// so here too the callback's delegate type decides the overload.
			/// </summary>
			public AsyncTrackerUserState(string stringValue, string stringValue2, long taskId, EventHandler<QueryResultCompletedEventArgs<IndividualInteractionAddress>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_StringValue2 = stringValue2;
				_QueryIndividualInteractionAddressCompletedCallback = completedCallback;
			}

			/// <summary>
			/// A string and then a long input come before the task id; the long input and the task
			/// id are adjacent longs, so their order has to be kept by hand.
			/// </summary>
			public AsyncTrackerUserState(string stringValue, long longValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_LongValue = longValue;
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Differs from the two-bool constructor only by the missing second bool, and from the
			/// can-view constructor only by the callback type.
			/// </summary>
			public AsyncTrackerUserState(string stringValue, bool boolValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_BoolValue = boolValue;
				_CompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(string stringValue, string stringValue2, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_StringValue2 = stringValue2;
				_CompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(IndividualAddress individualAddress, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_IndividualAddress = individualAddress;
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Takes no input at all: every input field keeps its default, and only the callback,
			/// task id and user state are set.
			/// </summary>
			public AsyncTrackerUserState(long taskId, EventHandler<QueryCollectionResultCompletedEventArgs<MultipartAccountCodeExtended>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_QueryAllMultipartAccountCodesCompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(string stringValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// An annotation input can come with either the plain completion handler or the long
			/// new-id callback; the handler type chosen decides which callback field is set.
			/// </summary>
			public AsyncTrackerUserState(Annotation annotation, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_Annotation = annotation;
				_CompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(string stringValue, string stringValue2, long taskId, EventHandler<GetInteractionDetailsCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_StringValue2 = stringValue2;
				_GetInteractionDetailsCompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(IndividualInteractionAddress individualInteractionAddress, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_IndividualInteractionAddress = individualInteractionAddress;
				_CompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(Individual individual, long taskId, EventHandler<NewIdCompletedEventArgs<string>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_Individual = individual;
				_NewStringIdCompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(string stringValue, bool boolValue, long taskId, EventHandler<CanViewInteractionCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_BoolValue = boolValue;
				_CanViewInteractionCompletedCallback = completedCallback;
			}

			/// <summary>
			/// A second way to fill _QueryLocationNamesCompletedCallback, with one string only, so
			/// _LongValue stays 0 and _StringValue2 and _StringValue3 stay null, unlike the
			/// four-input location-name constructor.
			/// </summary>
			public AsyncTrackerUserState(string stringValue, long taskId, EventHandler<QueryCollectionResultCompletedEventArgs<LocationName>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_QueryLocationNamesCompletedCallback = completedCallback;
			}

			/// <summary>
			/// Like the four-input location-name constructor but one string shorter and with the
			/// organization-name callback; _StringValue3 stays null.
			/// </summary>
			public AsyncTrackerUserState(long longValue, string stringValue, string stringValue2, long taskId, EventHandler<QueryCollectionResultCompletedEventArgs<OrganizationName>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_LongValue = longValue;
				_StringValue = stringValue;
				_StringValue2 = stringValue2;
				_QueryOrganizationNamesCompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(OrganizationAddress organizationAddress, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_OrganizationAddress = organizationAddress;
				_CompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(string stringValue, long taskId, EventHandler<QueryResultCompletedEventArgs<Organization>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_QueryOrganizationCompletedCallback = completedCallback;
			}

			/// <summary>
			/// Besides the four-input location-name constructor, the only one that fills all three
			/// string inputs.
			/// </summary>
			public AsyncTrackerUserState(string stringValue, string stringValue2, string stringValue3, long taskId, EventHandler<GetPossibleDuplicateIndividualCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_StringValue2 = stringValue2;
				_StringValue3 = stringValue3;
				_GetPossibleDuplicateIndividualCompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(string stringValue, long taskId, EventHandler<QueryResultCompletedEventArgs<LocationAddress>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_QueryLocationAddressCompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(OrganizationAddress organizationAddress, long taskId, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_OrganizationAddress = organizationAddress;
				_NewLongIdCompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(OrganizationInteractionAddress organizationInteractionAddress, long taskId, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_OrganizationInteractionAddress = organizationInteractionAddress;
				_NewLongIdCompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(Annotation annotation, long taskId, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_Annotation = annotation;
				_NewLongIdCompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(IndividualAddress individualAddress, long taskId, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_IndividualAddress = individualAddress;
				_NewLongIdCompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(OrganizationInteractionAddress organizationInteractionAddress, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_OrganizationInteractionAddress = organizationInteractionAddress;
				_CompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(Organization organization, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_Organization = organization;
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// The inputs go string, long, string: ("x", 3, "y", 8, ...) stores _StringValue "x",
			/// _LongValue 3, _StringValue2 "y" and task id 8.
			/// </summary>
			public AsyncTrackerUserState(string stringValue, long longValue, string stringValue2, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_LongValue = longValue;
				_StringValue2 = stringValue2;
				_CompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(Individual individual, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_Individual = individual;
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Location, individual and organization addresses each have both a plain-completion
			/// constructor and a long new-id constructor; this one sets only the plain handler.
			/// </summary>
			public AsyncTrackerUserState(LocationAddress locationAddress, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_LocationAddress = locationAddress;
				_CompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(LocationInteractionAddress locationInteractionAddress, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_LocationInteractionAddress = locationInteractionAddress;
				_CompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(Location location, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_Location = location;
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// The same Location input is accepted with either handler; only the callback field
			/// that gets set differs.
			/// </summary>
			public AsyncTrackerUserState(Location location, long taskId, EventHandler<NewIdCompletedEventArgs<string>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_Location = location;
				_NewStringIdCompletedCallback = completedCallback;
			}

			/// <summary>
			/// The only constructor that takes a TrackerAttribute, and the only one that sets
			/// _AddUpdateCompletedCallback.
			/// </summary>
			public AsyncTrackerUserState(TrackerAttribute trackerAttribute, long taskId, EventHandler<AddUpdateCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				_TrackerAttribute = trackerAttribute;
				_AddUpdateCompletedCallback = completedCallback;
			}

			/// <summary>
			/// Interaction addresses of individuals, locations and organizations each have a
			/// plain-completion constructor and a long new-id constructor, which differ only in the
			/// handler passed.
			/// </summary>
			public AsyncTrackerUserState(IndividualInteractionAddress individualInteractionAddress, long taskId, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_IndividualInteractionAddress = individualInteractionAddress;
				_NewLongIdCompletedCallback = completedCallback;
			}

			public AsyncTrackerUserState(string stringValue, string stringValue2, long taskId, EventHandler<GetCurrentSegmentOrganizationIndividualCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_StringValue2 = stringValue2;
				_GetCurrentSegmentOrganizationIndividualCompletedCallback = completedCallback;
			}

			/// <summary>
			/// Two strings with the individual-address query callback; every entity input stays
			/// null.
			/// </summary>
			public AsyncTrackerUserState(string stringValue, string stringValue2, long taskId, EventHandler<QueryResultCompletedEventArgs<IndividualAddress>> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_StringValue2 = stringValue2;
				_QueryIndividualAddressCompletedCallback = completedCallback;
			}
		}
	}
}
