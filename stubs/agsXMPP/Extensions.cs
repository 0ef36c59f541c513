// Working replacement of agsXMPP (see Dom.cs): chat states, delays, data forms, stream
// initiation with file transfer, SOCKS5 bytestreams, multi-user chat.
using System;
using System.Globalization;
using System.Linq;
using agsXMPP.protocol.client;
using agsXMPP.Xml.Dom;

namespace agsXMPP.protocol.extensions.chatstates
{
    public enum Chatstate { None, active, inactive, composing, gone, paused }

    public static class Chatstates
    {
        public const string NS = "http://jabber.org/protocol/chatstates";
    }
}

namespace agsXMPP.protocol.x
{
    /// <summary>When a stored message was sent: urn:xmpp:delay, or the older jabber:x:delay.</summary>
    public class Delay : Element
    {
        public DateTime Stamp
        {
            get
            {
                string stamp = GetAttribute("stamp");
                DateTime value;
                if (DateTime.TryParseExact(stamp, "yyyyMMdd'T'HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out value))
                    return value;
                return DateTime.Parse(stamp, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
            }
        }
    }
}

namespace agsXMPP.protocol.x.data
{
    public enum XDataFormType { form, submit, cancel, result }

    public enum FieldType { Boolean, Fixed, Hidden, Jid_Multi, Jid_Single, List_Multi, List_Single, Text_Multi, Text_Private, Text_Single, Unknown }

    public class Data : Element
    {
        public const string NS = "jabber:x:data";

        public Data() : base("x", NS)
        {
        }

        public Data(XDataFormType type) : this()
        {
            Type = type;
        }

        /// <summary>
        /// This stub only lets the form type be set, whereas agsXMPP's Data also lets it be read
        /// back.
        /// </summary>
        public XDataFormType Type
        {
            set { SetAttribute("type", value.ToString()); }
        }

        public void AddField(Field field) { AddChild(field); }

        public Field[] GetFields() { return SelectElements<Field>(); }
    }

    public class Field : Element
    {
        public Field() : base("field", Data.NS)
        {
        }

        public Field(FieldType type) : this()
        {
            Type = type;
        }

        public string Var
        {
            get { return GetAttribute("var"); }
            set { SetAttribute("var", value); }
        }

        /// <summary>Written as "list-single", "text-single", "boolean"...</summary>
        public FieldType Type
        {
            set { SetAttribute("type", value.ToString().ToLowerInvariant().Replace('_', '-')); }
        }

        public void AddValue(string value)
        {
            AddChild(new Element("value", Data.NS) { Value = value });
        }

        public string GetValue()
        {
            return GetTag("value");
        }

        public Option AddOption()
        {
            return (Option)AddChild(new Option());
        }

        public Option[] GetOptions() { return SelectElements<Option>(); }
    }

    public class Option : Element
    {
        public Option() : base("option", Data.NS)
        {
        }

        public void SetValue(string value) { SetTag("value", value); }

        public string GetValue() { return GetTag("value"); }
    }
}

namespace agsXMPP.protocol.extensions.featureneg
{
    public class FeatureNeg : Element
    {
        public const string NS = "http://jabber.org/protocol/feature-neg";

        public FeatureNeg() : base("feature", NS)
        {
        }

        public x.data.Data Data
        {
            get { return SelectSingleElement(typeof(x.data.Data)) as x.data.Data; }
            set { ReplaceChild(typeof(x.data.Data), value); }
        }
    }
}

namespace agsXMPP.protocol.extensions.filetransfer
{
    public class File : Element
    {
        public const string NS = "http://jabber.org/protocol/si/profile/file-transfer";

        public File() : base("file", NS)
        {
        }

        public File(string name, long size) : this()
        {
            SetAttribute("name", name);
            SetAttribute("size", size.ToString(CultureInfo.InvariantCulture));
        }

        public string Name { get { return GetAttribute("name"); } }

        public long Size { get { return long.Parse(GetAttribute("size"), CultureInfo.InvariantCulture); } }

        public Range Range
        {
            set { ReplaceChild(typeof(Range), value); }
        }
    }

    public class Range : Element
    {
        public Range() : base("range", File.NS)
        {
        }
    }
}

namespace agsXMPP.protocol.extensions.si
{
    public class SI : Element
    {
        public const string NS = "http://jabber.org/protocol/si";

        public SI() : base("si", NS)
        {
        }

        public string Id
        {
            get { return GetAttribute("id"); }
            set { SetAttribute("id", value); }
        }

        public string Profile
        {
            set { SetAttribute("profile", value); }
        }

        public filetransfer.File File
        {
            get { return SelectSingleElement(typeof(filetransfer.File)) as filetransfer.File; }
            set { ReplaceChild(typeof(filetransfer.File), value); }
        }

        public featureneg.FeatureNeg FeatureNeg
        {
            get { return SelectSingleElement(typeof(featureneg.FeatureNeg)) as featureneg.FeatureNeg; }
            set { ReplaceChild(typeof(featureneg.FeatureNeg), value); }
        }
    }

    public class SIIq : IQ
    {
        public SIIq()
        {
            AddChild(new SI());
        }

        public SI SI
        {
            get { return SelectSingleElement(typeof(SI)) as SI; }
        }
    }
}

namespace agsXMPP.protocol.extensions.bytestreams
{
    public class ByteStream : Element
    {
        public const string NS = "http://jabber.org/protocol/bytestreams";

        public ByteStream() : base("query", NS)
        {
        }

        public string Sid
        {
            get { return GetAttribute("sid"); }
            set { SetAttribute("sid", value); }
        }

        public void AddStreamHost(Jid jid, string host, int port)
        {
            StreamHost streamHost = new StreamHost();
            streamHost.SetAttribute("jid", jid.ToString());
            streamHost.SetAttribute("host", host);
            streamHost.SetAttribute("port", port);
            AddChild(streamHost);
        }

        public StreamHost[] GetStreamHosts() { return SelectElements<StreamHost>(); }

        public StreamHostUsed StreamHostUsed
        {
            get { return SelectSingleElement(typeof(StreamHostUsed)) as StreamHostUsed; }
            set { ReplaceChild(typeof(StreamHostUsed), value); }
        }

        public Activate Activate
        {
            set { ReplaceChild(typeof(Activate), value); }
        }
    }

    public class ByteStreamIq : IQ
    {
        public ByteStreamIq()
        {
            AddChild(new ByteStream());
        }

        public ByteStreamIq(IqType type, Jid to) : this()
        {
            Type = type;
            To = to;
        }

        public new ByteStream Query
        {
            get { return SelectSingleElement(typeof(ByteStream)) as ByteStream; }
        }
    }

    public class StreamHost : Element
    {
        public StreamHost() : base("streamhost", ByteStream.NS)
        {
        }

        public Jid Jid { get { return new Jid(GetAttribute("jid")); } }
        public string Host { get { return GetAttribute("host"); } }
        public int Port { get { return int.Parse(GetAttribute("port") ?? "1080", CultureInfo.InvariantCulture); } }
    }

    public class StreamHostUsed : Element
    {
        public StreamHostUsed() : base("streamhost-used", ByteStream.NS)
        {
        }

        public StreamHostUsed(Jid jid) : this()
        {
            SetAttribute("jid", jid.ToString());
        }

        public Jid Jid { get { return GetAttribute("jid") == null ? null : new Jid(GetAttribute("jid")); } }
    }

    public class Activate : Element
    {
        public Activate() : base("activate", ByteStream.NS)
        {
        }

        public Activate(Jid target) : this()
        {
            Value = target.ToString();
        }
    }
}
