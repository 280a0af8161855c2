namespace DMProxyClient.Tests
{
    using System;
    using System.Net;
    using System.Net.Sockets;

    /// <summary>
    /// Starts the stand-in of the DM proxy web service in-process on a free port.
    /// </summary>
    public sealed class StandInFixture : IDisposable
    {
        public readonly string Url = FreeUrl();
        private readonly DMProxyStandIn.DMProxyStandIn standIn;

        public StandInFixture()
        {
            standIn = new DMProxyStandIn.DMProxyStandIn(Url);
            standIn.Start();
        }

        /// <summary>
        /// An address on this machine where nothing listens until a stand-in is started there.
        /// </summary>
        public static string FreeUrl()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        public void Dispose()
        {
            standIn.Stop();
        }
    }
}
