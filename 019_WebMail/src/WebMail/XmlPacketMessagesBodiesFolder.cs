/*
 * Parses the folder element the iterator is on, with its message children, into a folder id, a
 * full name and the messages to act on. Each message is parsed by the single-body parser, and its
 * id and uid are also copied into id_msgs and uid_msgs, which keeps the three arrays parallel. For
 * example, with two messages, id_msgs[1] equals messages[1].id and uid_msgs[1] equals
 * messages[1].uid. With no message children, all three arrays are empty.
 */
using System;
using System.Collections;
using System.Xml.XPath;
namespace WebMail
{
	public class XmlPacketMessagesBodiesFolder
	{
		public long id;
        public string full_name = string.Empty;
		public XMLPacketMessagesBody[] messages;
		public int[] id_msgs;
		public object[] uid_msgs;
		public static XmlPacketMessagesBodiesFolder CreateWithXPath(System.Xml.XPath.XPathNodeIterator xpathIterator)
		{
			XmlPacketMessagesBodiesFolder xmlPacketMessagesBodiesFolder = new XmlPacketMessagesBodiesFolder();
			string attribute = xpathIterator.Current.GetAttribute("id", "");
			if (attribute.Length > 0)
			{
				xmlPacketMessagesBodiesFolder.id = Convert.ToInt64(attribute);
			}
			XPathNodeIterator xPathNodeIterator = xpathIterator.Current.Select("full_name");
			if (xPathNodeIterator.MoveNext())
			{
				xmlPacketMessagesBodiesFolder.full_name = Utils.DecodeHtml(xPathNodeIterator.Current.Value);
			}
			else
			{
				// The fallback uses the folder's whole string value, which is the concatenated
				// text of all its descendants, message children included.
				xmlPacketMessagesBodiesFolder.full_name = Utils.DecodeHtml(xpathIterator.Current.Value);
			}
			XPathNodeIterator xPathNodeIterator2 = xpathIterator.Current.Select("message");
			ArrayList arrayList = new ArrayList();
			ArrayList arrayList2 = new ArrayList();
			ArrayList arrayList3 = new ArrayList();
			while (xPathNodeIterator2.MoveNext())
			{
				XMLPacketMessagesBody xMLPacketMessagesBody = XMLPacketMessagesBody.CreateWithXPath(xPathNodeIterator2);
				if (xMLPacketMessagesBody != null)
				{
					arrayList.Add(xMLPacketMessagesBody);
					arrayList2.Add(xMLPacketMessagesBody.id);
					arrayList3.Add(xMLPacketMessagesBody.uid);
				}
			}
			xmlPacketMessagesBodiesFolder.messages = (XMLPacketMessagesBody[])arrayList.ToArray(typeof(XMLPacketMessagesBody));
			xmlPacketMessagesBodiesFolder.id_msgs = (int[])arrayList2.ToArray(typeof(int));
			xmlPacketMessagesBodiesFolder.uid_msgs = (object[])arrayList3.ToArray(typeof(object));
			return xmlPacketMessagesBodiesFolder;
		}
	}
}
