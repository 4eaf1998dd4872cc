namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// Extends the standard event arguments to include an actual 
    /// request object of the specified type.
    /// </summary>
    /// <typeparam name="T">The type of the request.</typeparam>
    internal class RequestEventArgs<T> : System.EventArgs
    {
        /// <summary>
        /// The actual request that was made
        /// </summary>
        public T Request 
        {
            get;
            private set;
        }
        /// <summary>
        /// Defines a new instance of RequestEventArgs
        /// </summary>
        /// <param name="request">The actual request that was made</param>
        public RequestEventArgs(T request)
        {
            // The request is stored as given, and no null check is made.
            Request = request;
        }
    }
}
