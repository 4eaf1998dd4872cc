/*
 * Immutable holder that passes a received BridgeHeader along as a single object.
 */
namespace PELMEDEX.ThinBridge
{
  internal class MessageBytesAvailableData
  {
    private readonly BridgeHeader _BridgeHeader;

    public MessageBytesAvailableData(BridgeHeader bridgeHeader)
    {
      _BridgeHeader = bridgeHeader;
    }

    public BridgeHeader BridgeHeader
    {
      get { return _BridgeHeader; }
    }
  }
}
