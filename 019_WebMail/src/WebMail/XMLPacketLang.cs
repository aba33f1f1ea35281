/*
 * Reads the first lang child of the current node, or returns null when there is none. def is true
 * unless the attribute is "0". A lang element with no def attribute therefore counts as default,
 * because the empty string differs from "0".
 */
using System.Globalization;
using System.Xml.XPath;
namespace WebMail
{
	public class XmlPacketLang
	{
		public bool def;
		public string lang;
		public static XmlPacketLang CreateWithXPath(System.Xml.XPath.XPathNodeIterator xpathIterator)
		{
			XmlPacketLang xmlPacketLang = null;
			XPathNodeIterator xPathNodeIterator = xpathIterator.Current.Select("lang");
			if (xPathNodeIterator.MoveNext())
			{
				xmlPacketLang = new XmlPacketLang();
				xmlPacketLang.def = (string.Compare(xPathNodeIterator.Current.GetAttribute("def", ""), "0", true, CultureInfo.InvariantCulture) != 0);
				xmlPacketLang.lang = Utils.DecodeHtml(xPathNodeIterator.Current.Value);
			}
			return xmlPacketLang;
		}
	}
}
