using System;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Represents a email address.
	/// </summary>
	/// <remarks>
	/// This class is immutable.
	/// </remarks>
	public class EmailAddress
	{
        /// <summary>
        /// The constructor overwrites these initial empty strings, so a null argument is stored as
        /// null.
        /// </summary>
        private readonly string _Address = String.Empty;
        private readonly string _DisplayName = String.Empty;

		/// <summary>
		/// Creates a new <see cref="EmailAddress"/> instance.
		/// </summary>
		/// <param name="address">Email address.</param>
		/// <param name="displayName">Display name.</param>
		public EmailAddress(string address, string displayName)
		{
			_Address = address;
			_DisplayName = displayName;
		}

		/// <summary>
		/// Gets the email address.
		/// </summary>
		public string Address
		{
			get { return _Address; }
		}

		/// <summary>
		/// Gets the display name associated with the email.
		/// </summary>
		public string DisplayName
		{
			get { return _DisplayName; }
		}

		/// <summary>
		/// Gets whether or not the specified object is equal to the <see cref="EmailAddress"/>.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			EmailAddress email = obj as EmailAddress;
			if (email == null)
			{
				return false;
			}

			// Both address and display name must match; the same address with a different display
			// name is not equal.
			return (email._Address == this._Address && email._DisplayName == this._DisplayName);
		}

		/// <summary>
		/// Gets the current hash code.
		/// </summary>
		/// <returns>A int containing the current hash code.</returns>
		public override int GetHashCode()
		{
			// Hashes only the address, consistent with Equals; throws if the address is null.
			return _Address.GetHashCode();
		}
	}
}
