namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The outcome of publishing a client template to one user, workgroup or role.
    /// </summary>
    public class ClientTemplatePublishResult
    {
        internal ClientTemplatePublishResult(string objectId, bool succeeded, string errorMessage)
        {
            ObjectId = objectId;
            Succeeded = succeeded;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Gets the id of the user, workgroup or role the template was published to.
        /// </summary>
        public string ObjectId { get; private set; }

        /// <summary>
        /// Gets whether the publish to this object succeeded.
        /// </summary>
        public bool Succeeded { get; private set; }

        /// <summary>
        /// Gets the server's message when the publish failed, otherwise an empty string.
        /// </summary>
        public string ErrorMessage { get; private set; }
    }
}
