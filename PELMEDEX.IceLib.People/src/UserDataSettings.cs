using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    #region UserDataSettings

    /// <summary>
    /// IceLib class for representing a user's UserData.
    /// </summary>
    public class UserDataSettings : UserSettings
    {
        #region Constructors
        /// <summary>
        /// Creates a representation of a user's UserData.
        /// </summary>
        /// <param name="peopleManager">Object used to interface with Interaction Server.</param>
        public UserDataSettings(PeopleManager peopleManager) : base(peopleManager) {}
        #endregion


        /// <summary>
        /// Gets the Supervised Workgroups.
        /// </summary>
        /// <value>A list of Supervised Workgroups.</value>
        /// <exception cref="ConfigurationException" />
        public ReadOnlyCollection<string> SupervisedWorkgroups
        {
            // Each getter reads through GetAttributeAsStrings on every access, so the returned
            // collection is a fresh read-only wrapper over a new array; callers cannot change the
            // cached attribute through it.
            get
            {
                // The trace context is opened before the try so that the exception trace below is
                // still tagged with the session id; it is disposed after the rethrow leaves the
                // block.
                using (TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
                {
                    try
                    {
                        // Use the GetAttributeAsStrings method of the concatenation of the delimited strings.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserDataAttributes.SupervisedWorkgroups));

                        // Implementation comment:
                        // By not implementing a property to indicate whether the value is new or not, we deviate from our standard.  However, since there is
                        // no current way to determine whether a spec value was hydrated prior to getting it and it is still spec information, we will allow it.
                    }
                    catch (Exception exc)
                    {
                        // The exception is logged with the instance id and then rethrown unchanged
                        // with throw, not throw exc, so the caller keeps the original stack trace.
                        TraceTopics.People.exception(exc, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the Workgroups.
        /// </summary>
        /// <value>A list of Workgroups.</value>
        /// <exception cref="ConfigurationException" />
        public ReadOnlyCollection<string> Workgroups
        {
            // Same pattern as SupervisedWorkgroups, reading the "Workgroups" attribute as a
            // delimited list of strings.
            get
            {
                using (TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
                {
                    try
                    {
                        // Use the GetAttributeAsStrings method of the concatenation of the delimited strings.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserDataAttributes.Workgroups));

                        // Implementation comment:
                        // By not implementing a property to indicate whether the value is new or not, we deviate from our standard.  However, since there is
                        // no current way to determine whether a spec value was hydrated prior to getting it and it is still spec information, we will allow it.
                    }
                    catch (Exception exc)
                    {
                        TraceTopics.People.exception(exc, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the PlayAcdAgentGreeting.
        /// </summary>
        /// <value>Possibly hydrates the values from the server.</value> 
        /// <exception cref="ConnectionException"><see cref="Session.Connect()"/> has not been called.</exception>
        public bool PlayAcdAgentGreeting
        {
            // Unlike the list getters, this one can fetch the value from the server when it has
            // not been read yet, which is why a ConnectionException is documented if the session
            // is not connected.
            get
            {
                using (TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
                {
                    try
                    {
                        return GetAttributeAsBool(UserDataAttributes.PlayAcdAgentGreeting); // Could result in a hydration.

                        // Implementation comment:
                        // By not implementing a property to indicate whether the value is new or not, we deviate from our standard.  However, since there is
                        // no current way to determine whether a spec value was hydrated prior to getting it and it is still spec information, we will allow it.
                    }
                    catch (Exception exc)
                    {
                        TraceTopics.People.exception(exc, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the ExternalSystemConfigurations.
        /// </summary>
        public ExternalSystemConfigurations ExternalSystemConfigurations
        {
            // A new ExternalSystemConfigurations object is built from the raw string on every
            // access, so two reads return distinct instances, and any parsing cost is paid each
            // time.
            get
            {
                using (TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
                {
                    try
                    {
                        // The whole attribute is read as a single string and handed to the
                        // ExternalSystemConfigurations constructor, not split into a list like the
                        // other attributes.
                        string value = GetAttributeAsString(UserDataAttributes.ExternalSystemConfigurations);
                        ExternalSystemConfigurations externalSystemConfigurations = new ExternalSystemConfigurations(value);
                        return externalSystemConfigurations;

                        // Implementation comment:
                        // By not implementing a property to indicate whether the value is new or not, we deviate from our standard.  However, since there is
                        // no current way to determine whether a spec value was hydrated prior to getting it and it is still spec information, we will allow it.
                    }
                    catch (Exception exc)
                    {
                        TraceTopics.People.exception(exc, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the AllowedClassificationList.
        /// </summary>
        /// <value>A list of AllowedClassificationList.</value>
        /// <exception cref="ConfigurationException" />
        public ReadOnlyCollection<string> AllowedClassificationList
        {
            // Reads the "Allowed Classifications" attribute; the key string differs from the
            // property name, so the lookup goes through UserDataAttributes rather than a literal.
            get
            {
                using (TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
                {
                    try
                    {
                        // Use the GetAttributeAsStrings method of the concatenation of the delimited strings.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserDataAttributes.AllowedClassificationList));

                        // Implementation comment:
                        // By not implementing a property to indicate whether the value is new or not, we deviate from our standard.  However, since there is
                        // no current way to determine whether a spec value was hydrated prior to getting it and it is still spec information, we will allow it.
                    }
                    catch (Exception exc)
                    {
                        TraceTopics.People.exception(exc, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the LaunchableProcessList.
        /// </summary>
        /// <value>A list of LaunchableProcessList.</value>
        /// <exception cref="ConfigurationException" />
        public ReadOnlyCollection<string> LaunchableProcessList
        {
            // The three process list getters differ only in the attribute key: "Launchable Process
            // List", "View Process List" and "Manage Process List".
            get
            {
                using (TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
                {
                    try
                    {
                        // Use the GetAttributeAsStrings method of the concatenation of the delimited strings.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserDataAttributes.LaunchableProcessList));

                        // Implementation comment:
                        // By not implementing a property to indicate whether the value is new or not, we deviate from our standard.  However, since there is
                        // no current way to determine whether a spec value was hydrated prior to getting it and it is still spec information, we will allow it.
                    }
                    catch (Exception exc)
                    {
                        TraceTopics.People.exception(exc, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the ViewProcessList.
        /// </summary>
        /// <value>A list of ViewProcessList.</value>
        /// <exception cref="ConfigurationException" />
        public ReadOnlyCollection<string> ViewProcessList
        {
            get
            {
                using (TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
                {
                    try
                    {
                        // Use the GetAttributeAsStrings method of the concatenation of the delimited strings.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserDataAttributes.ViewProcessList));

                        // Implementation comment:
                        // By not implementing a property to indicate whether the value is new or not, we deviate from our standard.  However, since there is
                        // no current way to determine whether a spec value was hydrated prior to getting it and it is still spec information, we will allow it.
                    }
                    catch (Exception exc)
                    {
                        TraceTopics.People.exception(exc, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the ManageProcessList.
        /// </summary>
        /// <value>A list of ManageProcessList.</value>
        /// <exception cref="ConfigurationException" />
        public ReadOnlyCollection<string> ManageProcessList
        {
            // Any exception from the read, ConfigurationException included, is traced and
            // rethrown; nothing is swallowed or replaced with an empty list.
            get
            {
                using (TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
                {
                    try
                    {
                        // Use the GetAttributeAsStrings method of the concatenation of the delimited strings.
                        return Array.AsReadOnly(GetAttributeAsStrings(UserDataAttributes.ManageProcessList));

                        // Implementation comment:
                        // By not implementing a property to indicate whether the value is new or not, we deviate from our standard.  However, since there is
                        // no current way to determine whether a spec value was hydrated prior to getting it and it is still spec information, we will allow it.
                    }
                    catch (Exception exc)
                    {
                        TraceTopics.People.exception(exc, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }
    }
    #endregion
}
