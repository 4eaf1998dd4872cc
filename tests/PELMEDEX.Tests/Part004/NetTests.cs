using System;
using System.Collections;
using System.Linq;
using System.Net;
using PELMEDEX.Configuration;
using PELMEDEX.Net.Rendezvous;
using PELMEDEX.Net.Rendezvous.Configuration;
using Xunit;

namespace PELMEDEX.Tests.Part004
{
    [CollectionDefinition("Part004 timing", DisableParallelization = true)]
    public class TimingCollection { }

    // The locator waits a fixed time for answers, so these tests run when no others do.
    [Collection("Part004 timing")]
    public class NetTests
    {
        [Fact]
        public void RendezvousSettingsComeFromTheAppConfig()
        {
            var settings = RendezvousSettings.GetSettings(ConfigurationSourceFactory.Create());

            ServiceData service = settings.Services.Get("loopbackService");
            Assert.Equal("127.0.0.1", service.Address);
            Assert.Equal(39521, service.Port);
            Assert.Equal(new Guid("5f1c2a9e-7d3b-4c61-9a0e-2b8d4f6e1c30"), service.ServiceGuid);
        }

        [Fact]
        public void LocatorFindsThePublisherOnThisMachine()
        {
            using (var publisher = new ServicePublisher("loopbackService"))
            {
                publisher.PublishServiceEndpoint(new Hashtable { { "endpoint", "net.tcp://here:1" } });

                HostResponse[] responses = ServiceLocator.LocateService("loopbackService", 500);

                Assert.Equal(IPAddress.Loopback, responses.Single().IPAddress);
                Assert.Equal("net.tcp://here:1", responses.Single().EndpointProperties["endpoint"]);
            }
        }
    }
}
