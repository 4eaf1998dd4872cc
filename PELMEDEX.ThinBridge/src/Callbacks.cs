using System;

namespace PELMEDEX.ThinBridge
{
    /// <summary>
    /// The work of a queued job; state is the object given when the job was queued.
    /// </summary>
    internal delegate void DoWorkCallback(object state);

    /// <summary>
    /// Called once an asynchronous read has filled the buffer, reached the end of the stream or
    /// failed: exception is null unless the read failed, bytesRead counts the bytes placed in
    /// buffer.
    /// </summary>
    internal delegate void ReadFromStreamAsyncCallback(Exception exception, byte[] buffer, int bytesRead, object state);

    /// <summary>
    /// Receives the public key bytes that a server sent for its endpoint.
    /// </summary>
    internal delegate void ProvidePublicBytesForEndpointCallback(EndpointInfo endpointInfo, byte[] keyBytes);
}
