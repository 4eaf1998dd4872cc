using PELMEDEX.IceLib.Internal;

#nullable enable

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// Represents an attachment to an email.
	/// </summary>
	public class FaxAttachment
	{
		private readonly string _Id;
		private readonly string _Moniker;
		private readonly string _Name;

		/// <summary>
		/// Gets the unique identifier of the attachment.
		/// </summary>
		public string Id
		{
			get { return _Id; }
		}

		/// <summary>
		/// Gets the moniker of the attachment.
		/// </summary>
		public string Moniker
		{
			get { return _Moniker; }
		}

		/// <summary>
		/// Gets the name of the attachment.
		/// </summary>	
		public string Name
		{
			get { return _Name; }
		}

		/// <summary>
		/// Id is the uid extracted from the attachment URI, and Moniker keeps the full URI.
		/// </summary>
		internal FaxAttachment(XmlMessageAttachment xmlMessageAttachment)
		{
			PELMEDEX.Guard.ArgumentNotNull(xmlMessageAttachment, "xmlMessageAttachment");

			_Id = UnifiedMessagingManager.GetUidFromUri(xmlMessageAttachment.Id);
			_Moniker = xmlMessageAttachment.Id;
			_Name = xmlMessageAttachment.Name;
		}

		/// <summary>
		/// Finds equality between two instances.
		/// </summary>
		/// <param name="obj">The object to compare to.</param>
		/// <returns>True if the object is an attachment with the same identifier.</returns>
		public override bool Equals(object? obj)
		{
			// Two attachments are equal when their Ids match, even if Moniker or Name differ.
			return (obj is FaxAttachment fax && Id == fax.Id);
		}

		/// <summary>
		/// Returns the unique hashcode for the instance.
		/// </summary>
		/// <returns>the unique hashcode for the instance.</returns>
		public override int GetHashCode()
		{
			// Returns a hash derived from Id, matching Equals.
			return Id != null ? Id.GetHashCode() : 0;
		}
	}
}
