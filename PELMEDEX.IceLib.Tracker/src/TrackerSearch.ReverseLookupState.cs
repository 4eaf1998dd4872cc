/*
 * Adds a constructor to the nested asynchronous search state so that it can hold the inputs and
 * completion callback of a reverse address lookup. The task id and user state are handed to the
 * base AsyncTaskState, while the two strings, the interaction type and the callback are kept in
 * fields of this partial class.
 */
using System;
using System.Security;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Security.Principal;
using System.Net.Configuration;
using System.Resources;
using System.Security.Authentication;
using System.Net.NetworkInformation;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Data;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.People.Internal;
namespace PELMEDEX {
    namespace IceLib {
        namespace Tracker {
            using PELMEDEX.IceLib.People;
            public partial class TrackerSearch {
                private partial class AsyncTrackerSearchState : AsyncTaskState {
                    /// <summary>
                    /// The callback's event arguments carry a collection of
                    /// ReverseInteractionAddressLookupInformation results, so this state is typed
                    /// specifically for reverse lookups.
                    /// </summary>
                    public AsyncTrackerSearchState(string stringValue, InternalInteractionType internalInteractionTypeValue, string stringValue2, long taskId, EventHandler<QueryCollectionResultCompletedEventArgs<ReverseInteractionAddressLookupInformation>> completedCallback, object userState) : base(taskId, userState) {
                        _StringValue = stringValue;
                        _InternalInteractionTypeValue = internalInteractionTypeValue;
                        _StringValue2 = stringValue2;
                        // The general completedCallback parameter is stored in the field named for
                        // the reverse whitepages lookup.
                        _ReverseWhitepagesLookupCompletedCallback = completedCallback;
                    }
                }
            }
        }
    }
}
