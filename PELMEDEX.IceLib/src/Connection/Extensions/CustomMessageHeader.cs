using System;
using PELMEDEX.ThinBridge;

using PELMEDEX.IceLib;
namespace PELMEDEX.IceLib.Connection.Extensions
{
	/// This class represents what would be called the "header" portion when sending a server request.
	public class CustomMessageHeader
	{
		internal CustomMessageType _Type;
		internal string _EventId = String.Empty;
		internal string _ObjectId = String.Empty;

		private CustomMessageHeader() {}

		/// Constructs a custom message header.
		public CustomMessageHeader(CustomMessageType type, string objectId, string eventId)
		{
            Guard.ArgumentIsValidEnumValue<CustomMessageType>(type, "type");
            Guard.ArgumentNotNull(objectId, "objectId");
            Guard.ArgumentNotNull(eventId, "eventId");

			_Type     = type;
			_ObjectId = objectId;
			_EventId  = eventId;
		}

        /// Returns the CustomMessageType of the Custom Message Header.
        public CustomMessageType CustomMessageType
        {
            get { return _Type; }
        }
		/// Returns the EventID of the Custom Message Header.
		public string EventId
		{
			get{return _EventId;}
		}

		/// Returns the ObjectID of the Custom Message Header.
		/// A zero length string is returned if none is available.
		public string ObjectId
		{
			get{return _ObjectId;}
		}

		/// Returns the ObjectType of the Custom Message Header.
		public string ObjectType
		{
			get{return "Custom";}
		}

		/// Converts the custom message header object into a string.
		public override string ToString()
		{
			return string.Format("Header:[{0},Custom,{1},{2}]", _Type, _ObjectId, _EventId);
		}

		/// Determines if the custom message header object is equal to another.
		/// Used internally to determine which notifications are sent to
		/// which subscribers.
		public override bool Equals(object obj)
		{
			CustomMessageHeader header = obj as CustomMessageHeader;
			
			if (header == null)
			{
				return false;
			}

			// Ids are compared without regard to case, so subscriptions match regardless of
			// casing.
			return (header._Type == _Type
					&& header._ObjectId.Equals(_ObjectId, StringComparison.OrdinalIgnoreCase)
					&& header._EventId.Equals(_EventId, StringComparison.OrdinalIgnoreCase));
		}

		/// Returns the hash code of the custom message header object.
		public override int GetHashCode()
		{
			// The hash is based on the same values as Equals, with ids hashed without regard to case.
			unchecked
			{
				int hash = _Type.GetHashCode();
				hash = (hash * 397) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(_ObjectId);
				hash = (hash * 397) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(_EventId);
				return hash;
			}
		}

		internal CustomMessageHeader ToMessageType(CustomMessageType type)
		{
			// Builds a header of another message type with the same ids, going through the public
			// constructor and its argument checks.
			return new CustomMessageHeader(type, _ObjectId, _EventId);
		}

		internal int TypeInt()
		{
			return (int)_Type;
		}
	}
}
