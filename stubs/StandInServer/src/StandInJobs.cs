// Part of the stand-in for the Interaction Center server: the requests that a logged-in session
// sends for its jobs (server parameters, custom notifications, password, station, session watch,
// custom profile, authentication token, forced logout). Each is answered from the state loaded from
// server.txt and the sessions logged in, and changes that state as the request asks; events go to
// the sessions that watch them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.StandIn
{
    using Error = PELMEDEX.IceLib.Internal.Messages.Error;

    public partial class StandInServer
    {
        private readonly Dictionary<string, string> _ServerParameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, int> _PasswordPolicy = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, SortedDictionary<string, List<string>>> _Profiles = new Dictionary<string, SortedDictionary<string, List<string>>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _Tokens = new Dictionary<string, string>();
        private readonly HashSet<string> _Stations = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, bool> _Allowed = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase) { { "ic", true }, { "windows", true }, { "alternatewindows", true }, { "cachedcredentials", true } };
        private readonly List<string[]> _AuthProviders = new List<string[]>();
        private readonly object _StateLock = new object();
        private string _Version = "4.0.0.0";
        private readonly Dictionary<InternalSupportedServerFeature, int> _Features = new Dictionary<InternalSupportedServerFeature, int>();

        /// <summary>
        /// Reads server.txt: 'param|name|value' lines are server parameters, 'policy|attribute|number'
        /// lines the password policy (the attribute names of its XML), 'profile|user|key|value' lines
        /// custom profile items, 'station|id' workstations (besides the users' own), 'allow|kind|0 or 1'
        /// the kinds of login allowed and 'provider|id|display name|fields|methods' token-service
        /// providers; a 'version|a.b.c.d' line gives the versions reported at login, and 'feature|name|version'
        /// lines the server features it lists there. A missing file
        /// leaves the state empty.
        /// </summary>
        private void LoadState(string stateFile)
        {
            foreach (string[] fields in DataLines(stateFile))
            {
                switch (fields[0].Trim())
                {
                    case "param":
                        _ServerParameters[fields[1].Trim()] = fields[2];
                        break;
                    case "policy":
                        _PasswordPolicy[fields[1].Trim()] = int.Parse(fields[2], CultureInfo.InvariantCulture);
                        break;
                    case "station":
                        _Stations.Add(fields[1].Trim());
                        break;
                    case "allow":
                        _Allowed[fields[1].Trim()] = fields[2].Trim() == "1";
                        break;
                    case "provider":
                        _AuthProviders.Add(fields.Skip(1).Select(f => f.Trim()).ToArray());
                        break;
                    case "feature":
                        _Features[(InternalSupportedServerFeature)Enum.Parse(typeof(InternalSupportedServerFeature), fields[1].Trim())] = int.Parse(fields[2], CultureInfo.InvariantCulture);
                        break;
                    case "version":
                        _Version = fields[1].Trim();
                        break;
                    case "profile":
                        ProfileOf(fields[1].Trim())[fields[2].Trim()] = new List<string> { fields[3] };
                        break;
                    default:
                        throw new InvalidDataException("Unknown line in " + stateFile + ": " + string.Join("|", fields));
                }
            }
        }

        /// <summary>Changes a server parameter (as an administrator would) and tells its watchers.</summary>
        public void SetServerParameter(string name, string value)
        {
            lock (_StateLock)
            {
                _ServerParameters[name] = value;
            }
            foreach (var watcher in LoggedIn().Where(c => c.WatchedParameters.Contains(name)))
            {
                Push(watcher, InternalThinSessionEventIds.eThinSessionEvt_ServerParametersChanged, w => WriteParameters(w, new[] { name }));
            }
        }

        /// <summary>Drops every connection of a user without a word, as a failing network would.</summary>
        public void DropConnections(string userId)
        {
            foreach (var connection in SessionsOf(userId))
            {
                connection.Client.Client.Close();
            }
        }

        /// <summary>Whether a session of the user has said it is ready for interactions.</summary>
        public bool IsReadyForInteractions(string userId)
        {
            return SessionsOf(userId).Any(c => c.ReadyForInteractions);
        }

        /// <summary>The number of sessions logged in for a user.</summary>
        public int SessionCount(string userId)
        {
            return SessionsOf(userId).Count();
        }

        private List<Connection> LoggedIn()
        {
            lock (_Connections)
            {
                return _Connections.Where(c => c.User != null).ToList();
            }
        }

        /// <summary>The logged-in sessions of a user.</summary>
        private IEnumerable<Connection> SessionsOf(string userId)
        {
            return LoggedIn().Where(c => string.Equals(c.User.Id, userId, StringComparison.OrdinalIgnoreCase));
        }

        private SortedDictionary<string, List<string>> ProfileOf(string userId)
        {
            SortedDictionary<string, List<string>> profile;
            if (!_Profiles.TryGetValue(userId, out profile))
            {
                profile = _Profiles[userId] = new SortedDictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            }
            return profile;
        }

        /// <summary>Answers a request of a job; false when the stand-in does not know it.</summary>
        private bool AnswerJob(Connection connection, Message request)
        {
            var reader = request.Payload.Reader;
            var reply = NewReply(request);
            var writer = reply.Payload.Writer;
            if (connection.User == null && request.EventID != InternalThinManagerEventIds.eThinManagerReq_GetAllowableAuthentications)
            {
                // Only the allowable logins may be asked for before a login.
                Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_USER, "No session is logged in on this connection.").SendTo(null, writer);
                Send(connection, reply);
                return true;
            }
            switch ((int)request.EventID)
            {
                case InternalThinManagerEventIds.eThinManagerReq_GetAllowableAuthentications:
                    // The flags say what is not allowed; each provider lists its methods and no properties.
                    Error.Success.SendTo(null, writer);
                    writer.Write(!_Allowed["ic"]).Write(!_Allowed["windows"]).Write(!_Allowed["alternatewindows"]).Write(!_Allowed["cachedcredentials"]);
                    writer.Write(_AuthProviders.Count);
                    foreach (var provider in _AuthProviders)
                    {
                        writer.Write(provider[0]).Write(provider[1]).Write(int.Parse(provider[2], CultureInfo.InvariantCulture));
                        writer.Write(provider[3].Split(','));
                        writer.Write(0);
                    }
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_GetServerParameters:
                    Error.Success.SendTo(null, writer);
                    WriteParameters(writer, reader.ReadStrings());
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_WatchServerParameters:
                {
                    bool watchOn = reader.ReadBoolean();
                    string[] names = reader.ReadStrings();
                    connection.WatchedParameters = new HashSet<string>(watchOn ? names : new string[0], StringComparer.OrdinalIgnoreCase);
                    Error.Success.SendTo(null, writer);
                    WriteParameters(writer, watchOn ? names : new string[0]);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_SendCustomNotification:
                    ForwardCustomNotification(connection, reader, request);
                    Error.Success.SendTo(null, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_WatchCustomNotification:
                {
                    var headers = new HashSet<string>();
                    if (!reader.ReadBoolean())
                    {
                        for (int count = reader.ReadInt32(); count > 0; --count)
                        {
                            int type = reader.ReadInt32();
                            reader.ReadString();
                            headers.Add(CustomKey(type, reader.ReadString(), reader.ReadString()));
                        }
                    }
                    connection.WatchedCustom = headers;
                    Error.Success.SendTo(null, writer);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_GetPasswordPolicy:
                    Error.Success.SendTo(null, writer);
                    writer.Write(PolicyXml());
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_ChangePassword:
                    ChangePassword(connection, reader.ReadString(), reader.ReadString()).SendTo(null, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_ChangeStation:
                    ChangeStation(connection, reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_SetCSLoginExpiration:
                    Error.Success.SendTo(null, writer);
                    writer.Write(connection.MediaFlags);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_SendLoginNotification:
                    connection.ReadyForInteractions = true;
                    Error.Success.SendTo(null, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_SessionWatchUser:
                case InternalThinManagerEventIds.eThinManagerReq_SessionWatchStation:
                case InternalThinManagerEventIds.eThinManagerReq_SessionWatchMachine:
                    WatchSessions(connection, (int)request.EventID - InternalThinManagerEventIds.eThinManagerReq_SessionWatchUser, reader, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_GetProfileInfo:
                    GetProfile(connection, request, writer);
                    break;
                case InternalThinManagerEventIds.eThinManagerReq_SetProfileInfo:
                {
                    var set = new SetProfileInfoRequest();
                    set.ReadFrom(null, reader);
                    lock (_StateLock)
                    {
                        foreach (var item in set.ProfileInformation)
                        {
                            ProfileOf(connection.User.Id)[item.ProfileKey] = new List<string>(item.ProfileValues);
                        }
                    }
                    new SetProfileInfoResponse().SendTo(null, writer);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_DeleteProfileInfo:
                {
                    var delete = new DeleteProfileInfoRequest();
                    delete.ReadFrom(null, reader);
                    lock (_StateLock)
                    {
                        foreach (string path in delete.ProfilePaths)
                        {
                            ProfileOf(connection.User.Id).Remove(path);
                        }
                    }
                    new DeleteProfileInfoResponse().SendTo(null, writer);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_GetAuthenticationToken:
                {
                    string token = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
                    lock (_StateLock)
                    {
                        _Tokens[token] = connection.User.Id + "|" + reader.ReadString();
                    }
                    Error.Success.SendTo(null, writer);
                    writer.Write(token);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_ForceUserLogout:
                    ForceLogout(reader.ReadString()).SendTo(null, writer);
                    break;
                default:
                    return AnswerFileJob(connection, request, reply);
            }
            Send(connection, reply);
            return true;
        }

        /// <summary>The user and seed that a token was issued for, or null.</summary>
        public string TokenOwner(string token)
        {
            lock (_StateLock)
            {
                string owner;
                return _Tokens.TryGetValue(token, out owner) ? owner : null;
            }
        }

        /// <summary>The payload bytes from an offset on.</summary>
        private static byte[] Slice(Message message, long start, int length)
        {
            var bytes = new byte[length];
            Array.Copy(message.Payload.GetBytes(), start, bytes, 0, length);
            return bytes;
        }

        private static Error Failure(int errorCode, string text)
        {
            return new Error { ErrorCode = errorCode, ErrorMessage = text };
        }

        /// <summary>A count, then name, 1 or 0 for whether it exists, and value for each name.</summary>
        private void WriteParameters(NotifierWriter writer, string[] names)
        {
            lock (_StateLock)
            {
                writer.Write(names.Length);
                foreach (string name in names)
                {
                    string value;
                    bool exists = _ServerParameters.TryGetValue(name, out value);
                    writer.Write(name).Write(exists ? 1 : 0).Write(value ?? string.Empty);
                }
            }
        }

        private static string CustomKey(int type, string objectId, string eventId)
        {
            return type + "|" + objectId + "|" + eventId;
        }

        /// <summary>
        /// Passes a custom message on, as an event, to each session that watches its type, object
        /// and event id: type, class name, object id, event id, then the sender's data.
        /// </summary>
        private void ForwardCustomNotification(Connection sender, NotifierReader reader, Message request)
        {
            reader.ReadBoolean();
            int type = reader.ReadInt32();
            string className = reader.ReadString();
            string objectId = reader.ReadString();
            string eventId = reader.ReadString();
            long start = reader.BaseStream.Position;
            byte[] data = Slice(request, start, (int)(reader.BaseStream.Length - start));
            string key = CustomKey(type, objectId, eventId);
            foreach (var watcher in LoggedIn().Where(c => c.WatchedCustom.Contains(key)))
            {
                Push(watcher, InternalThinSessionEventIds.eThinSessionEvt_CustomNotificationReceived, w =>
                {
                    w.Write(type).Write(className).Write(objectId).Write(eventId);
                    w.PutData(data, data.Length);
                });
            }
        }

        private string PolicyXml()
        {
            lock (_StateLock)
            {
                var attributes = string.Join(" ", _PasswordPolicy.Select(p => string.Format(CultureInfo.InvariantCulture, "{0}=\"{1}\"", p.Key, p.Value)));
                return "<Policy ValidationResult=\"0\" " + attributes + "><ValidationResultString /></Policy>";
            }
        }

        /// <summary>Checks the old password and the policy, then keeps the new one for the next login.</summary>
        private Error ChangePassword(Connection connection, string oldPassword, string newPassword)
        {
            lock (_StateLock)
            {
                if (oldPassword != connection.User.Password)
                {
                    return Failure(InternalHRESULTs.E_I3ERR_AUTHENTICATION, "The old password is not correct.");
                }
                int minimum;
                if (_PasswordPolicy.TryGetValue("MinLength", out minimum) && newPassword.Length < minimum)
                {
                    return Failure(InternalHRESULTs.E_I3ERR_PASSWORD_POLICY_VIOLATION, string.Format(CultureInfo.InvariantCulture, "The password must have at least {0} characters.", minimum));
                }
                if (_PasswordPolicy.TryGetValue("MinNumericChars", out minimum) && newPassword.Count(char.IsDigit) < minimum)
                {
                    return Failure(InternalHRESULTs.E_I3ERR_PASSWORD_POLICY_VIOLATION, string.Format(CultureInfo.InvariantCulture, "The password must have at least {0} digits.", minimum));
                }
                connection.User.Password = newPassword;
                return Error.Success;
            }
        }

        /// <summary>
        /// Takes the parameter list of the new station (a workstation, a remote number or none),
        /// answers with its station info and tells the user's other sessions of the new effective
        /// station.
        /// </summary>
        private void ChangeStation(Connection connection, NotifierReader reader, NotifierWriter writer)
        {
            reader.ReadString();
            var parameters = ReadDictionary(reader);
            string value;
            int stationType = 160;
            string station = string.Empty;
            if (parameters.TryGetValue("remotenumber", out value) && value.Length > 0)
            {
                stationType = 2;
                station = value;
            }
            else if (parameters.TryGetValue("station", out value) && value.Length > 0)
            {
                if (!StationKnown(value))
                {
                    Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_STATION, "The station is not known to this server: " + value).SendTo(null, writer);
                    return;
                }
                stationType = 3;
                station = value;
            }
            if (parameters.TryGetValue("mediaflags", out value))
            {
                connection.MediaFlags = int.Parse(value, CultureInfo.InvariantCulture);
            }
            connection.Station = station;
            connection.StationType = stationType;

            Error.Success.SendTo(null, writer);
            writer.Write(station).Write(stationType == 2 ? 1 : 0).Write(true).Write(false).Write(string.Empty).Write(string.Empty).Write(string.Empty);
            writer.Write(false).Write(false).Write(connection.MediaFlags);

            foreach (var other in LoggedIn().Where(c => c != connection && c.User == connection.User))
            {
                Push(other, InternalThinSessionEventIds.eThinSessionEvt_UserEffectiveStationChange, w => w.Write(connection.User.Id).Write(station));
            }
            StatusFollowsSessions(connection.User);
        }

        private static Dictionary<string, string> ReadDictionary(NotifierReader reader)
        {
            var dictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int count = reader.ReadInt32(); count > 0; --count)
            {
                string key = reader.ReadString();
                dictionary[key] = reader.ReadString();
            }
            return dictionary;
        }

        /// <summary>Whether a station is one of the server's stations or a user's own.</summary>
        private bool StationKnown(string station)
        {
            return _Stations.Contains(station) || _Users.Values.Any(u => string.Equals(u.Station, station, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Notes the session's settings from its login and tells the watchers that it came.</summary>
        private void SessionStarted(Connection connection, Dictionary<string, string> parameters, string station)
        {
            Func<string, string> get = key => { string v; return parameters.TryGetValue(key, out v) ? v : string.Empty; };
            connection.Machine = get("clientid");
            connection.Application = get("product");
            connection.Language = get("language");
            connection.Station = station;
            connection.StationType = parameters.ContainsKey("station") ? 3 : 160;
            int number;
            connection.MediaFlags = int.TryParse(get("mediaflags"), out number) ? number : 0;
            connection.SessionType = int.TryParse(get("sessiontype"), out number) ? number : 1;
            connection.ClassOfService = int.TryParse(get("serviceclass"), out number) ? number : 0;
            connection.DeviceType = int.TryParse(get("devicetype"), out number) ? number : 0;
            TellSessionWatchers(connection, true);
            StatusFollowsSessions(connection.User);
        }

        /// <summary>Called when a user's session starts, changes station or ends: the user's status follows (StandInPeople.cs).</summary>
        partial void StatusFollowsSessions(StandInUser user);

        /// <summary>Ends the session of a connection (logout, forced logout or lost connection) once.</summary>
        private void SessionEnded(Connection connection)
        {
            if (connection.User == null)
            {
                return;
            }
            TellSessionWatchers(connection, false);
            var user = connection.User;
            connection.User = null;
            StatusFollowsSessions(user);
        }

        private void TellSessionWatchers(Connection session, bool added)
        {
            foreach (var watcher in LoggedIn().Where(c => c != session && c.WatchedSessions.Overlaps(session.WatchKeys())))
            {
                Push(watcher, added ? InternalThinSessionEventIds.eThinSessionEvt_UserSessionAdded : InternalThinSessionEventIds.eThinSessionEvt_UserSessionRemoved, w => WriteSessionRecord(w, session));
                Push(watcher, InternalThinSessionEventIds.eThinSessionEvt_UserSessionChanged, w => w.Write(added).Write(session.User.Id).Write(session.Station).Write(session.Machine));
            }
        }

        /// <summary>
        /// Sets or clears the watched users, stations or machines (watch type 0, 1, 2) and answers
        /// with the sessions logged in under the names added.
        /// </summary>
        private void WatchSessions(Connection connection, int watchType, NotifierReader reader, NotifierWriter writer)
        {
            bool watch = reader.ReadBoolean();
            int count = reader.ReadInt32();
            var names = new List<string>();
            for (int i = 0; i < count; ++i)
            {
                names.Add(watchType + ":" + reader.ReadString());
            }
            lock (connection.WatchedSessions)
            {
                foreach (string name in names)
                {
                    if (watch)
                    {
                        connection.WatchedSessions.Add(name);
                    }
                    else
                    {
                        connection.WatchedSessions.Remove(name);
                    }
                }
            }
            Error.Success.SendTo(null, writer);
            if (watch)
            {
                var sessions = LoggedIn().Where(c => c.WatchKeys().Any(names.Contains)).ToList();
                writer.Write(sessions.Count);
                foreach (var session in sessions)
                {
                    WriteSessionRecord(writer, session);
                }
            }
        }

        /// <summary>The record of a session that the session watch reads, watched under its user name.</summary>
        private static void WriteSessionRecord(NotifierWriter writer, Connection session)
        {
            writer.Write(session.User.Id).Write(session.Station).Write(session.Machine).Write(session.Application).Write(session.Language);
            writer.Write(session.ClassOfService).Write(session.DeviceType).Write((uint)session.SessionType).Write(session.MediaFlags);
            writer.Write(session.StationType).Write(session.StationType == 160 ? string.Empty : session.Station);
            writer.Write(false).Write(false).Write(0).Write(session.User.Id);
        }

        /// <summary>
        /// Answers a profile query: "ns/key" names one item, "ns/*" the items right under ns and
        /// "ns/+" all items under it.
        /// </summary>
        private void GetProfile(Connection connection, Message request, NotifierWriter writer)
        {
            var query = new GetProfileInfoRequest();
            query.ReadFrom(null, request.Payload.Reader);
            var response = new GetProfileInfoResponse();
            lock (_StateLock)
            {
                var profile = ProfileOf(connection.User.Id);
                foreach (string path in query.ProfilePaths)
                {
                    string prefix = path.Substring(0, Math.Max(0, path.Length - 1));
                    foreach (var item in profile)
                    {
                        bool match = path.EndsWith("+") ? item.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                            : path.EndsWith("*") ? item.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && item.Key.IndexOf('/', prefix.Length) < 0
                            : string.Equals(item.Key, path, StringComparison.OrdinalIgnoreCase);
                        if (match)
                        {
                            response.ProfileInformation.Add(new ProfileInfo { ProfileKey = item.Key, ProfileValues = new List<string>(item.Value) });
                        }
                    }
                }
            }
            response.SendTo(null, writer);
        }

        /// <summary>Logs out every session of a user: each is told why, and the client then closes its connection.</summary>
        private Error ForceLogout(string userId)
        {
            if (userId == null || !_Users.ContainsKey(userId))
            {
                return Failure(InternalHRESULTs.E_I3ERR_UNKNOWN_USER, "The user is not known to this server.");
            }
            foreach (var session in SessionsOf(userId))
            {
                Push(session, InternalThinSessionEventIds.eThinSessionEvt_SessionForceLogout, w => w.Write((uint)InternalConnectionState.eConnectionDownAdminLogout).Write("An administrator logged this user off."));
                SessionEnded(session);
            }
            return Error.Success;
        }

        /// <summary>Sends a server event on the session object to a logged-in session.</summary>
        private static void Push(Connection connection, int eventId, Action<NotifierWriter> write)
        {
            var message = new Message(ObjectTypeIds.eTHIN_SESSION_OBJECT, connection.SessionId, (uint)eventId, MessageInstructions.None);
            write(message.Payload.Writer);
            try
            {
                Write(connection, message);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Stand-in event {0} not delivered: {1}", eventId, ex.Message);
            }
        }

        private partial class Connection
        {
            public HashSet<string> WatchedParameters = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public HashSet<string> WatchedCustom = new HashSet<string>();
            public HashSet<string> WatchedSessions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public string Station = string.Empty;
            public string Machine = string.Empty;
            public string Application = string.Empty;
            public string Language = string.Empty;
            public int StationType;
            public int MediaFlags;
            public int SessionType;
            public int ClassOfService;
            public int DeviceType;
            public bool ReadyForInteractions;

            /// <summary>The names under which a session watch finds this session.</summary>
            public string[] WatchKeys()
            {
                var user = User;
                return new[] { "0:" + (user == null ? string.Empty : user.Id), "1:" + Station, "2:" + Machine };
            }
        }
    }
}
