/*
 * HTTP method for a request, limited to GET and POST.
 */
namespace PELMEDEX.Net
{
    public enum HttpRequestType
    {
        GET = 0,
        POST = 1
    }
}
