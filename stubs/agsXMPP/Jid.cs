// Working replacement of agsXMPP (see Dom.cs): addresses, the library's delegates and enums.
using System;
using System.Collections;
using agsXMPP.protocol.client;
using agsXMPP.Xml.Dom;

namespace agsXMPP
{
    /// <summary>An XMPP address, user@server/resource.</summary>
    public class Jid
    {
        public Jid(string jid)
        {
            int slash = jid.IndexOf('/');
            if (slash >= 0)
            {
                Resource = jid.Substring(slash + 1);
                jid = jid.Substring(0, slash);
            }
            int at = jid.IndexOf('@');
            User = at >= 0 ? jid.Substring(0, at) : null;
            Server = at >= 0 ? jid.Substring(at + 1) : jid;
        }

        public string User { get; set; }
        public string Server { get; set; }
        public string Resource { get; set; }

        public string Bare
        {
            get { return string.IsNullOrEmpty(User) ? Server : User + "@" + Server; }
        }

        public bool Equals(object other, IComparer comparer)
        {
            return comparer.Compare(this, other) == 0;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Resource) ? Bare : Bare + "/" + Resource;
        }
    }

    public delegate void ObjectHandler(object sender);
    public delegate void ErrorHandler(object sender, Exception ex);
    public delegate void XmppElementHandler(object sender, Element e);
    public delegate void XmppConnectionStateHandler(object sender, XmppConnectionState state);
    public delegate void IqCB(object sender, IQ iq, object data);
    public delegate void MessageCB(object sender, Message msg, object data);
    public delegate void PresenceCB(object sender, Presence pres, object data);

    public enum XmppConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
        Authenticating,
        Authenticated,
        Binding,
        Binded,
        SessionStarted
    }
}

namespace agsXMPP.Collections
{
    /// <summary>Jids are equal when user and server are (case-insensitive).</summary>
    public class BareJidComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return string.Compare(((Jid)x).Bare, ((Jid)y).Bare, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>Jids are equal when user, server and resource are.</summary>
    public class FullJidComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            int bare = new BareJidComparer().Compare(x, y);
            return bare != 0 ? bare : string.CompareOrdinal(((Jid)x).Resource ?? "", ((Jid)y).Resource ?? "");
        }
    }
}
