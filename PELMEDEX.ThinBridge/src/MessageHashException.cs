/*
 * Exception for a payload whose hash differs from the expected one; its text records the payload
 * length and both hashes as rendered by BitHelper.ToString.
 */
namespace PELMEDEX.ThinBridge
{
  public class MessageHashException : BridgeClientException
  {
    public MessageHashException(byte[] payload, byte[] hash, byte[] expectedHash)
      : base(string.Format("Hashes do not match for message: Length={0}, Hash={1}, ExpectedHash={2}",
                            payload.Length,
                            BitHelper.ToString(hash),
                            BitHelper.ToString(expectedHash)))
    {
    }
  }
}
