/*
 * Declares small internal result structs for master key password calls and the per-call state
 * object that RecordingsManager's asynchronous operations carry. Each AsyncRecordingsManagerState
 * constructor passes the task id and user state to AsyncTaskState, then fills only a subset of
 * fields, including one completion callback whose event-args type matches the operation. Fields a
 * constructor does not assign keep their default values (null, zero or false). Code reading the
 * state must therefore read the fields that match the constructor which built it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.QualityManagement
{
    public partial class RecordingsManager
    {
        #region Private Structs

        /// <summary>
        /// Holds one error string. The activate and revoke structs below have the same one-field
        /// shape, but they are distinct types and cannot be used in place of each other.
        /// </summary>
        internal struct ChangeMasterKeyPasswordResult
        {
            public string error;
        }

        internal struct ActivateMasterKeyPasswordResult
        {
            public string error;
        }

        internal struct RevokeMasterKeyPasswordResult
        {
            public string error;
        }

        /// <summary>
        /// Groups five flags and a byte array; as a struct it is copied on assignment, but the
        /// array inside stays one shared reference across copies.
        /// </summary>
        internal struct MasterKeyPasswordState
        {
            /// <summary>
            /// In a default-initialized instance success and every other flag are false and
            /// passwordExchangeKey is null.
            /// </summary>
            public bool success;
            public bool hasMasterKeyFile;
            public bool passwordProtected;
            public bool passwordActive;
            public bool passwordAdmin;
            public byte[] passwordExchangeKey;
        }
        #endregion

        #region AsyncRecordingsManagerState
        private partial class AsyncRecordingsManagerState : AsyncTaskState
        {
            /// <summary>Creates a new instance of the AsyncRecordingsManagerState class.</summary>        
            public AsyncRecordingsManagerState(IEnumerable<EmailAddress> toRecipients,
                                               IEnumerable<EmailAddress> ccRecipients,
                                               string subject, string bodyText,
                                               IEnumerable<string> recordingIds,
                                               EmailPriority importance,
                                               long taskId,
                                               EventHandler<AsyncCompletedEventArgs> completedCallback,
                                               object userState)
                : base(taskId, userState)
            {
                // Recipients, subject and body are stored as given; the recipient sequences are
                // not enumerated here.
                _ToRecipients = toRecipients;
                _CCRecipients = ccRecipients;
                _EmailSubject = subject;
                _EmailBody = bodyText;
                // Recording ids go through ConvertToCollection rather than being kept as the
                // caller's enumerable, giving the Collection<string> type that the ids-only
                // overload stores directly.
                _RecordingIds = RecordingsManager.ConvertToCollection(recordingIds);
                _CompletedCallback = completedCallback;
                // Only this overload sets _Importance, along with the recipient, subject and body
                // fields; every other constructor leaves them at their defaults.
                _Importance = importance;
            }

            /// <summary>Creates a new instance of the AsyncRecordingsManagerState class.</summary>
            public AsyncRecordingsManagerState(string stringValue,
                                               RecordingMediaType mediaType,
                                               string screenRecordingParticipantId,
                                               int attachmentId,
                                               long taskId,
                                               EventHandler<GetExportUriCompletedEventArgs> completedCallback,
                                               object userState)
                : base(taskId, userState)
            {
                // Stores the callback in _GetExportUriCompletedCallback, a separate field from the
                // _GetUriCompletedCallback used by the playback overloads; _RequestHTTPS stays
                // false.
                _StringValue = stringValue;
                _MediaType = mediaType;
                _ScreenRecordingParticipantId = screenRecordingParticipantId;
                _AttachmentId = attachmentId;
                _GetExportUriCompletedCallback = completedCallback;
            }

            /// <summary>Creates a new instance of the AsyncRecordingsManagerState class.</summary>
            public AsyncRecordingsManagerState(string stringValue,
                                               RecordingMediaType mediaType,
                                                string screenRecordingParticipantId,
                                                int attachmentId,
                                                long taskId,
                                                EventHandler<GetExportUriCompletedEventArgs> completedCallback,
                                                bool requestHTTPS,
                                                object userState)
                : base(taskId, userState)
            {
                // Same fields as the previous overload plus the HTTPS flag. Here the bool follows
                // the callback, while in the playback overloads allowFileAccessForAttributes
                // precedes it, so argument order and callback type together select the overload.
                _StringValue = stringValue;
                _MediaType = mediaType;
                _ScreenRecordingParticipantId = screenRecordingParticipantId;
                _AttachmentId = attachmentId;
                _GetExportUriCompletedCallback = completedCallback;
                _RequestHTTPS = requestHTTPS;
            }

            /// <summary>Creates a new instance of the AsyncRecordingsManagerState class.</summary>
            public AsyncRecordingsManagerState(string stringValue,
                                               RecordingMediaType mediaType,
                                               string screenRecordingParticipantId,
                                              int attachmentId,
                                              long taskId,
                                              bool allowFileAccessForAttributes,
                                              EventHandler<GetPlaybackUriCompletedEventArgs> completedCallback,
                                              object userState)
                : base(taskId, userState)
            {
                // Stores the callback in _GetUriCompletedCallback together with the file access
                // flag; _PublicKeyData stays null and _RequestHTTPS false.
                _StringValue = stringValue;
                _MediaType = mediaType;
                _ScreenRecordingParticipantId = screenRecordingParticipantId;
                _AttachmentId = attachmentId;
                _GetUriCompletedCallback = completedCallback;
                _AllowFileAccessForAttributes = allowFileAccessForAttributes;
            }

            /// <summary>Creates a new instance of the AsyncRecordingsManagerState class.</summary>
            public AsyncRecordingsManagerState(string stringValue,
                                                RecordingMediaType mediaType,
                                                string screenRecordingParticipantId,
                                                int attachmentId,
                                                long taskId,
                                                bool allowFileAccessForAttributes,
                                                string publicKeyData,
                                                EventHandler<GetPlaybackUriCompletedEventArgs> completedCallback,
                                                object userState)
                : base(taskId, userState)
            {
                // Adds the public key string to the previous overload's fields; _RequestHTTPS
                // still stays false.
                _StringValue = stringValue;
                _MediaType = mediaType;
                _ScreenRecordingParticipantId = screenRecordingParticipantId;
                _AttachmentId = attachmentId;
                _GetUriCompletedCallback = completedCallback;
                _AllowFileAccessForAttributes = allowFileAccessForAttributes;
                _PublicKeyData = publicKeyData;
            }

            /// <summary>Creates a new instance of the AsyncRecordingsManagerState class.</summary>
            public AsyncRecordingsManagerState(string stringValue,
                                                RecordingMediaType mediaType,
                                                string screenRecordingParticipantId,
                                                int attachmentId,
                                                long taskId,
                                                bool allowFileAccessForAttributes,
                                                string publicKeyData,
                                                EventHandler<GetPlaybackUriCompletedEventArgs> completedCallback,
                                                bool requestHTTPS,
                                                object userState)
                : base(taskId, userState)
            {
                // Widest playback overload: every playback field plus _RequestHTTPS, with
                // requestHTTPS placed after the callback.
                _StringValue = stringValue;
                _MediaType = mediaType;
                _ScreenRecordingParticipantId = screenRecordingParticipantId;
                _AttachmentId = attachmentId;
                _GetUriCompletedCallback = completedCallback;
                _AllowFileAccessForAttributes = allowFileAccessForAttributes;
                _PublicKeyData = publicKeyData;
                _RequestHTTPS = requestHTTPS;
            }

            /// <summary>Creates a new instance of the AsyncRecordingsManagerState class.</summary>
            public AsyncRecordingsManagerState(string stringValue, long taskid,
                                               EventHandler<QueryRecordingTagsCompletedEventArgs> completedCallback,
                                               object userState)
                : base(taskid, userState)
            {
                // The tags and attributes overloads take the same parameters apart from the
                // callback, so the delegate type passed decides which callback field gets set.
                _StringValue = stringValue;
                _QueryRecordingTagsCompletedCallback = completedCallback;
            }

            /// <summary>Creates a new instance of the AsyncRecordingsManagerState class.</summary>
            public AsyncRecordingsManagerState(string stringValue, long taskid,
                                                EventHandler<QueryRecordingAttributesCompletedEventArgs> completedCallback,
                                                object userState)
                : base(taskid, userState)
            {
                // Only _StringValue and the attributes query callback are set; the tags query
                // callback stays null for state built here.
                _StringValue = stringValue;
                _QueryRecordingAttributesCompletedCallback = completedCallback;
            }

            /// <summary>Creates a new instance of the AsyncRecordingsManagerState class.</summary>
            public AsyncRecordingsManagerState(string stringValue, IDictionary<string, string> attributes, long taskid,
                                               EventHandler<AsyncCompletedEventArgs> completedCallback,
                                               object userState)
                : base(taskid, userState)
            {
                // The dictionary reference is stored as given, so later changes the caller makes
                // to it are visible through this state.
                _StringValue = stringValue;
                _Attributes = attributes;
                _CompletedCallback = completedCallback;
            }

            /// <summary>Creates a new instance of the AsyncRecordingsManagerState class.</summary>
            public AsyncRecordingsManagerState(long taskid,
                                               EventHandler<AsyncCompletedEventArgs> completedCallback,
                                               object userState)
                : base(taskid, userState)
            {
                // Sets only the general completion callback; every other field keeps its default.
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Differs from the preceding overload only by the callback's delegate type, and that
            /// type decides whether _CompletedCallback or _RegisterUserCompletedCallback is filled.
            /// </summary>
            public AsyncRecordingsManagerState(long taskid,
                                                EventHandler<RegisterUserCompletedEventArgs> completedCallback,
                                                object userState)
                : base(taskid, userState)
            {
                // _CompletedCallback stays null for state built by this overload.
                _RegisterUserCompletedCallback = completedCallback;
            }

            /// <summary>Creates a new instance of the AsyncRecordingsManagerState class.</summary>
            public AsyncRecordingsManagerState(Collection<string> recordingIds, long taskid,
                                               EventHandler<AsyncCompletedEventArgs> completedCallback,
                                               object userState)
                : base(taskid, userState)
            {
                // Stores the caller's collection directly, unlike the recipients overload, which
                // builds one through ConvertToCollection.
                _RecordingIds = recordingIds;
                _CompletedCallback = completedCallback;
            }

            public AsyncRecordingsManagerState(string stringValue, string station, long taskId,
                                                EventHandler<StartStationAudioPlaybackCompletedEventArgs> completedCallback,
                                                object userState)
                : base(taskId, userState)
            {
                // Keeps the string value and station next to the start-playback callback; no media
                // or attachment fields are set.
                _StringValue = stringValue;
                _Station = station;
                _StartStationAudioPlaybackCompletedCallback = completedCallback;
            }

            public AsyncRecordingsManagerState(InteractionId callId, long taskId,
                                                EventHandler<AsyncCompletedEventArgs> completedCallback,
                                                object userState)
                : base(taskId, userState)
            {
                // Although the callback is a general AsyncCompletedEventArgs handler, it goes into
                // _StopStationAudioPlaybackCompletedCallback, not _CompletedCallback, so code
                // reading _CompletedCallback finds null for this state.
                _CallId = callId;
                _StopStationAudioPlaybackCompletedCallback = completedCallback;
            }
        }
        #endregion
    }
}
