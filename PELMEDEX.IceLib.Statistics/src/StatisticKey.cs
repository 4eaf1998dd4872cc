using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics
{
	/// <summary>
	/// Defines a statistic in terms of its identifier and the parameter values.
	/// </summary>
	/// <remarks>This object can be used to look up a statistic value or as a part 
	/// of a statistic reference.</remarks>
	public class StatisticKey : IEquatable<StatisticKey>
	{
        private readonly ParameterValueKeyedCollection _Parameters;
        private readonly string _UriString;
        
        #region Constructors

        /// <summary>
        /// Creates a key that only holds the given URI for searching.
        /// </summary>
        /// <param name="uriString"></param>
        /// <returns></returns>
        internal static StatisticKey CreateSearchKey(string uriString)
        {
            return new StatisticKey(uriString);
        }

        /// <summary>
        /// Creates a key that only holds the given URI for searching.
        /// </summary>
        /// <param name="uriString"></param>
        private StatisticKey(string uriString)
        {
            InternalUriId = uriString;
        }
        
		/// <summary>
		/// Initializes a new instance of the StatisticKey class.
		/// </summary>
		/// <param name="identifier">The identifier of the matching IceLib StatisticDefinition object.</param>
		public StatisticKey(StatisticIdentifier identifier)
		{
			Guard.ArgumentNotNull(identifier, "identifier");

			Identifier = identifier;
			_Parameters = new ParameterValueKeyedCollection();
			_UriString = MakeUriString();
			InternalUriId = MakeInternalId(UriString);

			TraceTopics.Statistics.note("StatisticKey has URI=", InternalUriId);			
		}

		/// <summary>
		/// Initializes a new instance of the StatisticKey class.
		/// </summary>
		/// <param name="identifier">The identifier of the matching IceLib StatisticDefinition object.</param>
		/// <param name="parameters">The parameters and their values in a collection of ParameterValue objects.</param>
		public StatisticKey(StatisticIdentifier identifier, ParameterValueKeyedCollection parameters)
		{
			Guard.ArgumentNotNull(identifier, "identifier");
			Guard.ArgumentNotNull(parameters, "parameters");

			Identifier = identifier;			
			_Parameters = StatisticKeyTemplate.MakeParametersCopy(parameters);
			_UriString = MakeUriString();
			InternalUriId = MakeInternalId(UriString);

			TraceTopics.Statistics.note("StatisticKey has uri=", Identifier.Uri);
		}

        private string MakeUriString()
        {
            return StatisticKeyTemplate.ConvertToUriString(Identifier.Uri, _Parameters, false);
        }

        private static string MakeInternalId(string uriString)
        {
            return uriString;
        }

        #endregion
	
        #region Public and Internal Properties

        internal string InternalUriId
        {
            get;
            private set;
        }

		/// <summary>
		/// Gets the URI for this statistic key.
		/// </summary>
		public string UriString
		{
			get { return _UriString; }            
		}

		/// <summary>
		/// Gets the IceLib ID object for this StatisticKey.
		/// </summary>
		public StatisticIdentifier Identifier
		{
			get;
            private set;
		}

		/// <summary>
		/// Gets the ParameterValue objects for the StatisticKey.
		/// </summary>
		/// <returns>A copy of the parameter values.</returns>
		public ParameterValueKeyedCollection GetParameters()
		{
			return StatisticKeyTemplate.MakeParametersCopy(_Parameters);
		}

		#endregion

		#region Object Overrides
		/// <summary>
		/// Overrides so that Dictionaries work correctly with this object.
		/// </summary>
		/// <param name="otherValue">The object to compare with.</param>
		/// <returns>true if the objects are equal, false otherwise.</returns>
		public override bool Equals(object otherValue)
		{
            return (otherValue is StatisticKey) && (this == (StatisticKey) otherValue);
		}

		/// <summary>
		/// Overrides so that Dictionaries work correctly with this object. 
		/// </summary>
		/// <returns>The hash.</returns>
		public override int GetHashCode()
		{
			return StringComparer.CurrentCultureIgnoreCase.GetHashCode(InternalUriId);
		}

		/// <summary>
		/// Overrides so that it returns the key URI in string form.
		/// </summary>
		/// <returns>The key URI in string form.</returns>
		public override string ToString()
		{
			return String.Format("Key Uri={0}", InternalUriId);
		}

		/// <summary>
		/// Returns true if the otherValue matches this.
		/// </summary>
		/// <param name="otherValue">The other value.</param>
		/// <returns>true if they match.</returns>
		public bool Equals(StatisticKey otherValue)
		{
			return (this == otherValue);
		}

		/// <summary>
		/// Equals operator.
		/// </summary>
		/// <param name="a">Left-hand side.</param>
		/// <param name="b">Right-hand side.</param>
		/// <returns>true if equals.</returns>
		public static bool operator ==(StatisticKey a, StatisticKey b)
		{
			if (Object.ReferenceEquals(a, b))
			{
				return true;
			}

			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}

			return String.Compare(a.InternalUriId, b.InternalUriId, true) == 0;
		}

		/// <summary>
		/// Not equals operator.
		/// </summary>
		/// <param name="a">Left hand side.</param>
		/// <param name="b">Right hand side.</param>
		/// <returns>true if not equal.</returns>
		public static bool operator !=(StatisticKey a, StatisticKey b)
		{
			return !(a == b);
		}


		#endregion
	}
}
