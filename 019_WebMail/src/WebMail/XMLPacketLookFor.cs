/*
 * Reads the first look_for child of the current node into search parameters, or returns null when
 * it is absent. fields and type come from attributes and the query comes from the element's text.
 */
using System;
using System.Xml.XPath;
namespace WebMail
{
	public class XmlPacketLookFor
	{
		public int fields;
		public string search_query;
		public int type;
		public static XmlPacketLookFor CreateWithXPath(System.Xml.XPath.XPathNodeIterator xpathIterator)
		{
			XmlPacketLookFor xmlPacketLookFor = null;
			XPathNodeIterator xPathNodeIterator = xpathIterator.Current.Select("look_for");
			if (xPathNodeIterator.MoveNext())
			{
				xmlPacketLookFor = new XmlPacketLookFor();
				string attribute = xPathNodeIterator.Current.GetAttribute("fields", "");
				if (attribute.Length > 0)
				{
					// Convert.ToByte limits fields to 0–255. A larger value such as 300 throws
					// OverflowException, even though the field itself is an int.
					xmlPacketLookFor.fields = Convert.ToByte(attribute);
				}
				xmlPacketLookFor.search_query = Utils.DecodeHtml(xPathNodeIterator.Current.Value);
				attribute = xPathNodeIterator.Current.GetAttribute("type", "");
				if (attribute.Length > 0)
				{
					xmlPacketLookFor.type = Convert.ToInt32(attribute);
				}
				xmlPacketLookFor.search_query = Utils.DecodeHtml(xPathNodeIterator.Current.Value);
			}
			return xmlPacketLookFor;
		}
	}
}
