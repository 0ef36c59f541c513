// Working replacement of agsXMPP (see Dom.cs): the client connection (plain TCP, in-band
// registration, SASL PLAIN, resource binding, session), roster and presence helpers, and the
// grabbers that hand replies to callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using agsXMPP.protocol.client;
using agsXMPP.protocol.iq.register;
using agsXMPP.protocol.iq.roster;
using agsXMPP.Xml.Dom;

namespace agsXMPP
{
    public class XmppClientConnection
    {
        private const string NS_SASL = "urn:ietf:params:xml:ns:xmpp-sasl";
        private const string NS_BIND = "urn:ietf:params:xml:ns:xmpp-bind";
        private const string NS_SESSION = "urn:ietf:params:xml:ns:xmpp-session";

        public delegate void RosterHandler(object sender, RosterItem item);

        private readonly object sendLock = new object();
        private TcpClient client;
        private Stream stream;
        private int lastId;
        private volatile bool closing;

        public XmppClientConnection()
        {
            Port = 5222;
            IqGrabber = new IqGrabber(this);
            MessageGrabber = new MessageGrabber();
            PresenceGrabber = new PresenceGrabber();
            PresenceManager = new PresenceManager(this);
            RosterManager = new RosterManager(this);
        }

        /// <summary>
        /// AutoAgents is stored but never read in this stub, whereas agsXMPP uses it to ask the
        /// server for its agents after login.
        /// </summary>
        public bool AutoAgents { get; set; }
        public bool AutoPresence { get; set; }
        public bool AutoRoster { get; set; }
        /// <summary>Unused: the connection goes to Server itself.</summary>
        public bool AutoResolveConnectServer { get; set; }
        public int Port { get; set; }
        public string Server { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Resource { get; set; }
        /// <summary>Register Username with Password in band before signing in (an existing account just signs in).</summary>
        public bool RegisterAccount { get; set; }
        /// <summary>The show of the presence sent after login.</summary>
        public ShowType Show { get; set; }
        public Jid MyJID { get; private set; }

        public IqGrabber IqGrabber { get; private set; }
        public MessageGrabber MessageGrabber { get; private set; }
        public PresenceGrabber PresenceGrabber { get; private set; }
        public PresenceManager PresenceManager { get; private set; }
        public RosterManager RosterManager { get; private set; }

        public event RosterHandler OnRosterItem;
        public event ObjectHandler OnRosterEnd;
        public event PresenceHandler OnPresence;
        public event MessageHandler OnMessage;
        public event IqHandler OnIq;
        public event ObjectHandler OnLogin;
        public event ObjectHandler OnClose;
        public event ErrorHandler OnError;
        public event ErrorHandler OnSocketError;
        public event XmppElementHandler OnAuthError;
        public event XmppConnectionStateHandler OnXmppConnectionStateChanged;

        internal string NextId()
        {
            return "agsXMPP_" + Interlocked.Increment(ref lastId);
        }

        /// <summary>Connects and signs in on a thread of its own; the events tell how it went.</summary>
        public void Open()
        {
            closing = false;
            MyJID = null;
            SetState(XmppConnectionState.Connecting);
            new Thread(Run) { IsBackground = true, Name = "XMPP " + Username }.Start();
        }

        public void Close()
        {
            closing = true;
            TcpClient open = client;
            if (open == null)
                return;
            try { Send("</stream:stream>"); }
            catch (Exception) { }
            open.Close();
        }

        public void Send(Element element)
        {
            Send(element.ToString());
        }

        public void Send(string xml)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(xml);
            lock (sendLock)
            {
                if (stream == null)
                    throw new InvalidOperationException("Not connected.");
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        public void ChangePassword(string newPassword)
        {
            RegisterIq change = new RegisterIq { Type = IqType.set, To = new Jid(Server) };
            change.Query.Username = Username;
            change.Query.Password = newPassword;
            IqGrabber.SendIq(change, (sender, iq, data) => { if (iq.Type == IqType.result) Password = newPassword; }, null);
        }

        private void SetState(XmppConnectionState state)
        {
            if (OnXmppConnectionStateChanged != null)
                OnXmppConnectionStateChanged(this, state);
        }

        private void Run()
        {
            TcpClient tcp = new TcpClient();
            try
            {
                tcp.Connect(Server, Port);
            }
            catch (Exception ex)
            {
                SetState(XmppConnectionState.Disconnected);
                if (OnSocketError != null)
                    OnSocketError(this, ex);
                return;
            }
            client = tcp;
            stream = tcp.GetStream();
            SetState(XmppConnectionState.Connected);
            try
            {
                if (SignIn())
                {
                    for (Element element = Next(); element != null; element = Next())
                        Dispatch(element);
                }
            }
            catch (Exception ex)
            {
                if (!closing && OnError != null)
                    OnError(this, ex);
            }
            finally
            {
                lock (sendLock)
                    stream = null;
                client = null;
                tcp.Close();
                SetState(XmppConnectionState.Disconnected);
                if (OnClose != null)
                    OnClose(this);
            }
        }

        private XmlReader reader;

        /// <summary>Registration, SASL PLAIN, binding and session; false when the server refused the sign-in.</summary>
        private bool SignIn()
        {
            OpenStream();
            if (RegisterAccount)
            {
                RegisterIq register = new RegisterIq { Type = IqType.set, Id = NextId() };
                register.Query.Username = Username;
                register.Query.Password = Password;
                Send(register);
                IQ reply = (IQ)Next();
                if (reply.Type == IqType.error && reply.Error.Code != ErrorCode.Conflict)
                    throw new IOException("Registration refused: " + reply.Error.Code);
            }
            SetState(XmppConnectionState.Authenticating);
            // This stub always signs in with SASL PLAIN over the bare TCP stream and never reads
            // the mechanisms in the server's features. agsXMPP chooses from the mechanisms the
            // server offers, which can include ones other than PLAIN, and can secure the stream
            // with STARTTLS first.
            string plain = Convert.ToBase64String(Encoding.UTF8.GetBytes("\0" + Username + "\0" + Password));
            Send("<auth xmlns='" + NS_SASL + "' mechanism='PLAIN'>" + plain + "</auth>");
            Element answer = Next();
            if (answer == null || answer.TagName != "success")
            {
                if (OnAuthError != null)
                    OnAuthError(this, answer);
                return false;
            }
            SetState(XmppConnectionState.Authenticated);
            OpenStream();
            SetState(XmppConnectionState.Binding);
            IQ bind = new IQ(IqType.set) { Id = NextId() };
            bind.AddChild(new Element("bind", NS_BIND)).SetTag("resource", Resource);
            Send(bind);
            MyJID = new Jid(Next().SelectSingleElement("bind").GetTag("jid"));
            SetState(XmppConnectionState.Binded);
            IQ session = new IQ(IqType.set) { Id = NextId() };
            session.AddChild(new Element("session", NS_SESSION));
            Send(session);
            Next();
            SetState(XmppConnectionState.SessionStarted);
            if (OnLogin != null)
                OnLogin(this);
            if (AutoRoster)
                RequestRoster();
            else if (AutoPresence)
                Send(new Presence(Show, null));
            return true;
        }

        /// <summary>The roster's items one by one, then its end, then (AutoPresence) our presence.</summary>
        private void RequestRoster()
        {
            IQ get = new IQ(IqType.get);
            get.AddChild(new Element("query", RosterItem.NS));
            IqGrabber.SendIq(get, (sender, iq, data) =>
            {
                if (iq.Query != null)
                {
                    foreach (RosterItem item in iq.Query.SelectElements<RosterItem>())
                        OnRosterItem?.Invoke(this, item);
                }
                OnRosterEnd?.Invoke(this);
                if (AutoPresence)
                    Send(new Presence(Show, null));
            }, null);
        }

        /// <summary>A new stream: our header, then the server's header and features.</summary>
        private void OpenStream()
        {
            Send("<?xml version='1.0'?><stream:stream to='" + Server + "' xmlns='" + Stanza.NS + "' xmlns:stream='http://etherx.jabber.org/streams' version='1.0'>");
            reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, IgnoreWhitespace = true, CloseInput = false });
            while (reader.Read() && !(reader.NodeType == XmlNodeType.Element && reader.LocalName == "stream"))
            {
            }
            Next();
        }

        /// <summary>The stream's next element, or null when the server ends the stream.</summary>
        private Element Next()
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Depth == 1)
                {
                    Element element = Element.Read(reader);
                    if (element.TagName == "error" && element.Namespace == "http://etherx.jabber.org/streams")
                        throw new IOException("Stream error: " + string.Join(",", element.ChildElements.Select(c => c.TagName)));
                    return element;
                }
                if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == 0)
                    return null;
            }
            return null;
        }

        private void Dispatch(Element element)
        {
            if (element is IQ)
            {
                IQ iq = (IQ)element;
                if (iq.Type == IqType.result || iq.Type == IqType.error)
                    IqGrabber.Handle(iq);
                else if (iq.Type == IqType.set && iq.Query != null && iq.Query.Namespace == RosterItem.NS)
                {
                    foreach (RosterItem item in iq.Query.SelectElements<RosterItem>())
                        OnRosterItem?.Invoke(this, item);
                    Send(new IQ(IqType.result) { Id = iq.Id });
                }
                else if (iq.Type == IqType.get && iq.HasTag("ping"))
                    Send(new IQ(IqType.result) { Id = iq.Id, To = iq.From });
                OnIq?.Invoke(this, iq);
            }
            else if (element is Message)
            {
                MessageGrabber.Handle((Message)element);
                OnMessage?.Invoke(this, (Message)element);
            }
            else if (element is Presence)
            {
                PresenceGrabber.Handle((Presence)element);
                OnPresence?.Invoke(this, (Presence)element);
            }
        }
    }

    /// <summary>Sends iqs and hands each reply to the callback given for its id.</summary>
    public class IqGrabber
    {
        private readonly XmppClientConnection connection;
        private readonly Dictionary<string, Tuple<IqCB, object>> pending = new Dictionary<string, Tuple<IqCB, object>>();

        public IqGrabber(XmppClientConnection connection)
        {
            this.connection = connection;
        }

        public void SendIq(IQ iq, IqCB callback)
        {
            SendIq(iq, callback, null);
        }

        public void SendIq(IQ iq, IqCB callback, object data)
        {
            if (iq.Id == null)
                iq.Id = connection.NextId();
            if (callback != null)
            {
                lock (pending)
                    pending[iq.Id] = Tuple.Create(callback, data);
            }
            connection.Send(iq);
        }

        internal void Handle(IQ iq)
        {
            Tuple<IqCB, object> callback;
            lock (pending)
            {
                if (iq.Id == null || !pending.TryGetValue(iq.Id, out callback))
                    return;
                pending.Remove(iq.Id);
            }
            callback.Item1(this, iq, callback.Item2);
        }
    }

    /// <summary>Callbacks for the stanzas from an address, matched with a comparer.</summary>
    public class Grabber<TStanza, TCallback> where TStanza : Stanza where TCallback : Delegate
    {
        private readonly List<Tuple<Jid, IComparer, TCallback, object>> entries = new List<Tuple<Jid, IComparer, TCallback, object>>();

        public void Add(Jid jid, IComparer comparer, TCallback callback, object data)
        {
            lock (entries)
                entries.Add(Tuple.Create(jid, comparer, callback, data));
        }

        internal void Handle(TStanza stanza)
        {
            if (stanza.From == null)
                return;
            List<Tuple<Jid, IComparer, TCallback, object>> matches;
            lock (entries)
                matches = entries.Where(e => e.Item2.Compare(e.Item1, stanza.From) == 0).ToList();
            foreach (Tuple<Jid, IComparer, TCallback, object> match in matches)
                match.Item3.DynamicInvoke(this, stanza, match.Item4);
        }
    }

    public class MessageGrabber : Grabber<Message, MessageCB>
    {
    }

    public class PresenceGrabber : Grabber<Presence, PresenceCB>
    {
    }

    /// <summary>Subscription requests and answers.</summary>
    public class PresenceManager
    {
        private readonly XmppClientConnection connection;

        public PresenceManager(XmppClientConnection connection)
        {
            this.connection = connection;
        }

        public void Subscribe(Jid to) { Send(to, PresenceType.subscribe); }
        public void Unsubscribe(Jid to) { Send(to, PresenceType.unsubscribe); }
        public void ApproveSubscriptionRequest(Jid to) { Send(to, PresenceType.subscribed); }
        public void RefuseSubscriptionRequest(Jid to) { Send(to, PresenceType.unsubscribed); }

        private void Send(Jid to, PresenceType type)
        {
            connection.Send(new Presence { To = new Jid(to.Bare), Type = type });
        }
    }

    /// <summary>Roster sets: add or update an item (name, group), or remove it.</summary>
    public class RosterManager
    {
        private readonly XmppClientConnection connection;

        public RosterManager(XmppClientConnection connection)
        {
            this.connection = connection;
        }

        public void AddRosterItem(Jid jid, string name) { AddRosterItem(jid, name, null); }

        public void AddRosterItem(Jid jid, string name, string group)
        {
            RosterItem item = new RosterItem { Jid = new Jid(jid.Bare), Name = name };
            if (!string.IsNullOrEmpty(group))
                item.AddGroup(group);
            Set(item);
        }

        public void UpdateRosterItem(Jid jid, string name) { AddRosterItem(jid, name, null); }

        public void UpdateRosterItem(Jid jid, string name, string group) { AddRosterItem(jid, name, group); }

        public void RemoveRosterItem(Jid jid)
        {
            Set(new RosterItem { Jid = new Jid(jid.Bare), Subscription = SubscriptionType.remove });
        }

        private void Set(RosterItem item)
        {
            IQ set = new IQ(IqType.set);
            set.AddChild(new Element("query", RosterItem.NS)).AddChild(item);
            connection.IqGrabber.SendIq(set, null, null);
        }
    }
}
