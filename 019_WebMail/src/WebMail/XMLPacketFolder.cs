/*
 * Builds a folder record from the element the iterator is currently on. It reads id, sync_type,
 * type, hide and fld_order from that element's attributes, and name and full_name from its child
 * elements. It never moves the caller's iterator, so callers position it first. An absent or empty
 * attribute leaves its field at zero, while a non-numeric or out-of-range value makes Convert
 * throw and aborts the parse.
 */
using System;
using System.Xml.XPath;
namespace WebMail
{
	public class XmlPacketFolder
	{
		public long id;
		public int sync_type;
		public int type;
		public int hide;
		public short fld_order;
		public string name;
		public string full_name;
		public static XmlPacketFolder CreateWithXPath(System.Xml.XPath.XPathNodeIterator xpathIterator)
		{
			XmlPacketFolder xmlPacketFolder = new XmlPacketFolder();
			string attribute = xpathIterator.Current.GetAttribute("id", "");
			if (attribute.Length > 0)
			{
				xmlPacketFolder.id = Convert.ToInt64(attribute);
			}
			attribute = xpathIterator.Current.GetAttribute("sync_type", "");
			if (attribute.Length > 0)
			{
				xmlPacketFolder.sync_type = Convert.ToInt32(attribute);
			}
			attribute = xpathIterator.Current.GetAttribute("type", "");
			if (attribute.Length > 0)
			{
				xmlPacketFolder.type = Convert.ToInt32(attribute);
			}
			attribute = xpathIterator.Current.GetAttribute("hide", "");
			if (attribute.Length > 0)
			{
				xmlPacketFolder.hide = Convert.ToInt32(attribute);
			}
			attribute = xpathIterator.Current.GetAttribute("fld_order", "");
			if (attribute.Length > 0)
			{
				xmlPacketFolder.fld_order = Convert.ToInt16(attribute);
			}
			XPathNodeIterator xPathNodeIterator = xpathIterator.Current.Select("name");
			if (xPathNodeIterator.MoveNext())
			{
				xmlPacketFolder.name = Utils.DecodeHtml(xPathNodeIterator.Current.Value);
			}
			XPathNodeIterator xPathNodeIterator2 = xpathIterator.Current.Select("full_name");
			if (xPathNodeIterator2.MoveNext())
			{
				xmlPacketFolder.full_name = Utils.DecodeHtml(xPathNodeIterator2.Current.Value);
			}
			else
			{
				// Without a full_name child, the element's whole string value is used. That value
				// is the concatenated text of all its descendants, so it includes the name child's
				// text if there is one.
				xmlPacketFolder.full_name = Utils.DecodeHtml(xpathIterator.Current.Value);
			}
			return xmlPacketFolder;
		}
	}
}
