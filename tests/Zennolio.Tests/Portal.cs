using System;
using System.IO;

namespace Zennolio.Tests
{
    /// <summary>The portal stand-in, started once on the address the tests' config names.</summary>
    public static class Portal
    {
        public const string Address = "http://127.0.0.1:18085/";
        private static readonly Lazy<PortalServer.Server> server = new Lazy<PortalServer.Server>(() =>
        {
            var s = new PortalServer.Server(Address, Path.Combine(AppContext.BaseDirectory, "www"));
            s.Start();
            return s;
        });

        public static PortalServer.Server Server { get { return server.Value; } }
    }
}
