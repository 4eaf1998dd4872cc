using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// A shortcut object to the <see cref="UserSettings"/> that represents the user's access control list 
    /// settings.
    /// </summary>
    public class UserAccessListsSettings : UserSettings
    {
        /// <summary>
        /// Holds no state of its own. Every property reads through the base class, and the session
        /// for tracing comes from _UserSettingsCache.PeopleManager, so the manager passed here
        /// decides which user's lists are read.
        /// </summary>
        public UserAccessListsSettings(PeopleManager peopleManager)
            : base(peopleManager)
        {
        }

        /// <summary>
        /// Gets the list of workgroup queues that the user has 'View' access to.
        /// </summary>
        /// <value>
        /// The workgroup IDs of the queues the user has 'View' access to.
        /// </value>
        public ReadOnlyCollection<string> ViewWorkgroupQueueList
        {
            // Every getter in this class has the same shape. It opens a trace scope tied to the
            // session, reads one attribute as strings, wraps the array read-only, and on failure
            // logs with the instance id and rethrows. Keep new properties to this shape so a
            // failure can be traced to its session.
            get
            {
                // The scope opens before the read and is disposed only after the return or the
                // rethrow. The log call in the catch therefore still runs with the session id set.
                // Moving the logging outside the using would lose that link.
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    // The try covers both the attribute read and the wrapping, so an exception
                    // from either GetAttributeAsStrings or Array.AsReadOnly reaches the catch.
                    try
                    {
                        // Array.AsReadOnly wraps the array without copying it, so the collection
                        // shows whatever that array holds. A null array makes Array.AsReadOnly
                        // throw ArgumentNullException, which is logged and rethrown below. Each
                        // access builds a new wrapper, so two reads are never the same reference;
                        // compare contents, not references.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ViewWorkgroupQueueList));
                    }
                    catch (Exception e)
                    {
                        // Only the instance id is logged, not the attribute key. The stack trace
                        // is what tells which property failed.
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        // A bare throw keeps the original stack trace and exception type. Writing
                        // throw e would reset the trace to this line and hide where the read
                        // failed.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of workgroup queues that the user has 'Modify' access to.
        /// </summary>
        /// <remarks>
        /// This right is deprecated.  See <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.RecordWorkgroupQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.ListenWorkgroupQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.JoinWorkgroupQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.CoachWorkgroupQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.PickupWorkgroupQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.TransferWorkgroupQueue"/>,
        /// and <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.DisconnectWorkgroupQueue"/> for more specific
        /// alternatives.
        /// </remarks>
        [Obsolete("ModifyWorkgroupQueueList is deprecated.  Use the more specific Record, Listen, Join, Coach, Pickup, Transfer, and Disconnect rights instead.")]
        public ReadOnlyCollection<string> ModifyWorkgroupQueueList
        {
            // Marked obsolete, so callers get a compiler warning. The getter still reads its own
            // attribute and behaves like the non-obsolete ones.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Reads the ModifyWorkgroupQueueList key only. The finer Record, Listen,
                        // Join, Coach, Pickup, Transfer and Disconnect lists come from separate
                        // keys, and nothing here merges them into this list or this list into
                        // them.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ModifyWorkgroupQueueList));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of workgroups that the user has 'View' access to.
        /// </summary>
        /// <value>
        /// A list of workgroup user IDs that the user has 'View' access to.
        /// </value>
        public ReadOnlyCollection<string> ViewWorkgroupList
        {
            // Reads workgroups rather than workgroup queues. It is a separate key from
            // ViewWorkgroupQueueList, and the two are not cross-checked here.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Nothing is cached in this class; every access calls
                        // GetAttributeAsStrings again. Hold the returned collection if several
                        // checks must agree on one snapshot.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ViewWorkgroupList));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of user queues that the user has 'View' access to.
        /// </summary>
        /// <value>
        /// The user IDs of the queues the user has 'View' access to.
        /// </value>
        public ReadOnlyCollection<string> ViewUserQueueList
        {
            // The entries are user IDs that name personal queues. They are a different key from
            // the user-based Record, Listen and other lists further down.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ViewUserQueueList));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of user queues that the user has 'Modify' access to.  
        /// </summary>
        /// <remarks>
        /// This right is deprecated.  See <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.RecordUserQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.ListenUserQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.JoinUserQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.CoachUserQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.PickupUserQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.TransferUserQueue"/>,
        /// and <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.DisconnectUserQueue"/> for more specific
        /// alternatives.
        /// </remarks>
        [Obsolete("ModifyUserQueueList is deprecated.  Use the more specific Record, Listen, Join, Coach, Pickup, Transfer, and Disconnect rights instead.")]
        public ReadOnlyCollection<string> ModifyUserQueueList
        {
            // Obsolete like the other Modify queue lists. Reading it still returns whatever the
            // attribute holds; the compiler warning is the only effect of the attribute.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Snip and PreviewEmail are not among the rights that the deprecation
                        // message points to, so this list does not stand in for them.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ModifyUserQueueList));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of station queues that the user has 'View' access to.
        /// </summary>
        /// <value>
        /// The identifiers of the stations of the queues the user has 'View' access to.
        /// </value>
        public ReadOnlyCollection<string> ViewStationQueueList
        {
            // Entries are station identifiers. The queue itself is not named.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ViewStationQueueList));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of station queues that the user has 'Modify' access to.
        /// </summary>
        /// <remarks>
        /// This right is deprecated.  See <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.RecordStationQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.ListenStationQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.JoinStationQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.CoachStationQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.PickupStationQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.TransferStationQueue"/>,
        /// and <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.DisconnectStationQueue"/> for more specific
        /// alternatives.
        /// </remarks>
        [Obsolete("ModifyStationQueueList is deprecated.  Use the more specific Record, Listen, Join, Coach, Pickup, Transfer, and Disconnect rights instead.")]
        public ReadOnlyCollection<string> ModifyStationQueueList
        {
            // Obsolete. Its replacements are the per-action station lists later in this class,
            // each read from its own key.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Reads ModifyStationQueueList. This is a different key from
                        // ModifyStationGroups, which is not marked obsolete.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ModifyStationQueueList));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of line queues that the user has 'View' access to.
        /// </summary>
        /// <value>
        /// The names of the lines of the queues the user has 'View' access to.
        /// </value>
        public ReadOnlyCollection<string> ViewLineQueueList
        {
            // Entries are line names, as the value text says. The per-action line lists below
            // describe theirs as user IDs, so do not assume the two share one format.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ViewLineQueueList));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of line queues that the user has 'Modify' access to.
        /// </summary>
        /// <remarks>
        /// This right is deprecated.  See <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.RecordLineQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.ListenLineQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.JoinLineQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.CoachLineQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.PickupLineQueue"/>,
        /// <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.TransferLineQueue"/>,
        /// and <see cref="PELMEDEX.IceLib.People.UserAccessListsAttributes.DisconnectLineQueue"/> for more specific
        /// alternatives.
        /// </remarks>
        [Obsolete("ModifyLineQueueList is deprecated.  Use the more specific Record, Listen, Join, Coach, Pickup, Transfer, and Disconnect rights instead.")]
        public ReadOnlyCollection<string> ModifyLineQueueList
        {
            // Obsolete. Callers that still use it must suppress or accept the warning; behaviour
            // is unchanged.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Same read-wrap-rethrow path as the non-obsolete lists. The obsolete
                        // attribute does not short-circuit the read.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ModifyLineQueueList));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of users who have 'Activate' access over the user.
        /// </summary>
        /// <value>
        /// A list of user IDs of the users who have 'Activate' access over the user.
        /// </value>
        public ReadOnlyCollection<string> ActivateSelfList
        {
            // The documented direction is reversed here. This list names users who hold 'Activate'
            // access over this user, while ActivateUser names users this user may activate. The
            // code reads them from two separate keys and never relates them.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Reads the ActivateSelfList key.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ActivateSelfList));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of dynamic buttons the user has access to.
        /// </summary>
        /// <value>
        /// A list strings which are the IDs of the buttons the user has access to.
        /// </value>
        public ReadOnlyCollection<string> ClientButtonsList
        {
            // Entries are button IDs. This class does not check them against any set of buttons
            // that exist.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Order is whatever GetAttributeAsStrings returns. No sorting or
                        // de-duplication happens here.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ClientButtonsList));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the phone number classifications that the user is allowed to receive calls on.
        /// </summary>
        /// <value>
        /// A list of the phone number classifications that the user is allowed to receive calls on.
        /// </value>
        public ReadOnlyCollection<string> PhoneNumberClassificationList
        {
            // The first of three phone number classification lists: receive, forward and
            // follow-me. Each is a separate key, so allowing a classification in one says nothing
            // about the others in this code.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Passes the strings through unchanged. Any case or whitespace differences
                        // in the stored values reach the caller as they are.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.PhoneNumberClassificationList));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the phone number classifications that the user is allowed to forward calls to.
        /// </summary>
        /// <value>
        /// A list of the phone number classifications that the user is allowed to forward calls to.
        /// </value>
        public ReadOnlyCollection<string> PhoneNumberClassificationForwardList
        {
            // The forward list, read independently of the receive list above.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.PhoneNumberClassificationForwardList));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the phone number classifications that the user is allowed to follow-me to.
        /// </summary>
        /// <value>
        /// A list of the phone number classifications that the user is allowed to follow-me to.
        /// </value>
        public ReadOnlyCollection<string> PhoneNumberClassificationFollowMeList
        {
            // The follow-me list, read independently of the receive and forward lists.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.PhoneNumberClassificationFollowMeList));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of status messages the user is allowed to set.
        /// </summary>
        /// <value>
        /// A list of the strings that are the messages the user is allowed to set.
        /// </value>
        public ReadOnlyCollection<string> StatusMessageList
        {
            // The property name and the attribute key differ, so a search for StatusMessageList
            // will not find the key it reads.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Reads the StatusMessages key. The entries are the message strings
                        // themselves, not IDs.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.StatusMessages));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the account codes the user is allowed to enter.
        /// </summary>
        /// <value>
        /// A list of <see cref="AccountCode"/> that the user is allowed to enter.
        /// </value>
        public ReadOnlyCollection<AccountCode> AccountCodesList
        {
            // The only property here that returns a type other than string. Each stored string is
            // turned into an AccountCode.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Read once into a local so the count and the contents come from the same
                        // call.
                        string[] attributeStrings = GetAttributeAsStrings(UserAccessListsAttributes.AccountCodesList);
                        // Sized to the string count, so each string maps to exactly one slot. An
                        // empty attribute gives a zero-length array and an empty collection rather
                        // than null.
                        var outList = new AccountCode[attributeStrings.Length];

                        // Starts at -1 because the loop pre-increments before each write, so the
                        // first code lands at index 0. With three strings idx takes 0, 1 and 2 and
                        // fills the array exactly; starting at 0 would skip slot 0 and overrun on
                        // the last string.
                        var idx = -1;

                        // Codes keep the order of the strings.
                        foreach (var s in attributeStrings)
                        {
                            // If any AccountCode constructor throws, no partial list is returned.
                            // The whole getter fails, is logged with the instance id, and
                            // rethrows.
                            outList[++idx] = new AccountCode(s);
                        }

                        // outList is local to this call and only the read-only wrapper leaves it,
                        // so callers cannot reach the array to change it.
                        return Array.AsReadOnly(outList);
                    }
                    catch (Exception e)
                    {
                        // The log holds only the instance id, not which string failed to become an
                        // AccountCode.
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the shift trading offers the user is allowed to view.
        /// </summary>
        /// <value>
        /// A list of the strings that are the shift trading offers the user is allowed to view.
        /// </value>
        public ReadOnlyCollection<string> OptimizerViewShiftTrading
        {
            // This is the first of the Optimizer lists. Each reads its own key, and view, modify,
            // create and delete rights are never derived from one another here.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // The call is split across lines only for length; it is the same single
                        // read and wrap as elsewhere.
                        return Array.AsReadOnly(
                            GetAttributeAsStrings(UserAccessListsAttributes.OptimizerViewShiftTrading));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the shift trading offers the user is allowed to modify.
        /// </summary>
        /// <value>
        /// A list of the strings that are the shift trading offers the user is allowed to modify.
        /// </value>
        public ReadOnlyCollection<string> OptimizerModifyShiftTrading
        {
            // Read independently of OptimizerViewShiftTrading, so a modify entry is not checked
            // against the view list.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerModifyShiftTrading));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the scheduling units the user is allowed to view.
        /// </summary>
        /// <value>
        /// A list of the strings that are the scheduling units the user is allowed to view.
        /// </value>
        [Obsolete("OptimizerSchedulingUnitsList is no longer used.")]
        public ReadOnlyCollection<string> OptimizerSchedulingUnitsList
        {
            // Marked obsolete as no longer used, yet the getter still performs a full attribute
            // read and can still throw and log.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Reads OptimizerSchedulingUnitsList. The non-obsolete scheduling unit
                        // list below reads OptimizerSchedulingUnitsModifyViewAll, a different key.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerSchedulingUnitsList));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the scheduling units the user is allowed to view and modify.
        /// </summary>
        /// <value>
        /// A list of the strings that are the scheduling units the user is allowed to view and modify.
        /// </value>
        public ReadOnlyCollection<string> OptimizerSchedulingUnitsModifyViewAll
        {
            // A single list covers both view and modify for scheduling units. There are no
            // separate view and modify keys for them in this class.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Same pattern as the rest; no filtering by session or user happens here.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerSchedulingUnitsModifyViewAll));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the real-time adherence data that the user is allowed to view.
        /// </summary>
        /// <value>
        /// A list of the strings that are the real-time adherence data that the user is allowed to view.
        /// </value>
        public ReadOnlyCollection<string> OptimizerViewRealTimeAdherence
        {
            // Adherence has view and modify keys only, with no create or delete.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerViewRealTimeAdherence));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the real-time adherence data that the user is allowed to modify.
        /// </summary>
        /// <value>
        /// A list of the strings that are the real-time adherence data that the user is allowed to modify.
        /// </value>
        public ReadOnlyCollection<string> OptimizerModifyRealTimeAdherence
        {
            // Read independently of the view list above.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerModifyRealTimeAdherence));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the intraday monitoring data that the user is allowed to view.
        /// </summary>
        /// <value>
        /// A list of the strings that are the intraday monitoring data that the user is allowed to view.
        /// </value>
        public ReadOnlyCollection<string> OptimizerViewIntradayMonitoring
        {
            // Intraday monitoring has only a view key in this class.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerViewIntradayMonitoring));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the schedule preferences the user is allowed to view.
        /// </summary>
        /// <value>
        /// A list of the strings that are the schedule preferences the user is allowed to view.
        /// </value>
        public ReadOnlyCollection<string> OptimizerViewSchedulePreferences
        {
            // Schedule preferences have only a view key in this class.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // The call is wrapped onto two lines for length only.
                        return Array.AsReadOnly(
                            GetAttributeAsStrings(UserAccessListsAttributes.OptimizerViewSchedulePreferences));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the scheduling unit configurations the user has access to.
        /// </summary>
        /// <value>
        /// A list of the strings that are the scheduling unit configurations the user is allowed to view.
        /// </value>
        public ReadOnlyCollection<string> OptimizerViewSchedulingUnitConfiguration
        {
            // Scheduling unit configuration has view and modify keys only.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(
                            GetAttributeAsStrings(UserAccessListsAttributes.OptimizerViewSchedulingUnitConfiguration));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the scheduling unit configurations the user is allowed to modify.
        /// </summary>
        /// <value>
        /// A list of the strings that are the scheduling unit configurations the user is allowed to modify.
        /// </value>
        public ReadOnlyCollection<string> OptimizerModifySchedulingUnitConfiguration
        {
            // Paired with the view list above but read from its own key, so the two may differ.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // The argument is wrapped onto the next line for length; the call is
                        // unchanged.
                        return Array.AsReadOnly(GetAttributeAsStrings(
                                UserAccessListsAttributes.OptimizerModifySchedulingUnitConfiguration));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the agent constraints the user is allowed to view.
        /// </summary>
        /// <value>
        /// A list of the strings that are the agent constraints the user is allowed to view.
        /// </value>
        public ReadOnlyCollection<string> OptimizerViewAgentConstraints
        {
            // Agent constraints have the full view, modify, create and delete set, each from its
            // own key.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerViewAgentConstraints));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the agent constraints the user is allowed to modify.
        /// </summary>
        /// <value>
        /// A list of the strings that are the agent constraints the user is allowed to modify.
        /// </value>
        public ReadOnlyCollection<string> OptimizerModifyAgentConstraints
        {
            // The modify list for agent constraints.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerModifyAgentConstraints));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the agent constraints the user is allowed to create.
        /// </summary>
        /// <value>
        /// A list of the strings that are the agent constraints the user is allowed to create.
        /// </value>
        public ReadOnlyCollection<string> OptimizerCreateAgentConstraints
        {
            // The create list for agent constraints.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerCreateAgentConstraints));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the agent constraints the user is allowed to delete.
        /// </summary>
        /// <value>
        /// A list of the strings that are the agent constraints the user is allowed to delete.
        /// </value>
        public ReadOnlyCollection<string> OptimizerDeleteAgentConstraints
        {
            // The delete list for agent constraints.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerDeleteAgentConstraints));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the agent groups the user is allowed to view.
        /// </summary>
        /// <value>
        /// A list of the strings that are the agent groups the user is allowed to view.
        /// </value>
        public ReadOnlyCollection<string> OptimizerViewAgentGroups
        {
            // Agent groups also have the full view, modify, create and delete set.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerViewAgentGroups));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the agent groups the user is allowed to modify.
        /// </summary>
        /// <value>
        /// A list of the strings that are the agent groups the user is allowed to modify.
        /// </value>
        public ReadOnlyCollection<string> OptimizerModifyAgentGroups
        {
            // The modify list for agent groups.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerModifyAgentGroups));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the agent groups the user is allowed to create.
        /// </summary>
        /// <value>
        /// A list of the strings that are the agent groups the user is allowed to create.
        /// </value>
        public ReadOnlyCollection<string> OptimizerCreateAgentGroupsSUList
        {
            // The property name carries an SU suffix that the attribute key lacks. Searching by
            // one name will not find the other.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Reads the OptimizerCreateAgentGroups key.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerCreateAgentGroups));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the agent groups the user is allowed to delete.
        /// </summary>
        /// <value>
        /// A list of the strings that are the agent groups the user is allowed to delete.
        /// </value>
        public ReadOnlyCollection<string> OptimizerDeleteAgentGroups
        {
            // The delete list for agent groups.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerDeleteAgentGroups));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the schedules the user is allowed to view.
        /// </summary>
        /// <value>
        /// A list of the strings that are the schedules the user is allowed to view.
        /// </value>
        public ReadOnlyCollection<string> OptimizerViewSchedules
        {
            // Schedules have the full view, modify, create and delete set.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerViewSchedules));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the schedules the user is allowed to modify.
        /// </summary>
        /// <value>
        /// A list of the strings that are the schedules the user is allowed to modify.
        /// </value>
        public ReadOnlyCollection<string> OptimizerModifySchedules
        {
            // The modify list for schedules, read on its own.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerModifySchedules));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the schedules the user is allowed to create.
        /// </summary>
        /// <value>
        /// A list of the strings that are the schedules the user is allowed to create.
        /// </value>
        public ReadOnlyCollection<string> OptimizerCreateSchedules
        {
            // The create list for schedules, read on its own.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerCreateSchedules));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the schedules the user is allowed to delete.
        /// </summary>
        /// <value>
        /// A list of the strings that are the schedules the user is allowed to delete.
        /// </value>
        public ReadOnlyCollection<string> OptimizerDeleteSchedules
        {
            // The delete list for schedules, read on its own.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerDeleteSchedules));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the shifts the user is allowed to view.
        /// </summary>
        /// <value>
        /// A list of the strings that are the shifts the user is allowed to view.
        /// </value>
        public ReadOnlyCollection<string> OptimizerViewShifts
        {
            // Shifts have the full view, modify, create and delete set.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerViewShifts));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the shifts the user is allowed to modify.
        /// </summary>
        /// <value>
        /// A list of the strings that are the shifts the user is allowed to modify.
        /// </value>
        public ReadOnlyCollection<string> OptimizerModifyShifts
        {
            // The modify list for shifts.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerModifyShifts));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the shifts the user is allowed to create.
        /// </summary>
        /// <value>
        /// A list of the strings that are the shifts the user is allowed to create.
        /// </value>
        public ReadOnlyCollection<string> OptimizerCreateShifts
        {
            // The create list for shifts.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerCreateShifts));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the shifts the user is allowed to delete.
        /// </summary>
        /// <value>
        /// A list of the strings that are the shifts the user is allowed to delete.
        /// </value>
        public ReadOnlyCollection<string> OptimizerDeleteShifts
        {
            // The delete list for shifts.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerDeleteShifts));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the forecasts the user is allowed to view.
        /// </summary>
        /// <value>
        /// A list of the strings that are the forecasts the user is allowed to view.
        /// </value>
        public ReadOnlyCollection<string> OptimizerViewForecasts
        {
            // Forecasts have the full view, modify, create and delete set.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerViewForecasts));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the forecasts the user is allowed to modify.
        /// </summary>
        /// <value>
        /// A list of the strings that are the forecasts the user is allowed to modify.
        /// </value>
        public ReadOnlyCollection<string> OptimizerModifyForecasts
        {
            // The modify list for forecasts.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerModifyForecasts));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the forecasts the user is allowed to create.
        /// </summary>
        /// <value>
        /// A list of the strings that are the forecasts the user is allowed to create.
        /// </value>
        public ReadOnlyCollection<string> OptimizerCreateForecasts
        {
            // The create list for forecasts.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerCreateForecasts));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the forecasts the user is allowed to delete.
        /// </summary>
        /// <value>
        /// A list of the strings that are the forecasts the user is allowed to delete.
        /// </value>
        public ReadOnlyCollection<string> OptimizerDeleteForecasts
        {
            // The delete list for forecasts.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerDeleteForecasts));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the time off requests that the user is allowed to view.
        /// </summary>
        /// <value>
        /// A list of the strings that are the time off requests that the user is allowed to view.
        /// </value>
        public ReadOnlyCollection<string> OptimizerViewTimeOffRequests
        {
            // Time off requests have the full view, modify, create and delete set.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerViewTimeOffRequests));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the time off requests that the user is allowed to modify.
        /// </summary>
        /// <value>
        /// A list of the strings that are the time off requests that the user is allowed to modify.
        /// </value>
        public ReadOnlyCollection<string> OptimizerModifyTimeOffRequests
        {
            // The modify list for time off requests.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerModifyTimeOffRequests));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the time off requests that the user is allowed to create.
        /// </summary>
        /// <value>
        /// A list of the strings that are the time off requests that the user is allowed to create.
        /// </value>
        public ReadOnlyCollection<string> OptimizerCreateTimeOffRequests
        {
            // The create list for time off requests.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerCreateTimeOffRequests));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the time off requests that the user is allowed to delete.
        /// </summary>
        /// <value>
        /// A list of the strings that are the time off requests that the user is allowed to delete.
        /// </value>
        public ReadOnlyCollection<string> OptimizerDeleteTimeOffRequests
        {
            // The delete list for time off requests.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerDeleteTimeOffRequests));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the shift rotations the user is allowed to view.
        /// </summary>
        /// <value>
        /// A list of the strings that are the shift rotations the user is allowed to view.
        /// </value>
        public ReadOnlyCollection<string> OptimizerViewShiftRotations
        {
            // Shift rotations have the full view, modify, create and delete set and end the
            // Optimizer group.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerViewShiftRotations));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the shift rotations the user is allowed to modify.
        /// </summary>
        /// <value>
        /// A list of the strings that are the shift rotations the user is allowed to modify.
        /// </value>
        public ReadOnlyCollection<string> OptimizerModifyShiftRotations
        {
            // The modify list for shift rotations.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerModifyShiftRotations));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the shift rotations the user is allowed to create.
        /// </summary>
        /// <value>
        /// A list of the strings that are the shift rotations the user is allowed to create.
        /// </value>
        public ReadOnlyCollection<string> OptimizerCreateShiftRotations
        {
            // The create list for shift rotations.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerCreateShiftRotations));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the shift rotations the user is allowed to delete.
        /// </summary>
        /// <value>
        /// A list of the strings that are the shift rotations the user is allowed to delete.
        /// </value>
        public ReadOnlyCollection<string> OptimizerDeleteShiftRotations
        {
            // The delete list for shift rotations.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.OptimizerDeleteShiftRotations));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the individual-level stats the user is allowed to view.
        /// </summary>
        /// <value>
        /// A list of the strings that are the individual-level stats the user is allowed to view.
        /// </value>
        public ReadOnlyCollection<string> ViewIndividualStats
        {
            // Entries are returned as stored strings; this class does not interpret which
            // statistics they name.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ViewIndividualStats));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the users whose status this user is allowed to change.
        /// </summary>
        /// <value>
        /// A list of the user IDs whose status this user is allowed to change.
        /// </value>
        public ReadOnlyCollection<string> ChangeUserStatus
        {
            // Entries are user IDs whose status this user may change. This is a different key from
            // ActivateUser.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ChangeUserStatus));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the users whose statuses this user is allowed to activate.
        /// </summary>
        /// <value>
        /// A list of the user IDs whose statuses this user is allowed to activate.
        /// </value>
        public ReadOnlyCollection<string> ActivateUser
        {
            // Paired in meaning with ActivateSelfList but the reverse way round, and read from a
            // separate key.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ActivateUser));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the users this user is allowed to record interactions in their queue,
        ///   either in real-time or playbackable.
        /// </summary>
        /// <value>
        /// A list of the user IDs this user is allowed to record interactions in their queue.
        /// </value>
        public ReadOnlyCollection<string> RecordUserQueue
        {
            // This starts the per-action user queue lists: Record, Snip, Listen, Join, Coach,
            // Pickup, PreviewEmail, Transfer and Disconnect. Each has its own key, and holding one
            // right does not imply another anywhere in this class.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Reads RecordUserQueue. The documented meaning covers both live and
                        // playback recording, but the code returns one undivided list.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.RecordUserQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the users this user is allowed to snip interactions in their queue.
        /// </summary>
        /// <value>
        /// A list of the user IDs this user is allowed to snip interactions in their queue.
        /// </value>
        public ReadOnlyCollection<string> SnipUserQueue
        {
            // Snip is not among the rights that the obsolete ModifyUserQueueList message refers
            // callers to.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.SnipUserQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the users whose interactions in their personal queue this user can listen to.
        /// </summary>
        /// <value>
        /// A list of the user IDs whose interactions this user is allowed to listen to in their personal queue.
        /// </value>
        public ReadOnlyCollection<string> ListenUserQueue
        {
            // The listen list for user queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ListenUserQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the users whose interactions in their personal queue this user can join into.
        /// </summary>
        /// <value>
        /// A list of the user IDs whose interactions this user is allowed to join into in their personal queue.
        /// </value>
        public ReadOnlyCollection<string> JoinUserQueue
        {
            // The join list for user queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.JoinUserQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the users whose interactions in their personal queue this user can coach.
        /// </summary>
        /// <value>
        /// A list of the user IDs whose interactions this user is allowed to coach in their personal queue.
        /// </value>
        public ReadOnlyCollection<string> CoachUserQueue
        {
            // The coach list for user queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.CoachUserQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the users whose interactions in their personal queue this user can pickup.
        /// </summary>
        /// <value>
        /// A list of the user IDs whose interactions this user is allowed to pickup in their personal queue.
        /// </value>
        public ReadOnlyCollection<string> PickupUserQueue
        {
            // The pickup list for user queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.PickupUserQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the users whose email interactions in their personal queue this user can preview.
        /// </summary>
        /// <value>
        /// A list of the user IDs whose email interactions this user is allowed to preview in their personal queue.
        /// </value>
        public ReadOnlyCollection<string> PreviewEmailUserQueue
        {
            // Email preview on user queues sits in its own key. It is not among the rights named
            // in the deprecation message.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.PreviewEmailUserQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the workgroups whose email interactions in their queue this user can preview.
        /// </summary>
        /// <value>
        /// A list of the workgroup queue IDs whose email interactions this user is allowed to preview.
        /// </value>
        public ReadOnlyCollection<string> PreviewEmailWorkgroupQueue
        {
            // Workgroup email preview sits between the user queue lists in the source but reads a
            // workgroup key. Entries are workgroup queue IDs, not user IDs.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.PreviewEmailWorkgroupQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the users whose interactions in their personal queue this user can transfer.
        /// </summary>
        /// <value>
        /// A list of the user IDs whose interactions this user is allowed to transfer in their personal queue.
        /// </value>
        public ReadOnlyCollection<string> TransferUserQueue
        {
            // The transfer list for user queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.TransferUserQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the users whose interactions in their personal queue this user can disconnect.
        /// </summary>
        /// <value>
        /// A list of the user IDs whose interactions this user is allowed to disconnect in their personal queue.
        /// </value>
        public ReadOnlyCollection<string> DisconnectUserQueue
        {
            // The disconnect list for user queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.DisconnectUserQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the lines whose interactions this user is allowed to record in their queue,
        ///   either in real-time or playbackable.
        /// </summary>
        /// <value>
        /// A list of the lines this user is allowed to record.
        /// </value>
        public ReadOnlyCollection<string> RecordLineQueue
        {
            // This starts the per-action line queue lists. They replace ModifyLineQueueList and
            // are each read from their own key.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // The value text describes line names here and user IDs in the lists that
                        // follow. This class passes the strings through without checking which
                        // form they take.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.RecordLineQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the lines whose interactions this user is allowed to snip.
        /// </summary>
        /// <value>
        /// A list of the user IDs of the lines this user is allowed to snip.
        /// </value>
        public ReadOnlyCollection<string> SnipLineQueue
        {
            // Snip on lines is not among the rights named in the obsolete ModifyLineQueueList
            // message.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.SnipLineQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the lines whose interactions this user is allowed to listen to in their queue.
        /// </summary>
        /// <value>
        /// A list of the user IDs of the lines this user is allowed to listen to in their queue.
        /// </value>
        public ReadOnlyCollection<string> ListenLineQueue
        {
            // The listen list for line queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ListenLineQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the lines whose interactions this user is allowed to join in their queue.
        /// </summary>
        /// <value>
        /// A list of the user IDs of the lines this user is allowed to join in their queue.
        /// </value>
        public ReadOnlyCollection<string> JoinLineQueue
        {
            // The join list for line queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.JoinLineQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the lines whose interactions this user is allowed to coach in their queue.
        /// </summary>
        /// <value>
        /// A list of the user IDs of the lines this user is allowed to coach in their queue.
        /// </value>
        public ReadOnlyCollection<string> CoachLineQueue
        {
            // The coach list for line queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.CoachLineQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the lines whose interactions this user is allowed to pickup in their queue.
        /// </summary>
        /// <value>
        /// A list of the user IDs of the lines this user is allowed to pickup in their queue.
        /// </value>
        public ReadOnlyCollection<string> PickupLineQueue
        {
            // The pickup list for line queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.PickupLineQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the lines whose interactions this user is allowed to transfer in their queue.
        /// </summary>
        /// <value>
        /// A list of the user IDs of the lines this user is allowed to transfer in their queue.
        /// </value>
        public ReadOnlyCollection<string> TransferLineQueue
        {
            // The transfer list for line queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.TransferLineQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the lines whose interactions this user is allowed to disconnect in their queue.
        /// </summary>
        /// <value>
        /// A list of the user IDs of the lines this user is allowed to disconnect in their queue.
        /// </value>
        public ReadOnlyCollection<string> DisconnectLineQueue
        {
            // The disconnect list for line queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.DisconnectLineQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the workgroups whose statistics this user is allowed to view.
        /// </summary>
        /// <value>
        /// A list of the workgroup user IDs of the statistics this user is allowed to view.
        /// </value>
        public ReadOnlyCollection<string> ViewWorkgroupStatistics
        {
            // Statistics rights are a separate key from ViewWorkgroupQueueList and
            // ViewWorkgroupList. Seeing a workgroup's statistics is not tied to seeing its queue
            // here.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Entries are workgroup user IDs, according to the value text.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ViewWorkgroupStatistics));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets a list of the workgroups whose interactions this user is allowed to record.
        /// </summary>
        /// <value>
        /// The IDs of the workgroups this user is allowed to record interactions in.
        /// </value>
        public ReadOnlyCollection<string> RecordWorkgroupQueue
        {
            // This starts the per-action workgroup queue lists, which replace
            // ModifyWorkgroupQueueList.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Reads RecordWorkgroupQueue. Live and playback recording are not told
                        // apart in the returned list.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.RecordWorkgroupQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the workgroups whose interactions this user is allowed to snip.
        /// </summary>
        /// <value>
        /// The IDs of the workgroups this user is allowed to snip interactions in.
        /// </value>
        public ReadOnlyCollection<string> SnipWorkgroupQueue
        {
            // Snip is not among the rights named in the obsolete ModifyWorkgroupQueueList message.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.SnipWorkgroupQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the workgroups whose interactions this user is allowed to listen to.
        /// </summary>
        /// <value>
        /// The IDs of the workgroups this user is allowed to listen to in their queue.
        /// </value>
        public ReadOnlyCollection<string> ListenWorkgroupQueue
        {
            // The listen list for workgroup queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ListenWorkgroupQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the workgroups whose interactions this user is allowed to join.
        /// </summary>
        /// <value>
        /// The IDs of the workgroups this user is allowed to join in their queue.
        /// </value>
        public ReadOnlyCollection<string> JoinWorkgroupQueue
        {
            // The join list for workgroup queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.JoinWorkgroupQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the workgroups whose interactions this user is allowed to coach.
        /// </summary>
        /// <value>
        /// The IDs of the workgroups this user is allowed to coach in their queue.
        /// </value>
        public ReadOnlyCollection<string> CoachWorkgroupQueue
        {
            // The coach list for workgroup queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.CoachWorkgroupQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the workgroups whose interactions this user is allowed to pickup.
        /// </summary>
        /// <value>
        /// The IDs of the workgroups this user is allowed to pickup in their queue.
        /// </value>
        public ReadOnlyCollection<string> PickupWorkgroupQueue
        {
            // The pickup list for workgroup queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.PickupWorkgroupQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the workgroups whose interactions this user is allowed to transfer.
        /// </summary>
        /// <value>
        /// The IDs of the workgroups this user is allowed to transfer in their queue.
        /// </value>
        public ReadOnlyCollection<string> TransferWorkgroupQueue
        {
            // The transfer list for workgroup queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.TransferWorkgroupQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the workgroups whose interactions this user is allowed to disconnect.
        /// </summary>
        /// <value>
        /// The IDs of the workgroups this user is allowed to disconnect in their queue.
        /// </value>
        public ReadOnlyCollection<string> DisconnectWorkgroupQueue
        {
            // The disconnect list for workgroup queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.DisconnectWorkgroupQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the queues in which the user is allowed to find interactions.
        /// </summary>
        /// <value>
        /// A list of the workgroup queue IDs in which the user is allowed to find interactions.
        /// </value>
        public ReadOnlyCollection<string> ViewInSearchWorkgroupQueue
        {
            // The search scope for workgroup queues. It is read apart from ViewWorkgroupQueueList,
            // so a queue may be searchable without being in the view list, or the other way round.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Entries are workgroup queue IDs.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ViewInSearchWorkgroupQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the stations whose interactions this user is allowed to record.
        /// </summary>
        /// <value>
        /// The station IDs of the lines this user is allowed to record.
        /// </value>
        public ReadOnlyCollection<string> RecordStationQueue
        {
            // This starts the per-action station queue lists, which replace
            // ModifyStationQueueList.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Entries are station IDs.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.RecordStationQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the stations whose interactions this user is allowed to snip.
        /// </summary>
        /// <value>
        /// The identifiers of the stations of the queues this user is allowed to snip.
        /// </value>
        public ReadOnlyCollection<string> SnipStationQueue
        {
            // Snip is not among the rights named in the obsolete ModifyStationQueueList message.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.SnipStationQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the stations whose interactions this user is allowed to listen to in their queue.
        /// </summary>
        /// <value>
        /// The identifiers of the stations of the queues this user is allowed to listen to in their queue.
        /// </value>
        public ReadOnlyCollection<string> ListenStationQueue
        {
            // The listen list for station queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ListenStationQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the stations whose interactions this user is allowed to join in their queue.
        /// </summary>
        /// <value>
        /// The identifiers of the stations of the queues this user is allowed to join in their queue.
        /// </value>
        public ReadOnlyCollection<string> JoinStationQueue
        {
            // The join list for station queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.JoinStationQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the stations whose interactions this user is allowed to coach in their queue.
        /// </summary>
        /// <value>
        /// The identifiers of the stations of the queues this user is allowed to coach in their queue.
        /// </value>
        public ReadOnlyCollection<string> CoachStationQueue
        {
            // The coach list for station queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.CoachStationQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the stations whose interactions this user is allowed to pickup in their queue.
        /// </summary>
        /// <value>
        /// The identifiers of the stations of the queues this user is allowed to pickup in their queue.
        /// </value>
        public ReadOnlyCollection<string> PickupStationQueue
        {
            // The pickup list for station queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.PickupStationQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the stations whose interactions this user is allowed to transfer in their queue.
        /// </summary>
        /// <value>
        /// The identifiers of the stations of the queues this user is allowed to transfer in their queue.
        /// </value>
        public ReadOnlyCollection<string> TransferStationQueue
        {
            // The transfer list for station queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.TransferStationQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the stations whose interactions this user is allowed to disconnect in their queue.
        /// </summary>
        /// <value>
        /// The identifiers of the stations of the queues this user is allowed to disconnect in their queue.
        /// </value>
        public ReadOnlyCollection<string> DisconnectStationQueue
        {
            // The disconnect list for station queues.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.DisconnectStationQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the stations by which the user can directly log in.
        /// </summary>
        /// <value>
        /// The station IDs of the stations by which the user can directly log in.
        /// </value>
        public ReadOnlyCollection<string> LoginStations
        {
            // Entries are station IDs usable for direct login. This class does not relate them to
            // the station queue lists.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.LoginStations));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the queues in which the user is allowed to find interactions.
        /// </summary>
        /// <value>
        /// A list of the queues in which the user is allowed to find interactions.
        /// </value>
        public ReadOnlyCollection<string> ViewInSearchStationQueue
        {
            // The search scope for station queues, read apart from ViewStationQueueList.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ViewInSearchStationQueue));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the attendant profiles which are able to be found in IEU contact search forms for Receptionist Desktop. 
        /// </summary>
        /// <value>
        /// A list of the attendant profiles which are able to be found in IEU contact search forms for Receptionist Desktop.
        /// </value>
        public ReadOnlyCollection<string> ViewAttendantProfilesInSearch
        {
            // Entries are attendant profile names as stored. No lookup or validation happens here.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ViewAttendantProfilesInSearch));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of the external directories which the user is allowed to search.
        /// </summary>
        /// <value>
        /// A list of the external directories which the user is allowed to search.
        /// </value>
        public ReadOnlyCollection<string> ViewGeneralDirectories
        {
            // Entries name external directories. They are returned as stored strings.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ViewGeneralDirectories));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of station groups the user is able to see.
        /// </summary>
        /// <value>
        /// The list of station groups the user is able to see.
        /// </value>
        public ReadOnlyCollection<string> ViewStationGroups
        {
            // Station groups use a separate key from the station queue lists and from
            // LoginStations.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ViewStationGroups));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of station groups the user is able to modify.
        /// </summary>
        /// <value>
        /// The list of station groups the user is able to modify.
        /// </value>
        public ReadOnlyCollection<string> ModifyStationGroups
        {
            // Despite the Modify prefix this is not obsolete, unlike the Modify queue lists. It
            // reads the ModifyStationGroups key.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ModifyStationGroups));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The auxilliary status columns which the user can see.
        /// </summary>
        /// <value>
        /// The auxilliary status columns which the user can see.
        /// </value>
        public ReadOnlyCollection<string> ViewStatusColumns
        {
            // The last list in the class, following the same read, wrap, log and rethrow path as
            // the others.
            get
            {
                using (TraceContext.SessionIdFromSession(((_UserSettingsCache.PeopleManager.Session))))
                {
                    try
                    {
                        // Entries are column identifiers as stored; this class does not map them
                        // to anything.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserAccessListsAttributes.ViewStatusColumns));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }
    }
}
