/*
 * Describes the XML layout of a signer profile for XmlSerializer: a SignerProfile root holding a
 * DefaultSigner attribute and repeated Template elements, each read into an nTemplate.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace dalbeLix.Common
{
    public class nTemplate
    {
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }
        [XmlAttribute(AttributeName = "AppearanceMode")]
        public string AppearanceMode { get; set; }
        /// <summary>
        /// Unlike the other members, SPosition and Base64Images are child elements, not attributes.
        /// The XML names come from ElementName, so renaming the property leaves the file format
        /// unchanged.
        /// </summary>
        [XmlElement(ElementName = "SPosition")]
        public string Position { get; set; }
        [XmlAttribute(AttributeName = "OrgProfile")]
        public string OrgProfile { get; set; }
        [XmlAttribute(AttributeName = "SLabel")]
        public string SLabel { get; set; }
        [XmlAttribute(AttributeName = "SEmail")]
        public string SEmail { get; set; }
        [XmlAttribute(AttributeName = "SOrg")]
        public string SOrg { get; set; }
        [XmlAttribute(AttributeName = "SUnit")]
        public string SUnit { get; set; }
        /// <summary>
        /// The XML attribute is lowercase sTime, and XmlSerializer matches names case-sensitively,
        /// so an attribute spelled STime would not bind.
        /// </summary>
        [XmlAttribute(AttributeName = "sTime")]
        public string STime { get; set; }
        [XmlElement(ElementName = "Base64Images")]
        public string Base64Images { get; set; }
    }

    [XmlRoot(ElementName = "SignerProfile")]
    public class SignerProfile
    {
        [XmlAttribute(AttributeName = "DefaultSigner")]
        public string DefaultSigner { get; set; }
        /// <summary>
        /// XmlElement on the list puts Template elements directly under SignerProfile, with no
        /// wrapping element.
        /// </summary>
        [XmlElement(ElementName = "Template")]
        public List<nTemplate> Template { get; set; }
    }
}
