/*
 * Builds an XML signature with the certificate's private key. KeyInfo gets the RSA public key plus
 * the certificate and its subject name, which lets the base class's VerifyXml find the certificate
 * again. The constructor flag decides whether an enveloped-signature transform is added to the
 * reference, and Name echoes that flag. Only the Signature element's XML is returned, optionally
 * wrapped in an element named by tagContaint.
 */
using System;
using System.Xml;
using System.Security.Cryptography.Xml;

namespace CA
{
    using System;
    using System.Xml;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Cryptography.Xml;

    public class XmlDsigEnveloping : BaseXmlDsig
    {
        private Boolean _c14;

        private Boolean c14
        {
            get
            {
                return _c14;
            }
            set
            {
                _c14 = value;
            }
        }

        public XmlDsigEnveloping(bool c14)
        {
            this.c14 = c14;
        }

        public override String Name
        {
            get { return String.Format("XmlDsigEnveloping {0} c14", c14 ? "with" : "without"); }
        }

        public override String SignXml(XmlDocument Document, X509Certificate2 cer, string tagContaint)
        {

            SignedXml signedXml = new SignedXml(Document);
            signedXml.SigningKey = cer.PrivateKey;

            KeyInfo keyInfo = new KeyInfo();
            // The cast expects the public key as an RSACryptoServiceProvider; other key types make
            // it throw.
            RSACryptoServiceProvider RSAKey = (RSACryptoServiceProvider)cer.PublicKey.Key;
            RSAKeyValue rsaKeyVal = new RSAKeyValue(RSAKey);
            keyInfo.AddClause(rsaKeyVal);

            KeyInfoX509Data keyInfoData = new KeyInfoX509Data(cer);
            string name = cer.SubjectName.Name;
            keyInfoData.AddSubjectName(name);
            keyInfo.AddClause(keyInfoData);
            signedXml.KeyInfo = keyInfo;
            DataObject dataObject = new DataObject();
            dataObject.Id = "NODE_TO_SIGN";

            Reference reference = new Reference();
            reference.Uri = "#_NODE_TO_SIGN";

            if (c14)
            {
                XmlDsigEnvelopedSignatureTransform envelopedSignature = new XmlDsigEnvelopedSignatureTransform(true);
                reference.AddTransform(envelopedSignature);
            }

            signedXml.AddReference(reference);
            signedXml.ComputeSignature();

            System.Xml.XmlElement xmlSignature = signedXml.GetXml();

            // Null or empty tagContaint returns the bare element; "Sig" gives <Sig><Signature
            // ...>...</Signature></Sig>.
            return string.IsNullOrEmpty(tagContaint) ? xmlSignature.OuterXml : string.Format("<{0}>{1}</{0}>", tagContaint, xmlSignature.OuterXml);
        }
    }
}
