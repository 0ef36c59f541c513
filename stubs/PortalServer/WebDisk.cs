using System.Net;

namespace PortalServer
{
    public partial class Server
    {
        private void WebDisk(HttpListenerContext context)
        {
            context.Response.StatusCode = 501;
        }
    }
}
