/*
 * An abstract base for XML digital signature variants. Subclasses supply a display name and a
 * signing routine, while verification is shared here. A signed document arrives as a string or
 * stream and is parsed. Its first Signature element is then checked against the certificate
 * carried in its own KeyInfo.
 */
using System;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.IO;
using System.Text;

namespace CA
{
    public abstract class BaseXmlDsig
    {
        /// <summary>
        /// Gets the name of the given signature type.
        /// </summary>
        abstract public String Name { get; }

        /// <summary>
        /// Signs the specified Xml document
        /// </summary>
        abstract public String SignXml(XmlDocument Document, X509Certificate2 cer, string tagContaint);

        /// <summary>
        /// Checks if the Signing is verified
        /// </summary>
        public bool VerifyXml(String SignedXmlDocumentString)
        {
            byte[] bytesXmlString = Encoding.UTF8.GetBytes(SignedXmlDocumentString);
            using (MemoryStream stream = new MemoryStream(bytesXmlString))
            {
                return VerifyXmlFromStream(stream);
            }
        }

        public bool VerifyXmlFromStream(Stream SignedXmlDocumentStream)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Whitespace is kept as written so that the canonical bytes, and therefore the
            // digests, match those computed at signing.
            xmlDoc.PreserveWhitespace = true;
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(SignedXmlDocumentStream);

            SignedXml signedXml = new SignedXml(xmlDoc);

            XmlNode nodeSignature = xmlDoc.GetElementsByTagName("Signature")[0];

            signedXml.LoadXml((XmlElement)nodeSignature);

            X509Certificate2 cer = null;
            // If several X509 data clauses hold certificates, the last one wins; with none, cer
            // stays null.
            foreach (KeyInfoClause kic in signedXml.KeyInfo)
            {
                if (kic is KeyInfoX509Data)
                    if (((KeyInfoX509Data)kic).Certificates.Count > 0)
                        cer = (X509Certificate2)((KeyInfoX509Data)kic).Certificates[0];
            }

            // Passing false makes the framework check the certificate as well as the signature
            // value.
            return signedXml.CheckSignature(cer, false);
        }
    }
}
