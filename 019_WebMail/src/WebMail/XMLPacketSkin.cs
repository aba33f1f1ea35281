/*
 * Reads the first skin child of the current node, or returns null when there is none. def is true
 * unless the attribute is "0". A skin element with no def attribute therefore counts as default,
 * because the empty string differs from "0".
 */
using System.Globalization;
using System.Xml.XPath;
namespace WebMail
{
	public class XmlPacketSkin
	{
		public bool def;
		public string skin;
		public static XmlPacketSkin CreateWithXPath(System.Xml.XPath.XPathNodeIterator xpathIterator)
		{
			XmlPacketSkin xmlPacketSkin = null;
			XPathNodeIterator xPathNodeIterator = xpathIterator.Current.Select("skin");
			if (xPathNodeIterator.MoveNext())
			{
				xmlPacketSkin = new XmlPacketSkin();
				xmlPacketSkin.def = (string.Compare(xPathNodeIterator.Current.GetAttribute("def", ""), "0", true, CultureInfo.InvariantCulture) != 0);
				xmlPacketSkin.skin = Utils.DecodeHtml(xPathNodeIterator.Current.Value);
			}
			return xmlPacketSkin;
		}
	}
}
