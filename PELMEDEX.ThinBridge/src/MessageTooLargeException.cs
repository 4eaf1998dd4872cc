/*
 * Exception carrying the size of a message and the limit it exceeded, shown in its text and also
 * exposed as MaxSize and MessageSize.
 */
namespace PELMEDEX.ThinBridge
{
  public class MessageTooLargeException : BridgeClientException
  {
    private readonly int _MaxSize;
    private readonly int _MessageSize;

    public int MaxSize
    {
      get { return _MaxSize; }
    }

    public int MessageSize
    {
      get { return _MessageSize; }
    }

    public MessageTooLargeException(int messageSize, int maxSize)
      : base(string.Format("MessageTooLarge: MessageSize {0}, MaxSize {1}", messageSize, maxSize))
    {
      _MaxSize = maxSize;
      _MessageSize = messageSize;
    }
  }
}
