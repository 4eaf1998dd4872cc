namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// The status of the interactive update client on a machine.
    /// </summary>
    public enum InteractiveUpdateClientStatus
    {
        /// <summary>No status.</summary>
        None,
        /// <summary>The local provider is not configured.</summary>
        LocalProviderNotConfigured,
        /// <summary>The local provider cannot be reached.</summary>
        LocalProviderUnreachable,
        /// <summary>An unknown error.</summary>
        UnknownError,
        /// <summary>The client service is not installed.</summary>
        ClientServiceNotInstalled,
        /// <summary>The client service is disabled.</summary>
        ClientServiceDisabled,
        /// <summary>The client service is stopped.</summary>
        ClientServiceStopped,
        /// <summary>The client service does not respond.</summary>
        ClientServiceNotResponding
    }
}
