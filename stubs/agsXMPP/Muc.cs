// Working replacement of agsXMPP (see Dom.cs): multi-user chat (XEP-0045).
using System.Collections.Generic;
using System.Linq;
using agsXMPP.protocol.client;
using agsXMPP.Xml.Dom;

namespace agsXMPP.protocol.x.muc
{
    public enum Role { none, visitor, participant, moderator }

    /// <summary>The muc#user element of a room's presences and invitations.</summary>
    public class User : Element
    {
        public const string NS = "http://jabber.org/protocol/muc#user";

        public User() : base("x", NS)
        {
        }

        public Invite Invite { get { return SelectSingleElement(typeof(Invite)) as Invite; } }

        public Item Item { get { return SelectSingleElement(typeof(Item)) as Item; } }
    }

    public class Invite : Element
    {
        public Invite() : base("invite", User.NS)
        {
        }

        public Jid From { get { return GetAttribute("from") == null ? null : new Jid(GetAttribute("from")); } }

        public string Reason { get { return GetTag("reason"); } }
    }

    public class Item : Element
    {
        public Item() : base("item", User.NS)
        {
        }

        /// <summary>
        /// Role can only be read in this stub, unlike the agsXMPP Item, which can also set it; the
        /// role attribute is written only through MucManager's admin query.
        /// </summary>
        public Role Role
        {
            get
            {
                Role role;
                return System.Enum.TryParse(GetAttribute("role"), out role) ? role : Role.none;
            }
        }

        /// <summary>Who kicked or banned the occupant, or null.</summary>
        public Element Actor { get { return SelectSingleElement("actor"); } }

        /// <summary>The occupant's real address, where the room shows it.</summary>
        public Jid Jid { get { return GetAttribute("jid") == null ? null : new Jid(GetAttribute("jid")); } }
    }

    /// <summary>Rooms: create, join, configure, invite, voice, kick, subject, leave.</summary>
    public class MucManager
    {
        public const string NS_MUC = "http://jabber.org/protocol/muc";
        public const string NS_ADMIN = "http://jabber.org/protocol/muc#admin";

        private readonly XmppClientConnection connection;

        /// <summary>The rooms this connection is in, with the nickname it entered under.</summary>
        private readonly Dictionary<string, string> entered = new Dictionary<string, string>();

        public MucManager(XmppClientConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>Enters the room (which makes it, locked, when new) and asks for its configuration form.</summary>
        public void CreateReservedRoom(Jid room, IqCB callback)
        {
            JoinRoom(room, connection.MyJID.User, false);
            connection.IqGrabber.SendIq(new iq.owner.OwnerIq(IqType.get, room), callback, null);
        }

        /// <summary>
        /// Enters the room under the nickname. A room this connection is already in (as the one
        /// CreateReservedRoom made, which agsXMPPmethods joins again under its own name) keeps the nickname it
        /// was entered under: a nick change of its only occupant would end a new room.
        /// </summary>
        /// <param name="last">unused: the room's usual history is sent</param>
        public void JoinRoom(Jid room, string nickname, bool last)
        {
            lock (entered)
            {
                string enteredAs;
                if (entered.TryGetValue(room.Bare, out enteredAs))
                    nickname = enteredAs;
                else
                    entered[room.Bare] = nickname;
            }
            Presence presence = new Presence { To = new Jid(room.Bare + "/" + nickname) };
            presence.AddChild(new Element("x", NS_MUC));
            connection.Send(presence);
        }

        public void LeaveRoom(Jid room, string nickname)
        {
            lock (entered)
            {
                string enteredAs;
                if (entered.Remove(room.Bare, out enteredAs))
                    nickname = enteredAs;
            }
            connection.Send(new Presence { To = new Jid(room.Bare + "/" + nickname), Type = PresenceType.unavailable });
        }

        /// <summary>Unlocks a new room with its default configuration.</summary>
        public void AcceptDefaultConfiguration(Jid room)
        {
            iq.owner.OwnerIq submit = new iq.owner.OwnerIq(IqType.set, room);
            submit.Query.AddChild(new data.Data(data.XDataFormType.submit));
            connection.IqGrabber.SendIq(submit, null, null);
        }

        public void Invite(Jid[] to, Jid room, string reason)
        {
            Message message = new Message { To = room };
            Element user = message.AddChild(new User());
            foreach (Jid jid in to)
            {
                Element invite = user.AddChild(new Element("invite", User.NS));
                invite.SetAttribute("to", jid.ToString());
                if (!string.IsNullOrEmpty(reason))
                    invite.SetTag("reason", reason);
            }
            connection.Send(message);
        }

        public void Decline(Jid to, Jid room)
        {
            Message message = new Message { To = room };
            message.AddChild(new User()).AddChild(new Element("decline", User.NS)).SetAttribute("to", to.ToString());
            connection.Send(message);
        }

        public void GrantVoice(Jid room, string nickname) { SetRole(room, nickname, Role.participant); }

        public void RevokeVoice(Jid room, string nickname) { SetRole(room, nickname, Role.visitor); }

        public void KickOccupant(Jid room, string nickname) { SetRole(room, nickname, Role.none); }

        public void ChangeSubject(Jid room, string subject)
        {
            connection.Send(new Message { To = room, Type = MessageType.groupchat, Subject = subject });
        }

        private void SetRole(Jid room, string nickname, Role role)
        {
            IQ admin = new IQ(IqType.set) { To = room };
            Element item = admin.AddChild(new Element("query", NS_ADMIN)).AddChild(new Element("item", NS_ADMIN));
            item.SetAttribute("nick", nickname);
            item.SetAttribute("role", role.ToString());
            connection.IqGrabber.SendIq(admin, null, null);
        }
    }
}

namespace agsXMPP.protocol.x.muc.iq.owner
{
    public class OwnerIq : IQ
    {
        public const string NS = "http://jabber.org/protocol/muc#owner";

        public OwnerIq(IqType type, Jid to) : base(type)
        {
            To = to;
            AddChild(new Element("query", NS));
        }
    }
}

namespace agsXMPP
{
    using agsXMPP.protocol.client;
    using agsXMPP.protocol.extensions.bytestreams;
    using agsXMPP.protocol.extensions.featureneg;
    using agsXMPP.protocol.extensions.filetransfer;
    using agsXMPP.protocol.extensions.si;
    using agsXMPP.protocol.iq.register;
    using agsXMPP.protocol.iq.roster;
    using agsXMPP.protocol.iq.vcard;
    using agsXMPP.protocol.x.data;
    using agsXMPP.protocol.x.muc;

    /// <summary>The typed classes the reader makes for the names agsXMPPmethods reads.</summary>
    internal static class Protocol
    {
        internal static void Register()
        {
            (string, string, System.Type)[] types =
            {
                (Stanza.NS, "message", typeof(Message)), (Stanza.NS, "presence", typeof(Presence)), (Stanza.NS, "iq", typeof(IQ)),
                (Stanza.NS, "error", typeof(Error)), (RosterItem.NS, "item", typeof(RosterItem)), (RosterItem.NS, "group", typeof(protocol.Base.Group)),
                (protocol.iq.register.Register.NS, "query", typeof(protocol.iq.register.Register)),
                (Vcard.NS, "vCard", typeof(Vcard)), (Vcard.NS, "PHOTO", typeof(Photo)), (Vcard.NS, "EMAIL", typeof(Email)),
                (Vcard.NS, "ADR", typeof(Address)), (Vcard.NS, "TEL", typeof(Telephone)), (Vcard.NS, "ORG", typeof(Organization)),
                (SI.NS, "si", typeof(SI)), (File.NS, "file", typeof(File)), (FeatureNeg.NS, "feature", typeof(FeatureNeg)),
                (Data.NS, "x", typeof(Data)), (Data.NS, "field", typeof(Field)), (Data.NS, "option", typeof(Option)),
                (ByteStream.NS, "query", typeof(ByteStream)), (ByteStream.NS, "streamhost", typeof(StreamHost)),
                (ByteStream.NS, "streamhost-used", typeof(StreamHostUsed)),
                (User.NS, "x", typeof(User)), (User.NS, "invite", typeof(Invite)), (User.NS, "item", typeof(Item)),
                ("urn:xmpp:delay", "delay", typeof(protocol.x.Delay)), ("jabber:x:delay", "x", typeof(protocol.x.Delay))
            };
            foreach ((string ns, string name, System.Type type) in types)
                Xml.Dom.ElementFactory.Register(ns, name, type);
        }
    }
}
