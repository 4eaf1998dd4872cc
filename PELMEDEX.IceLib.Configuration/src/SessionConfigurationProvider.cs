using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Connection;
using System.Collections.Generic;
using PELMEDEX.ThinBridge;
using System.Globalization;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Sends configuration requests over the session held by the configuration manager; every
    /// request method first checks the session and throws if the server reports an error.
    /// </summary>
    internal class SessionConfigurationProvider : ITransactionConfigurationProvider
    {
        private readonly ConfigurationManager _ConfigurationManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionConfigurationProvider">SessionConfigurationProvider</see> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        public SessionConfigurationProvider(ConfigurationManager configurationManager)
        {
            // The manager is required because every request reaches the session through it.
            Guard.ArgumentNotNull(configurationManager, "configurationManager");

            _ConfigurationManager = configurationManager;
        }

        /// <summary>
        /// Sends a request to modify an object on the server.
        /// </summary>
        /// <typeparam name="TPropertyEnum">The property enum.</typeparam>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="xml">The XML.</param>
        /// <returns></returns>
        public string ModifyObject<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            // Fails before a message is built when the session is not usable.
            _ConfigurationManager.Session.CheckSession();

            var sendMessage = _ConfigurationManager.Session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminModifyObjects);
            // The payload order is request version 1, then object type, then the XML; the server
            // reads the fields in this order, so they must not be reordered.
            sendMessage.Payload.Writer
                .Write(1)
                .Write((int)objectType)
                .Write(xml);

            var result = _ConfigurationManager.Session.SendMessageAndThrowIfError(sendMessage);
            // Skips the leading version integer of the reply, so the response information and the
            // result XML read after it line up with the stream.
            result.Payload.Reader.ReadInt32();
            // Reads the embedded response information and throws on an error, with messages
            // localized to the session culture, before any result is returned.
            StreamConfigurationResponseInformation.ReadAndThrowIfError<TPropertyEnum>(_ConfigurationManager.Session.CultureInfo, result.Payload.Reader);
            // The modified object's XML is the last field of the reply and can only be read once
            // the earlier fields are consumed.
            return result.Payload.Reader.ReadString();
        }

        /// <summary>
        /// Sends a request to retrieve an object's defaults from the server.
        /// </summary>
        /// <typeparam name="TPropertyEnum">The property enum.</typeparam>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="xml">The XML.</param>
        /// <returns></returns>
        public string GetObjectDefaults<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            _ConfigurationManager.Session.CheckSession();

            // Uses a typed request object instead of a raw payload, so field order is handled by
            // the message class.
            var requestMessage = new AdminGetObjectDefaultsRequest()
            {
                RequestMessageVersion = 1,
                ObjectType = objectType,
                InputXml = xml,
            };

            var result = _ConfigurationManager.Session.SendMessageAndThrowIfError<AdminGetObjectDefaultsRequest, AdminGetObjectDefaultsResponse>(requestMessage);
            StreamConfigurationResponseInformation.ReadAndThrowIfError<TPropertyEnum>(_ConfigurationManager.Session.CultureInfo, result);
            return result.ResultsXml;
        }

        /// <summary>
        /// Sends a request to retrieve objects from the server.
        /// </summary>
        /// <typeparam name="TPropertyEnum">The property enum.</typeparam>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="xml">The XML.</param>
        /// <returns></returns>
        public string GetObjects<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            _ConfigurationManager.Session.CheckSession();

            var requestMessage = new AdminGetObjectListRequest()
            {
                RequestMessageVersion = 1,
                ObjectType = objectType,
                InputXml = xml,
            };

            // The list request is sent through the base request and response types, so the result
            // is read as ConfigurationBaseResponse.
            var result = _ConfigurationManager.Session.SendMessageAndThrowIfError<ConfigurationBaseRequest, ConfigurationBaseResponse>(requestMessage);
            StreamConfigurationResponseInformation.ReadAndThrowIfError<TPropertyEnum>(_ConfigurationManager.Session.CultureInfo, result);
            return result.ResultsXml;
        }

        /// <summary>
        /// Sends a request to delete an object from the server.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="id"></param>
        /// <returns>the returned message</returns>
        public Message DeleteObjects(InternalAdminObjectType objectType, ConfigurationId id)
        {
            // A transaction id of 0 means no transaction, so the request carries no transaction
            // field.
            return DeleteObjects(objectType, id, 0);
        }

        /// <summary>
        /// Sends a request to delete an object from the server.
        /// </summary>
        /// <param name="objectType">The object type.</param>
        /// <param name="id">The id.</param>
        /// <param name="transactionId">The transaction id.</param>
        /// <returns>the returned message</returns>
        public Message DeleteObjects(InternalAdminObjectType objectType, ConfigurationId id, int transactionId)
        {
            _ConfigurationManager.Session.CheckSession();

            var sendMessage = _ConfigurationManager.Session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminDeleteObjects);

            sendMessage.Payload.Writer
                .Write(1)
                .Write((int)objectType)
                .Write(id.Id);

            // The transaction id is written only when positive; with 0 or a negative id the
            // payload ends after the object id.
            if (transactionId > 0)
            {
                sendMessage.Payload.Writer.Write(transactionId);
            }

            var result = _ConfigurationManager.Session.SendMessageAndThrowIfError(sendMessage);
            // Only the version integer is consumed; the rest of the reply is left for the caller
            // to read from the returned message.
            result.Payload.Reader.ReadInt32();
            return result;
        }

        /// <summary>
        /// Sends a request to request validation error information from the server.
        /// </summary>
        /// <typeparam name="TPropertyEnum">The property enum.</typeparam>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="xml">The XML.</param>
        /// <returns></returns>
        public string GetValidators<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            _ConfigurationManager.Session.CheckSession();

            var sendMessage = _ConfigurationManager.Session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminGetObjectValidators);
            // Payload order is version 1, object type, XML, then a boolean flag, and must match
            // what the server reads.
            sendMessage.Payload.Writer.Write(1)
                .Write((int)objectType)
                .Write(xml)
                .Write(true);

            var result = _ConfigurationManager.Session.SendMessageAndThrowIfError(sendMessage);
            // Skips the reply version before reading the error information and the result string,
            // in that order.
            result.Payload.Reader.ReadInt32();
            StreamConfigurationResponseInformation.ReadAndThrowIfError<TPropertyEnum>(_ConfigurationManager.Session.CultureInfo, result.Payload.Reader);
            return result.Payload.Reader.ReadString();
        }

        /// <summary>
        /// Sends a request to execute a configuration function and return the results.
        /// </summary>
        /// <typeparam name="TPropertyEnum">The property enum.</typeparam>
        /// <param name="xml">The XML.</param>
        /// <returns>The raw results XML.</returns>
        public string ExecuteFunction<TPropertyEnum>(string xml) where TPropertyEnum : struct
        {
            _ConfigurationManager.Session.CheckSession();

            var sendMessage = _ConfigurationManager.Session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminExecuteFunction);

            // A function call carries no object type, only the version and the function XML.
            sendMessage.Payload.Writer.Write(1)
                .Write(xml);

            var result = _ConfigurationManager.Session.SendMessageAndThrowIfError(sendMessage);
            // Consumes the reply version so the error check and the results XML read at the right
            // positions.
            result.Payload.Reader.ReadInt32();
            StreamConfigurationResponseInformation.ReadAndThrowIfError<TPropertyEnum>(this._ConfigurationManager.Session.CultureInfo, result.Payload.Reader);
            return result.Payload.Reader.ReadString();
        }

        /// <summary>
        /// Starts watching an IC Configuration list and receiving change notifications. Adminitrator rights are not required to use this mehtod.
        /// </summary>
        /// <param name="adminObjectType">IC Configuration list object type to Watch</param>
        /// <param name="watchSettings">Configuration watch seetings for handling the watch, if it should be an Full,Delta, or Lightweight watch.</param>
        public void StartWatching(InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> watchSettings)
        {
            // Sends no session check first, unlike the other requests; errors still surface from
            // the send.
            var request = new AdminStartWatchingObjectListRequest()
            {
                ObjectType = adminObjectType,
                WatchSettings = watchSettings
            };

            _ConfigurationManager.Session.SendMessageAndThrowIfError<AdminStartWatchingObjectListRequest, AdminStartWatchingObjectListResponse>(request);
        }

        /// <summary>
        /// Updates a watch with new and/or removed items.
        /// </summary>
        /// <param name="adminObjectType">IC Configuration object type to watch.</param>
        /// <param name="addWatchSettings">Configuration watch settings for handling additional items to the watch.</param>
        /// <param name="removeWatchSettings">List of item IDs to be removed from the watch.</param>
        public void UpdateWatch(InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> addWatchSettings, List<string> removeWatchSettings)
        {
            // Adds and removals go in one request, so a single round trip changes the watched set.
            var request = new AdminChangeWatchedObjectListRequest()
            {
                ObjectType = adminObjectType,
                AddWatchSettings = addWatchSettings,
                RemoveWatchSettings = removeWatchSettings
            };

            _ConfigurationManager.Session.SendMessageAndThrowIfError<AdminChangeWatchedObjectListRequest, AdminChangeWatchedObjectListResponse>(request);
        }

        /// <summary>
        /// Stop watching an IC Configuration object and receiving change notifications.
        /// </summary>
        /// <param name="adminObjectType">IC Configuration object type to stop watching.</param>
        public void StopWatching(InternalAdminObjectType adminObjectType)
        {
            // Stopping is skipped when there is no session or the connection is not up, so cleanup
            // after a disconnect does not throw.
            if (_ConfigurationManager.Session == null || _ConfigurationManager.Session.ConnectionState != ConnectionState.Up)
            {
                return;
            }

            var request = new AdminStopWatchingObjectListRequest()
            {
                ObjectType = adminObjectType
            };

            _ConfigurationManager.Session.SendMessageAndThrowIfError<AdminStopWatchingObjectListRequest, AdminStopWatchingObjectListResponse>(request);
        }
    }
}
