// Working replacement of agsXMPP (an XMPP client library that no registry serves): only the types
// and members that agsXMPPmethods (src/agsXMPPMethods) calls, written from that use, speaking XMPP over TCP.
// This file: the XML elements every stanza and extension is built of.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace agsXMPP.Xml.Dom
{
    /// <summary>A text node, and the base of elements.</summary>
    public class Node
    {
        public Node()
        {
        }

        public Node(string text)
        {
            Value = text;
        }

        public virtual string Value { get; set; }
    }

    /// <summary>An XML element: name, namespace, attributes and child nodes.</summary>
    public class Element : Node
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();
        private readonly List<Node> children = new List<Node>();

        public Element()
        {
        }

        public Element(string tagName, string ns)
        {
            TagName = tagName;
            Namespace = ns;
        }

        public string TagName { get; set; }
        public string Namespace { get; set; }

        /// <summary>The element's own text (its text children joined).</summary>
        public override string Value
        {
            get { return string.Concat(children.Where(c => !(c is Element)).Select(c => c.Value)); }
            set
            {
                children.RemoveAll(c => !(c is Element));
                if (value != null)
                    children.Add(new Node(value));
            }
        }

        /// <summary>The element's text as Base64 of its UTF-8 bytes; reading gives the decoded text ("" if none).</summary>
        public string TextBase64
        {
            get
            {
                try { return Encoding.UTF8.GetString(Convert.FromBase64String(Value.Trim())); }
                catch (FormatException) { return string.Empty; }
            }
            set { Value = Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? "")); }
        }

        public IEnumerable<Element> ChildElements
        {
            get { return children.OfType<Element>(); }
        }

        /// <summary>The first child element, or null.</summary>
        public Element FirstChild
        {
            get { return ChildElements.FirstOrDefault(); }
        }

        public string GetAttribute(string name)
        {
            string value;
            return attributes.TryGetValue(name, out value) ? value : null;
        }

        public void SetAttribute(string name, string value)
        {
            if (value == null)
                attributes.Remove(name);
            else
                attributes[name] = value;
        }

        public void SetAttribute(string name, int value)
        {
            SetAttribute(name, value.ToString());
        }

        public Element AddChild(Element child)
        {
            if (child.Namespace == null)
                child.Namespace = Namespace;
            children.Add(child);
            return child;
        }

        public void RemoveChild(Element child)
        {
            children.Remove(child);
        }

        public void RemoveTag(string tagName)
        {
            children.RemoveAll(c => c is Element && ((Element)c).TagName == tagName);
        }

        public void RemoveTag(Type type)
        {
            children.RemoveAll(c => type.IsInstanceOfType(c));
        }

        /// <summary>Puts the child in place of any child of its type; null only removes them.</summary>
        public void ReplaceChild(Type type, Element child)
        {
            RemoveTag(type);
            if (child != null)
                AddChild(child);
        }

        public bool HasTag(string tagName)
        {
            return SelectSingleElement(tagName) != null;
        }

        public bool HasTag(Type type)
        {
            return SelectSingleElement(type) != null;
        }

        /// <summary>The first child with this name, or null.</summary>
        public Element SelectSingleElement(string tagName)
        {
            return ChildElements.FirstOrDefault(c => c.TagName == tagName);
        }

        /// <summary>The first element of this type among the children and their descendants, or null.</summary>
        public Element SelectSingleElement(Type type)
        {
            foreach (Element child in ChildElements)
            {
                if (type.IsInstanceOfType(child))
                    return child;
                Element found = child.SelectSingleElement(type);
                if (found != null)
                    return found;
            }
            return null;
        }

        public T[] SelectElements<T>() where T : Element
        {
            return ChildElements.OfType<T>().ToArray();
        }

        /// <summary>The text of the named child, or null.</summary>
        public string GetTag(string tagName)
        {
            Element child = SelectSingleElement(tagName);
            return child == null ? null : child.Value;
        }

        /// <summary>Sets the text of the named child, made in this element's namespace if missing.</summary>
        public void SetTag(string tagName, string value)
        {
            Element child = SelectSingleElement(tagName) ?? AddChild(new Element(tagName, Namespace));
            child.Value = value;
        }

        /// <summary>Adds an empty child, as vCard's type flags.</summary>
        public void SetTag(string tagName)
        {
            if (!HasTag(tagName))
                AddChild(new Element(tagName, Namespace));
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
                Write(writer);
            return text.ToString();
        }

        private void Write(XmlWriter writer)
        {
            writer.WriteStartElement(TagName, Namespace ?? "");
            foreach (KeyValuePair<string, string> attribute in attributes)
            {
                if (attribute.Key.StartsWith("xml:"))
                    writer.WriteAttributeString("xml", attribute.Key.Substring(4), "http://www.w3.org/XML/1998/namespace", attribute.Value);
                else
                    writer.WriteAttributeString(attribute.Key, attribute.Value);
            }
            foreach (Node child in children)
            {
                if (child is Element)
                    ((Element)child).Write(writer);
                else
                    writer.WriteString(child.Value);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads one element from the reader standing on its start, stopping on its end tag (so that
        /// a stanza is handed on before more of the stream arrives). Known names become their types.
        /// </summary>
        public static Element Read(XmlReader reader)
        {
            Element element = ElementFactory.Create(reader.LocalName, reader.NamespaceURI);
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    if (reader.Prefix == "" && reader.Name != "xmlns" || reader.Prefix == "xml")
                        element.attributes[reader.Name] = reader.Value;
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
                return element;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        element.children.Add(Read(reader));
                        break;
                    case XmlNodeType.Text:
                    case XmlNodeType.CDATA:
                    case XmlNodeType.SignificantWhitespace:
                        element.children.Add(new Node(reader.Value));
                        break;
                    case XmlNodeType.EndElement:
                        return element;
                }
            }
            throw new EndOfStreamException("The stream ended inside <" + element.TagName + ">.");
        }
    }

    /// <summary>A list of elements, as roster groups.</summary>
    public class ElementList : List<Element>
    {
        public Element Item(int index)
        {
            return this[index];
        }
    }

    /// <summary>The typed element class for each (namespace, name) that agsXMPPmethods reads.</summary>
    public static class ElementFactory
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static ElementFactory()
        {
            Protocol.Register();
        }

        public static void Register(string ns, string tagName, Type type)
        {
            types[ns + " " + tagName] = type;
        }

        public static Element Create(string tagName, string ns)
        {
            Type type;
            Element element = types.TryGetValue(ns + " " + tagName, out type) ? (Element)Activator.CreateInstance(type) : new Element();
            element.TagName = tagName;
            element.Namespace = ns;
            return element;
        }
    }
}
