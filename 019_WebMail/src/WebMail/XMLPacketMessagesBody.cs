/*
 * Builds one message reference from the element the iterator is on: id, charset and size come from
 * attributes, and uid comes from a child element. A missing attribute leaves id and size at 0 but
 * charset at -1, which differs from a charset sent as 0. When the uid child is absent, uid is an
 * empty string, never null.
 */
using System;
using System.Xml.XPath;
namespace WebMail
{
	public class XMLPacketMessagesBody
	{
		public int id;
		public int charset = -1;
        public string uid = string.Empty;
        public int size;
		public static XMLPacketMessagesBody CreateWithXPath(System.Xml.XPath.XPathNodeIterator xpathIterator)
		{
			XMLPacketMessagesBody xMLPacketMessagesBody = new XMLPacketMessagesBody();
			string attribute = xpathIterator.Current.GetAttribute("id", "");
			if (attribute.Length > 0)
			{
				xMLPacketMessagesBody.id = Convert.ToInt32(attribute);
			}
			attribute = xpathIterator.Current.GetAttribute("charset", "");
			if (attribute.Length > 0)
			{
				xMLPacketMessagesBody.charset = Convert.ToInt32(attribute);
			}
			attribute = xpathIterator.Current.GetAttribute("size", "");
			if (attribute.Length > 0)
			{
				xMLPacketMessagesBody.size = Convert.ToInt32(attribute);
			}
			XPathNodeIterator xPathNodeIterator = xpathIterator.Current.Select("uid");
			if (xPathNodeIterator.MoveNext())
			{
				xMLPacketMessagesBody.uid = Utils.DecodeHtml(xPathNodeIterator.Current.Value);
			}
			else
			{
				xMLPacketMessagesBody.uid = string.Empty;
			}
			return xMLPacketMessagesBody;
		}
	}
}
