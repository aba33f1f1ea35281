/*
 * Reads the first identity child of the current node into an identity record, or returns null when
 * there is none. Numeric ids come from attributes and the two flags are derived from attribute
 * text. Email, name and signature come from child elements, and each falls back to an empty
 * string, so on a returned object those three are never null. id_user and _virtual are not set
 * here and keep their defaults.
 */
using System;
using System.Xml.XPath;
namespace WebMail
{
	public class XmlPacketIdentity
	{
		public int id;
		public int id_user;
		public int id_acct;
		public string email;
		public string friendly_nm;
		public string signature;
		public bool use_signature;
        public SignatureType signature_type;
        public bool _virtual;
		public static XmlPacketIdentity CreateWithXPath(System.Xml.XPath.XPathNodeIterator xpathIterator)
		{
			XmlPacketIdentity xmlPacketIdentity = null;
			XPathNodeIterator xPathNodeIterator = xpathIterator.Current.Select("identity");
			if (xPathNodeIterator.MoveNext())
			{
				xmlPacketIdentity = new XmlPacketIdentity();
				string attribute = xPathNodeIterator.Current.GetAttribute("id", "");
				if (attribute.Length > 0)
				{
					xmlPacketIdentity.id = Convert.ToInt32(attribute);
				}
				attribute = xPathNodeIterator.Current.GetAttribute("id_acct", "");
				if (attribute.Length > 0)
				{
					xmlPacketIdentity.id_acct = Convert.ToInt32(attribute);
				}
				attribute = xPathNodeIterator.Current.GetAttribute("use_signature", "");
				if (attribute.Length > 0)
				{
					// Any non-empty value other than 0 turns the flag on, so use_signature="1" or
					// "yes" gives true and "0" gives false. An absent attribute leaves the flag
					// false.
					xmlPacketIdentity.use_signature = (string.Compare(xPathNodeIterator.Current.GetAttribute("use_signature", ""), "0", true, System.Globalization.CultureInfo.InvariantCulture) != 0);
				}
                attribute = xPathNodeIterator.Current.GetAttribute("html_signature", "");
                if (attribute.Length > 0)
                {
                    // The signature format follows the same rule: a value other than "0" picks
                    // Html and "0" picks Plain. A missing attribute leaves the field at its enum
                    // default.
                    xmlPacketIdentity.signature_type = (string.Compare(xPathNodeIterator.Current.GetAttribute("html_signature", ""), "0", true, System.Globalization.CultureInfo.InvariantCulture) != 0) ? SignatureType.Html : SignatureType.Plain;
                }
                XPathNodeIterator xPathNodeIterator2 = xPathNodeIterator.Current.Select("email");
				if (xPathNodeIterator2.MoveNext())
				{
					xmlPacketIdentity.email = Utils.DecodeHtml(xPathNodeIterator2.Current.Value);
				}
				else
				{
					xmlPacketIdentity.email = string.Empty;
				}
				XPathNodeIterator xPathNodeIterator3 = xPathNodeIterator.Current.Select("name");
				if (xPathNodeIterator3.MoveNext())
				{
					xmlPacketIdentity.friendly_nm = Utils.DecodeHtml(xPathNodeIterator3.Current.Value);
				}
				else
				{
					xmlPacketIdentity.friendly_nm = string.Empty;
				}
				XPathNodeIterator xPathNodeIterator4 = xPathNodeIterator.Current.Select("signature");
				if (xPathNodeIterator4.MoveNext())
				{
                    xmlPacketIdentity.signature = Utils.DecodeHtml(xPathNodeIterator4.Current.Value);
				}
				else
				{
					xmlPacketIdentity.signature = string.Empty;
				}
			}
			return xmlPacketIdentity;
		}
	}
}
