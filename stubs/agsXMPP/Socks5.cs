// Working replacement of agsXMPP (see Dom.cs): the SOCKS5 bytestream socket (XEP-0065) that the
// file transfer drives, on the library's socket delegates.
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace agsXMPP.net
{
    public class BaseSocket
    {
        public delegate void OnSocketDataHandler(object sender, byte[] data, int count);

        public event ObjectHandler OnConnect;
        public event ObjectHandler OnDisconnect;
        public event OnSocketDataHandler OnReceive;

        public string Address { get; set; }
        public int Port { get; set; }
        /// <summary>Milliseconds.</summary>
        public long ConnectTimeout { get; set; }

        protected void FireOnConnect() { OnConnect?.Invoke(this); }
        protected void FireOnDisconnect() { OnDisconnect?.Invoke(this); }
        protected void FireOnReceive(byte[] data, int count) { OnReceive?.Invoke(this, data, count); }
    }

    /// <summary>
    /// A bytestream: connects to a streamhost (SyncConnect) or takes a direct connection (Listen),
    /// both naming the stream by SHA1(SID + Initiator + Target); then raises OnConnect, OnReceive
    /// for each block read, and OnDisconnect when the other side closes.
    /// </summary>
    public class JEP65Socket : BaseSocket
    {
        public Jid Initiator { get; set; }
        public Jid Target { get; set; }
        public string SID { get; set; }
        public Socket Socket { get; private set; }

        public bool Connected
        {
            get { return Socket != null && Socket.Connected; }
        }

        private byte[] StreamAddress()
        {
            byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(SID + Initiator + Target));
            return Encoding.ASCII.GetBytes(Convert.ToHexString(hash).ToLowerInvariant());
        }

        /// <summary>Connects to Address:Port and asks the streamhost for this stream; Connected tells whether it worked.</summary>
        public void SyncConnect()
        {
            Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            try
            {
                if (!socket.ConnectAsync(Address, Port).Wait(TimeSpan.FromMilliseconds(ConnectTimeout > 0 ? ConnectTimeout : 10000)))
                    throw new TimeoutException();
                byte[] address = StreamAddress();
                socket.Send(new byte[] { 5, 1, 0 });
                byte[] method = Receive(socket, 2);
                if (method[1] != 0)
                    throw new ProtocolViolationException("No SOCKS5 method accepted.");
                byte[] request = new byte[7 + address.Length];
                request[0] = 5; request[1] = 1; request[3] = 3; request[4] = (byte)address.Length;
                address.CopyTo(request, 5);
                socket.Send(request);
                byte[] reply = Receive(socket, 5);
                if (reply[1] != 0)
                    throw new ProtocolViolationException("SOCKS5 connect refused: " + reply[1]);
                Receive(socket, (reply[3] == 3 ? reply[4] : reply[3] == 4 ? 15 : 3) + 2);
            }
            catch (Exception)
            {
                socket.Close();
                return;
            }
            Start(socket);
        }

        /// <summary>Takes one direct connection on a free port, answering as the streamhost.</summary>
        public void Listen(int backlog)
        {
            TcpListener listener = new TcpListener(IPAddress.Any, 0);
            listener.Start(backlog);
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(() =>
            {
                try
                {
                    Socket socket = listener.AcceptSocket();
                    byte[] greeting = Receive(socket, 2);
                    Receive(socket, greeting[1]);
                    socket.Send(new byte[] { 5, 0 });
                    byte[] request = Receive(socket, 5);
                    byte[] rest = Receive(socket, request[4] + 2);
                    byte[] reply = new byte[5 + rest.Length];
                    reply[0] = 5; reply[3] = 3; reply[4] = request[4];
                    rest.CopyTo(reply, 5);
                    socket.Send(reply);
                    Start(socket);
                }
                catch (Exception)
                {
                }
                finally
                {
                    listener.Stop();
                }
            }) { IsBackground = true }.Start();
        }

        public void Disconnect()
        {
            try { Socket.Shutdown(SocketShutdown.Both); }
            catch (SocketException) { }
            Socket.Close();
        }

        private void Start(Socket socket)
        {
            Socket = socket;
            FireOnConnect();
            new Thread(() =>
            {
                byte[] buffer = new byte[8192];
                try
                {
                    int read;
                    while ((read = socket.Receive(buffer)) > 0)
                        FireOnReceive(buffer, read);
                }
                catch (Exception)
                {
                }
                FireOnDisconnect();
            }) { IsBackground = true }.Start();
        }

        private static byte[] Receive(Socket socket, int count)
        {
            byte[] data = new byte[count];
            for (int done = 0; done < count;)
            {
                int read = socket.Receive(data, done, count - done, SocketFlags.None);
                if (read == 0)
                    throw new SocketException((int)SocketError.ConnectionReset);
                done += read;
            }
            return data;
        }
    }
}
