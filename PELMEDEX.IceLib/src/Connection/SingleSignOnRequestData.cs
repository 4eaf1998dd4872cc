using System;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Data to perform single sign on.
    /// </summary>
    public class SingleSignOnRequestData
    {
        /// <summary>
        /// The SSO Uri received from Interaction Connect.
        /// </summary>
        public Uri SingleSignOnUri { get; private set; }

        /// <summary>
        /// The <see cref="CustomFormAuthScriptableClass"/> instance to use for this SSO attempt.
        /// </summary>
        public CustomFormAuthScriptableClass ScriptableObject { get; private set; }

        /// <summary>
        /// The SSO auth provider Id.
        /// </summary>
        public string AuthProviderId { get; private set; }

        /// <summary>
        /// All three values are required. The auth provider ID must also be non-empty.
        /// </summary>
        internal SingleSignOnRequestData(Uri singleSignOnUri, CustomFormAuthScriptableClass scriptableObject, string authProviderId)
        {
            Guard.ArgumentNotNull(singleSignOnUri, "singleSignOnUri");
            Guard.ArgumentNotNull(scriptableObject, "scriptableObject");
            Guard.ArgumentNotNullOrEmptyString(authProviderId, "authProviderId");

            SingleSignOnUri = singleSignOnUri;
            ScriptableObject = scriptableObject;
            AuthProviderId = authProviderId;
        }
    }
}
