// Stands in for the Interaction Center server (its session manager), which can't be had here. It
// listens on 127.0.0.1, takes the TLS connection that the library opens for message version 4,
// reads and writes frames with the library's own ThinBridge classes and typed messages, and answers
// the login (SRP-6), the logout and the clock-skew request; a logged-in session is asked for
// keep-alive pings. Its users come from a small data file; the session's other requests are answered
// in StandInJobs.cs from the state in server.txt beside it, and each part's requests in the part's
// file (StandIn<Area>.cs), which loads its own data file and registers the ids that it answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;
using StationInfo = PELMEDEX.IceLib.Internal.Messages.StationInfo;

namespace PELMEDEX.StandIn
{
    // PELMEDEX.Error would hide an alias outside the namespace.
    using Error = PELMEDEX.IceLib.Internal.Messages.Error;

    /// <summary>A user of the stand-in server, one line of its data file.</summary>
    internal class StandInUser
    {
        public string Id;
        public string Password;
        public string DisplayName;
        public string Station;
    }

    public partial class StandInServer : IDisposable
    {
        private const byte MessageVersion = 4;
        private const int KeepAliveMinutes = 1;

        private readonly Dictionary<string, StandInUser> _Users = new Dictionary<string, StandInUser>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Connection> _Connections = new List<Connection>();
        private readonly List<Message> _QueuedEvents = new List<Message>();
        private readonly TcpListener _Listener;
        private X509Certificate2 _Certificate;
        private int _LastSessionId = 1000;
        private volatile bool _Stopped;

        public StandInServer(int port, string usersFile)
        {
            foreach (string line in File.ReadAllLines(usersFile))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                string[] fields = line.Split('|');
                if (fields.Length != 4)
                {
                    throw new InvalidDataException("Expected 'id|password|display name|station': " + line);
                }
                _Users[fields[0].Trim()] = new StandInUser { Id = fields[0].Trim(), Password = fields[1], DisplayName = fields[2].Trim(), Station = fields[3].Trim() };
            }
            _Listener = new TcpListener(IPAddress.Loopback, port);
            string folder = Path.GetDirectoryName(Path.GetFullPath(usersFile));
            LoadState(Path.Combine(folder, "server.txt"));
            StartParts(folder);
        }

        /// <summary>The port listened on; with port 0 given, the one the system picked.</summary>
        public int Port
        {
            get { return ((IPEndPoint)_Listener.LocalEndpoint).Port; }
        }

        public int UserCount
        {
            get { return _Users.Count; }
        }

        public void Start()
        {
            _Certificate = SelfSignedCertificate.Create("localhost");
            _Listener.Start();
            StartHttp();
            new Thread(AcceptLoop) { IsBackground = true, Name = "StandIn accept" }.Start();
        }

        /// <summary>
        /// Queues a server event (correlation id 0) that goes out just before the next reply on
        /// any connection; compressed, it goes out under the compressed object type.
        /// </summary>
        public void QueueEvent(uint objectType, uint objectId, uint eventId, byte[] payload, bool compressed)
        {
            var message = compressed ? Compress(objectType, objectId, eventId, payload) : new Message(objectType, objectId, eventId, MessageInstructions.None);
            if (!compressed)
            {
                message.Payload.Writer.PutData(payload, payload.Length);
            }
            lock (_QueuedEvents)
            {
                _QueuedEvents.Add(message);
            }
        }

        public void Dispose()
        {
            _Stopped = true;
            _Listener.Stop();
            StopHttp();
            lock (_Connections)
            {
                foreach (var connection in _Connections)
                {
                    connection.Client.Close();
                }
            }
        }

        private void AcceptLoop()
        {
            while (!_Stopped)
            {
                TcpClient client;
                try
                {
                    client = _Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    if (_Stopped)
                    {
                        return;
                    }
                    continue;
                }
                var connection = new Connection { Client = client };
                lock (_Connections)
                {
                    _Connections.Add(connection);
                }
                new Thread(() => Serve(connection)) { IsBackground = true, Name = "StandIn connection" }.Start();
            }
        }

        private void Serve(Connection connection)
        {
            try
            {
                var tls = new SslStream(connection.Client.GetStream(), false);
                tls.AuthenticateAsServer(_Certificate, false, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
                connection.Stream = tls;

                byte[] headerBytes;
                while ((headerBytes = ReadExactly(tls, BridgeHeader.GetSize())) != null)
                {
                    var header = new BridgeHeader(headerBytes);
                    byte[] body = ReadExactly(tls, header.PayloadSize);
                    if (body == null)
                    {
                        break;
                    }
                    var request = new Message();
                    request.FromArray(body, header.PayloadSize);
                    Answer(connection, request);
                }
            }
            catch (Exception ex)
            {
                if (!_Stopped)
                {
                    Console.Error.WriteLine("Stand-in connection ended: {0}", ex.Message);
                }
            }
            finally
            {
                connection.Client.Close();
                lock (_Connections)
                {
                    _Connections.Remove(connection);
                }
                SessionEnded(connection);
            }
        }

        private void Answer(Connection connection, Message request)
        {
            Response response;
            if (request.ObjectType == ObjectTypeIds.eTHIN_MANAGER_OBJECT && request.EventID == InternalThinManagerEventIds.eThinManagerReq_CreateSession)
            {
                response = AnswerLogin(connection, request);
            }
            else if (request.ObjectType == ObjectTypeIds.eTHIN_MANAGER_OBJECT && request.EventID == InternalThinManagerEventIds.eThinManagerReq_DestroySession)
            {
                SessionEnded(connection);
                connection.SessionId = 0;
                response = new DestroySessionResponse();
            }
            else if (request.ObjectType == ObjectTypeIds.eTHIN_MANAGER_OBJECT && request.EventID == InternalThinManagerEventIds.eThinManagerReq_WatchFileTransferCertificates)
            {
                // A session that comes up watches the file transfer certificates; there are none.
                response = new WatchFileTransferCertificatesResponse();
            }
            else if (request.ObjectType == ObjectTypeIds.eTHIN_MANAGER_OBJECT && request.EventID == (uint)InternalMessageSessionMessageEventId.RequestClockSkewSessionEventId)
            {
                var reply = NewReply(request);
                Error.Success.SendTo(null, reply.Payload.Writer);
                StreamDateTime.Write(null, reply.Payload.Writer, DateTime.Now, false);
                Send(connection, reply);
                return;
            }
            else if (request.ObjectType == ObjectTypeIds.eTHIN_MANAGER_OBJECT && AnswerJob(connection, request))
            {
                return;
            }
            else
            {
                response = new Response { Error = new Error { ErrorCode = InternalHRESULTs.E_I3ERR_UNEXPECTED_MESSAGE_FORMAT, ErrorMessage = string.Format("The stand-in server does not answer request {0} on object type {1}.", request.EventID, request.ObjectType) } };
            }

            var message = NewReply(request);
            response.SendTo(null, message.Payload.Writer);
            Send(connection, message);

            if (connection.User != null && !connection.KeepAliveRequested)
            {
                // A logged-in session is told how often to ping; it then asks for the server time.
                connection.KeepAliveRequested = true;
                var keepAlive = new Message(ObjectTypeIds.eTHIN_SESSION_OBJECT, connection.SessionId, (uint)InternalMessageSessionMessageEventId.KeepAliveNotificationSessionEventId, MessageInstructions.None);
                keepAlive.Payload.Writer.Write((uint)KeepAliveMinutes);
                Write(connection, keepAlive);
            }
        }

        /// <summary>
        /// The login in two rounds: the first carries the user name and the client's A and gets
        /// the AuthContinue challenge; the second carries the proof M1 and gets the session with M2.
        /// </summary>
        private Response AnswerLogin(Connection connection, Message request)
        {
            var login = new CreateSessionRequest();
            login.ReadFrom(null, request.Payload.Reader);
            string userId, password, station;
            login.Parameters.TryGetValue("userid", out userId);
            login.Parameters.TryGetValue("passwd", out password);
            login.Parameters.TryGetValue("station", out station);

            StandInUser user;
            if (userId == null || !_Users.TryGetValue(userId, out user))
            {
                connection.Srp = null;
                return Refuse(InternalHRESULTs.E_I3ERR_UNKNOWN_USER, "The user is not known to this server.");
            }

            try
            {
                if (connection.Srp == null || request.ObjectID == 0)
                {
                    connection.Srp = new SrpLogin(password ?? string.Empty, user.Password);
                    connection.SessionId = (uint)Interlocked.Increment(ref _LastSessionId);
                    return new CreateSessionResponse
                    {
                        Error = new AuthContinueError { ErrorCode = InternalHRESULTs.E_I3ERR_AUTH_CONTINUE, ErrorMessage = "Authentication continues.", ChallengeNtlm = connection.Srp.Challenge, TemporarySessionId = connection.SessionId, ChallengeKerberos = string.Empty }
                    };
                }

                string serverProof = connection.Srp.Verify(password ?? string.Empty);
                connection.Srp = null;
                if (serverProof == null)
                {
                    return Refuse(InternalHRESULTs.E_I3ERR_AUTHENTICATION, "The user name or password is not correct.");
                }

                if (!string.IsNullOrEmpty(station) && !StationKnown(station))
                {
                    return Refuse(InternalHRESULTs.E_I3ERR_UNKNOWN_STATION, "The station is not known to this server: " + station);
                }

                connection.User = user;
                SessionStarted(connection, login.Parameters, station ?? string.Empty);
                return new CreateSessionResponse
                {
                    SessionId = connection.SessionId,
                    ServerTime = DateTime.Now,
                    SessionManagerFqdn = "standin.localhost",
                    ICServer = "standin",
                    VendorSupport = "stand-in",
                    StationInfo = new StationInfo { Extension = connection.Station, StationType = 0, CanBeDialed = true, RingAlways = false, SipAddress = string.Empty, SipUser = string.Empty, SipPassword = string.Empty },
                    UserId = user.Id,
                    SessionManagerVersion = _Version,
                    DndStatusSyncAvailable = false,
                    CustomerName = "Stand-In",
                    ServerUsingIceLibLicense = true,
                    InteractionCenterReleaseVersion = _Version,
                    SessionManagerReleaseVersion = _Version,
                    NtlmResponseData = serverProof,
                    KerberosResponseData = string.Empty,
                    EffectiveStation = connection.Station,
                    UserAgreement = string.Empty,
                    DisplayName = user.DisplayName,
                    // The media that the session asked for are granted; the features follow them.
                    SupportedMedia = connection.MediaFlags,
                    SMSupportsNewPersistenceModel = false,
                    ServerFeatures = _Features.Select(f => new SessionFeatureVersion { ServerFeature = (int)f.Key, ServerVersion = f.Value }).ToList()
                };
            }
            catch (Exception ex)
            {
                // A malformed password field or a bad A.
                connection.Srp = null;
                return Refuse(InternalHRESULTs.E_I3ERR_AUTHENTICATION, "The login could not be checked: " + ex.Message);
            }
        }

        private static Response Refuse(int errorCode, string text)
        {
            return new CreateSessionResponse { Error = new CreateSessionError { ErrorCode = errorCode, ErrorMessage = text } };
        }

        private static Message NewReply(Message request)
        {
            var reply = new Message(request.ObjectType, request.ObjectID, request.EventID, MessageInstructions.None);
            reply.SetCorrelationID(request.CorrelationID);
            return reply;
        }

        private void Send(Connection connection, Message reply)
        {
            List<Message> events;
            lock (_QueuedEvents)
            {
                events = new List<Message>(_QueuedEvents);
                _QueuedEvents.Clear();
            }
            foreach (var message in events)
            {
                Write(connection, message);
            }
            Write(connection, reply);
        }

        private static void Write(Connection connection, Message message)
        {
            using (var buffer = new MemoryStream())
            {
                var writer = new BinaryWriter(buffer);
                new BridgeHeader(MessageVersion, message.GetSize()).ToStream(writer);
                message.ToStream(writer);
                writer.Flush();
                lock (connection)
                {
                    connection.Stream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
                    connection.Stream.Flush();
                }
            }
        }

        /// <summary>
        /// The compressed form that Message.FromStream inflates: compressed size, plain size and
        /// level, then the zlib bytes.
        /// </summary>
        private static Message Compress(uint objectType, uint objectId, uint eventId, byte[] payload)
        {
            uint compressedType = objectType == ObjectTypeIds.eTHIN_SESSION_OBJECT ? (uint)ObjectTypeIds.eTHIN_SESSION_OBJECT_COMPRESSED : (uint)ObjectTypeIds.eTHIN_MANAGER_OBJECT_COMPRESSED;
            byte[] compressed = Ionic.Zlib.ZlibStream.CompressBuffer(payload);
            var message = new Message(compressedType, objectId, eventId, MessageInstructions.None);
            using (var body = new MemoryStream())
            {
                var writer = new BinaryWriter(body);
                writer.Write((uint)compressed.Length);
                writer.Write((uint)payload.Length);
                writer.Write((byte)6);
                writer.Write(compressed);
                writer.Flush();
                message.Payload.Writer.PutData(body.ToArray(), (int)body.Length);
            }
            return message;
        }

        /// <summary>Answers a request of a part; the reply goes out, then what the part queued for after it.</summary>
        private delegate void PartAnswer(Connection connection, Message request, NotifierReader reader, NotifierWriter writer);

        private readonly Dictionary<int, PartAnswer> _PartAnswers = new Dictionary<int, PartAnswer>();

        // Each part file (StandIn<Area>.cs) loads its data file (<area>.txt beside server.txt) and
        // registers the request ids that it answers with Answers.
        partial void StartInteractions(string folder);
        partial void StartInteractionMedia(string folder);
        partial void StartDirectories(string folder);
        partial void StartConfiguration(string folder);
        partial void StartData(string folder);
        partial void StartTracker(string folder);
        partial void StartReporting(string folder);
        partial void StartStatistics(string folder);
        partial void StartQualityManagement(string folder);
        partial void StartProcessAutomation(string folder);
        partial void StartUnifiedMessaging(string folder);
        partial void StartPeople(string folder);

        private void StartParts(string folder)
        {
            StartInteractions(folder);
            StartInteractionMedia(folder);
            StartDirectories(folder);
            StartConfiguration(folder);
            StartData(folder);
            StartTracker(folder);
            StartReporting(folder);
            StartStatistics(folder);
            StartQualityManagement(folder);
            StartProcessAutomation(folder);
            StartUnifiedMessaging(folder);
            StartPeople(folder);
        }

        /// <summary>The fields of each line of a data file ('kind|field|...'), less blank and '#' lines; none when it is missing.</summary>
        private static IEnumerable<string[]> DataLines(string file)
        {
            if (!File.Exists(file))
            {
                yield break;
            }
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Trim().Length != 0 && !line.TrimStart().StartsWith("#"))
                {
                    yield return line.Split('|');
                }
            }
        }

        private void Answers(PartAnswer answer, params int[] requestIds)
        {
            foreach (int id in requestIds)
            {
                if (_PartAnswers.ContainsKey(id))
                {
                    throw new InvalidOperationException("Two parts answer request " + id + ".");
                }
                _PartAnswers[id] = answer;
            }
        }

        /// <summary>
        /// Registers a second answer for a request id that another part sends in a layout of its own:
        /// the request goes to it when its layout test holds, else to the answer registered before.
        /// </summary>
        private void AnswersWhen(int requestId, Func<NotifierReader, bool> isItsLayout, PartAnswer answer)
        {
            PartAnswer other;
            _PartAnswers.TryGetValue(requestId, out other);
            _PartAnswers[requestId] = (connection, request, reader, writer) =>
            {
                long start = reader.BaseStream.Position;
                bool its;
                try
                {
                    its = isItsLayout(reader);
                }
                catch (Exception)
                {
                    its = false;
                }
                reader.BaseStream.Position = start;
                (its || other == null ? answer : other)(connection, request, reader, writer);
            };
        }

        /// <summary>Hands a request to the part that answers it; false when none does.</summary>
        private bool AnswerPart(Connection connection, Message request, Message reply)
        {
            PartAnswer answer;
            if (!_PartAnswers.TryGetValue((int)request.EventID, out answer))
            {
                return false;
            }
            answer(connection, request, request.Payload.Reader, reply.Payload.Writer);
            Send(connection, reply);
            List<Action> after = connection.AfterReply;
            connection.AfterReply = new List<Action>();
            foreach (var action in after)
            {
                action();
            }
            return true;
        }

        /// <summary>Runs an action (an event to this session, say) once the reply has gone out.</summary>
        private static void AfterReply(Connection connection, Action action)
        {
            connection.AfterReply.Add(action);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read == 0)
                {
                    return null;
                }
                done += read;
            }
            return buffer;
        }

        private partial class Connection
        {
            public TcpClient Client;
            public Stream Stream;
            public SrpLogin Srp;
            public uint SessionId;
            public StandInUser User;
            public bool KeepAliveRequested;
            public List<Action> AfterReply = new List<Action>();
        }
    }
}
