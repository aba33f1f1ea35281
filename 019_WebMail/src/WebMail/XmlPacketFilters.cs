/*
 * Reads the owning account id and sorts the filter elements under the first filters child of the
 * current node into new, updated and removed arrays by each filter's status. Without a filters
 * child the object is still returned, with id_acct at 0 and all three arrays null.
 */
using System;
using System.Collections;
using System.Xml.XPath;
namespace WebMail
{
	public class XmlPacketFilters
	{
		public XmlPacketFilter[] newFilterArray;
		public XmlPacketFilter[] updatedFilterArray;
		public XmlPacketFilter[] removedFilterArray;
		public int id_acct;
		public static XmlPacketFilters CreateWithXPath(System.Xml.XPath.XPathNodeIterator xpathIterator)
		{
			XmlPacketFilters xmlPacketFilters = new XmlPacketFilters();
			XPathNodeIterator xPathNodeIterator = xpathIterator.Current.Select("filters");
			if (xPathNodeIterator.MoveNext())
			{
				string attribute = xPathNodeIterator.Current.GetAttribute("id_acct", "");
				if (attribute.Length > 0)
				{
					xmlPacketFilters.id_acct = Convert.ToInt32(attribute);
				}
				ArrayList arrayList = new ArrayList();
				ArrayList arrayList2 = new ArrayList();
				ArrayList arrayList3 = new ArrayList();
				XPathNodeIterator xPathNodeIterator2 = xPathNodeIterator.Current.Select("filter");
				while (xPathNodeIterator2.MoveNext())
				{
					XmlPacketFilter xmlPacketFilter = XmlPacketFilter.CreateWithXPath(xPathNodeIterator2);
					if (xmlPacketFilter != null)
					{
						// The status match is exact and case-sensitive, so a filter whose status
						// is "Updated" or "disabled" goes into no array and is dropped. A filter
						// with no status attribute defaults to new.
						switch (xmlPacketFilter.status)
						{
						case "new":
							arrayList.Add(xmlPacketFilter);
							break;
						case "updated":
							arrayList2.Add(xmlPacketFilter);
							break;
						case "removed":
							arrayList3.Add(xmlPacketFilter);
							break;
						}
					}
				}
				xmlPacketFilters.newFilterArray = (XmlPacketFilter[])arrayList.ToArray(typeof(XmlPacketFilter));
				xmlPacketFilters.updatedFilterArray = (XmlPacketFilter[])arrayList2.ToArray(typeof(XmlPacketFilter));
				xmlPacketFilters.removedFilterArray = (XmlPacketFilter[])arrayList3.ToArray(typeof(XmlPacketFilter));
			}
			return xmlPacketFilters;
		}
	}
}
