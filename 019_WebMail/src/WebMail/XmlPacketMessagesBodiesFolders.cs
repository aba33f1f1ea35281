/*
 * Parses every folder child of the current node with the per-folder parser and returns the results
 * as an array. The wrapper object only holds the array while it is built, and callers get the bare
 * array. That array is empty, not null, when there are no folder children.
 */
using System.Collections;
using System.Xml.XPath;
namespace WebMail
{
	public class XmlPacketMessagesBodiesFolders
	{
		public XmlPacketMessagesBodiesFolder[] messagesBodiesFolders;
		public static XmlPacketMessagesBodiesFolder[] CreateWithXPath(System.Xml.XPath.XPathNodeIterator xpathIterator)
		{
			XmlPacketMessagesBodiesFolders xmlPacketMessagesBodiesFolders = new XmlPacketMessagesBodiesFolders();
			XPathNodeIterator xPathNodeIterator = xpathIterator.Current.Select("folder");
			ArrayList arrayList = new ArrayList();
			while (xPathNodeIterator.MoveNext())
			{
				XmlPacketMessagesBodiesFolder xmlPacketMessagesBodiesFolder = XmlPacketMessagesBodiesFolder.CreateWithXPath(xPathNodeIterator);
				if (xmlPacketMessagesBodiesFolder != null)
				{
					arrayList.Add(xmlPacketMessagesBodiesFolder);
				}
			}
			xmlPacketMessagesBodiesFolders.messagesBodiesFolders = (XmlPacketMessagesBodiesFolder[])arrayList.ToArray(typeof(XmlPacketMessagesBodiesFolder));
			return xmlPacketMessagesBodiesFolders.messagesBodiesFolders;
		}
	}
}
