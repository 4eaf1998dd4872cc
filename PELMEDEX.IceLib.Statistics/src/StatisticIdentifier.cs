using System;

namespace PELMEDEX.IceLib.Statistics
{
	/// <summary>
	/// Encapsulates the identifier for a statistic definition on the server.
	/// </summary>
	public class StatisticIdentifier : IEquatable<StatisticIdentifier>
	{
		private string _Uri;
		private string _LowerCaseUri;

		internal StatisticIdentifier(string uriString)
		{
			Guard.ArgumentNotNullOrEmptyString(uriString, "uriString");

			Uri = uriString;
		}

		/// <summary>
		/// Gets the URI string identifying the statistic definition.
		/// </summary>
		public string Uri
		{
			get { return _Uri; }
			private set
			{ 
				_Uri = value;
				// Doing the ToLower operation once speeds up the hash code routine significantly.
				_LowerCaseUri = _Uri.ToLowerInvariant();
			}
		}

		/// <summary>
		/// Overrides so that Dictionaries work correctly with this object.
		/// </summary>
		/// <param name="otherValue">The object to compare with.</param>
		/// <returns>true if the objects are equal, false otherwise.</returns>
		public override bool Equals(object otherValue)
		{
            return (otherValue is StatisticIdentifier) && (this == (StatisticIdentifier) otherValue);
		}

		/// <summary>
		/// Overrides so that Dictionaries work correctly with this object.
		/// </summary>
		/// <returns>The hash.</returns>
		public override int GetHashCode()
		{
            return _LowerCaseUri.GetHashCode();
		}

		/// <summary>
		/// Overrides so that it returns the Id Uri value.
		/// </summary>
		/// <returns>The Id Uri in string form.</returns>
		public override string ToString()
		{
			return String.Format("Id Uri={0}", Uri);
		}

		/// <summary>
		/// Returns true if the otherValue matches this.
		/// </summary>
		/// <param name="otherValue">The other value.</param>
		/// <returns>true if they match.</returns>
		public bool Equals(StatisticIdentifier otherValue)
		{
			return (this == otherValue);			
		}

		/// <summary>
		/// Equals operator.
		/// </summary>
		/// <param name="a">Left-hand side.</param>
		/// <param name="b">Right-hand side.</param>
		/// <returns>true if equals.</returns>
		public static bool operator ==(StatisticIdentifier a, StatisticIdentifier b)
		{
            if (Object.ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return String.Compare(a.Uri, b.Uri, StringComparison.OrdinalIgnoreCase) == 0;            			
		}

		/// <summary>
		/// Not equals operator.
		/// </summary>
		/// <param name="a">Left hand side.</param>
		/// <param name="b">Right hand side.</param>
		/// <returns>true if not equal.</returns>
		public static bool operator !=(StatisticIdentifier a, StatisticIdentifier b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Implicit conversion.
		/// </summary>
		/// <param name="identifier">The StatisticIdentifier object.</param>
		/// <returns>The string.</returns>
		public static implicit operator string(StatisticIdentifier identifier)
		{
			return identifier.Uri;
		}
	}
}
