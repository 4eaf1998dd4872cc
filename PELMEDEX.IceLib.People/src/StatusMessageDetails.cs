using System;
using System.Drawing;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Public wrapper over a StatusMessageDetailsCache; every property reads the shared cache, so
	/// values follow later merges into it.
	/// </summary>
	public class StatusMessageDetails
	{
		#region Private Members

		private const string _FollowMeStatusName = "Available, Follow-Me";

		private readonly StatusMessageDetailsCache _StatusMessageDetailsCache;
		private string _Name;

		#endregion Private Members

		#region Constructors

		/// <summary>
		/// Shared instance whose Id is EmptyStatusKey and which reports IsValid as false.
		/// </summary>
		internal static readonly StatusMessageDetails Empty;
		internal static readonly string EmptyStatusKey;
		internal static readonly string WaitingForStatusStatusKey;

		/// <summary>
		/// EmptyStatusKey must be set before CreateEmpty runs, because CreateEmpty copies it into
		/// the key.
		/// </summary>
		static StatusMessageDetails()
		{
			EmptyStatusKey = string.Empty;
			WaitingForStatusStatusKey = "__WAITING__";
			Empty = CreateEmpty();
		}

		private StatusMessageDetails()
		{}

		/// <summary>
		/// Initializes a new instance of the StatusMessageDetails class.
		/// </summary>
		/// <param name="name">The status message name.</param>
		internal StatusMessageDetails(string name, StatusMessageDetailsCache detailsCache)
		{
			_Name = name;
			_StatusMessageDetailsCache = detailsCache;
		}

		/// <summary>
		/// Builds a stand-alone wrapper with IsValid false around a key the list does not know; its
		/// cache has no PeopleManager, so GetIcon falls back to the stock unavailable icon.
		/// </summary>
		internal static StatusMessageDetails CreateInvalid(string statusKey, string statusText)
		{
			var details = new StatusMessageDetailsCache();
			details.IsValid = false;
			details.Key = statusKey;
			details.Text = statusText;
			details.IconFileName = string.Empty;

			return new StatusMessageDetails(statusKey, details);
		}

		/// <summary>
		/// Like CreateInvalid but with empty key and text, so it equals any other details whose Id
		/// is empty.
		/// </summary>
		internal static StatusMessageDetails CreateEmpty()
		{
			var details = new StatusMessageDetailsCache();
			details.IsValid = false;
			details.Key = EmptyStatusKey;
			details.Text = string.Empty;
			details.IconFileName = string.Empty;

			return new StatusMessageDetails(string.Empty, details);
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Gets the name of this status. Which is the defined string key.
		/// </summary>
		public string Id
		{
			get
			{
				return _StatusMessageDetailsCache.Key;
			}
		}

		/// <summary>
		/// Gets the custom status text for this message.
		/// </summary>
		public string MessageText
		{
			get
			{
				return _StatusMessageDetailsCache.Text;
			}
		}

		/// <summary>
		/// Gets the file name of the icon associated with this status message.
		/// </summary>
		public string IconFileName
		{
			get
			{
				return _StatusMessageDetailsCache.IconFileName;
			}
		}

		/// <summary>
		/// Gets the icon associated with this status message.
		/// </summary>
		public Icon Icon
		{
			get
			{
				return _StatusMessageDetailsCache.GetIcon();
			}
		}

		/// <summary>
		/// Gets the default icon used by Interaction Designer and Interaction Client to represent available.
		/// </summary>
		public static Icon DefaultAvailableIcon
		{
			get
			{
				return StatusMessageDetailsCache.DefaultAvailableIcon;
			}
		}

		/// <summary>
		/// Gets the default icon used by Interaction Designer and Interaction Client to represent unavailable.
		/// </summary>
		public static Icon DefaultUnavailableIcon
		{
			get
			{
				return StatusMessageDetailsCache.DefaultUnavailableIcon;
			}
		}

		/// <summary>
		/// Gets the User-defined category for organizing status messages in a user interface.
		/// </summary>
		public string GroupTag
		{
			get
			{
				return _StatusMessageDetailsCache.GroupTag;
			}
		}

		/// <summary>
		/// Gets a value indicating whether users can set a date for this status.
		/// </summary>
		public bool CanHaveDate
		{
			get
			{
				return _StatusMessageDetailsCache.CanHaveDate;
			}
		}

		/// <summary>
		/// Gets a value indicating whether a time can be set for this status message.
		/// </summary>
		public bool CanHaveTime
		{
			get
			{
				return _StatusMessageDetailsCache.CanHaveTime;
			}
		}

		/// <summary>
		/// Gets a value indicating whether phone calls are routed to voice mail when the user is set to this status message.
		/// </summary>
		public bool IsDoNotDisturbStatus
		{
			get
			{
				return _StatusMessageDetailsCache.IsDNDStatus;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this is a valid user status. False if this status message is administrative.
		/// </summary>
		public bool IsSelectableStatus
		{
			get
			{
				return _StatusMessageDetailsCache.IsSelectableStatus;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this status can change on sign out.
		/// </summary>
		public bool IsPersistentStatus
		{
			get
			{
				return _StatusMessageDetailsCache.IsPersistentStatus;
			}
		}

		/// <summary>
		/// Gets a value indicating whether calls are routed to the call forward station number when the user sets this status.
		/// </summary>
		public bool IsForwardStatus
		{
			get
			{
				return _StatusMessageDetailsCache.IsForwardStatus;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this status indicates the user is in after call work.
		/// </summary>
		public bool IsAfterCallWorkStatus
		{
			get
			{
				return _StatusMessageDetailsCache.IsACWStatus;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the user is on a call and available to take a call.
		/// </summary>
		public bool IsAcdStatus
		{
			get
			{
				return _StatusMessageDetailsCache.IsACDStatus;
			}
		}

		/// <summary>
		/// Gets a value indicating whether a user can set a follow-up date and time when choosing this status message.
		/// </summary>
		public bool IsAllowFollowUpStatus
		{
			get
			{
				return _StatusMessageDetailsCache.IsAllowFollowUpStatus;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this status is the follow-me status.
		/// </summary>
		public bool IsFollowMeStatus
		{
			get
			{
				// Matched by Id against a fixed name, ignoring case, rather than by a server flag.
				return (string.Compare(Id, _FollowMeStatusName, StringComparison.OrdinalIgnoreCase) == 0);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this status message is valid.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return _StatusMessageDetailsCache.IsValid;
			}
		}

		/// <summary>
		/// Gets the status message's system ID.
		/// </summary>
		public int SystemId
		{
			get
			{
				return _StatusMessageDetailsCache.Id;
			}
		}

		#endregion Public Properties

		#region Equality/Comparison

		/// <summary>
		/// Tests whether the given object is a status message equal to this one.
		/// </summary>
		/// <param name="obj">The object to which to compare equality.</param>
		/// <returns>
		/// True if the object is a status message with the same ID, false otherwise.
		/// </returns>
		public override bool Equals(object obj)
		{
			StatusMessageDetails otherAsDetails = obj as StatusMessageDetails;
			if (otherAsDetails == null)
			{
				return false;
			}

			return Equals(otherAsDetails);
		}

		/// <summary>
		/// Test whether two status message records are equal.
		/// </summary>
		/// <param name="other">The status message to which to compare equality.</param>
		/// <returns>
		/// True if the status message and this status message have the same ID, false otherwise.
		/// </returns>
		public bool Equals(StatusMessageDetails other)
		{
			if (other == null)
			{
				return false;
			}

			return (other.Id == Id);
		}

		/// <summary>
		/// Explicit implementation for status message equality.
		/// </summary>
		/// <param name="a">Left-side status message being compared.</param>
		/// <param name="b">Right-side status message being compared.</param>
		/// <returns>
		/// True if the status message and this status message have the same name, false otherwise.
		/// </returns>
		public static bool operator ==(StatusMessageDetails a, StatusMessageDetails b)
		{
			// ReferenceEquals first so two nulls compare equal without dereferencing either.
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}

			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}

			return (a.Id == b.Id);
		}

		/// <summary>
		/// Explicit implementation of the inequality operator for status message comparison.
		/// </summary>
		/// <param name="a">Left-side status message being compared.</param>
		/// <param name="b">Right-side status message being compared.</param>
		/// <returns>
		/// False if the status message and this status message have the same name, true otherwise.
		/// </returns>
		public static bool operator !=(StatusMessageDetails a, StatusMessageDetails b)
		{
			return (!(a == b));
		}

		/// <summary>
		/// Gets a hash function for the type.
		/// </summary>
		/// <returns>
		/// The hash value generated for this status message.
		/// </returns>
		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		#endregion Equality/Comparison
	}
}
