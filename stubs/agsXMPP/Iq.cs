// Working replacement of agsXMPP (see Dom.cs): roster, vCard and registration.
using System;
using System.Globalization;
using System.Linq;
using agsXMPP.protocol.Base;
using agsXMPP.protocol.client;
using agsXMPP.Xml.Dom;

namespace agsXMPP.protocol.Base
{
    /// <summary>A roster item's group.</summary>
    public class Group : Element
    {
        public Group() : base("group", iq.roster.RosterItem.NS)
        {
        }

        public string Name
        {
            get { return Value; }
            set { Value = value; }
        }
    }
}

namespace agsXMPP.protocol.iq.roster
{
    public enum SubscriptionType { none, to, from, both, remove }
    public enum AskType { NONE, subscribe, unsubscribe }

    public class RosterItem : Element
    {
        public const string NS = "jabber:iq:roster";

        public RosterItem() : base("item", NS)
        {
        }

        public Jid Jid
        {
            get { return GetAttribute("jid") == null ? null : new Jid(GetAttribute("jid")); }
            set { SetAttribute("jid", value.ToString()); }
        }

        public string Name
        {
            get { return GetAttribute("name"); }
            set { SetAttribute("name", value); }
        }

        public SubscriptionType Subscription
        {
            get
            {
                SubscriptionType value;
                return Enum.TryParse(GetAttribute("subscription"), out value) ? value : SubscriptionType.none;
            }
            set { SetAttribute("subscription", value.ToString()); }
        }

        public AskType Ask
        {
            get
            {
                AskType value;
                return Enum.TryParse(GetAttribute("ask"), out value) ? value : AskType.NONE;
            }
            set { SetAttribute("ask", value == AskType.NONE ? null : value.ToString()); }
        }

        public ElementList GetGroups()
        {
            ElementList groups = new ElementList();
            groups.AddRange(SelectElements<Group>());
            return groups;
        }

        public void AddGroup(string name)
        {
            AddChild(new Group { Name = name });
        }

        public void RemoveGroup(string name)
        {
            foreach (Group group in SelectElements<Group>().Where(g => g.Name == name))
                RemoveChild(group);
        }
    }
}

namespace agsXMPP.protocol.iq.register
{
    /// <summary>The jabber:iq:register query.</summary>
    public class Register : Element
    {
        public const string NS = "jabber:iq:register";

        public Register() : base("query", NS)
        {
        }

        public string Username
        {
            get { return GetTag("username"); }
            set { SetTag("username", value); }
        }

        public string Password
        {
            get { return GetTag("password"); }
            set { SetTag("password", value); }
        }
    }

    public class RegisterIq : IQ
    {
        public RegisterIq()
        {
            AddChild(new Register());
        }

        public new Register Query
        {
            get { return SelectSingleElement(typeof(Register)) as Register; }
        }
    }
}

namespace agsXMPP.protocol.iq.vcard
{
    public enum EmailType { NONE, HOME, WORK, INTERNET, X400 }
    public enum AddressLocation { NONE, HOME, WORK }
    public enum TelephoneLocation { NONE, HOME, WORK }
    public enum TelephoneType { NONE, VOICE, FAX, PAGER, MSG, CELL, VIDEO, BBS, MODEM, ISDN, PCS, PREF }

    public class VcardIq : IQ
    {
        public VcardIq(IqType type) : base(type)
        {
            Vcard = new Vcard();
        }

        public VcardIq(IqType type, Jid to) : this(type)
        {
            To = to;
        }
    }

    /// <summary>A vcard-temp vCard: the fields agsXMPPmethods saves and reads.</summary>
    public class Vcard : Element
    {
        public const string NS = "vcard-temp";

        public Vcard() : base("vCard", NS)
        {
        }

        public Jid JabberId
        {
            get { return GetTag("JABBERID") == null ? null : new Jid(GetTag("JABBERID")); }
            set { SetTag("JABBERID", value.ToString()); }
        }

        public string Nickname { get { return GetTag("NICKNAME"); } set { SetTag("NICKNAME", value); } }
        public string Fullname { get { return GetTag("FN"); } set { SetTag("FN", value); } }
        public string Description { get { return GetTag("DESC"); } set { SetTag("DESC", value); } }
        public string Title { get { return GetTag("TITLE"); } set { SetTag("TITLE", value); } }
        public string Url { get { return GetTag("URL"); } set { SetTag("URL", value); } }

        public DateTime Birthday
        {
            get
            {
                DateTime value;
                return DateTime.TryParse(GetTag("BDAY"), CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : DateTime.MinValue;
            }
            set { SetTag("BDAY", value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// This stub gives Name a setter only, so a vCard's N element cannot be read back through
        /// it, unlike the agsXMPP Vcard, whose Name has a getter as well.
        /// </summary>
        public Name Name
        {
            set { ReplaceChild(typeof(Name), value); }
        }

        public Organization Organization
        {
            get { return SelectSingleElement(typeof(Organization)) as Organization; }
            set { ReplaceChild(typeof(Organization), value); }
        }

        public Photo Photo
        {
            get { return SelectSingleElement(typeof(Photo)) as Photo; }
            set { ReplaceChild(typeof(Photo), value); }
        }

        public void AddEmailAddress(Email email) { AddChild(email); }
        public void AddAddress(Address address) { AddChild(address); }
        public void AddTelephoneNumber(Telephone telephone) { AddChild(telephone); }

        public Email GetEmailAddress(EmailType type)
        {
            return SelectElements<Email>().FirstOrDefault(e => e.HasTag(type.ToString()));
        }

        public Address GetAddress(AddressLocation location)
        {
            return SelectElements<Address>().FirstOrDefault(a => a.HasTag(location.ToString()));
        }

        public Telephone GetTelephoneNumber(TelephoneType type, TelephoneLocation location)
        {
            return SelectElements<Telephone>().FirstOrDefault(t => t.HasTag(type.ToString()) && t.HasTag(location.ToString()));
        }
    }

    public class Name : Element
    {
        public Name() : base("N", Vcard.NS)
        {
        }

        public Name(string family, string given, string middle) : this()
        {
            SetTag("FAMILY", family);
            SetTag("GIVEN", given);
            SetTag("MIDDLE", middle);
        }
    }

    public class Email : Element
    {
        public Email() : base("EMAIL", Vcard.NS)
        {
        }

        /// <summary>
        /// Type has no getter here, unlike the agsXMPP Email, where the type can be read back;
        /// GetEmailAddress finds an address by its type tag instead.
        /// </summary>
        public EmailType Type { set { SetTag(value.ToString()); } }
        public string UserId { get { return GetTag("USERID"); } set { SetTag("USERID", value); } }
    }

    public class Address : Element
    {
        public Address() : base("ADR", Vcard.NS)
        {
        }

        /// <summary>
        /// Location has no getter here, unlike the agsXMPP Address, where it can be read back;
        /// GetAddress finds an address by its location tag instead.
        /// </summary>
        public AddressLocation Location { set { SetTag(value.ToString()); } }
        public string Region { get { return GetTag("REGION"); } set { SetTag("REGION", value); } }
        public string Locality { get { return GetTag("LOCALITY"); } set { SetTag("LOCALITY", value); } }
        public string Street { get { return GetTag("STREET"); } set { SetTag("STREET", value); } }
        public string Country { get { return GetTag("CTRY"); } set { SetTag("CTRY", value); } }
        public string PostalCode { get { return GetTag("PCODE"); } set { SetTag("PCODE", value); } }
    }

    public class Telephone : Element
    {
        public Telephone() : base("TEL", Vcard.NS)
        {
        }

        public Telephone(TelephoneLocation location, TelephoneType type, string number) : this()
        {
            SetTag(location.ToString());
            SetTag(type.ToString());
            Number = number;
        }

        public string Number { get { return GetTag("NUMBER"); } set { SetTag("NUMBER", value); } }
    }

    public class Organization : Element
    {
        public Organization() : base("ORG", Vcard.NS)
        {
        }

        public Organization(string name, string unit) : this()
        {
            Name = name;
            Unit = unit;
        }

        public string Name { get { return GetTag("ORGNAME"); } set { SetTag("ORGNAME", value); } }
        public string Unit { get { return GetTag("ORGUNIT"); } set { SetTag("ORGUNIT", value); } }
    }

    /// <summary>A photo by address: its first child is EXTVAL.</summary>
    public class Photo : Element
    {
        public Photo() : base("PHOTO", Vcard.NS)
        {
        }

        public Photo(string url) : this()
        {
            SetTag("EXTVAL", url);
        }
    }
}
