/*
 * Immutable pairing of a help topic id with a numeric map number, plus optional string context
 * looked up by key. ToString gives the id and an implicit int conversion gives the map number, so
 * one reference serves where either form is expected.
 */
using System.Collections.Generic;

namespace PELMEDEX.Documentation
{
	public class HelpTopicReference : IHelpTopicReference, IProvideHelpContext
	{
		private readonly IDictionary<string, string> _AdditionalContext;

		public HelpTopicReference(string topicId, int mapNumber) : this(topicId, mapNumber, null)
		{
		}

		public HelpTopicReference(string topicId, int mapNumber, IDictionary<string, string> additionalContext)
		{
			TopicId = topicId;
			MapNumber = mapNumber;
			_AdditionalContext = additionalContext;
		}

		public string TopicId { get; private set; }
		public int MapNumber { get; private set; }

		public bool TryGetContext(string key, out string value)
		{
			// Without a dictionary every lookup fails with value null instead of throwing.
			if (_AdditionalContext == null)
			{
				value = null;
				return false;
			}

			return _AdditionalContext.TryGetValue(key, out value);
		}

		public override string ToString()
		{
			return TopicId;
		}

		/// <summary>
		/// A null reference cannot be converted; reading MapNumber on it throws.
		/// </summary>
		public static implicit operator int(HelpTopicReference reference)
		{
			return reference.MapNumber;
		}
	}
}
