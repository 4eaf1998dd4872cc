/*
 * Base help provider whose capabilities all report false; a subclass overrides a Can property
 * together with its matching Try method to offer showing topics, producing topic URIs or showing
 * search results.
 */
using System;

namespace PELMEDEX.Documentation
{
	public abstract class HelpProvider
	{
		public virtual bool CanShowTopic => false;

		public virtual bool TryShowTopic(IHelpTopicReference topicReference)
		{
			return false;
		}

		public virtual bool CanGetTopicUri => false;

		public virtual bool TryGetTopicUri(IHelpTopicReference topicReference, out Uri topicUri)
		{
			topicUri = null;
			return false;
		}

		public virtual bool CanShowSearchResults => false;

		public virtual bool TryShowSearchResults(string query, IProvideHelpContext helpContext)
		{
			return false;
		}
	}
}
