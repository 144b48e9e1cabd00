// Stand-in for the Windows Runtime: Windows.Data.Xml.Dom (handed on to System.Xml).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;
using Sx = System.Xml;

namespace Windows.Data.Xml.Dom
{
    public interface IXmlNodeSerializer
    {
        string InnerText { get; }
        string GetXml();
    }

    public interface IXmlNode : IXmlNodeSerializer
    {
        XmlNamedNodeMap Attributes { get; }
    }

    public sealed class XmlDocument : IXmlNode
    {
        private readonly Sx.XmlDocument _document = new Sx.XmlDocument();

        public XmlNamedNodeMap Attributes
        {
            get { return null; }
        }

        public string InnerText
        {
            get { return _document.InnerText; }
        }

        /// <summary>
        /// Reads the file synchronously by its path, so the task is already complete when returned.
        /// </summary>
        public static Task<XmlDocument> LoadFromFileAsync(IStorageFile file)
        {
            var document = new XmlDocument();
            document._document.Load(file.Path);
            return Task.FromResult(document);
        }

        public void LoadXml(string xml)
        {
            _document.LoadXml(xml);
        }

        /// <summary>The document's outer XML.</summary>
        public string GetXml()
        {
            return _document.OuterXml;
        }

        /// <summary>An XmlElement for an element node; null when nothing matches.</summary>
        public IXmlNode SelectSingleNode(string xpath)
        {
            return OtherXmlNode.Wrap(_document.SelectSingleNode(xpath));
        }

        public XmlNodeList GetElementsByTagName(string tagName)
        {
            return new XmlNodeList(_document.GetElementsByTagName(tagName).Cast<Sx.XmlNode>().Select(OtherXmlNode.Wrap).ToList());
        }
    }

    public sealed class XmlElement : IXmlNode
    {
        private readonly Sx.XmlElement _element;

        internal XmlElement(Sx.XmlElement element)
        {
            _element = element;
        }

        public XmlNamedNodeMap Attributes
        {
            get { return new XmlNamedNodeMap(_element.Attributes); }
        }

        public string InnerText
        {
            get { return _element.InnerText; }
        }

        /// <summary>Empty when the attribute is missing.</summary>
        public string GetAttribute(string attributeName)
        {
            return _element.GetAttribute(attributeName);
        }

        public string GetXml()
        {
            return _element.OuterXml;
        }
    }

    /// <summary>
    /// A list fixed when built; it lacks the Length property and Item method that Windows gives
    /// this class and XmlNamedNodeMap.
    /// </summary>
    public sealed class XmlNodeList : ReadOnlyCollection<IXmlNode>
    {
        internal XmlNodeList(IList<IXmlNode> nodes)
            : base(nodes)
        {
        }
    }

    public sealed class XmlNamedNodeMap : ReadOnlyCollection<IXmlNode>
    {
        private readonly Sx.XmlNamedNodeMap _map;

        internal XmlNamedNodeMap(Sx.XmlNamedNodeMap map)
            : base(map.Cast<Sx.XmlNode>().Select(OtherXmlNode.Wrap).ToList())
        {
            _map = map;
        }

        /// <summary>Null when there is no such item.</summary>
        public IXmlNode GetNamedItem(string name)
        {
            return OtherXmlNode.Wrap(_map.GetNamedItem(name));
        }
    }

    /// <summary>Any node other than an element or the document (attributes, text).</summary>
    internal sealed class OtherXmlNode : IXmlNode
    {
        private readonly Sx.XmlNode _node;

        private OtherXmlNode(Sx.XmlNode node)
        {
            _node = node;
        }

        public XmlNamedNodeMap Attributes
        {
            get { return null; }
        }

        public string InnerText
        {
            get { return _node.InnerText; }
        }

        public string GetXml()
        {
            return _node.OuterXml;
        }

        /// <summary>
        /// Attributes and text come back as this internal type, so code that casts them to
        /// XmlAttribute or XmlText, as Windows would return, fails here.
        /// </summary>
        internal static IXmlNode Wrap(Sx.XmlNode node)
        {
            if (node == null)
            {
                return null;
            }
            var element = node as Sx.XmlElement;
            return element != null ? new XmlElement(element) : new OtherXmlNode(node);
        }
    }
}
