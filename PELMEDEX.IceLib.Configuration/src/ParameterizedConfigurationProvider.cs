/*
 * Sends configuration administration requests over the configuration manager's session and turns
 * each reply into a typed result. Every override hands the matching base helper three things: a
 * delegate that builds the request message with a fixed request id, the caller's parameters, and a
 * handler that reads the reply. The base helper builds the message, lets the parameters write into
 * it, sends it and gives the reply to the handler. Handlers for object operations read the object
 * type first and, except for deletion, pass the reader on for error information; the watch
 * handlers read nothing.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Holds no state of its own and reaches the session through the ConfigurationManager field it
    /// inherits.
    /// </summary>
    internal class ParameterizedConfigurationProvider : ParameterizedConfigurationProviderBase
    {
        public ParameterizedConfigurationProvider(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// ModifyObject, GetObjectDefaults, GetObjects, GetValidators and ExecuteFunction all
        /// handle the reply the same way: object type, then error information, then the results
        /// object.
        /// </summary>
        public override ModifyObjectConfigurationResults ModifyObject<TPropertyEnum>(ModifyObjectConfigurationParameters parameters)
        {
            // The request delegate is invoked only after the base has passed its connection and
            // session checks, so no message is built when the request is skipped.
            return ModifyObjectImpl(delegate
            {
                return ConfigurationManager.Session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminModifyObjects);
            },
            parameters,
            response =>
            {
                // The payload is read in sequence and the object type comes before the error
                // information, so these two reads must stay in this order.
                var objectType = response.Payload.Reader.ReadInt32();
                
                // TPropertyEnum and the session culture are passed to the error reader, and the
                // results object is built only after this call returns.
                StreamConfigurationResponseInformation.ReadAndThrowIfError<TPropertyEnum>(ConfigurationManager.Session.CultureInfo, response.Payload.Reader);

                // The full response message goes to the results object along with the object type,
                // so the results object can reach the rest of the payload.
                return new ModifyObjectConfigurationResults(objectType, response);
            });
        }

        public override GetObjectDefaultsConfigurationResults GetObjectDefaults<TPropertyEnum>(GetObjectDefaultsConfigurationParameters parameters)
        {
            return GetObjectDefaultsImpl(delegate
            {
                return ConfigurationManager.Session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminGetObjectDefaults);
            },
            parameters,
            response =>
            {
                var objectType = response.Payload.Reader.ReadInt32();

                StreamConfigurationResponseInformation.ReadAndThrowIfError<TPropertyEnum>(ConfigurationManager.Session.CultureInfo, response.Payload.Reader);

                return new GetObjectDefaultsConfigurationResults(objectType, response);
            });
        }

        public override GetObjectsConfigurationResults GetObjects<TPropertyEnum>(GetObjectsConfigurationParameters parameters)
        {
            return GetObjectsImpl(delegate
            {
                return ConfigurationManager.Session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminGetObjectList);
            },
            parameters,
            response =>
            {
                var objectType = response.Payload.Reader.ReadInt32();

                StreamConfigurationResponseInformation.ReadAndThrowIfError<TPropertyEnum>(ConfigurationManager.Session.CultureInfo, response.Payload.Reader);

                return new GetObjectsConfigurationResults(objectType, response);
            });
        }

        /// <summary>
        /// The handler below uses the caller's parameters, so the lambda captures them as well as
        /// the session.
        /// </summary>
        public override DeleteObjectsConfigurationResults DeleteObjects<TPropertyEnum>(DeleteObjectsConfigurationParameters parameters)
        {
            return DeleteObjectsImpl(delegate
            {
                return ConfigurationManager.Session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminDeleteObjects);
            },
            parameters,
            response =>
            {
                // Unlike the other object operations, only the object type is read here; no error
                // information is read from the payload.
                var objectType = response.Payload.Reader.ReadInt32();

                // The response message doesn't contain the deleted configuration id, so reach into the parameters and
                // pull it out from there.
                return new DeleteObjectsConfigurationResults(objectType, response, parameters.ConfigurationId);
            });
        }

        public override GetValidatorsConfigurationResults GetValidators<TPropertyEnum>(GetValidatorsConfigurationParameters parameters)
        {
            return GetValidatorsImpl(delegate
            {
                return ConfigurationManager.Session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminGetObjectValidators);
            },
            parameters,
            response =>
            {
                var objectType = response.Payload.Reader.ReadInt32();

                StreamConfigurationResponseInformation.ReadAndThrowIfError<TPropertyEnum>(ConfigurationManager.Session.CultureInfo, response.Payload.Reader);

                return new GetValidatorsConfigurationResults(objectType, response);
            });
        }

        public override ExecuteFunctionConfigurationResults ExecuteFunction<TPropertyEnum>(ExecuteFunctionConfigurationParameters parameters)
        {
            return ExecuteFunctionImpl(delegate
            {
                return ConfigurationManager.Session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminExecuteFunction);
            },
            parameters,
            response =>
            {
                var objectType = response.Payload.Reader.ReadInt32();

                StreamConfigurationResponseInformation.ReadAndThrowIfError<TPropertyEnum>(ConfigurationManager.Session.CultureInfo, response.Payload.Reader);

                return new ExecuteFunctionConfigurationResults(objectType, response);
            });
        }

        /// <summary>
        /// The watch methods take no property enum type argument, which matches handlers that read
        /// no error information.
        /// </summary>
        public override StartWatchingConfigurationResults StartWatching(StartWatchingConfigurationParameters parameters)
        {
            return StartWatchingImpl(delegate
            {
                return ConfigurationManager.Session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminStartWatchingObjectList);
            },
            parameters,
            response =>
            {
                // No payload is read for watch replies; zero is passed as the object type in its
                // place.
                return new StartWatchingConfigurationResults(0, response);
            });
        }

        public override UpdateWatchConfigurationResults UpdateWatch(UpdateWatchConfigurationParameters parameters)
        {
            return UpdateWatchImpl(delegate
            {
                return ConfigurationManager.Session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminChangeWatchedObjectList);
            },
            parameters,
            response =>
            {
                // Same as StartWatching: the reply is wrapped unread with a zero object type.
                return new UpdateWatchConfigurationResults(0, response);
            });
        }

        public override StopWatchingConfigurationResults StopWatching(StopWatchingConfigurationParameters parameters)
        {
            return StopWatchingImpl(delegate
            {
                return ConfigurationManager.Session.CreateMessage(PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminStopWatchingObjectList);
            },
            parameters,
            response =>
            {
                return new StopWatchingConfigurationResults(0, response);
            });
        }
    }
}
