/*
 * Base for configuration providers that run one request and reply exchange per operation through
 * the configuration manager's session. Each public operation is virtual and throws
 * NotImplementedException until a subclass overrides it. Overrides call the matching protected
 * helper, which checks the reply handler, runs PerformOperation and returns whatever the handler
 * builds from the reply. PerformOperation is the single place where the connection check, session
 * check, request creation, parameter writing and sending happen, in that order. The only state is
 * the ConfigurationManager, fixed at construction and read on every call.
 */
using System;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration
{
    internal abstract class ParameterizedConfigurationProviderBase
    {
        /// <summary>
        /// Set once in the constructor and never reassigned here. PerformOperation reads Session
        /// from it afresh on each use rather than caching it.
        /// </summary>
        public readonly ConfigurationManager ConfigurationManager;

        protected ParameterizedConfigurationProviderBase(ConfigurationManager configurationManager)
        {
            // The manager goes through a Guard check before it is stored, and later code
            // dereferences ConfigurationManager without checking it again.
            Guard.ArgumentNotNull(configurationManager, "configurationManager");
            ConfigurationManager = configurationManager;
        }

        /// <summary>
        /// Returns the reply message, or null when the caller asked not to send while disconnected
        /// and the session is missing or not up.
        /// </summary>
        private Message PerformOperation(Func<Message> createRequest, ConfigurationParameters parameters)
        {
            Guard.ArgumentNotNull(createRequest, "createRequest");
            Guard.ArgumentNotNull(parameters, "parameters");

            // The connection check applies only when this flag is set; otherwise the request goes
            // ahead without looking at the session state.
            if (parameters.DontSendRequestIfNotConnected)
            {
                if (ConfigurationManager.Session == null || ConfigurationManager.Session.ConnectionState != ConnectionState.Up)
                {
                    // Returning null here also skips CheckSession, request creation and parameter
                    // writing, not just the send.
                    return null;
                }
            }

            // CheckSession runs before createRequest, so any exception from it leaves no message
            // created.
            ConfigurationManager.Session.CheckSession();

            var request = createRequest();
            // The parameters write their fields into the newly created message, and the message is
            // sent as it stands after this call.
            parameters.WriteParameters(request);

            // The reply from the session becomes the return value and is handed unchanged to the
            // caller's result handler.
            return ConfigurationManager.Session.SendMessageAndThrowIfError(request);
        }

        /// <summary>
        /// The base versions throw NotImplementedException, so a subclass must override every
        /// operation it exposes. The struct constraint on TPropertyEnum carries over to the
        /// overrides.
        /// </summary>
        public virtual ModifyObjectConfigurationResults ModifyObject<TPropertyEnum>(ModifyObjectConfigurationParameters parameters) where TPropertyEnum : struct
        {
            throw new NotImplementedException();
        }

        public virtual GetObjectDefaultsConfigurationResults GetObjectDefaults<TPropertyEnum>(GetObjectDefaultsConfigurationParameters parameters) where TPropertyEnum : struct
        {
            throw new NotImplementedException();
        }

        public virtual GetObjectsConfigurationResults GetObjects<TPropertyEnum>(GetObjectsConfigurationParameters parameters) where TPropertyEnum : struct
        {
            throw new NotImplementedException();
        }

        public virtual DeleteObjectsConfigurationResults DeleteObjects<TPropertyEnum>(DeleteObjectsConfigurationParameters parameters) where TPropertyEnum : struct
        {
            throw new NotImplementedException();
        }

        public virtual GetValidatorsConfigurationResults GetValidators<TPropertyEnum>(GetValidatorsConfigurationParameters parameters) where TPropertyEnum : struct
        {
            throw new NotImplementedException();
        }

        public virtual ExecuteFunctionConfigurationResults ExecuteFunction<TPropertyEnum>(ExecuteFunctionConfigurationParameters parameters) where TPropertyEnum : struct
        {
            throw new NotImplementedException();
        }

        public virtual StartWatchingConfigurationResults StartWatching(StartWatchingConfigurationParameters parameters)
        {
            throw new NotImplementedException();
        }

        public virtual UpdateWatchConfigurationResults UpdateWatch(UpdateWatchConfigurationParameters parameters)
        {
            throw new NotImplementedException();
        }

        public virtual StopWatchingConfigurationResults StopWatching(StopWatchingConfigurationParameters parameters)
        {
            throw new NotImplementedException();
        }

        protected ModifyObjectConfigurationResults ModifyObjectImpl(Func<Message> createRequest, ModifyObjectConfigurationParameters parameters, Func<Message, ModifyObjectConfigurationResults> resultHandler)
        {
            // Only the reply handler is checked here; createRequest and parameters are checked
            // inside PerformOperation, after this guard.
            Guard.ArgumentNotNull(resultHandler, "resultHandler");

            var response = PerformOperation(createRequest, parameters);

            // The handler receives the response exactly as PerformOperation returned it, including
            // null when the request was skipped.
            return resultHandler(response);
        }

        protected GetObjectDefaultsConfigurationResults GetObjectDefaultsImpl(Func<Message> createRequest, GetObjectDefaultsConfigurationParameters parameters, Func<Message, GetObjectDefaultsConfigurationResults> resultHandler)
        {
            Guard.ArgumentNotNull(resultHandler, "resultHandler");

            var response = PerformOperation(createRequest, parameters);

            return resultHandler(response);
        }

        protected GetObjectsConfigurationResults GetObjectsImpl(Func<Message> createRequest, GetObjectsConfigurationParameters parameters, Func<Message, GetObjectsConfigurationResults> resultHandler)
        {
            Guard.ArgumentNotNull(resultHandler, "resultHandler");

            var response = PerformOperation(createRequest, parameters);

            return resultHandler(response);
        }

        protected DeleteObjectsConfigurationResults DeleteObjectsImpl(Func<Message> createRequest, DeleteObjectsConfigurationParameters parameters, Func<Message, DeleteObjectsConfigurationResults> resultHandler)
        {
            Guard.ArgumentNotNull(resultHandler, "resultHandler");

            var response = PerformOperation(createRequest, parameters);

            return resultHandler(response);
        }

        protected GetValidatorsConfigurationResults GetValidatorsImpl(Func<Message> createRequest, GetValidatorsConfigurationParameters parameters, Func<Message, GetValidatorsConfigurationResults> resultHandler)
        {
            Guard.ArgumentNotNull(resultHandler, "resultHandler");

            var response = PerformOperation(createRequest, parameters);

            return resultHandler(response);
        }

        protected ExecuteFunctionConfigurationResults ExecuteFunctionImpl(Func<Message> createRequest, ExecuteFunctionConfigurationParameters parameters, Func<Message, ExecuteFunctionConfigurationResults> resultHandler)
        {
            Guard.ArgumentNotNull(resultHandler, "resultHandler");

            var response = PerformOperation(createRequest, parameters);

            return resultHandler(response);
        }

        /// <summary>
        /// The three watch helpers follow the same guard, send and handle sequence as the object
        /// helpers.
        /// </summary>
        protected StartWatchingConfigurationResults StartWatchingImpl(Func<Message> createRequest, StartWatchingConfigurationParameters parameters, Func<Message, StartWatchingConfigurationResults> resultHandler)
        {
            Guard.ArgumentNotNull(resultHandler, "resultHandler");

            var response = PerformOperation(createRequest, parameters);

            return resultHandler(response);
        }

        protected UpdateWatchConfigurationResults UpdateWatchImpl(Func<Message> createRequest, UpdateWatchConfigurationParameters parameters, Func<Message, UpdateWatchConfigurationResults> resultHandler)
        {
            Guard.ArgumentNotNull(resultHandler, "resultHandler");

            var response = PerformOperation(createRequest, parameters);

            return resultHandler(response);
        }

        protected StopWatchingConfigurationResults StopWatchingImpl(Func<Message> createRequest, StopWatchingConfigurationParameters parameters, Func<Message, StopWatchingConfigurationResults> resultHandler)
        {
            Guard.ArgumentNotNull(resultHandler, "resultHandler");

            var response = PerformOperation(createRequest, parameters);

            return resultHandler(response);
        }
    }
}
