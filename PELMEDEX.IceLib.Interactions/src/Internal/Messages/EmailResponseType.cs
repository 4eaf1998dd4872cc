/*
 * Internal response codes from 0; Forward precedes Reply, unlike the public enum.
 */
namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal enum EmailResponseType
    {
        EmailResponseType_None = 0,
        EmailResponseType_Forward,
        EmailResponseType_Reply,
        EmailResponseType_ReplyAll
    }
}
