/*
 * Holds an OSM document's nodes, ways and relations, each indexed by its id attribute.
 * OSMRawDataParser builds the three dictionaries by loading the XML text separately for each
 * element name and keeping the first element seen for each id.
 */
using System.Collections.Generic;
using System.Xml;

namespace meldefen.Mapping.OSM
{

    public class OSMRawData
    {
        public System.Collections.Generic.Dictionary<string, System.Xml.XmlNode> nodes;
        public System.Collections.Generic.Dictionary<string, System.Xml.XmlNode> ways;
        public System.Collections.Generic.Dictionary<string, System.Xml.XmlNode> relations;
        /// <summary>
        /// A null dictionary throws ArgumentNullException naming that parameter, so a constructed
        /// instance always holds all three.
        /// </summary>
        public OSMRawData(System.Collections.Generic.Dictionary<string, System.Xml.XmlNode> nodes, System.Collections.Generic.Dictionary<string, System.Xml.XmlNode> ways, System.Collections.Generic.Dictionary<string, System.Xml.XmlNode> relations)
        {
            this.nodes = nodes ?? throw new System.ArgumentNullException("nodes");
            this.ways = ways ?? throw new System.ArgumentNullException("ways");
            this.relations = relations ?? throw new System.ArgumentNullException("relations");
        }
    }

    public class OSMRawDataParser
    {

        public OSMRawDataParser()
        {

        }

        public OSMRawData ParseOSMFile(UnityEngine.TextAsset osmXMLFile)
        {
            var nodes = GetDictionaryFromOSMFile(osmXMLFile, "node");
            var ways = GetDictionaryFromOSMFile(osmXMLFile, "way");
            var relations = GetDictionaryFromOSMFile(osmXMLFile, "relation");

            return new OSMRawData(nodes, ways, relations);
        }

        /// <summary>
        /// GetElementsByTagName matches the name anywhere in the document, in document order. An
        /// element without an id attribute makes the lookup below throw.
        /// </summary>
        private Dictionary<string, XmlNode> GetDictionaryFromOSMFile(UnityEngine.TextAsset osmXMLFile, string tagName)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            Dictionary<string, XmlNode> response = new Dictionary<string, XmlNode>();

            doc.LoadXml(osmXMLFile.text);
            int i = 0;
            foreach (XmlNode n in doc.GetElementsByTagName(tagName))
            {
                // gets '.Attributes' so we get a list of things like id, lat, lon, version, user, uid, timestamp,
                var id = n.Attributes["id"].Value;
                // A repeated id keeps the first element, and later ones are ignored rather than
                // making Add throw.
                if (!response.ContainsKey(id))
                {
                    response.Add(id, n);

                    i++;
                }
            }

            return response;
        }
    }
}
