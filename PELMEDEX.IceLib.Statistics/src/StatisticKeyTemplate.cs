/*
 * Converts between a statistic identifier plus parameter values and a single URI string, in both
 * directions. Building appends a query of "type=value" pairs joined by '&', with each value
 * percent-escaped and optionally repeated after '+', then lowercases every escape sequence.
 * Parsing takes the scheme and path as the identifier, splits the query on '&', '=' and '+', and
 * unescapes each value into the parameter collection. _SyncRoot guards reads and writes of the two
 * fields, but the collection the Parameters property hands out is the template's own instance, so
 * changes made through it show up in later URI strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics
{
	/// <summary>
    /// A template to use to quickly modify the parameters in a 
    /// StatisticKey.
	/// </summary>
	public class StatisticKeyTemplate
	{
		/// <summary>
		/// Always percent-escaped inside parameter values, together with control characters and
		/// every character at or above 127.
		/// </summary>
		private static readonly char[] _Rfc2396ExcludedCharacters = new char[]
																	{
                                                                        '<', '>', '"', '{', '}', '|', '\\', '^', '[', ']', '`', '#', '%'
																	};
		/// <summary>
		/// These are the query separators used by this class; escaping them keeps a value such as
		/// "a&amp;b" from splitting into extra pairs when the URI is parsed again.
		/// </summary>
		private static readonly char[] _Rfc2396ReservedCharacters = new[] { ';', '&', '=', '+' };
		private const char _ValueAmpSep = '&';
        private const char _ValueEqualsSep = '=';
        private const char _ValuePlusSep = '+';
		/// <summary>
		/// Formats a number as '%' followed by its hex digits; EscapeCharacter uppercases the
		/// result.
		/// </summary>
		private const string _HexFormat = "%{0:x}";

		private StatisticIdentifier _StatisticIdentifier;
        private readonly ParameterValueKeyedCollection _Parameters;
		private readonly object _SyncRoot = new object();

		#region Constructors

		/// <summary>
		/// Create a new instance from the source identifier.
		/// </summary>
		/// <param name="identifer">The source identifier</param>
		public StatisticKeyTemplate(StatisticIdentifier identifer)
		{
			Guard.ArgumentNotNull(identifer, "identifier");

            _StatisticIdentifier = identifer;
            _Parameters = new ParameterValueKeyedCollection();
		}


		/// <summary>
		/// Create a new instance by copying the source.
		/// </summary>
		/// <param name="sourceStatisticKey">The source key</param>
		public StatisticKeyTemplate(StatisticKey sourceStatisticKey)
		{
            Guard.ArgumentNotNull(sourceStatisticKey, "sourceStatisticKey");

            _StatisticIdentifier = new StatisticIdentifier(sourceStatisticKey.Identifier.Uri);
            // GetParameters returns a copy, so editing this template's parameters leaves the
            // source key unchanged.
            _Parameters = sourceStatisticKey.GetParameters();
		}

		/// <summary>
		/// Create a new instance by decoding
		/// </summary>
		/// <param name="sourceUri">The source URI.</param>
		public StatisticKeyTemplate(string sourceUri)
		{
			Guard.ArgumentNotNullOrEmptyString(sourceUri, "sourceUri");

			// CreateTemplate rethrows on a malformed URI, so construction fails instead of leaving
			// empty fields.
			StatisticKeyTemplate template = CreateTemplate(sourceUri);
            _StatisticIdentifier = template.StatisticIdentifier;
            _Parameters = template.Parameters;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the statistic ID.
		/// </summary>
		public StatisticIdentifier StatisticIdentifier
		{
			get
			{
				return _StatisticIdentifier;
			}
			set
			{
				// Only the setter takes the lock; the getter reads the field directly.
				lock (_SyncRoot)
				{
					_StatisticIdentifier = value;
				}
			}
		}

		/// <summary>
        /// The collection of parameter values.
		/// </summary>
		public ParameterValueKeyedCollection Parameters
		{
			get
			{
				ParameterValueKeyedCollection parameters;

				lock (_SyncRoot)
				{
                    // The lock covers only reading the reference: the live collection is returned,
                    // not a copy, and adding to it changes what GenerateUriString emits.
                    parameters = _Parameters;
				}

				return parameters;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Generates the encoded URI parsing off the parts in the template.
		/// </summary>
        /// <param name="includeDisplayString">If true, the URI will enclude the 
        /// display string.</param>
		/// <returns>The URI as a string.</returns>
		public string GenerateUriString(bool includeDisplayString)
		{
			string uriString;

			lock (_SyncRoot)
			{
                uriString = CreateKeyUriString(_StatisticIdentifier.Uri, _Parameters, includeDisplayString);
			}

			return uriString;
		}

		/// <summary>
		/// Converts a string in URI form into a StatisticKeyTemplate.
		/// </summary>
		/// <param name="uriString">The URI.</param>
		/// <returns>The template.</returns>
		public static StatisticKeyTemplate CreateTemplate(string uriString)
		{
			using (TraceTopics.Statistics.scope("StatisticKeyTemplate.Decode"))
			{
				Guard.ArgumentNotNullOrEmptyString(uriString, "uriString");

				try
				{
					// The Uri constructor throws on a relative or malformed string; the catch
					// below traces it and rethrows.
					var uri = new Uri(uriString);

					// The query is dropped here and handled separately below.
					var statisticIdentifier = new StatisticIdentifier(uri.Scheme + ":" + uri.AbsolutePath);

					var statisticKeyTemplate = new StatisticKeyTemplate(statisticIdentifier);

					List<QueryNode> queryNodes = GetQueryNodes(uri.Query);

					// Fills the new template's own collection, since the Parameters getter returns
					// the live instance.
					GetParametersFromNodes(queryNodes, statisticKeyTemplate.Parameters);

					return statisticKeyTemplate;
				}
				catch (Exception e)
				{
					TraceTopics.Statistics.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Converts the StatisticKey into a string in URI form.
		/// </summary>
		/// <param name="statisticKey">The statistic key.</param>
        /// <param name="includeDisplayString">If true, the URI will enclude the 
        /// display string.</param>
		/// <returns>The URI in string form.</returns>
		public static string ConvertToUriString(StatisticKey statisticKey, bool includeDisplayString)
		{
			return CreateKeyUriString(statisticKey.Identifier.Uri, statisticKey.GetParameters(), includeDisplayString);
		}		

		/// <summary>
		/// Converts a StatisticKey in URI form.
		/// </summary>
		/// <param name="definitionId">The statistic definition Id.</param>
        /// <param name="parameters">The parameters and their values.</param>
        /// <param name="includeDisplayString">If true, the URI will enclude the 
        /// display string.</param>
		/// <returns></returns>
        public static string ConvertToUriString(string definitionId, IEnumerable<ParameterValue> parameters, bool includeDisplayString)
        {
			return CreateKeyUriString(definitionId, parameters, includeDisplayString);
		}

		private static string CreateKeyUriString(string definitionId, IEnumerable<ParameterValue> parameters, bool includeDisplayString)
		{
			try
			{
				var uri = new Uri(definitionId);
				var uriBuilder = new UriBuilder(uri);

                // With no parameters the URI keeps no query at all.
                if ((parameters != null) && (parameters.Count() > 0))
				{
					string query = string.Empty;					
                    foreach (ParameterValue p in parameters)
					{
						if (query.Length != 0)
						{
							query += _ValueAmpSep;
						}
						
						// For a parameter whose type prints as T and value "a&b", this pair
						// becomes "T=a%26b", or "T=a%26b+a%26b" when the display string is
						// included; the part after '+' is the same escaped value.
						query += p.Type.ToString();
						query += _ValueEqualsSep;
                        query += EscapeUriDataStringRfc2396(p.Value);

                        if (includeDisplayString)
                        {
                            query += _ValuePlusSep;
                            query += EscapeUriDataStringRfc2396(p.Value);
                        }                        
					}

					// UriBuilder supplies the leading '?' that GetQueryNodes expects when parsing.
					uriBuilder.Query = query;
				}

				// AbsoluteUri may add escape sequences of its own; the hex digits in all of them
				// are lowercased so equal keys produce identical strings.
				string encodedValue = ToLowerEscapedSequences(uriBuilder.Uri.AbsoluteUri);

				TraceTopics.Statistics.note("Created the following uri=", encodedValue);

				return encodedValue;
			}
			catch (Exception e)
			{
				TraceTopics.Statistics.exception(e, "UriBuild: definition.Id={}", definitionId);
				throw;
			}
		}

		internal static string ToLowerEscapedSequences(string encodedValue)
		{
			StringBuilder builder = new StringBuilder();
			
			// At a '%', i moves to the first hex digit; Substring(i++, 2) takes both digits, and
			// the loop's own increment then skips past the second. For "a%3Bb": i=1 is '%', "3B"
			// becomes "3b", i becomes 3, and the loop continues at i=4 with 'b'.
			for (int i = 0; i < encodedValue.Length; i++)
			{
				builder.Append(encodedValue[i]);
				if (encodedValue[i] == '%')
				{
					i++;
					if (i + 1 < encodedValue.Length)
					{
						builder.Append(encodedValue.Substring(i++, 2).ToLowerInvariant());
					}
					else
					{
						TraceTopics.Statistics.warning("Encoded sequence has too few characters: {}", encodedValue);
						builder.Append(encodedValue.Substring(i));
					}					
				}
			}

			return builder.ToString();
		}

		private static List<QueryNode> GetQueryNodes(string query)
		{
			var queryNodes = new List<QueryNode>();

			if (String.IsNullOrEmpty(query))
			{
				return queryNodes;
			}

			TraceTopics.Statistics.note("Parsing query: {}", query);

			// Check for leading '?' and remove.
			if (query[0] != '?') 
            {
				TraceTopics.Statistics.error("Query missing leading '?': query={}", query);
				return queryNodes;
			}

			query = query.Remove(0, 1);

			// The query is still escaped at this point, so an escaped '&' inside a value (%26)
			// does not split here.
			var parts = query.Split(_ValueAmpSep);

			foreach (string part in parts)
			{
				var nameAndValue = part.Split(_ValueEqualsSep);
				// Pairs with no '=' or more than one are rejected, as is an empty part from "&&"
				// or a trailing '&'.
				if (nameAndValue.Length == 2)
				{
					var node = new QueryNode();

                    // Split the value into one or two parts.  If two parts,
                    // then the first part is the value and the second is the 
                    // display string.
                    var valueParts = nameAndValue[1].Split(_ValuePlusSep);

					node.Parameter = nameAndValue[0];
                    // The split on '+' happens before unescaping, so an escaped '+' (%2B) stays
                    // inside the value. With three or more parts, the whole text including its '+'
                    // signs becomes the value; UnescapeDataString does not turn '+' into a space.
                    if (valueParts.Length == 2)
                    {
                        node.Value = Uri.UnescapeDataString(valueParts[0]);
                        node.DisplayString = Uri.UnescapeDataString(valueParts[1]);
                    }
                    else
                    {
                        node.Value = Uri.UnescapeDataString(nameAndValue[1]);
                        node.DisplayString = node.Value;
                    }
					
					queryNodes.Add(node);
				}
				else
				{
					TraceTopics.Statistics.error("Rejected parts: t={}", part);
				}
			}

			return queryNodes;
		}

		private static void GetParametersFromNodes(List<QueryNode> nodes, ParameterValueKeyedCollection parameters)
		{
			// A null collection means the parsed nodes are simply discarded.
			if (parameters == null)
			{
				return;
			}

			foreach (QueryNode node in nodes)
			{
				// Only the parameter name and value carry over; the node's DisplayString is not
				// used here.
				var parameterId = new ParameterTypeId(node.Parameter);
                
                parameters.Add(new ParameterValue(parameterId, node.Value));
			}
		}

		internal static ParameterValueKeyedCollection MakeParametersCopy(ParameterValueKeyedCollection parameters)
		{
			var copy = new ParameterValueKeyedCollection();

			foreach (ParameterValue p in parameters)
			{
				// Each entry is rebuilt through the ParameterValue copy constructor, so the copy
				// is a distinct collection holding new ParameterValue objects.
				var clone = new ParameterValue(p);

				copy.Add(clone);
			}

			return copy;
		}

        private static string EscapeUriDataStringRfc2396(string value)
        {
            Guard.ArgumentNotNull(value, "value");

            StringBuilder builder = new StringBuilder(value.Length);

            foreach (char c in value)
            {                
                // Characters outside both sets, such as letters, digits, '/' and '?', pass through
                // unescaped.
                if (IsExcludedRfc2396(c) || IsReservedRfc2396(c))
                {
                    builder.Append(EscapeCharacter(c));
                }
                else
                {
                    builder.Append(c);
                }
            }

            return builder.ToString();
        }

        private static bool IsExcludedRfc2396(char character)
        {
            // Covers control characters 0x00 to 0x1F, and DEL (127) together with every non-ASCII
            // character.
            return ((character <= 0x1f) || (character >= 127) || _Rfc2396ExcludedCharacters.Contains(character));
        }

        private static bool IsReservedRfc2396(char character)
        {
            return _Rfc2396ReservedCharacters.Contains(character);
        }

        private static string EscapeCharacter(char character)
        {
            string result = String.Empty;
            int intValue = Convert.ToInt32(character);
            
            // Characters above 127 are escaped byte by byte from UTF-8: 'é' (U+00E9) becomes bytes
            // C3 A9, giving "%c3%a9" and then "%C3%A9". DEL (127) takes the else branch and
            // becomes "%7F".
            if (intValue > 127)
            {                
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(character.ToString(CultureInfo.InvariantCulture));
                foreach (byte b in bytes)
                {
                    result += String.Format(CultureInfo.InvariantCulture, _HexFormat, b);
                }
            }
            else
            {
                result = String.Format(CultureInfo.InvariantCulture, _HexFormat, intValue);
            }

            // Uppercased here, then lowercased later by ToLowerEscapedSequences once the full URI
            // is built.
            return result.ToUpperInvariant();
        }        
        
        #endregion
        
        /// <summary>
        /// One decoded query pair, holding the parameter name, its unescaped value and its display
        /// string, which equals the value when no '+' part was present.
        /// </summary>
        internal class QueryNode
		{
			public string Parameter
			{
				get;
				set;
			}

			public string Value
			{
				get;
				set;
			}

			public string DisplayString
			{
				get;
				set;
			}

			public override string ToString()
			{
				return String.Format("QueryNode: Parameter={0}, Value={1}, DisplayString={2}", Parameter, Value, DisplayString);
			}

		}
	}
}
