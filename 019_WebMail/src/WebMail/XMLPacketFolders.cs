/*
 * Collects every folder child of the first folders element under the current node into
 * folderArray, parsing each one with the single-folder parser. When there is no folders element,
 * the returned object still exists but folderArray stays null rather than empty.
 */
using System.Collections;
using System.Xml.XPath;
namespace WebMail
{
	public class XmlPacketFolders
	{
		public XmlPacketFolder[] folderArray;
		public static XmlPacketFolders CreateWithXPath(System.Xml.XPath.XPathNodeIterator xpathIterator)
		{
			XmlPacketFolders xmlPacketFolders = new XmlPacketFolders();
			XPathNodeIterator xPathNodeIterator = xpathIterator.Current.Select("folders");
			if (xPathNodeIterator.MoveNext())
			{
				ArrayList arrayList = new ArrayList();
				XPathNodeIterator xPathNodeIterator2 = xPathNodeIterator.Current.Select("folder");
				while (xPathNodeIterator2.MoveNext())
				{
					XmlPacketFolder xmlPacketFolder = XmlPacketFolder.CreateWithXPath(xPathNodeIterator2);
					if (xmlPacketFolder != null)
					{
						arrayList.Add(xmlPacketFolder);
					}
				}
				xmlPacketFolders.folderArray = (XmlPacketFolder[])arrayList.ToArray(typeof(XmlPacketFolder));
			}
			return xmlPacketFolders;
		}
	}
}
