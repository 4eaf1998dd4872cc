namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Encapsulates a server parameter.
    /// </summary>
    public class ServerParameter
    {
        private readonly string _Name;
        /// <summary>
        /// Name is readonly and needs no lock; Exists and Value change together through Update and
        /// are guarded as a pair.
        /// </summary>
        private readonly object _SyncRoot = new object();
        private bool _Exists;
        private string _Value;

        /// <summary>
        /// The default parameter has an empty name, is marked as not existing, and has an empty
        /// value.
        /// </summary>
        internal ServerParameter()
            : this(string.Empty, false, string.Empty)
        {
        }

        internal ServerParameter(string name, bool exists, string val)
        {
            _Name = name;
            _Exists = exists;
            _Value = val;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        /// Gets whether or not the parameter exists on the server.
        /// </summary>
        /// <value><see langword="true"/> if exists; otherwise, <see langword="false"/>.</value>
        public bool Exists
        {
            get
            {
                // Each getter takes the lock by itself, so reading Exists and then Value can see
                // two different updates.
                lock (_SyncRoot)
                {
                    return _Exists;
                }
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            get
            {
                lock (_SyncRoot)
                {
                    return _Value;
                }
            }
        }

        internal void Update(bool exists, string val)
        {
            // Both fields change under one lock, so a reader never sees the new existence flag
            // paired with the old value.
            lock (_SyncRoot)
            {
                _Exists = exists;
                _Value = val;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // This reads the fields without the lock, so during an update the text can mix old and
            // new values.
            return string.Format("Name={0}, Exists={1}, Value={2}", _Name, _Exists, _Value);
        }
    }
}
