/*
 * Parses one filter rule from the element the iterator is on. The constructor's defaults describe
 * a new rule with id and folder set to -1 and applied set to true, and each attribute overwrites
 * its default only when present and non-empty. For status removed, only status, id and the element
 * text are read, and the rule fields keep their defaults.
 */
using System;
using System.Globalization;
using System.Xml.XPath;
namespace WebMail
{
	public class XmlPacketFilter
	{
		public string status;
		public int id_filter;
		public byte field;
		public byte condition;
		public string filter;
		public byte action;
		public long id_folder;
		public bool applied;
		public XmlPacketFilter()
		{
			this.status = "new";
			this.id_filter = -1;
			this.field = 0;
			this.condition = 0;
			this.filter = string.Empty;
			this.action = 0;
			this.id_folder = -1L;
			this.applied = true;
		}
		public static XmlPacketFilter CreateWithXPath(System.Xml.XPath.XPathNodeIterator xpathFilterIter)
		{
			XmlPacketFilter xmlPacketFilter = new XmlPacketFilter();
			string attribute = xpathFilterIter.Current.GetAttribute("status", "");
			if (attribute.Length > 0)
			{
				xmlPacketFilter.status = attribute;
			}
			attribute = xpathFilterIter.Current.GetAttribute("id", "");
			if (attribute.Length > 0)
			{
				xmlPacketFilter.id_filter = Convert.ToInt32(attribute);
			}
			// This comparison is case-sensitive, so a status of "Removed" is not treated as
			// removed here.
			if (xmlPacketFilter.status != "removed")
			{
				attribute = xpathFilterIter.Current.GetAttribute("field", "");
				if (attribute.Length > 0)
				{
					xmlPacketFilter.field = Convert.ToByte(attribute);
				}
				attribute = xpathFilterIter.Current.GetAttribute("condition", "");
				if (attribute.Length > 0)
				{
					xmlPacketFilter.condition = Convert.ToByte(attribute);
				}
				attribute = xpathFilterIter.Current.GetAttribute("action", "");
				if (attribute.Length > 0)
				{
					xmlPacketFilter.action = Convert.ToByte(attribute);
				}
				attribute = xpathFilterIter.Current.GetAttribute("id_folder", "");
				if (attribute.Length > 0)
				{
					// The value is parsed as 32-bit and then widened, so an id_folder beyond int
					// range throws OverflowException even though the field is long.
					xmlPacketFilter.id_folder = Convert.ToInt32(attribute);
				}
				attribute = xpathFilterIter.Current.GetAttribute("applied", "");
				if (attribute.Length > 0)
				{
					// Only the value 1 sets applied; "0", "true" or "yes" all give false. A
					// missing attribute keeps the default of true.
					xmlPacketFilter.applied = (string.Compare(attribute, "1", true, CultureInfo.InvariantCulture) == 0);
				}
			}
			xmlPacketFilter.filter = Utils.DecodeHtml(xpathFilterIter.Current.Value);
			return xmlPacketFilter;
		}
	}
}
