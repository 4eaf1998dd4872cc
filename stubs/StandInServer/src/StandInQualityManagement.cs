// Part of the stand-in for the Interaction Center server: its recorder (quality management). It
// answers the recordings manager's requests: the recorder e-mail settings (628, answered with event
// 542 and again whenever they change), export URIs of a recording's media (621: the recording itself, a
// participant's screen recording or an e-mail attachment), recordings sent by e-mail (626, kept in an
// outbox), tags (847 to 849) and attributes (850 to 853) of recordings, audio playback on a station
// (806, 807), the registration of recorder users (629) and the watch of policy apply progress (843,
// 844; the progress goes out as event 470). Its recordings, e-mail settings,
// playbacks and recorder users come from qualitymanagement.txt beside server.txt, and requests
// change them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.QualityManagement;
using PELMEDEX.ThinBridge;
using IonReader = PELMEDEX.Ion.Serialization.BinaryReader;
using IonWriter = PELMEDEX.Ion.Serialization.BinaryWriter;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.StandIn
{
    using Error = PELMEDEX.IceLib.Internal.Messages.Error;

    public partial class StandInServer
    {
        /// <summary>A recording: the URIs its media are exported from, its tags and its attributes.</summary>
        private class StandInRecording
        {
            public Uri ExportUri;
            /// <summary>The screen recordings, by the participant whose screen was recorded.</summary>
            public Dictionary<string, Uri> Screens = new Dictionary<string, Uri>(StringComparer.OrdinalIgnoreCase);
            /// <summary>The e-mail attachments, by attachment id.</summary>
            public Dictionary<int, Uri> Attachments = new Dictionary<int, Uri>();
            public List<string> Tags = new List<string>();
            public Dictionary<string, string> Attributes = new Dictionary<string, string>();
        }

        /// <summary>A user the recorder knows; UniqueId is 0 while the user is not registered.</summary>
        private class StandInRecorderUser
        {
            public string IndividualId;
            public bool IsIRAdmin;
            public bool CanSearch;
            public bool CanUseQuestionnaires;
            public int UniqueId;
        }

        private readonly Dictionary<string, StandInRecording> _Recordings = new Dictionary<string, StandInRecording>();
        private readonly Dictionary<string, KeyValuePair<string, bool>> _RecorderEmail = new Dictionary<string, KeyValuePair<string, bool>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, StandInRecorderUser> _RecorderUsers = new Dictionary<string, StandInRecorderUser>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<uint, KeyValuePair<string, string>> _Playbacks = new Dictionary<uint, KeyValuePair<string, string>>();
        private readonly List<string> _RecordingsOutbox = new List<string>();
        private readonly object _RecorderLock = new object();
        private string _RecorderSystemEmail = string.Empty;
        private uint _LastPlaybackId = 5000;
        private int _LastRecorderUserId;

        partial void StartQualityManagement(string folder)
        {
            LoadRecorderState(Path.Combine(folder, "qualitymanagement.txt"));
            Answers(AnswerRecorder,
                InternalThinManagerEventIds.eThinManagerReq_GetRecorderEmailSettings,
                InternalThinManagerEventIds.eThinManagerReq_GetRecordingExportUri,
                InternalThinManagerEventIds.eThinManagerReq_SendRecordingsEmail,
                InternalThinManagerEventIds.eThinManagerReq_RecorderRegisterUser,
                InternalThinManagerEventIds.eThinManagerReq_StartStationAudioPlayback,
                InternalThinManagerEventIds.eThinManagerReq_StopStationAudioPlayback,
                InternalThinManagerEventIds.eThinManagerReq_QueryRecordingTags,
                InternalThinManagerEventIds.eThinManagerReq_AddRecordingTags,
                InternalThinManagerEventIds.eThinManagerReq_RemoveRecordingTags,
                InternalThinManagerEventIds.eThinManagerReq_QueryRecordingAttributes,
                InternalThinManagerEventIds.eThinManagerReq_AddRecordingAttributes,
                InternalThinManagerEventIds.eThinManagerReq_ModifyRecordingAttributes,
                InternalThinManagerEventIds.eThinManagerReq_RemoveRecordingAttributes,
                InternalThinManagerEventIds.eThinManagerReq_RecorderPolicyProgressStartWatch,
                InternalThinManagerEventIds.eThinManagerReq_RecorderPolicyProgressStopWatch);
        }

        /// <summary>Reads qualitymanagement.txt (its header says what each line means); a missing file leaves the state empty.</summary>
        private void LoadRecorderState(string stateFile)
        {
            foreach (string[] fields in DataLines(stateFile).Select(line => line.Select(f => f.Trim()).ToArray()))
            {
                switch (fields[0])
                {
                    case "recording":
                        _Recordings[fields[1]] = new StandInRecording { ExportUri = new Uri(fields[2], UriKind.Absolute) };
                        break;
                    case "screen":
                        _Recordings[fields[1]].Screens[fields[2]] = new Uri(fields[3], UriKind.Absolute);
                        break;
                    case "emailattachment":
                        _Recordings[fields[1]].Attachments[int.Parse(fields[2], CultureInfo.InvariantCulture)] = new Uri(fields[3], UriKind.Absolute);
                        break;
                    case "tag":
                        _Recordings[fields[1]].Tags.Add(fields[2]);
                        break;
                    case "attribute":
                        _Recordings[fields[1]].Attributes[fields[2]] = fields[3];
                        break;
                    case "mailsystem":
                        _RecorderSystemEmail = fields[1];
                        break;
                    case "mail":
                        _RecorderEmail[fields[1]] = new KeyValuePair<string, bool>(fields[2], fields[3] == "1");
                        break;
                    case "playback":
                        uint callId = uint.Parse(fields[2], CultureInfo.InvariantCulture);
                        _Playbacks[callId] = new KeyValuePair<string, string>(fields[1], fields[3]);
                        _LastPlaybackId = Math.Max(_LastPlaybackId, callId);
                        break;
                    case "recorderuser":
                        _RecorderUsers[fields[1]] = new StandInRecorderUser { IndividualId = fields[2], IsIRAdmin = fields[3] == "1", CanSearch = fields[4] == "1", CanUseQuestionnaires = fields[5] == "1" };
                        break;
                    default:
                        throw new InvalidDataException("Unknown line in " + stateFile + ": " + string.Join("|", fields));
                }
            }
        }

        /// <summary>
        /// Changes a user's recorder e-mail settings (as an administrator would) and sends them to
        /// the user's sessions that asked for them.
        /// </summary>
        public void SetRecorderEmail(string userId, string address, bool useSystemAddress)
        {
            lock (_RecorderLock)
            {
                _RecorderEmail[userId] = new KeyValuePair<string, bool>(address, useSystemAddress);
            }
            foreach (var session in SessionsOf(userId).Where(c => c.WatchesRecorderEmail))
            {
                PushRecorderEmail(session);
            }
        }

        /// <summary>
        /// Reports the apply progress of a recorder policy (its type and apply state as numbered in
        /// the library's enums) to the sessions that watch it, as event 470.
        /// </summary>
        public void ReportPolicyApplyProgress(int policyType, int applyState, ulong total, ulong progress)
        {
            string timestamp = DateTime.UtcNow.ToString("yyyyMMddTHHmmssK", CultureInfo.InvariantCulture);
            foreach (var session in LoggedIn().Where(c => c.WatchesPolicyProgress))
            {
                Push(session, InternalThinSessionEventIds.eThinSessionEvt_RecorderPolicyProgress, w => w.Write(1).Write(policyType).Write(applyState).Write(total).Write(progress).Write(timestamp));
            }
        }

        /// <summary>
        /// The e-mails sent with recordings, one a line: from, to, cc (each "name &lt;address&gt;",
        /// split by "; "), subject, body, recording ids (split by ",") and importance, split by "|".
        /// </summary>
        public string[] RecordingsOutbox()
        {
            lock (_RecorderLock)
            {
                return _RecordingsOutbox.ToArray();
            }
        }

        /// <summary>The URIs playing back on a station.</summary>
        public string[] StationPlaybacks(string station)
        {
            lock (_RecorderLock)
            {
                return _Playbacks.Values.Where(p => p.Key == station).Select(p => p.Value).ToArray();
            }
        }

        private void AnswerRecorder(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            int eventId = (int)request.EventID;
            switch (eventId)
            {
                case InternalThinManagerEventIds.eThinManagerReq_GetRecorderEmailSettings:
                    // The settings go out as event 542 after the reply, and again when they change.
                    connection.WatchesRecorderEmail = true;
                    Error.Success.SendTo(null, writer);
                    AfterReply(connection, () => PushRecorderEmail(connection));
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_GetRecordingExportUri:
                    Error.Success.SendTo(null, writer);
                    ExportUri(reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_SendRecordingsEmail:
                    SendRecordingsEmail(reader).SendTo(null, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_RecorderRegisterUser:
                    Error.Success.SendTo(null, writer);
                    RegisterRecorderUser(reader.ReadString(), reader.ReadBoolean(), writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_StartStationAudioPlayback:
                    Error.Success.SendTo(null, writer);
                    StartPlayback(reader.ReadString(), reader.ReadString(), writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_StopStationAudioPlayback:
                {
                    uint callId = reader.ReadUInt32();
                    Error.Success.SendTo(null, writer);
                    lock (_RecorderLock)
                    {
                        if (_Playbacks.Remove(callId))
                        {
                            writer.Write(0);
                        }
                        else
                        {
                            writer.Write(1).Write(string.Format(CultureInfo.InvariantCulture, "No playback {0} is running.", callId));
                        }
                    }
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_RecorderPolicyProgressStartWatch:
                    // No status: the version, then no progress yet (progress comes as event 470).
                    connection.WatchesPolicyProgress = true;
                    writer.Write(1).Write(0);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_RecorderPolicyProgressStopWatch:
                    connection.WatchesPolicyProgress = false;
                    writer.Write(1);
                    break;
                default:
                    // Tags and attributes travel in Ion markers: one block with the status, then one
                    // with the result or with the error text.
                    Error.Success.SendTo(null, writer);
                    AnswerRecordingMetadata(eventId, new IonReader(reader.BaseStream), new IonWriter(writer.BaseStream));
                    break;
            }
        }

        private void PushRecorderEmail(Connection connection)
        {
            string system, address;
            bool useSystem;
            lock (_RecorderLock)
            {
                // A user with no address of their own sends from the system address.
                KeyValuePair<string, bool> settings;
                if (!_RecorderEmail.TryGetValue(connection.User.Id, out settings))
                {
                    settings = new KeyValuePair<string, bool>(string.Empty, true);
                }
                system = _RecorderSystemEmail;
                address = settings.Key;
                useSystem = settings.Value;
            }
            Push(connection, InternalThinSessionEventIds.eThinSessionEvt_RecorderEmailSettingsChanged, w => w.Write(system).Write(useSystem).Write(address));
        }

        /// <summary>
        /// A status of 0 and the URI of the media asked for (the recording itself, the screen
        /// recording of a participant or an e-mail attachment; https for a secure export), or 1 and
        /// the error.
        /// </summary>
        private void ExportUri(NotifierReader reader, NotifierWriter writer)
        {
            string recordingId = reader.ReadString();
            var mediaType = (RecordingMediaType)reader.ReadUInt32();
            string participant = reader.ReadString();
            int attachmentId = reader.ReadInt32();
            bool https = reader.ReadBoolean();
            lock (_RecorderLock)
            {
                StandInRecording recording;
                if (!_Recordings.TryGetValue(recordingId, out recording))
                {
                    writer.Write(1).Write(UnknownRecording(recordingId));
                    return;
                }
                Uri export = null;
                switch (mediaType)
                {
                    case RecordingMediaType.PrimaryMedia:
                        export = recording.ExportUri;
                        break;
                    case RecordingMediaType.ScreenRecording:
                        recording.Screens.TryGetValue(participant ?? string.Empty, out export);
                        break;
                    case RecordingMediaType.EmailAttachment:
                        recording.Attachments.TryGetValue(attachmentId, out export);
                        break;
                }
                if (export == null)
                {
                    writer.Write(1).Write(string.Format(CultureInfo.InvariantCulture, "The recording {0} has no {1} media for participant '{2}' and attachment {3}.", recordingId, mediaType, participant, attachmentId));
                    return;
                }
                var uri = new UriBuilder(export);
                if (https)
                {
                    uri.Scheme = Uri.UriSchemeHttps;
                    uri.Port = -1;
                }
                writer.Write(0).Write(uri.Uri.AbsoluteUri);
            }
        }

        /// <summary>Puts the e-mail in the outbox when each recording it names is known.</summary>
        private Error SendRecordingsEmail(NotifierReader reader)
        {
            string to = ReadEmailAddresses(reader);
            string cc = ReadEmailAddresses(reader);
            string from = reader.ReadString();
            string subject = reader.ReadString();
            string body = reader.ReadString();
            string[] recordingIds = reader.ReadStrings();
            var importance = (InternalEmailImportance)reader.ReadUInt32();
            lock (_RecorderLock)
            {
                string unknown = recordingIds.FirstOrDefault(id => !_Recordings.ContainsKey(id));
                if (unknown != null)
                {
                    return Failure(InternalHRESULTs.E_I3ERR_FILE_NOT_FOUND, UnknownRecording(unknown));
                }
                _RecordingsOutbox.Add(string.Join("|", from, to, cc, subject, body, string.Join(",", recordingIds), importance));
            }
            return Error.Success;
        }

        private static string ReadEmailAddresses(NotifierReader reader)
        {
            var addresses = new List<string>();
            for (int count = reader.ReadInt32(); count > 0; --count)
            {
                string address = reader.ReadString();
                addresses.Add(reader.ReadString() + " <" + address + ">");
            }
            return string.Join("; ", addresses);
        }

        /// <summary>
        /// Registers a recorder user (a status of 0, the unique id, individual id and the three
        /// rights) or deregisters one (a status of 0); a status of 1 comes with the error.
        /// </summary>
        private void RegisterRecorderUser(string userId, bool register, NotifierWriter writer)
        {
            lock (_RecorderLock)
            {
                StandInRecorderUser user;
                if (!_RecorderUsers.TryGetValue(userId, out user))
                {
                    writer.Write(1).Write("The user is not known to the recorder: " + userId);
                }
                else if (register)
                {
                    if (user.UniqueId == 0)
                    {
                        user.UniqueId = ++_LastRecorderUserId;
                    }
                    writer.Write(0).Write(user.UniqueId).Write(user.IndividualId).Write(user.IsIRAdmin).Write(user.CanSearch).Write(user.CanUseQuestionnaires);
                }
                else if (user.UniqueId == 0)
                {
                    writer.Write(1).Write("The user is not registered with the recorder: " + userId);
                }
                else
                {
                    user.UniqueId = 0;
                    writer.Write(0);
                }
            }
        }

        /// <summary>Starts a playback on a known station: a status of 0 and its call id, or 1 and the error.</summary>
        private void StartPlayback(string uri, string station, NotifierWriter writer)
        {
            if (!StationKnown(station))
            {
                writer.Write(1).Write("The station is not known to this server: " + station);
                return;
            }
            lock (_RecorderLock)
            {
                uint callId = ++_LastPlaybackId;
                _Playbacks[callId] = new KeyValuePair<string, string>(station, uri);
                writer.Write(0).Write(callId);
            }
        }

        /// <summary>Queries and changes the tags and attributes of a recording.</summary>
        private void AnswerRecordingMetadata(int eventId, IonReader reader, IonWriter writer)
        {
            reader.ReadMarkerStart();
            string recordingId = reader.ReadString();
            var names = new List<string>();
            var attributes = new List<KeyValuePair<string, string>>();
            if (eventId == InternalThinManagerEventIds.eThinManagerReq_AddRecordingTags || eventId == InternalThinManagerEventIds.eThinManagerReq_RemoveRecordingTags
                || eventId == InternalThinManagerEventIds.eThinManagerReq_RemoveRecordingAttributes)
            {
                reader.ReadSequence(names);
            }
            else if (eventId == InternalThinManagerEventIds.eThinManagerReq_AddRecordingAttributes || eventId == InternalThinManagerEventIds.eThinManagerReq_ModifyRecordingAttributes)
            {
                reader.ReadSequence(attributes, r => new KeyValuePair<string, string>(r.ReadString(), r.ReadString()));
            }
            reader.ReadMarkerEnd();

            lock (_RecorderLock)
            {
                StandInRecording recording;
                if (!_Recordings.TryGetValue(recordingId, out recording))
                {
                    WriteRecorderStatus(writer, UnknownRecording(recordingId));
                    return;
                }
                string error = null;
                switch (eventId)
                {
                    case InternalThinManagerEventIds.eThinManagerReq_QueryRecordingTags:
                        WriteRecorderStatus(writer, null);
                        writer.WriteMarkerStart();
                        writer.Write(recording.Tags);
                        writer.WriteMarkerEnd();
                        return;
                    case InternalThinManagerEventIds.eThinManagerReq_AddRecordingTags:
                        recording.Tags.AddRange(names.Where(tag => !recording.Tags.Contains(tag)).Distinct());
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_RemoveRecordingTags:
                        recording.Tags.RemoveAll(names.Contains);
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_QueryRecordingAttributes:
                        WriteRecorderStatus(writer, null);
                        writer.WriteMarkerStart();
                        writer.WriteSequenceStart(recording.Attributes.Count);
                        bool first = true;
                        foreach (var attribute in recording.Attributes)
                        {
                            if (!first)
                            {
                                writer.WriteSequenceSeparator();
                            }
                            first = false;
                            writer.Write(attribute);
                        }
                        writer.WriteSequenceEnd();
                        writer.WriteMarkerEnd();
                        return;
                    case InternalThinManagerEventIds.eThinManagerReq_AddRecordingAttributes:
                        // Adding does not overwrite; a value is changed with modify.
                        error = AttributeError(recording, attributes.Select(a => a.Key), true, "already has");
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_ModifyRecordingAttributes:
                        error = AttributeError(recording, attributes.Select(a => a.Key), false, "has no");
                        break;
                    case InternalThinManagerEventIds.eThinManagerReq_RemoveRecordingAttributes:
                        error = AttributeError(recording, names, false, "has no");
                        if (error == null)
                        {
                            names.ForEach(name => recording.Attributes.Remove(name));
                        }
                        break;
                }
                if (error == null)
                {
                    attributes.ForEach(a => recording.Attributes[a.Key] = a.Value);
                }
                WriteRecorderStatus(writer, error);
            }
        }

        /// <summary>The error when one of the names is (or is not) an attribute of the recording, else null.</summary>
        private static string AttributeError(StandInRecording recording, IEnumerable<string> names, bool refuseExisting, string says)
        {
            string name = names.FirstOrDefault(n => recording.Attributes.ContainsKey(n) == refuseExisting);
            return name == null ? null : string.Format(CultureInfo.InvariantCulture, "The recording {0} attribute {1}.", says, name);
        }

        /// <summary>The status block (0, or 1 followed by a block with the error).</summary>
        private static void WriteRecorderStatus(IonWriter writer, string error)
        {
            writer.WriteMarkerStart();
            writer.Write(error == null ? 0 : 1);
            writer.WriteMarkerEnd();
            if (error != null)
            {
                writer.WriteMarkerStart();
                writer.Write(error);
                writer.WriteMarkerEnd();
            }
        }

        private static string UnknownRecording(string recordingId)
        {
            return "The recording is not known to the recorder: " + recordingId;
        }

        private partial class Connection
        {
            public bool WatchesRecorderEmail;
            public bool WatchesPolicyProgress;
        }
    }
}
