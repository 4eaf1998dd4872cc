/*
 * Exercises PooledIPBridgeClient against the fixture's server. A reply must be matched to its
 * request by correlation id even when a server event arrives first, a compressed event must come
 * out inflated, and a client built without an address must work once Connect is called.
 * SendAndCatchEvent queues an event on the server and then sends a request the server answers with
 * an error. It waits up to five seconds for MessageReceived, returns the reply, and hands out the
 * event through its out parameter.
 */
using System.Text;
using System.Threading;
using PELMEDEX.ThinBridge;
using Xunit;

namespace PELMEDEX.Tests.Session
{
    /// <summary>The transport rules that a session rests on, over TLS (message version 4).</summary>
    public class BridgeTransportTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// Object type given to every queued event; the compressed-event test checks that it comes
        /// back unchanged.
        /// </summary>
        private const uint SessionObject = 0xa9;
        private readonly StandInFixture _Fixture;

        public BridgeTransportTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>Sends a request the stand-in does not know; it answers with an error reply.</summary>
        private Message SendAndCatchEvent(byte[] eventPayload, bool compressed, out Message serverEvent)
        {
            using (var client = new PooledIPBridgeClient("127.0.0.1", _Fixture.Server.Port, 4))
            using (var received = new ManualResetEvent(false))
            {
                Message caught = null;
                // The handler stores the message before setting the wait handle, so caught is
                // filled once WaitOne returns true.
                client.MessageReceived += (sender, message) => { caught = message; received.Set(); };

                // The event is queued before the request is sent, so it can reach the client ahead
                // of or alongside the reply.
                _Fixture.Server.QueueEvent(SessionObject, 0, 77, eventPayload, compressed);
                var request = new Message(0xa8L, 0L, 9999L, MessageInstructions.None);
                var reply = client.Send(request);

                Assert.True(received.WaitOne(5000));
                serverEvent = caught;
                // Matching correlation ids show that Send returned the reply and not the event.
                Assert.Equal(request.CorrelationID, reply.CorrelationID);
                return reply;
            }
        }

        [Fact]
        public void ReplyIsMatchedToItsRequestWhileAnEventArrivesInBetween()
        {
            var eventPayload = new Message();
            eventPayload.Payload.Writer.Write("in between");

            Message serverEvent;
            var reply = SendAndCatchEvent(eventPayload.Payload.GetBytes(0, eventPayload.GetPayloadSize()), false, out serverEvent);

            Assert.NotEqual(0, reply.CorrelationID);
            // A negative first integer marks the error reply.
            Assert.True(reply.Payload.Reader.ReadInt32() < 0);
            // The event carries correlation id 0, while the reply's is nonzero.
            Assert.Equal(0, serverEvent.CorrelationID);
            Assert.Equal("in between", serverEvent.Payload.Reader.ReadString());
        }

        [Fact]
        public void CompressedServerEventIsInflated()
        {
            // 2000 repeated characters are queued compressed, and the client must hand them over
            // inflated, byte for byte.
            var text = new string('x', 2000);
            Message serverEvent;
            SendAndCatchEvent(Encoding.ASCII.GetBytes(text), true, out serverEvent);

            Assert.Equal(SessionObject, serverEvent.ObjectType);
            Assert.Equal(77u, serverEvent.EventID);
            Assert.Equal(text, Encoding.ASCII.GetString(serverEvent.Payload.GetBytes(0, serverEvent.GetPayloadSize())));
        }

        [Fact]
        public void ClientMadeWithoutAnAddressConnectsLater()
        {
            using (var client = new PooledIPBridgeClient())
            {
                // The address and version 4 are given to Connect after construction; the error
                // reply shows that requests get through.
                client.Connect("127.0.0.1", _Fixture.Server.Port, 4);
                var reply = client.Send(new Message(0xa8L, 0L, 9999L, MessageInstructions.None));
                Assert.True(reply.Payload.Reader.ReadInt32() < 0);
            }

            // Without a message version it speaks TLS, as the server does.
            using (var client = new PooledIPBridgeClient())
            {
                client.Connect("127.0.0.1", _Fixture.Server.Port);
                var reply = client.Send(new Message(0xa8L, 0L, 9999L, MessageInstructions.None));
                Assert.True(reply.Payload.Reader.ReadInt32() < 0);
                Assert.Equal(Version.MSGVERSION_TLS, client.MessageVersion);
            }
        }
    }
}
