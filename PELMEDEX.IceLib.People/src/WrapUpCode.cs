using System;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Provides access to data associated with Wrap-up codes.
	/// </summary>
	public class WrapUpCode
	{
		private readonly string _Id;
		private readonly string _Digits;
		private readonly string _DisplayName;

		public WrapUpCode(string id, string digits, string displayName)
		{
			Guard.ArgumentNotNull(id, "id");
			Guard.ArgumentNotNull(digits, "digits");
			Guard.ArgumentNotNull(displayName, "displayName");

			this._Id = id;
			this._Digits = digits;
			this._DisplayName = displayName;

			// An empty display name falls back to the id, so Description is never empty when the
			// id is not.
			if (this._DisplayName.Length == 0)
			{
				this._DisplayName = _Id;
			}
		}

		/// <summary>
		/// Gets the ID of this Wrap-up code.
		/// </summary>
		/// <value>The ID of this Wrap-up code.</value>
		public string Id
		{
			get { return _Id; }
		}

		/// <summary>
		/// Gets the digits associated with this Wrap-up code.
		/// </summary>
		/// <value>The digits associated with this Wrap-up code.</value>
		public string Digits
		{
			get { return _Digits; }
		}

		/// <summary>
		/// Gets the display text, or description, associated with this Wrap-up code.
		/// </summary>
		/// <value>The display text associated with this Wrap-up code.</value>
		public string Description
		{
			get { return _DisplayName; }
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			// Output has the form {id,digits,description}. For example, id 5, digits 12 and name
			// Sale give {5,12,Sale}.
			string returnValue = "";

			returnValue += "{";
			returnValue += _Id;
			returnValue += ",";
			returnValue += _Digits;
			returnValue += ",";
			returnValue += _DisplayName;
			returnValue += "}";

			return returnValue;
		}
	}
}
