namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// A class to contain information representing paths for
	/// archiving.
    /// </summary>
    internal class ArchivePath
    {
        /// <summary>
        /// The name of the policy
        /// </summary>
        public string PolicyName
        {
            get;
            private set;
        }

        /// <summary>
        /// The volume prefix on the path
        /// </summary>
        public string VolumePrefix
        {
            get;
            private set;
        }

        /// <summary>
        /// The archive path
        /// </summary>
        public string ArchPath
        {
            get;
            private set;
        }

        /// <summary>
        /// Maximum number of bytes of the volume
        /// </summary>
        public long MaxSize
        {
            get;
            private set;
        }

        /// <summary>
        /// Defines a new instance of ArchivePath
        /// </summary>
        /// <param name="policyName">The name of the policy</param>
        /// <param name="volumePrefix">The volume prefix</param>
        /// <param name="archivePath">The archive path</param>
        /// <param name="maxSize">The maximum number of bytes for this volume</param>
        public ArchivePath(string policyName, string volumePrefix, string archivePath, long maxSize)
        {
            // All four values are stored exactly as given. Nothing here checks for null strings or
            // for a MaxSize of zero or below, and none of them can change after construction.
            PolicyName = policyName;
            VolumePrefix = volumePrefix;
            ArchPath = archivePath;
            MaxSize = maxSize;
        }
    }
}
