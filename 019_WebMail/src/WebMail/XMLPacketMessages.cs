/*
 * Parses the first messages child of the current node into one message-operation packet, or
 * returns null if there is none. It delegates to the matching parsers to gather the getmsg
 * attribute, an optional look_for search, the first folder and to_folder children, and every
 * message child into one object. Any message entry that its parser returns as null is left out of
 * the array.
 */
using System;
using System.Collections;
using System.Xml.XPath;
namespace WebMail
{
	public class XmlPacketMessages
	{
		public int getmsg;
		public XmlPacketLookFor look_for;
		public XmlPacketFolder to_folder;
		public XmlPacketFolder folder;
		public XmlPacketMessage[] messages;
		/// <summary>
		/// With these defaults, a packet with no search, target folder or messages still has a
		/// messages array that is empty rather than null. The folder field is not set here and
		/// stays null when absent.
		/// </summary>
		public XmlPacketMessages()
		{
			this.getmsg = 0;
			this.look_for = null;
			this.to_folder = null;
			this.messages = new XmlPacketMessage[0];
		}
		public static XmlPacketMessages CreateWithXPath(System.Xml.XPath.XPathNodeIterator xpathIterator)
		{
			XmlPacketMessages xmlPacketMessages = null;
			XPathNodeIterator xPathNodeIterator = xpathIterator.Current.Select("messages");
			if (xPathNodeIterator.MoveNext())
			{
				xmlPacketMessages = new XmlPacketMessages();
				string attribute = xPathNodeIterator.Current.GetAttribute("getmsg", "");
				if (attribute.Length > 0)
				{
					xmlPacketMessages.getmsg = Convert.ToInt32(attribute);
				}
				// The helper looks for its own look_for child under the messages node, and
				// look_for stays null when there is none.
				xmlPacketMessages.look_for = XmlPacketLookFor.CreateWithXPath(xPathNodeIterator.Clone());
				XPathNodeIterator xPathNodeIterator2 = xPathNodeIterator.Current.Select("folder");
				if (xPathNodeIterator2.MoveNext())
				{
					xmlPacketMessages.folder = XmlPacketFolder.CreateWithXPath(xPathNodeIterator2);
				}
				XmlPacketFolder xmlPacketFolder = null;
				xPathNodeIterator2 = xPathNodeIterator.Current.Select("to_folder");
				if (xPathNodeIterator2.MoveNext())
				{
					xmlPacketFolder = XmlPacketFolder.CreateWithXPath(xPathNodeIterator2);
				}
				xmlPacketMessages.to_folder = xmlPacketFolder;
				ArrayList arrayList = new ArrayList();
				XPathNodeIterator xPathNodeIterator3 = xPathNodeIterator.Current.Select("message");
				while (xPathNodeIterator3.MoveNext())
				{
					XmlPacketMessage xmlPacketMessage = XmlPacketMessage.CreateWithXPath(xPathNodeIterator3);
					if (xmlPacketMessage != null)
					{
						arrayList.Add(xmlPacketMessage);
					}
				}
				xmlPacketMessages.messages = (XmlPacketMessage[])arrayList.ToArray(typeof(XmlPacketMessage));
			}
			return xmlPacketMessages;
		}
	}
}
