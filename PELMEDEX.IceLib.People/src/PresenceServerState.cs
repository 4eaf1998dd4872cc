using System;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// An immutable snapshot of a presence server's name and whether it is up.
    /// </summary>
    internal class PresenceServerState
    {
        private readonly bool _Up;
        /// <summary>
        /// This initializer is always overwritten by the constructor, so the name can still be
        /// null.
        /// </summary>
        private readonly string _Name = String.Empty;

        public PresenceServerState(string name, bool up)
        {
            _Name = name;
            _Up = up;
        }

        /// <summary>
        /// Get the name of the host
        /// </summary>
        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        /// Gets the state of the server: true if running
        /// </summary>
        public bool Up
        {
            get { return _Up; }
        }
    }
}
