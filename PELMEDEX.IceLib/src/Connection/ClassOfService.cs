namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// The class of service a session asks for.
    /// </summary>
    public enum ClassOfService
    {
        /// <summary>General.</summary>
        General,
        /// <summary>Highly available.</summary>
        HighlyAvailable,
        /// <summary>Sparsely available.</summary>
        SparselyAvailable
    }
}
