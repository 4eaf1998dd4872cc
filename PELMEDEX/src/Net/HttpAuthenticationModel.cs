/*
 * HTTP authentication scheme to use: Basic or Digest.
 */
namespace PELMEDEX.Net
{
    public enum HttpAuthenticationModel
    {
        Basic = 0,
        Digest = 1
    }
}
