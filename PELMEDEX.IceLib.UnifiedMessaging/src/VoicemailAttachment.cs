/*
 * Turns an XML message attachment into an attachment object whose id and name are fixed at
 * construction. Equality and hashing use only the id, so two attachments with the same id count as
 * the same item in sets and dictionaries.
 */
using PELMEDEX.IceLib.Connection;
using Interactions = PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// Class that represents a voicemail attachment.
    /// </summary>
    public class VoicemailAttachment
    {
        #region Private Members

        private readonly string _Id;
        private readonly string _Name;

        #endregion
        
        #region Properties

        /// <summary>
        /// The id of the attachment.
        /// </summary>
        public string Id
        {
            get { return _Id; }
        }

        /// <summary>
        /// The name of the attachment.
        /// </summary>
        public string Name
        {
            get { return _Name; }
        }

        #endregion

        #region Internal

        internal VoicemailAttachment(Internal.XmlMessageAttachment xmlMessageAttachment)
        {
            Guard.ArgumentNotNull(xmlMessageAttachment, "xmlMessageAttachment");

            _Id = xmlMessageAttachment.Id;
            _Name = xmlMessageAttachment.Name;
        }

        public override bool Equals(object obj)
        {
            VoicemailAttachment voicemailAttachment = obj as VoicemailAttachment;
            // Name is ignored, and two attachments with null ids are equal. A null or
            // non-attachment argument gives false.
            return voicemailAttachment != null && Id == voicemailAttachment.Id;
        }

        public override int GetHashCode()
        {
            // A null id hashes to 0, which keeps this consistent with Equals.
            return Id != null ? Id.GetHashCode() : 0;
        }

        #endregion
    }
}
