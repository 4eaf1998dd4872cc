/*
 * A help context that also names a topic by string id and by numeric map number.
 */
namespace PELMEDEX.Documentation
{
    public interface IHelpTopicReference : IProvideHelpContext
    {
        string TopicId { get; }

        int MapNumber { get; }
    }
}
