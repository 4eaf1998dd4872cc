/*
 * Sends quality-management requests to a recording service over the IceLib session and turns the
 * replies into results or exceptions. Each call pairs a wrapper, which sets trace context or logs
 * and then rethrows, with an Impl method that does the work. The Impl method builds a message
 * tagged with an event id, writes its fields in a fixed order, sends it through
 * SendMessageAndThrowIfError and reads the reply in the same fixed order. Some requests use the
 * payload writer directly. Others use an Ion BinaryWriter whose groups are framed by start and end
 * markers. The async variants put their arguments in an AsyncRecordingsManagerState and hand a
 * perform step and a completion step to _AsyncTaskTracker, and the completion step raises the
 * caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    public partial class RecordingsManager
    {
        #region ArchiveRecording
        /// <summary>
        /// Writes the recording metadata in the exact order the receiver reads it, which is not the
        /// parameter order: recordingType, duration and the caller details come after the quota.
        /// participants, tags, customAttributes and archiveDirNVolPrefix are read directly for
        /// Count or GetComponents, so they must not be null. Most optional strings are sent as
        /// empty strings when null.
        /// </summary>
        bool ArchiveRecordingImpl(Guid recordingId, int mediaType, int recordingType, string mediaUri, string mediaKey, InteractionId callId, DateTime dateTime, int attachmentId, int size, int duration, string ani, string dnis, string localParticipant, string localGroup, List<string> participants, int direction, List<string> tags, List<string[]> customAttributes, Uri archiveDirNVolPrefix, long maxSize, int socialPlatform, string socialChannelId, string socialChannelName, string socialKeywords, string socialPage)
        {
            // Checks the session first, so a request is never built or sent on a session that
            // fails this check.
            _Session.CheckSession();

            var message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ArchiveRecording);
            // The Guid is sent as its string form, not as raw bytes.
            message.Payload.Writer.Write(recordingId.ToString());
            message.Payload.Writer.Write(mediaType);
            message.Payload.Writer.Write(mediaUri);
            // A null key becomes an empty string, so the field is always present and the reply
            // stays aligned with the request layout.
            message.Payload.Writer.Write(mediaKey ?? "");
            // The call id goes on the wire as an unsigned 32-bit value, whatever type Id has here.
            message.Payload.Writer.Write((uint)callId.Id);
            // Formats with the sortable "s" pattern and invariant culture, so the text has the
            // same digits and separators on any thread culture. The pattern has no fractional
            // seconds and no offset, so the DateTime's Kind is not sent.
            message.Payload.Writer.Write(dateTime.ToString("s", DateTimeFormatInfo.InvariantInfo));
            message.Payload.Writer.Write(attachmentId);
            message.Payload.Writer.Write(size);
            // The count prefix tells the reader how many participant strings follow. An empty list
            // writes 0 and nothing more.
            message.Payload.Writer.Write(participants.Count);
            foreach (var value in participants)
            {
                message.Payload.Writer.Write(value);
            }
            message.Payload.Writer.Write(direction);        // direction  - Recording Manager expects an int, not a string

            // write tags out
            message.Payload.Writer.Write(tags.Count);
            // Tags follow the same count-then-items layout as participants.
            foreach (var tag in tags)
            {
                message.Payload.Writer.Write(tag);
            }
            // write custom attributes out
            message.Payload.Writer.Write(customAttributes.Count);
            // Each custom attribute is sent as a name/value pair taken from indexes 0 and 1. Any
            // extra elements are ignored, and an array shorter than two throws
            // IndexOutOfRangeException before anything is sent.
            foreach (var customAttribute in customAttributes)
            {
                // The first element of the pair.
                message.Payload.Writer.Write(customAttribute[0]);
                // The second element of the pair.
                message.Payload.Writer.Write(customAttribute[1]);
            }
            // archive directory and volume prefix
            message.Payload.Writer.Write(archiveDirNVolPrefix.GetComponents(UriComponents.AbsoluteUri, UriFormat.UriEscaped));
            // quota size
            message.Payload.Writer.Write(maxSize);

            // The duration is written here, after the quota, and not next to size, because the
            // layout must match the order the receiver reads.
            message.Payload.Writer.Write(duration);
            message.Payload.Writer.Write(ani ?? "");
            message.Payload.Writer.Write(dnis ?? "");
            message.Payload.Writer.Write(localParticipant ?? "");
            message.Payload.Writer.Write(localGroup ?? "");
            // The recording type sits after the local group in the layout, away from mediaType.
            message.Payload.Writer.Write(recordingType);

            // write social media attributes out
            message.Payload.Writer.Write(socialPlatform);
            // The social fields use the same null-to-empty rule, so all five are always present
            // even for recordings that are not social.
            message.Payload.Writer.Write(socialChannelId ?? "");
            message.Payload.Writer.Write(socialChannelName ?? "");
            message.Payload.Writer.Write(socialKeywords ?? "");
            message.Payload.Writer.Write(socialPage ?? "");

            // Transport-level failures surface as exceptions from this call. The reply then starts
            // with an Int32 status, and only a non-zero status is followed by an error string.
            var response = _Session.SendMessageAndThrowIfError(message);
            var result = response.Payload.Reader.ReadInt32();
            if (result != 0)
            {
                // The error text comes from the server and is read only on failure, because a
                // successful reply carries no string after the status.
                var error = response.Payload.Reader.ReadString();
                throw new IceLibException(error);
            }
            // The method returns true every time it gets this far. Failures reach the caller as
            // exceptions, never as false.
            return true;
        }

        /// <summary>
        /// Runs the Impl inside a session trace context. Any exception is logged with the instance
        /// id and rethrown with a bare throw, which keeps the original stack trace.
        /// </summary>
        internal bool ArchiveRecording(Guid recordingId, int mediaType, int recordingType, string mediaUri, string mediaKey, InteractionId callId, DateTime dateTime, int attachmentId, int size, int duration, string ani, string dnis, string localParticipant, string localGroup, List<string> participants, int direction, List<string> tags, List<string[]> customAttributes, Uri archiveDirNVolPrefix, long maxSize, int socialPlatform, string socialChannelId, string socialChannelName, string socialKeywords, string socialPage)
        {
            // The using block ends the trace context when the method leaves, on return or on
            // exception.
            using (TraceContext.SessionIdFromSession(_Session))
            {
                try
                {
                    Guard.ArgumentNotNull(recordingId, "recordingId");
                    // Passes every argument through unchanged to the Impl.
                    return ArchiveRecordingImpl(recordingId, mediaType, recordingType, mediaUri, mediaKey, callId, dateTime, attachmentId, size, duration, ani, dnis, localParticipant, localGroup, participants, direction, tags, customAttributes, archiveDirNVolPrefix, maxSize, socialPlatform, socialChannelId, socialChannelName, socialKeywords, socialPage);
                }
                catch (Exception ex)
                {
                    // Logs the failure once more at this level, then rethrows to the caller.
                    TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        #endregion

        #region GetArchivePaths
        /// <summary>
        /// Reads a status-prefixed reply: a non-zero status carries an error string, and a zero
        /// status is followed by a count and that many four-field path records.
        /// </summary>
        ArchivePath[] GetArchivePathsImpl()
        {
            // Rejects a session that fails the check before any message is created.
            _Session.CheckSession();

            var message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetArchivePaths);
            // The request has no payload; the event id alone identifies it.
            var response = _Session.SendMessageAndThrowIfError(message);

            // Result
            var result = response.Payload.Reader.ReadInt32();
            if (result != 0)
            {
                // The error string is read only after a non-zero status.
                var error = response.Payload.Reader.ReadString();
                throw new IceLibException(error);
            }

            // Items
            var count = response.Payload.Reader.ReadInt32();
            // The array is sized from the count sent by the server, so a count of 0 returns an
            // empty array.
            var paths = new ArchivePath[count];
            // Each pass of the loop consumes exactly one record of three strings and one Int64
            // from the stream.
            for (var i = 0; i < count; i++)
            {
                // C# evaluates arguments left to right, so the four reads happen in wire order:
                // media URI, host, directory, then quota. Reordering these reads would shift every
                // field after the first.
                var path = new ArchivePath(
                    response.Payload.Reader.ReadString(),       // mediaUri
                    response.Payload.Reader.ReadString(),       // archiveMachineHost
                    response.Payload.Reader.ReadString(),       // archiveDirectory
                    response.Payload.Reader.ReadInt64());       // maxQuota
                // Stores each record at its wire position, so the array order matches the server's
                // order.
                paths[i] = path;
            }

            // The returned array is freshly built on each call.
            return paths;
        }

        /// <summary>
        /// Wraps the Impl with a session trace context and logs any exception with the instance id
        /// before rethrowing.
        /// </summary>
        internal ArchivePath[] GetArchivePaths()
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                try
                {
                    // No arguments are needed; the request carries only its event id.
                    return GetArchivePathsImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        #endregion

        #region EncryptS3Key
        /// <summary>
        /// Writes a trace note, delegates to the Impl, and logs any exception with the instance id
        /// before rethrowing.
        /// </summary>
        internal string EncryptS3Key(string secretKey)
        {
            try
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);
                // Returns the string produced by the Impl.
                return EncryptS3KeyImpl(secretKey);
            }
            catch (Exception ex)
            {
                TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Sends the key as a single string and returns the string in the reply. No status code is
        /// read here, so the only failures are those raised by SendMessageAndThrowIfError.
        /// </summary>
        string EncryptS3KeyImpl(string secretKey)
        {
            try
            {
                // A new message is created on each call.
                var message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_EncryptS3Key);
                message.Payload.Writer.Write(secretKey);
                var response = _Session.SendMessageAndThrowIfError(message);
                // The whole reply payload is a single string.
                return response.Payload.Reader.ReadString();
            }
            catch (Exception ex)
            {
                // A failure here is logged without the instance id and then logged again by the
                // wrapper with it.
                TraceTopics.QualityManagement.exception(ex);
                throw;
            }
        }
        #endregion

        #region TestS3BucketsAccess
        /// <summary>
        /// Returns the server's Int32 unchanged; this code gives the value no meaning of its own.
        /// </summary>
        internal int TestS3BucketsAccess(string bucket, string accountId, string secretKey)
        {
            try
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);
                // Passes the three arguments through in their original order.
                return TestS3BucketsAccessImpl(bucket, accountId, secretKey);
            }
            catch (Exception ex)
            {
                TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// The region-aware check returns an unsigned result and uses the marker-framed format,
        /// unlike the plain check above.
        /// </summary>
        internal uint TestS3BucketsRegionAccess(string bucket, string accountId, string secretKey, string region, string regionEndpoint)
        {
            try
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);
                // Adds the region and the region endpoint to the three base arguments.
                return TestS3BucketsRegionAccessImpl(bucket, accountId, secretKey, region, regionEndpoint);
            }
            catch (Exception ex)
            {
                TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Writes the bucket, account id and secret as three plain strings, in that order. The
        /// reply is read as one Int32, with no separate status or error string.
        /// </summary>
        private int TestS3BucketsAccessImpl(string bucket, string accountId, string secretKey)
        {
            try
            {
                // This request uses its own event id, separate from the region variant.
                var message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_TestS3BucketsAccess);
                message.Payload.Writer.Write(bucket);
                message.Payload.Writer.Write(accountId);
                message.Payload.Writer.Write(secretKey);
                // Transport failures are thrown here; any other reply is read as a number.
                var response = _Session.SendMessageAndThrowIfError(message);
                // The value is returned as received.
                return response.Payload.Reader.ReadInt32();
            }
            catch (Exception ex)
            {
                // Logged here without the instance id, then again by the wrapper with it.
                TraceTopics.QualityManagement.exception(ex);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// The request is one marker-framed group of five strings. The reply is a framed Int32
        /// status, followed by either a framed UInt32 check result (status 0) or a framed error
        /// string (any other status).
        /// </summary>
        private uint TestS3BucketsRegionAccessImpl(string bucket, string accountId, string secretKey, string region, string regionEndpoint)
        {
            try
            {
                // The session is checked before the message is built.
                _Session.CheckSession();

                var message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_TestS3BucketsRegionAccess);
                // The Ion writer wraps the payload's underlying stream, so its marked groups land
                // in the bytes this message sends.
                var writer = new Ion.Serialization.BinaryWriter(message.Payload.Writer.BaseStream);
                // The start and end markers bracket all five fields as one group; the receiver
                // expects this framing.
                writer.WriteMarkerStart();
                writer.Write(bucket);
                writer.Write(accountId);
                writer.Write(secretKey);
                writer.Write(region);
                // The endpoint is the last field in the group.
                writer.Write(regionEndpoint);
                writer.WriteMarkerEnd();

                var response = _Session.SendMessageAndThrowIfError(message);
                // The reply is read through an Ion reader over the response payload stream,
                // matching the framed layout the request used.
                var reader = new Ion.Serialization.BinaryReader(response.Payload.Reader.BaseStream);

                // The status is framed on its own, so its end marker must be consumed before the
                // next group is read.
                reader.ReadMarkerStart();
                var result = reader.ReadInt32();
                reader.ReadMarkerEnd();
                // Status 0 means success, and the next group holds the check result.
                if (result == 0)
                {
                    reader.ReadMarkerStart();
                    // The check result is read as unsigned, matching the method's return type.
                    uint checkResult = reader.ReadUInt32();
                    reader.ReadMarkerEnd();
                    return checkResult;
                }

                // Any non-zero status is followed by a framed error string.
                reader.ReadMarkerStart();
                var error = reader.ReadString();
                reader.ReadMarkerEnd();
                // The server's text becomes the exception message.
                throw new IceLibException(error);
            }
            catch (Exception ex)
            {
                // Logged here without the instance id.
                TraceTopics.QualityManagement.exception(ex);
                throw;
            }
        }
        
        #region SetS3BucketsConfig
        /// <summary>
        /// Writes a trace note, delegates to the Impl, and logs any exception with the instance id
        /// before rethrowing.
        /// </summary>
        internal void SetS3BucketsConfig(IEnumerable<string> buckets)
        {
            try
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);
                // Returns nothing; success is the absence of an exception.
                SetS3BucketsConfigImpl(buckets);
            }
            catch (Exception ex)
            {
                TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Writes a count-prefixed list of bucket strings. The reply body is not read, so only
        /// failures raised by SendMessageAndThrowIfError reach the caller.
        /// </summary>
        private void SetS3BucketsConfigImpl(IEnumerable<string> buckets)
        {
            try
            {
                // Callers must pass a List<string>. Any other IEnumerable makes this cast throw
                // InvalidCastException before a message is created.
                var s3Buckets = (List<string>)buckets;
                var message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_SetS3BucketsConfig);
                // The count comes first so the receiver knows how many names follow. An empty list
                // sends just 0.
                message.Payload.Writer.Write(s3Buckets.Count);
                foreach (var value in s3Buckets)
                {
                    // The names are written in list order.
                    message.Payload.Writer.Write(value);
                }

                // The returned response is discarded.
                _Session.SendMessageAndThrowIfError(message);
            }
            catch (Exception ex)
            {
                // Logged here without the instance id.
                TraceTopics.QualityManagement.exception(ex);
                throw;
            }
        }
        #endregion

        #region GetS3BucketsConfig
        /// <summary>
        /// Writes a trace note, delegates to the Impl, and logs any exception with the instance id
        /// before rethrowing.
        /// </summary>
        internal IEnumerable<string> GetS3BucketsConfig()
        {
            try
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);
                // Returns the freshly built list from the Impl.
                return GetS3BucketsConfigImpl();
            }
            catch (Exception ex)
            {
                TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Reads an unsigned count followed by that many bucket strings. No status code precedes
        /// the list in this reply.
        /// </summary>
        private IEnumerable<string> GetS3BucketsConfigImpl()
        {
            try
            {
                // The request carries only its event id.
                var message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetS3BucketsConfig);

                var response = _Session.SendMessageAndThrowIfError(message);
                // A new list is built on each call; a count of 0 returns it empty.
                var s3Buckets = new List<string>();
                // The count is read as a UInt32.
                var count = response.Payload.Reader.ReadUInt32();
                // The counter is unsigned (0U) so the comparison with the UInt32 count needs no
                // conversion.
                for (var i = 0U; i < count; i++)
                {
                    // The names are added in wire order.
                    s3Buckets.Add(response.Payload.Reader.ReadString());
                }
                return s3Buckets;
            }
            catch (Exception ex)
            {
                // Logged here without the instance id.
                TraceTopics.QualityManagement.exception(ex);
                throw;
            }
        }
        #endregion

        #region GetS3BucketsFromConfigString
        /// <summary>
        /// A null or empty config string returns an empty list at once, without contacting the
        /// server. Any other string is parsed on the server side.
        /// </summary>
        internal IEnumerable<string> GetS3BucketsFromConfigString(string configStr)
        {
            try
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);
                // This short-circuit means the Impl is never called with null or empty text.
                if (string.IsNullOrEmpty(configStr))
                {
                    return new List<string>();
                }
                // Delegates only when there is text to parse.
                return GetS3BucketsFromConfigStringImpl(configStr);
            }
            catch (Exception ex)
            {
                TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Sends the config string and reads back a count-prefixed list of bucket names, the same
        /// reply layout as GetS3BucketsConfigImpl.
        /// </summary>
        private IEnumerable<string> GetS3BucketsFromConfigStringImpl(string configStr)
        {
            try
            {
                var message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetS3BucketsFromConfigString);
                // The raw config text is the only field in the request.
                message.Payload.Writer.Write(configStr);

                var response = _Session.SendMessageAndThrowIfError(message);
                var s3Buckets = new List<string>();
                // The count is read as a UInt32, matching the unsigned loop counter.
                var count = response.Payload.Reader.ReadUInt32();
                for (var i = 0U; i < count; i++)
                {
                    // The names are added in wire order.
                    s3Buckets.Add(response.Payload.Reader.ReadString());
                }
                return s3Buckets;
            }
            catch (Exception ex)
            {
                // Logged here without the instance id.
                TraceTopics.QualityManagement.exception(ex);
                throw;
            }
        }
        #endregion

        #region QueryRecordingTags
        /// <summary>
        /// Wraps the tag list in a ReadOnlyCollection, so callers can read the result but cannot
        /// add or remove items through it.
        /// </summary>
        public ReadOnlyCollection<string> QueryRecordingTags(string recordingId)
        {
            try
            {
                TraceTopics.QualityManagement.note("Querying recording tags.  recordingId={}, InstanceId={}", recordingId, _InstanceId);
                // Argument checks happen inside the Impl, so a null or empty id reaches the catch
                // below and is rethrown after logging.
                var tags = QueryRecordingTagsImpl(recordingId);
                return new ReadOnlyCollection<string>(tags);
            }
            catch (Exception ex)
            {
                // Because the Impl also logs, a failure shows up twice in the trace.
                TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Used both by the sync call and by the async perform step. The reply is a framed status
        /// followed by either a framed tag sequence or a framed error string.
        /// </summary>
        IList<string> QueryRecordingTagsImpl(string recordingId)
        {
            try
            {
                // The session check comes before argument validation.
                _Session.CheckSession();

                // Rejects a null or empty recording id before any message is created.
                Guard.ArgumentNotNullOrEmptyString(recordingId, "recordingId");

                // The request is a single marked group holding only the recording id.
                var message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_QueryRecordingTags);
                // The Ion writer appends to the payload stream, so the marked group becomes the
                // message body.
                var writer = new Ion.Serialization.BinaryWriter(message.Payload.Writer.BaseStream);
                writer.WriteMarkerStart();
                writer.Write(recordingId);
                writer.WriteMarkerEnd();

                // Send message
                var response = _Session.SendMessageAndThrowIfError(message);
                // The reader consumes the response payload in the same framed order the server
                // wrote it.
                var reader = new Ion.Serialization.BinaryReader(response.Payload.Reader.BaseStream);

                // Result
                reader.ReadMarkerStart();
                // The status is framed on its own, so its end marker is consumed before the next
                // group is read.
                var result = reader.ReadInt32();
                reader.ReadMarkerEnd();
                // Success is judged against QueryStatus.OK cast to int; any other value takes the
                // error path.
                if (result == (int)RecordingManager.QueryStatus.OK)
                {
                    // return result
                    reader.ReadMarkerStart();
                    var tags = new List<string>();
                    // ReadSequence fills the new list from the framed group; a recording with no
                    // tags returns an empty list.
                    reader.ReadSequence(tags);
                    reader.ReadMarkerEnd();
                    return tags;
                }

                // Error
                reader.ReadMarkerStart();
                var error = reader.ReadString();
                reader.ReadMarkerEnd();
                // The server's message becomes the exception text.
                throw new IceLibException(error);
            }
            catch (Exception ex)
            {
                TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                throw;
            }
        }
        #endregion

        #region Async QueryRecordingTags

        /// <summary>
        /// Executes a query on the Recording Manager that returns the Tags associated with a given recording
        /// </summary>
        /// <param name="recordingId">Recording to get tags for</param>
        /// <param name="completedCallback">Callback when operation completes</param>
        /// <param name="userState">User state object</param>
        /// <example>
        ///<code>
        ///public static void QueryRecordingTagsEventArgs(Session session, string recordingId)
        ///{
        ///    try
        ///    {
        ///        Console.WriteLine(@"Query recording tags for {0}", session.ConnectionServices.SessionInfo.UserID);
        ///        var userQueriesManager = new RecordingsManager(session);
        ///        userQueriesManager.QueryRecordingTagsAsync(recordingId, (s, e) =>
        ///            {
        ///                if (e.Error != null)
        ///                {
        ///                    Console.WriteLine(@"Error: " + e.Error);
        ///                    return;
        ///                }
        ///                if (!e.Cancelled)
        ///                {
        ///                    foreach (var tag in e.Tags)
        ///                    {
        ///                        Console.WriteLine(@"Tag {0}", tag);
        ///                    }
        ///                    Console.WriteLine("Completed");
        ///                }
        ///                else
        ///                {
        ///                    Console.WriteLine("Cancelled");
        ///                }
        ///            }, null);
        ///    }catch (Exception ex)
        ///    {
        ///        Console.WriteLine(@"Error: " + ex);
        ///    }
        ///} 
        ///</code>
        /// </example>
        public void QueryRecordingTagsAsync(string recordingId, EventHandler<QueryRecordingTagsCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace scopes so the request, the perform step and
            // the completion all log under the same id.
            var id = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(id))
            {
                // This logs only that the request was queued; the work itself runs in the perform
                // step.
                TraceTopics.QualityManagement.note("Querying recording tags.  recordingId={}, InstanceId={}", recordingId, _InstanceId);
                try
                {
                    // The recording id is kept in the state object and read back as StringValue by
                    // the perform step.
                    var asyncState = new AsyncRecordingsManagerState(recordingId, id, completedCallback, userState);
                    // The tracker receives the state, the step that does the query and the step
                    // that reports it. Both steps share the same state object.
                    _AsyncTaskTracker.PerformTask(asyncState, QueryRecordingTagsAsyncPerformTask, QueryRecordingTagsAsyncCompleted);
                }
                catch (Exception ex)
                {
                    // Only failures while scheduling the task are caught here; failures of the
                    // query happen inside the perform step.
                    TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets up the session and task trace contexts again from the state's TaskId, so logging
        /// from this step is tied to the original call.
        /// </summary>
        void QueryRecordingTagsAsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);
                try
                {
                    // Stores the tags on the shared state, where the completion step reads them.
                    asyncState.Tags = QueryRecordingTagsImpl(asyncState.StringValue);
                }
                catch (Exception ex)
                {
                    TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                    // Rethrows after logging, so the failure leaves this step instead of being
                    // swallowed here.
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the result args from the shared state and passes them to the caller's callback.
        /// </summary>
        void QueryRecordingTagsAsyncCompleted(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Carries the tags together with the error, cancel flag and user state recorded on
                // the state object.
                var e = new QueryRecordingTagsCompletedEventArgs(asyncState.Tags, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // Raises the callback stored in the state, using the trace topic and instance id
                // for its own logging.
                EventHelper.SafeRaise(asyncState._QueryRecordingTagsCompletedCallback, this, e, TraceTopics.QualityManagement, _InstanceId);
            }
        }

        #endregion

        #region AddRecordingTags

        /// <summary>
        /// Executes a query on the Recording Manager to add tags to a given recording
        /// </summary>
        /// <param name="recordingId">the id of the recording to associate a tag with</param>
        /// <param name="tags">The tags to add to the recording</param>
        /// <example>
        ///<code>
        ///public static void AddRecordingTags(Session session, string recordingId)
        ///{
        ///    try
        ///    {
        ///        Console.WriteLine(@"Add recording tags for {0}", session.ConnectionServices.SessionInfo.UserID);
        ///        var userQueriesManager = new RecordingsManager(session);
        ///        var tags = new string[] {"Tag1", "Tag2"};
        ///        userQueriesManager.AddRecordingTags(recordingId, tags);
        ///    }catch (Exception ex)
        ///    {
        ///        Console.WriteLine(@"Error: " + ex);
        ///    }
        ///} 
        ///</code>
        /// </example>
        public void AddRecordingTags(string recordingId, IEnumerable<string> tags)
        {
            // Argument checks happen in the Impl, so invalid input surfaces here as a logged and
            // rethrown exception.
            try
            {
                // The note records the recording id before the request is attempted.
                TraceTopics.QualityManagement.note("Add tags to the recording.  recordingId={}, InstanceId={}", recordingId, _InstanceId);
                AddRecordingTagsImpl(recordingId, tags);
            }
            catch (Exception ex)
            {
                // Logged with the instance id, after the Impl has already logged the same failure.
                TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Validates the arguments, then sends the recording id and tag sequence as one framed
        /// group. It reads a framed status and throws the server's error string when the status is
        /// not UpdateStatus.OK.
        /// </summary>
        void AddRecordingTagsImpl(string recordingId, IEnumerable<string> tags)
        {
            using (TraceTopics.QualityManagement.scope())
            {
                try
                {
                    // The session check comes before argument validation.
                    _Session.CheckSession();

                    // Rejects a null or empty recording id.
                    Guard.ArgumentNotNullOrEmptyString(recordingId, "recordingId");
                    // Rejects a null or empty tag collection before the individual tags are
                    // checked.
                    Guard.ArgumentCollectionNotNullOrEmpty(tags, "tags");

                    // Each tag is checked before anything is written, so one bad tag stops the
                    // whole request.
                    foreach (var tag in tags)
                    {
                        // Each tag is trimmed only for the check: a null or whitespace-only tag
                        // such as "  " is rejected, while " a " passes. The untrimmed values are
                        // the ones written below.
                        Guard.ArgumentNotNullOrEmptyString(tag != null ? tag.Trim() : null, "tags");
                    }

                    // The request uses the add-tags event id.
                    var message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_AddRecordingTags);
                    var writer = new Ion.Serialization.BinaryWriter(message.Payload.Writer.BaseStream);
                    writer.WriteMarkerStart();
                    writer.Write(recordingId);
                    // Writes the tag collection as given, untrimmed.
                    writer.Write(tags);
                    writer.WriteMarkerEnd();

                    // Transport failures throw here, before any reading.
                    var response = _Session.SendMessageAndThrowIfError(message);
                    var reader = new Ion.Serialization.BinaryReader(response.Payload.Reader.BaseStream);

                    // if there was a transport-level error, we would get a thrown exception from above.
                    // Now we need to deal with:
                    //   1.  Exceptions thrown by the IceLib Session
                    //   2.  Exceptions thrown by the Archive Server(ServerError object thrown from IG server)
                    reader.ReadMarkerStart();
                    // The status is read from its own framed group.
                    var result = reader.ReadInt32();
                    reader.ReadMarkerEnd();
                    // Success is judged against UpdateStatus.OK; no data follows a successful
                    // status.
                    if (result != (int)RecordingManager.UpdateStatus.OK)
                    {
                        reader.ReadMarkerStart();
                        var error = reader.ReadString();
                        reader.ReadMarkerEnd();
                        // The server's error text becomes the exception message.
                        throw new IceLibException(error);
                    }
                }
                catch (Exception ex)
                {
                    // Logged with the instance id, then rethrown to the wrapper.
                    TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        #endregion

        #region Async AddRecordingTags

        /// <summary>
        /// Executes a query on the Recording Manager to add tags to a given recording
        /// </summary>
        /// <param name="recordingId">the id of the recording to associate a tag with</param>
        /// <param name="tags">The tags to add to the recording</param>
        /// <param name="completedCallback">Method invoked when the AddRecordingTags Command returns</param>
        /// <param name="userState">user object</param>
        /// <example>
        ///<code>
        ///public static void AddRecordingTagsEventArgs(Session session, string recordingId)
        ///{
        ///    try
        ///    {
        ///        Console.WriteLine(@"Add recording tags for {0}", session.ConnectionServices.SessionInfo.UserID);
        ///        var userQueriesManager = new RecordingsManager(session);
        ///        var tags = new string[] {"Tag1", "Tag2"};
        ///        userQueriesManager.AddRecordingTagsAsync(recordingId, tags, (s, e) =>
        ///            {
        ///                if (e.Error != null)
        ///                {
        ///                    Console.WriteLine(@"Error: " + e.Error);
        ///                    return;
        ///                }
        ///                if (!e.Cancelled)
        ///                {
        ///                    Console.WriteLine(@"Successfully added tag");
        ///                }
        ///                else
        ///                {
        ///                    Console.WriteLine("Cancelled");
        ///                }
        ///            }, null);
        ///    }catch (Exception ex)
        ///    {
        ///        Console.WriteLine(@"Error: " + ex);
        ///    }
        ///} 
        ///</code>
        /// </example>
        public void AddRecordingTagsAsync(string recordingId, IEnumerable<string> tags, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace scopes so every log line for this request
            // shares it.
            var id = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(id))
            {
                // This logs only that the request was queued; the work runs in the perform step.
                TraceTopics.QualityManagement.note("Add tags to the recording.  recordingId={}, InstanceId={}", recordingId, _InstanceId);
                try
                {
                    // This overload stores both the recording id and the tags. The perform step
                    // reads them back as StringValue and StringEnumerable.
                    var asyncState = new AsyncRecordingsManagerState(recordingId, tags, id, completedCallback, userState);
                    // The perform step does the update and the completion step reports it, both
                    // using this state object.
                    _AsyncTaskTracker.PerformTask(asyncState, AddRecordingTagsAsyncPerformTask, AddRecordingTagsAsyncCompleted);
                }
                catch (Exception ex)
                {
                    // Only failures while scheduling are caught here.
                    TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets up the trace contexts again from the state's TaskId, then runs the same Impl used
        /// by the synchronous call.
        /// </summary>
        void AddRecordingTagsAsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);
                try
                {
                    // Argument validation also runs inside the Impl for this path, so bad input
                    // becomes a failure of the perform step.
                    AddRecordingTagsImpl(asyncState.StringValue, asyncState.StringEnumerable);
                }
                catch (Exception ex)
                {
                    TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                    // Rethrows after logging, so the failure leaves this step instead of being
                    // swallowed.
                    throw;
                }
            }
        }

        /// <summary>
        /// Reports the outcome without result data, since adding tags returns nothing.
        /// </summary>
        void AddRecordingTagsAsyncCompleted(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The args carry only the error, cancel flag and user state from the shared state.
                var e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // Raises the general completion callback stored in the state.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.QualityManagement, _InstanceId);
            }
        }
        #endregion

        #region RemoveRecordingTag
        /// <summary>
        /// Executes a query on the Recording Manager to remove tags to a given recording
        /// </summary>
        /// <param name="recordingId">The recording that should have tags removed</param>
        /// <param name="tags">The tags to remove from the recording</param>
        /// <example>
        ///<code>
        ///public static void RemoveRecordingTags(Session session, string recordingId)
        ///{
        ///    try
        ///    {
        ///        Console.WriteLine(@"Remove recording tags for {0}", session.ConnectionServices.SessionInfo.UserID);
        ///        var userQueriesManager = new RecordingsManager(session);
        ///        var tags = new string[] { "Tag1", "Tag2" };
        ///        userQueriesManager.RemoveRecordingTags(recordingId, tags);
        ///    }catch (Exception ex)
        ///    {
        ///        Console.WriteLine(@"Error: " + ex);
        ///    }
        ///} 
        ///</code>
        /// </example>
        public void RemoveRecordingTags(string recordingId, IEnumerable<string> tags)
        {
            // Writes a trace note, then delegates the work to RemoveRecordingTagsImpl.
            try
            {
                TraceTopics.QualityManagement.note("Removing tags from recording. recordingId={}, InstanceId={}", recordingId, _InstanceId);
                // Passes the id and the tags through unchanged.
                RemoveRecordingTagsImpl(recordingId, tags);
            }
            catch (Exception ex)
            {
                TraceTopics.QualityManagement.exception(ex, "InstanceId={}", _InstanceId);
                // Rethrows after logging, so the caller still sees the original exception.
                throw;
            }
        }
        #endregion
    }
}
