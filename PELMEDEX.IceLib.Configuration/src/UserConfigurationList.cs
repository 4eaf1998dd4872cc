using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.Mailbox;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// UserConfigurationList class.
    /// </summary>
    public class UserConfigurationList : EditableConfigurationList<UserConfiguration, UserConfiguration.Property>
    {
        #region Constants

        /// <summary>
        /// Constant representing the display name function result.
        /// </summary>
        private const string DisplayNameFunctionResult = "displayName";

        /// <summary>
        /// Constant representing the directory moniker function result.
        /// </summary>
        private const string DirectoryMonikerFunctionResult = "Directory Entry";

        /// <summary>
        /// Constant representing the email address function result.
        /// </summary>
        private const string EmailAddressFunctionResult = "emailAddress";

        /// <summary>
        /// Constant representing the mailbox moniker function result.
        /// </summary>
        private const string MailboxMonikerFunctionResult = "Mailbox";

        #endregion Constants

        /// <summary>
        /// Starts watching the logged in user.
        /// This is needed to retrieve any properties that have rights other than the default set. For instance,
        /// logged in users have additional rights:
        /// Phone and PrivatePhoneNumber
        /// </summary>
        /// <param name="selectedProperties">The selected properties.</param>
        public void StartWatchingLoggedInUser(IEnumerable<UserConfiguration.Property> selectedProperties)
        {
            TraceTopics.Configuration.status("Invoked. selectedProperties={}, InstanceId={}.", StreamHelpers.TraceCollection(string.Empty, selectedProperties, ", "), _InstanceId);
            try
            {
                // The trace call above runs before this guard, so a null collection is still
                // traced before the argument exception is thrown.
                PELMEDEX.Guard.ArgumentNotNull(selectedProperties, "selectedProperties");
                // The rights filter and the exact match on the session's own user id go together:
                // only the signed-in user's record is queried, which is what lets properties
                // beyond the default rights set, such as PrivatePhoneNumber, come back.
                StartWatching(CreateQuerySettings().
                    SetPropertiesToRetrieve(selectedProperties).
                    SetRightsFilter(UserConfiguration.Rights.LoggedInUser).
                    SetFilterDefinition(UserConfiguration.Property.Id, ConfigurationManager.Session.UserId, FilterMatchType.Exact));
            }
            catch (Exception e)
            {
                TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Starts watching the logged in user.
        /// This is needed to retrieve any properties that have rights other than the default set. For instance,
        /// logged in users have additional rights:
        /// Phone and PrivatePhoneNumber
        /// </summary>
        /// <param name="selectedProperties">The selected properties.</param>
        /// <param name="completedCallback">The completed callback to call when the operation completes. Can be null.</param>
        /// <param name="userState">User state that will be added to the state object of the callback.</param>
        public void StartWatchingLoggedInUserAsync(IEnumerable<UserConfiguration.Property> selectedProperties, System.ComponentModel.AsyncCompletedEventHandler completedCallback, object userState)
        {
            TraceTopics.Configuration.status("Invoked. selectedProperties={}, InstanceId={}.", StreamHelpers.TraceCollection(string.Empty, selectedProperties, ", "), _InstanceId);
            try
            {
                PELMEDEX.Guard.ArgumentNotNull(selectedProperties, "selectedProperties");
                // Same query as the synchronous overload; errors raised while building or starting
                // it are traced and rethrown here, while the outcome of the operation itself
                // reaches completedCallback.
                StartWatchingAsync(CreateQuerySettings().
                    SetPropertiesToRetrieve(selectedProperties).
                    SetRightsFilter(UserConfiguration.Rights.LoggedInUser).
                    SetFilterDefinition(UserConfiguration.Property.Id, ConfigurationManager.Session.UserId, FilterMatchType.Exact), completedCallback, userState);
            }
            catch (Exception e)
            {
                TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Provides retrieved properties for <see cref="MailboxSettings"/>.
        /// </summary>
        /// <param name="configurationManager"><see cref="ConfigurationManager"/> to use.</param>
        /// <param name="mailboxSettings">The configured mailbox settings.</param>
        /// <returns>Mailbox values as retrieved from the function.</returns>
        /// <remarks>Returns default values. Ensure that the mailbox settings specify support for retrieving values before calling this method.</remarks>
        private static MailboxRetrievedValues RetrievePropertiesForMailboxSettingsImpl(ConfigurationManager configurationManager, MailboxSettings mailboxSettings)
        {
            // Defaults are empty strings so a missing function result yields a complete
            // MailboxRetrievedValues object with blank fields.
            var mailboxType = mailboxSettings.MailboxType;
            var displayName = string.Empty;
            var monikerDirectoryEntry = string.Empty;
            var emailAddress = string.Empty;
            var monikerMailbox = string.Empty;

            MailboxRetrievedValues results;
            if (mailboxSettings.SupportsRetrieveSettings)
            {
                var functionName = mailboxSettings.FunctionName;
                var functionParameters = mailboxSettings.FunctionParameters;

                // The function is run against the server through the given manager, with its name
                // and parameters taken from the settings.
                var functionHelper = new ExecuteFunctionHelper<UserConfiguration.Property>(configurationManager, functionName, null);
                var functionResults = functionHelper.Execute(functionParameters);

                ExecuteFunctionResult functionResult;
                // Each key is looked up independently, so a result the function does not return
                // leaves that field as an empty string rather than failing the whole lookup.
                if (functionResults.TryGetValue(DisplayNameFunctionResult, out functionResult))
                {
                    // Only the first value is taken; an empty Values collection also leaves the
                    // field empty.
                    foreach (var value in functionResult.Values)
                    {
                        displayName = value;
                        break; // only need the first one
                    }
                }

                // The key strings must match the function's result names exactly, including case
                // and the space in "Directory Entry".
                if (functionResults.TryGetValue(DirectoryMonikerFunctionResult, out functionResult))
                {
                    foreach (var value in functionResult.Values)
                    {
                        monikerDirectoryEntry = value;
                        break; // only need the first one
                    }
                }

                if (functionResults.TryGetValue(EmailAddressFunctionResult, out functionResult))
                {
                    foreach (var value in functionResult.Values)
                    {
                        emailAddress = value;
                        break; // only need the first one
                    }
                }

                if (functionResults.TryGetValue(MailboxMonikerFunctionResult, out functionResult))
                {
                    foreach (var value in functionResult.Values)
                    {
                        monikerMailbox = value;
                        break; // only need the first one
                    }
                }

                // The mailbox type always comes from the configured settings, never from the
                // function results.
                results = new MailboxRetrievedValues(mailboxType, displayName, monikerDirectoryEntry, emailAddress, monikerMailbox);
            }
            else
            {
                // Without function support the values come straight from the settings, so no
                // server call is made on this path.
                results = mailboxSettings.GetMailboxRetrievedValues();
            }

            return results;
        }

        /// <summary>
        /// Provides retrieved properties for <see cref="MailboxSettings"/>.
        /// </summary>
        /// <param name="configurationManager"><see cref="ConfigurationManager"/> to use.</param>
        /// <param name="mailboxSettings">The configured mailbox settings.</param>
        /// <returns>Mailbox values as retrieved from the function.</returns>
        /// <remarks>Returns default values. Ensure that the mailbox settings specify support for retrieving values before calling this method.</remarks>
        public static MailboxRetrievedValues RetrievePropertiesForMailboxSettings(ConfigurationManager configurationManager, MailboxSettings mailboxSettings)
        {
            // The trace context and scope wrap the whole call so every trace line, including a
            // failure, carries the session id; configurationManager is used here before the null
            // guard runs.
            using (var context = TraceContext.SessionIdFromSession(configurationManager.Session))
            {
                using (var scope = TraceTopics.Configuration.scope())
                {
                    TraceTopics.Configuration.status("MailboxSettings='{}'", mailboxSettings);

                    try
                    {
                        Guard.ArgumentNotNull(configurationManager, "configurationManager");
                        Guard.ArgumentNotNull(mailboxSettings, "mailboxSettings");

                        // Retrieve the properties.
                        var results = RetrievePropertiesForMailboxSettingsImpl(configurationManager, mailboxSettings);
                        TraceTopics.Configuration.status("MailboxRetrievedValues={}", results);
                        return results;
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are traced and rethrown unchanged, so callers still see the
                        // original exception type.
                        TraceTopics.Configuration.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public UserConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Creates the object.
        /// </summary>
        /// <returns>new user configuration object</returns>
        internal override UserConfiguration CreateObjectImpl()
        {
            // Each new user object is backed by user-specific cache data, which the license
            // properties read from.
            return Create<UserConfigurationCacheData>();
        }
    }
}
