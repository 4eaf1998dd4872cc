// Part of the stand-in for the Interaction Center server: unified messaging. It holds each user's
// voicemails and faxes (their attachments sit in the file store), the fax server settings and the
// envelopes of sent faxes, loaded from unifiedmessaging.txt, and answers the voicemail list (211),
// the message light watch (210), playing a voicemail to the handset or on a call of the
// interaction store (212), downloading (215) and deleting (214) a voicemail, downloading (217) and
// deleting (218) a fax, submitting a fax that was uploaded (330), the fax server settings (334)
// and an envelope's properties (336). A call sent to a user's voicemail (part 002's actions)
// leaves a voicemail in the user's mailbox. A session that watches the message light is told of new
// voicemails (event 210), gets the voicemail list when it changes (event 211) and the fax list
// when it starts watching and when it changes (event 216); the play result (event 212) and a
// submitted fax's states (events 330 and 331) go to the session that asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using OpenMcdf;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.UnifiedMessaging;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.StandIn
{
    using Error = PELMEDEX.IceLib.Internal.Messages.Error;

    public partial class StandInServer
    {
        /// <summary>A voicemail or fax of a user, with the file store name of each attachment.</summary>
        private class UmItem
        {
            public string User;
            public bool IsFax;
            public XmlMessage Xml;
            public Dictionary<string, string> Files = new Dictionary<string, string>();
        }

        /// <summary>The envelope of a sent fax, as the properties request returns it.</summary>
        private class FaxEnvelopeRecord
        {
            public uint EnvelopeId;
            public uint FaxId;
            public string Sender = string.Empty;
            public string ToFax = string.Empty;
            public string ToName = string.Empty;
            public string ToCompany = string.Empty;
            public string PageHeader = string.Empty;
            public DateTime TimeSent;
            public uint FailedAttempts;
            public string DeviceName = string.Empty;
            public uint Duration;
        }

        private readonly List<UmItem> _UmItems = new List<UmItem>();
        private readonly List<string> _CoverPages = new List<string>();
        private readonly List<string> _FaxGroups = new List<string>();
        private readonly List<KeyValuePair<string, string>> _FaxSettings = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<uint, FaxEnvelopeRecord> _Envelopes = new Dictionary<uint, FaxEnvelopeRecord>();
        private readonly object _UmLock = new object();
        private uint _LastFaxId = 500;
        private uint _LastEnvelopeId = 9000;

        partial void StartUnifiedMessaging(string folder)
        {
            LoadUnifiedMessaging(Path.Combine(folder, "unifiedmessaging.txt"));
            Answers(AnswerUnifiedMessaging,
                InternalThinManagerEventIds.eThinManagerReq_WatchMessageLightEvents,
                InternalThinManagerEventIds.eThinManagerReq_GetVoiceMessageList,
                InternalThinManagerEventIds.eThinManagerReq_VoiceMessagePlay,
                InternalThinManagerEventIds.eThinManagerReq_VoiceMessageDelete,
                InternalThinManagerEventIds.eThinManagerReq_VoiceMessageDownload,
                InternalThinManagerEventIds.eThinManagerReq_UMMessageDownload,
                InternalThinManagerEventIds.eThinManagerReq_UMMessageDelete,
                InternalThinManagerEventIds.eThinManagerReq_FaxSubmit,
                InternalThinManagerEventIds.eThinManagerReq_FaxGetServerSettings,
                InternalThinManagerEventIds.eThinManagerReq_FaxViewProperties);
        }

        /// <summary>Reads unifiedmessaging.txt (its header says what each line means); a missing file leaves no messages.</summary>
        private void LoadUnifiedMessaging(string file)
        {
            foreach (string[] f in DataLines(file))
            {
                switch (f[0].Trim())
                {
                    case "voicemail":
                    case "fax":
                        _UmItems.Add(NewUmItem(f[1].Trim(), f[0].Trim() == "fax", f[2].Trim(), f[3], f[4].Trim(), int.Parse(f[5], CultureInfo.InvariantCulture),
                            int.Parse(f[6], CultureInfo.InvariantCulture), f[7].Trim() == "1", f[8], f[9].Trim(), f[10]));
                        break;
                    case "attachment":
                        AddAttachment(_UmItems.Single(i => i.Xml.Id == f[1].Trim()), f[2].Trim(), f[3].Trim(), Encoding.UTF8.GetBytes(f[4]));
                        break;
                    case "faxsetting":
                        _FaxSettings.Add(new KeyValuePair<string, string>(f[1].Trim(), f[2]));
                        break;
                    case "coverpage":
                        _CoverPages.Add(f[1].Trim());
                        break;
                    case "faxgroup":
                        _FaxGroups.Add(f[1].Trim());
                        break;
                    case "envelope":
                    {
                        var envelope = new FaxEnvelopeRecord
                        {
                            EnvelopeId = uint.Parse(f[1], CultureInfo.InvariantCulture), FaxId = uint.Parse(f[2], CultureInfo.InvariantCulture),
                            Sender = f[3].Trim(), ToFax = f[4].Trim(), ToName = f[5], ToCompany = f[6], PageHeader = f[7],
                            TimeSent = DateTime.ParseExact(f[8].Trim(), "yyyyMMddHHmmss'Z'", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToLocalTime(),
                            FailedAttempts = uint.Parse(f[9], CultureInfo.InvariantCulture), DeviceName = f[10].Trim(), Duration = uint.Parse(f[11], CultureInfo.InvariantCulture)
                        };
                        _Envelopes[envelope.EnvelopeId] = envelope;
                        break;
                    }
                    default:
                        throw new InvalidDataException("Unknown line in " + file + ": " + string.Join("|", f));
                }
            }
        }

        private static UmItem NewUmItem(string user, bool fax, string id, string subject, string received, int importance, int sensitivity, bool read,
                                        string fromName, string fromAddress, string body)
        {
            var xml = new XmlMessage { Id = id, Subject = subject, DateReceived = received, Importance = importance, Sensitivity = sensitivity, ReadFlag = read ? 1 : 0, Body = body };
            xml.Recipients = new[]
            {
                new XmlMessageRecipient { Type = "sender", Name = fromName, Address = fromAddress },
                new XmlMessageRecipient { Type = "to", Name = user, Address = user }
            };
            return new UmItem { User = user, IsFax = fax, Xml = xml };
        }

        /// <summary>Adds an attachment and puts its content in the file store, under the folder of its kind.</summary>
        private void AddAttachment(UmItem item, string attachmentId, string name, byte[] content)
        {
            string storeName = (item.IsFax ? @"PersonalStorage\Fax$\" : @"PersonalStorage\Vox$\") + UnifiedMessagingManager.GetUidFromUri(attachmentId) + "_" + name;
            PutFile(storeName, content);
            item.Files[attachmentId] = storeName;
            item.Xml.Attachments = item.Xml.AllAttachments.Concat(new[] { new XmlMessageAttachment { Id = attachmentId, Name = name, DownloadLocation = string.Empty } }).ToArray();
        }

        /// <summary>
        /// The voicemail that a call sent to a user's voicemail (StandInInteractions.cs) leaves in the
        /// user's mailbox, from its caller, at that time: the user's watching sessions see the message light change.
        /// </summary>
        private void LeaveVoicemail(string user, StandInInteraction call)
        {
            string id = "vm-" + call.Id.ToString(CultureInfo.InvariantCulture);
            lock (_UmLock)
            {
                var item = NewUmItem(user, false, id, string.Empty, DateTime.UtcNow.ToString("yyyyMMddHHmmss'Z'", CultureInfo.InvariantCulture), 1, 0, false,
                    call.Get("Eic_RemoteName"), call.Get("Eic_RemoteAddress"), string.Empty);
                AddAttachment(item, "att-" + id, "message.wav", Encoding.UTF8.GetBytes("RIFF " + id));
                _UmItems.Add(item);
            }
            foreach (var watcher in UmWatchers(user))
            {
                Tell(watcher, InternalThinSessionEventIds.eThinSessionEvt_MessageLightEvent, w => { });
            }
        }

        /// <summary>A fax received for a user: the user's watching sessions get the new fax list.</summary>
        public void ReceiveFax(string user, string moniker, string fromName, string subject, string attachmentMoniker, byte[] content)
        {
            lock (_UmLock)
            {
                var item = NewUmItem(user, true, moniker, subject, DateTime.UtcNow.ToString("yyyyMMddHHmmss'Z'", CultureInfo.InvariantCulture), 1, 0, false, fromName, string.Empty, string.Empty);
                AddAttachment(item, attachmentMoniker, "fax.tif", content);
                _UmItems.Add(item);
            }
            TellUmWatchers(user, true, null);
        }

        private List<Connection> UmWatchers(string user)
        {
            return SessionsOf(user).Where(c => c.WatchesMessageLight).ToList();
        }

        /// <summary>Sends the user's fax list (event 216) or voicemail list (event 211) to the watching sessions, but the one given.</summary>
        private void TellUmWatchers(string user, bool fax, Connection except)
        {
            foreach (var watcher in UmWatchers(user).Where(c => c != except))
            {
                Push(watcher, fax ? InternalThinSessionEventIds.eThinSessionEvt_UMMessageList : InternalThinSessionEventIds.eThinSessionEvt_VoiceMessageList, w => w.Write(UmReport(user, fax)));
            }
        }

        /// <summary>The voicemail-report or fax-report document of a user's messages, written by the library's own serializer.</summary>
        private string UmReport(string user, bool fax)
        {
            XmlMessage[] messages;
            lock (_UmLock)
            {
                messages = _UmItems.Where(i => i.IsFax == fax && string.Equals(i.User, user, StringComparison.OrdinalIgnoreCase)).Select(i => i.Xml).ToArray();
            }
            using (var text = new StringWriter(CultureInfo.InvariantCulture))
            {
                if (fax)
                {
                    new XmlFaxListSerializer().Serialize(text, new XmlFaxList { Messages = messages });
                }
                else
                {
                    new XmlVoicemailListSerializer().Serialize(text, new XmlVoicemailList { Messages = messages });
                }
                return text.ToString();
            }
        }

        private UmItem FindUmItem(Connection connection, bool fax, string id)
        {
            lock (_UmLock)
            {
                return _UmItems.FirstOrDefault(i => i.IsFax == fax && i.Xml.Id == id && string.Equals(i.User, connection.User.Id, StringComparison.OrdinalIgnoreCase));
            }
        }

        private void AnswerUnifiedMessaging(Connection connection, Message request, NotifierReader reader, NotifierWriter writer)
        {
            string user = connection.User.Id;
            switch ((int)request.EventID)
            {
                case InternalThinManagerEventIds.eThinManagerReq_WatchMessageLightEvents:
                    connection.WatchesMessageLight = true;
                    Error.Success.SendTo(null, writer);
                    AfterReply(connection, () => Push(connection, InternalThinSessionEventIds.eThinSessionEvt_UMMessageList, w => w.Write(UmReport(user, true))));
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_GetVoiceMessageList:
                    Error.Success.SendTo(null, writer);
                    writer.Write(UmReport(user, false));
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_VoiceMessagePlay:
                {
                    // Played to the handset, or on the call whose interaction id follows.
                    string id = reader.ReadString();
                    string attachmentId = reader.ReadString();
                    bool markAsRead = reader.ReadBoolean();
                    bool onCall = reader.BaseStream.Position < reader.BaseStream.Length;
                    uint interactionId = onCall ? reader.ReadUInt32() : 0;
                    string file;
                    var item = AttachmentFile(connection, false, id, attachmentId, writer, out file);
                    if (item == null)
                    {
                        break;
                    }
                    var callError = onCall ? ConnectedCall(interactionId) : Error.Success;
                    if (callError.IsInError)
                    {
                        callError.SendTo(null, writer);
                        break;
                    }
                    MarkAsRead(connection, item, markAsRead);
                    Error.Success.SendTo(null, writer);
                    string result = onCall ? "Played on call " + interactionId.ToString(CultureInfo.InvariantCulture) + "." : "Played to station " + connection.Station + ".";
                    AfterReply(connection, () => Push(connection, InternalThinSessionEventIds.eThinSessionEvt_VoiceMessagePlayResult, w => w.Write(id).Write(attachmentId).Write(0).Write(result)));
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_VoiceMessageDownload:
                case InternalThinManagerEventIds.eThinManagerReq_UMMessageDownload:
                {
                    // The attachment is already in the file store; its name there is the answer.
                    bool fax = request.EventID == InternalThinManagerEventIds.eThinManagerReq_UMMessageDownload;
                    string id = reader.ReadString();
                    string attachmentId = reader.ReadString();
                    bool markAsRead = reader.ReadBoolean();
                    string file;
                    var item = AttachmentFile(connection, fax, id, attachmentId, writer, out file);
                    if (item == null)
                    {
                        break;
                    }
                    MarkAsRead(connection, item, markAsRead);
                    Error.Success.SendTo(null, writer);
                    writer.Write(file);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_VoiceMessageDelete:
                case InternalThinManagerEventIds.eThinManagerReq_UMMessageDelete:
                {
                    bool fax = request.EventID == InternalThinManagerEventIds.eThinManagerReq_UMMessageDelete;
                    var item = FindUmItem(connection, fax, reader.ReadString());
                    if (item == null)
                    {
                        Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_MSG, "The message is not in this user's mailbox.").SendTo(null, writer);
                        break;
                    }
                    lock (_UmLock)
                    {
                        _UmItems.Remove(item);
                    }
                    Error.Success.SendTo(null, writer);
                    AfterReply(connection, () => TellUmWatchers(user, fax, connection));
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_FaxSubmit:
                    SubmitFax(connection, reader.ReadString(), writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_FaxGetServerSettings:
                    lock (_UmLock)
                    {
                        Error.Success.SendTo(null, writer);
                        writer.Write(0);
                        writer.Write(_CoverPages.ToArray());
                        writer.Write(_FaxGroups.ToArray());
                        writer.Write((uint)_FaxSettings.Count);
                        foreach (var setting in _FaxSettings)
                        {
                            writer.Write(setting.Key).Write(setting.Value);
                        }
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_FaxViewProperties:
                {
                    FaxEnvelopeRecord envelope;
                    lock (_UmLock)
                    {
                        _Envelopes.TryGetValue(reader.ReadUInt32(), out envelope);
                    }
                    if (envelope == null || !string.Equals(envelope.Sender, user, StringComparison.OrdinalIgnoreCase))
                    {
                        Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_MSG, "No fax envelope of this user has that id.").SendTo(null, writer);
                        break;
                    }
                    Error.Success.SendTo(null, writer);
                    WriteEnvelope(writer, envelope);
                    break;
                }
            }
        }

        /// <summary>The message and the file store name of its attachment; null, with the refusal written, when there is none.</summary>
        private UmItem AttachmentFile(Connection connection, bool fax, string id, string attachmentId, NotifierWriter writer, out string file)
        {
            file = null;
            var item = FindUmItem(connection, fax, id);
            if (item == null)
            {
                Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_MSG, "The message is not in this user's mailbox.").SendTo(null, writer);
                return null;
            }
            if (!item.Files.TryGetValue(attachmentId, out file))
            {
                Failure(InternalHRESULTs.E_I3ERR_POS_INVALID_ATTACHMENT, "The message has no such attachment.").SendTo(null, writer);
                return null;
            }
            return item;
        }

        /// <summary>Marks a message read when asked to; the user's other watching sessions get the changed list.</summary>
        private void MarkAsRead(Connection connection, UmItem item, bool markAsRead)
        {
            if (!markAsRead || item.Xml.ReadFlag != 0)
            {
                return;
            }
            lock (_UmLock)
            {
                item.Xml.ReadFlag = 1;
            }
            string user = connection.User.Id;
            AfterReply(connection, () => TellUmWatchers(user, item.IsFax, connection));
        }

        /// <summary>
        /// Takes an uploaded fax file, answers with its fax id, keeps an envelope for each recipient
        /// that the file's envelopes name (one with no recipient when it names none) and then moves
        /// each through its states (queued, connecting, transmitting its one page, sent), each a status
        /// event to the sending session: the submit result (330), then the monitor updates (331).
        /// </summary>
        private void SubmitFax(Connection connection, string remoteFileName, NotifierWriter writer)
        {
            byte[] file = GetFile(remoteFileName);
            if (file == null)
            {
                Failure(InternalHRESULTs.E_I3ERR_FILE_NOT_FOUND, "The fax file was not uploaded: " + remoteFileName).SendTo(null, writer);
                return;
            }
            var envelopes = new List<FaxEnvelopeRecord>();
            lock (_UmLock)
            {
                uint faxId = ++_LastFaxId;
                foreach (var sent in EnvelopeData(file).Select(data => FaxEnvelope.FromStream(new MemoryStream(data))).DefaultIfEmpty(new FaxEnvelope()))
                {
                    var envelope = new FaxEnvelopeRecord
                    {
                        FaxId = faxId, EnvelopeId = ++_LastEnvelopeId, Sender = connection.User.Id, TimeSent = DateTime.Now, DeviceName = "standin-fax-1",
                        ToFax = sent.Recipient.Fax, ToName = sent.Recipient.Name, ToCompany = sent.Recipient.Company, PageHeader = sent.Options.PageHeader
                    };
                    _Envelopes[envelope.EnvelopeId] = envelope;
                    envelopes.Add(envelope);
                }
            }
            Error.Success.SendTo(null, writer);
            writer.Write(envelopes[0].FaxId);
            AfterReply(connection, () =>
            {
                foreach (var envelope in envelopes)
                {
                    Push(connection, InternalThinSessionEventIds.eThinSessionEvt_FaxSubmitResult, w => WriteFaxStatus(w, envelope, 2, "Queued for sending", 0));
                    Push(connection, InternalThinSessionEventIds.eThinSessionEvt_FaxMonitorUpdate, w => WriteFaxStatus(w, envelope, 3, "Connecting", 0));
                    Push(connection, InternalThinSessionEventIds.eThinSessionEvt_FaxMonitorUpdate, w => WriteFaxStatus(w, envelope, 4, "Transmitting", 1));
                    Push(connection, InternalThinSessionEventIds.eThinSessionEvt_FaxMonitorUpdate, w => WriteFaxStatus(w, envelope, 5, "Sent", 1));
                }
            });
        }

        /// <summary>
        /// The contents of the "Envelope Data" streams of a fax file, which FaxFile saves as a compound
        /// file (Envelopes\id\Envelope Data), read with OpenMcdf; none when the file is no compound file.
        /// </summary>
        private static List<byte[]> EnvelopeData(byte[] file)
        {
            var found = new List<byte[]>();
            try
            {
                using (var root = RootStorage.Open(new MemoryStream(file)))
                {
                    Storage envelopes;
                    if (root.TryOpenStorage("Envelopes", out envelopes))
                    {
                        foreach (var entry in envelopes.EnumerateEntries().Where(e => e.Type == EntryType.Storage))
                        {
                            CfbStream data;
                            if (envelopes.OpenStorage(entry.Name).TryOpenStream("Envelope Data", out data))
                            {
                                var copy = new MemoryStream();
                                data.CopyTo(copy);
                                found.Add(copy.ToArray());
                            }
                        }
                    }
                }
            }
            catch (FileFormatException)
            {
            }
            return found;
        }

        /// <summary>A fax status as FaxStatus.Read takes it; the detail is the page count in the states that count pages.</summary>
        private static void WriteFaxStatus(NotifierWriter writer, FaxEnvelopeRecord envelope, uint code, string details, uint pages)
        {
            writer.Write(string.Empty).Write(envelope.EnvelopeId).Write(code).Write(details).Write(string.Empty);
            writer.Write(pages).Write(0).Write(envelope.ToName).Write(envelope.ToFax);
            StreamDateTime.Write(null, writer, envelope.TimeSent, false);
        }

        /// <summary>An envelope's properties in the order FaxEnvelopeProperties.ReadFromMessage takes them; what the state lacks is zero or empty.</summary>
        private static void WriteEnvelope(NotifierWriter writer, FaxEnvelopeRecord envelope)
        {
            writer.Write(1).Write(envelope.FaxId).Write(envelope.EnvelopeId).Write(envelope.ToFax).Write(envelope.PageHeader);
            writer.Write(0u).Write(0u).Write(0u).Write(0u).Write(0u).Write(0u).Write(0u).Write(0u);
            writer.Write(ConvertTime.To_time_t(envelope.TimeSent)).Write(envelope.Sender);
            writer.Write(0u).Write(string.Empty).Write(0u).Write(string.Empty).Write(0u).Write(string.Empty).Write(0u).Write(string.Empty);
            writer.Write(envelope.ToCompany).Write(envelope.ToName).Write(string.Empty);
            writer.Write(string.Empty).Write(string.Empty).Write(string.Empty).Write(string.Empty).Write(string.Empty);
            writer.Write(envelope.FailedAttempts).Write(0u).Write(envelope.DeviceName).Write(0u);
            writer.Write(string.Empty).Write(string.Empty).Write(string.Empty).Write(string.Empty).Write(string.Empty).Write(string.Empty);
            writer.Write(envelope.Duration).Write(0u).Write(0u);
        }

        private partial class Connection
        {
            public bool WatchesMessageLight;
        }
    }
}
