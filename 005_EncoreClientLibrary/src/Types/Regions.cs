using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// The versioned set of service regions, stored as XML in the "Regions" mail setting. A set is
    /// only replaced by one with a higher Version.
    /// </summary>
    [DataContract]
    public class Regions
    {
        /// <summary>
        /// Version of the built-in set; raise it whenever the defaults below change.
        /// </summary>
        private const int DefaultVersion = 1;

        [DataMember]
        public int Version { get; set; }
        [DataMember]
        public List<Region> RegionList { get; set; } = new List<Region>();

        /// <summary>
        /// One region holding the shore server address of the default "IPAddresses" setting.
        /// </summary>
        public static Regions GetDefaultRegions()
        {
            Regions regions = new Regions { Version = DefaultVersion };
            Region region = new Region();
            region.IPAddresses.Add("203.0.113.66");
            regions.RegionList.Add(region);
            return regions;
        }

        /// <summary>
        /// An XML fragment without declaration, so it can be placed into InnerXml.
        /// </summary>
        public string SaveToString()
        {
            XmlSerializer xmlSerializer = new XmlSerializer(GetType());
            using StringWriter stringWriter = new StringWriter();
            using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                xmlSerializer.Serialize(xmlWriter, this);
            }
            return stringWriter.ToString();
        }

        /// <summary>
        /// Text that does not hold a Regions document gives an empty set of version 0, which any
        /// stored or default set replaces.
        /// </summary>
        public static Regions LoadFromString(string readingString)
        {
            try
            {
                using StringReader stringReader = new StringReader(readingString);
                return (Regions)new XmlSerializer(typeof(Regions)).Deserialize(stringReader);
            }
            catch
            {
                return new Regions();
            }
        }
    }

    [DataContract]
    public class Region
    {
        [DataMember]
        public List<string> IPAddresses { get; set; } = new List<string>();
    }
}
