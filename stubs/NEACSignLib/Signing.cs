// Stand-in for the signing parts of NEACSignLib (PDF, XML and Office signatures), which can't be
// had: the members the program calls. PDF signatures are made and read with iText
// (iTextSharp.LGPLv2.Core) and BouncyCastle, timestamps asked of an RFC 3161 server; XML ones with
// System.Security.Cryptography.Xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Rectangle = System.Drawing.Rectangle;
using X509Certificate2 = System.Security.Cryptography.X509Certificates.X509Certificate2;

namespace NEACSignLib.Pdf
{
    public enum SignatureImageType { ImageAndDescription, OnlyImage, OnlyFakeImage, RightSide, FullPage, LeftLogo, RightLogo }

    public enum PadesLtvLevel { None }

    public enum PdfSignatureStandard { Pkcs7, PAdES_BES, PAdES }

    public class TimeStamping
    {
        public Uri ServerUrl { get; set; }
    }

    public class TimestampInfo
    {
        public X509Certificate2 TsaCertificate { get; set; }
    }

    public class PdfSignatureInfo
    {
        public string SignatureName { get; set; }
        public DateTime SignatureTime { get; set; }
        public bool SignatureIsValid { get; set; }
        public X509Certificate2 SignatureCertificate { get; set; }
        public bool SignatureIsTimestamped { get; set; }
        public TimestampInfo TimestampInfo { get; set; }
    }

    public class DocumentProperties
    {
        public List<PdfSignatureInfo> DigitalSignatures { get; } = new List<PdfSignatureInfo>();
    }

    public class PdfSignature
    {
        public X509Certificate2 DigitalSignatureCertificate { get; set; }
        public string FontFile { get; set; }
        public string SignatureText { get; set; }
        public int SignaturePage { get; set; }
        public float FontSize { get; set; }
        public bool SignatureAppearsOnAllPages { get; set; }
        public Rectangle SignatureAdvancedPosition { get; set; }
        public byte[] SignatureImage { get; set; }
        public SignatureImageType SignatureImageType { get; set; }
        public HashAlgorithm HashAlgorithm { get; set; }
        public PadesLtvLevel PadesLtvLevel { get; set; }
        public PdfSignatureStandard SignatureStandard { get; set; }
        public TimeStamping TimeStamping { get; } = new TimeStamping();
        public DocumentProperties DocumentProperties { get; private set; } = new DocumentProperties();

        private byte[] document;

        public void LoadPdfDocument(byte[] pdf)
        {
            document = pdf;
            DocumentProperties = new DocumentProperties();
            var reader = new PdfReader(pdf);
            AcroFields fields = reader.AcroFields;
            foreach (string name in fields.GetSignatureNames())
            {
                PdfPkcs7 pkcs7 = fields.VerifySignature(name);
                var info = new PdfSignatureInfo
                {
                    SignatureName = name,
                    SignatureCertificate = new X509Certificate2(pkcs7.SigningCertificate.GetEncoded()),
                    SignatureIsValid = pkcs7.Verify(),
                    SignatureTime = pkcs7.SignDate,
                };
                TimeStampToken token = pkcs7.TimeStampToken;
                if (token != null)
                {
                    // the token's own signature with the TSA certificate it carries, and its imprint
                    // of this signature
                    var tsa = token.GetCertificates().EnumerateMatches(token.SignerID).FirstOrDefault();
                    token.Validate(tsa);
                    info.SignatureIsTimestamped = pkcs7.VerifyTimestampImprint();
                    info.SignatureTime = token.TimeStampInfo.GenTime.ToLocalTime();
                    info.TimestampInfo = new TimestampInfo { TsaCertificate = new X509Certificate2(tsa.GetEncoded()) };
                }
                DocumentProperties.DigitalSignatures.Add(info);
            }
            reader.Close();
        }

        public void LoadPdfDocument(string path) { LoadPdfDocument(System.IO.File.ReadAllBytes(path)); }

        public byte[] ApplyDigitalSignature() => ApplyDigitalSignature(null);

        // A detached CMS signature (CAdES for the PAdES standards) of SHA-256, added as an
        // incremental update so earlier signatures stay valid: in the named field, else in a new
        // one at SignatureAdvancedPosition (PDF points, origin bottom left) of SignaturePage,
        // showing SignatureText in FontFile and SignatureImage beside it (or alone for the image
        // types); a timestamp from TimeStamping.ServerUrl when it is set ("TSAE01" when it answers
        // no token).
        public byte[] ApplyDigitalSignature(string fieldName)
        {
            var reader = new PdfReader(document);
            var output = new MemoryStream();
            PdfStamper stamper = PdfStamper.CreateSignature(reader, output, '\0', null, true);
            PdfSignatureAppearance appearance = stamper.SignatureAppearance;
            if (!string.IsNullOrEmpty(fieldName))
                appearance.SetVisibleSignature(fieldName);
            else
            {
                Rectangle r = SignatureAdvancedPosition;
                appearance.SetVisibleSignature(new iTextSharp.text.Rectangle(r.X, r.Y, r.X + r.Width, r.Y + r.Height), SignaturePage, null);
            }
            appearance.Acro6Layers = true;
            appearance.Layer2Text = SignatureText ?? "";
            if (!string.IsNullOrEmpty(FontFile))
                appearance.Layer2Font = new Font(BaseFont.CreateFont(FontFile, BaseFont.IDENTITY_H, BaseFont.EMBEDDED), FontSize > 0 ? FontSize : 0);
            appearance.Render = PdfSignatureAppearance.SignatureRender.Description;
            if (SignatureImage != null)
            {
                Image image = Image.GetInstance(SignatureImage);
                if (SignatureImageType == SignatureImageType.OnlyImage || SignatureImageType == SignatureImageType.OnlyFakeImage || SignatureImageType == SignatureImageType.FullPage)
                {
                    appearance.Image = image;
                    appearance.Layer2Text = "";
                }
                else
                {
                    appearance.SignatureGraphic = image;
                    appearance.Render = PdfSignatureAppearance.SignatureRender.GraphicAndDescription;
                }
            }
            var chain = new[] { new X509CertificateParser().ReadCertificate(DigitalSignatureCertificate.RawData) };
            ITsaClient tsa = TimeStamping.ServerUrl == null ? null : new TsaClient(TimeStamping.ServerUrl.AbsoluteUri);
            string hash = HashAlgorithm == HashAlgorithm.SHA1 ? "SHA-1" : "SHA-256";
            MakeSignature.SignDetached(appearance, new X509Certificate2Signature(DigitalSignatureCertificate, hash), chain, null, null, tsa, 0,
                SignatureStandard == PdfSignatureStandard.Pkcs7 ? CryptoStandard.Cms : CryptoStandard.Cades);
            return output.ToArray();
        }

        private sealed class TsaClient : ITsaClient
        {
            private readonly TsaClientBouncyCastle client;

            public TsaClient(string url) { client = new TsaClientBouncyCastle(url); }

            public int GetTokenSizeEstimate() => client.GetTokenSizeEstimate();

            public byte[] GetTimeStampToken(PdfPkcs7 caller, byte[] imprint)
            {
                try { return client.GetTimeStampToken(caller, imprint); }
                catch (Exception ex) { throw new Exception("TSAE01", ex); }
            }
        }
    }
}

namespace NEACSignLib.Xml
{
    // The XML signatures (xmldsig, System.Security.Cryptography.Xml) of a file: each one's
    // certificate is the one its KeyInfo carries.
    public class XmlSignatureSha256
    {
        public int GetNumberOfSignatures(string path) => Signatures(Load(path)).Count;

        public List<X509Certificate2> GetDigitalSignatureCertificateList(string path)
        {
            XmlDocument doc = Load(path);
            return Signatures(doc).Select(s => Certificate(Read(doc, s))).ToList();
        }

        // True when a signature by this certificate checks out: its references' digests and its
        // signature value with the certificate's key.
        public bool VerifyDigitalSignature(string path, X509Certificate2 cert)
        {
            XmlDocument doc = Load(path);
            return Signatures(doc).Select(s => Read(doc, s))
                .Any(s => Certificate(s)?.Thumbprint == cert.Thumbprint && s.CheckSignature(cert, true));
        }

        internal static XmlDocument Load(string path)
        {
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.Load(path);
            return doc;
        }

        private static List<XmlElement> Signatures(XmlDocument doc) =>
            doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl).Cast<XmlElement>().ToList();

        private static SignedXml Read(XmlDocument doc, XmlElement signature)
        {
            var signedXml = new SignedXml(doc);
            signedXml.LoadXml(signature);
            return signedXml;
        }

        private static X509Certificate2 Certificate(SignedXml signature) =>
            signature.KeyInfo.OfType<KeyInfoX509Data>().SelectMany(d => d.Certificates.Cast<System.Security.Cryptography.X509Certificates.X509Certificate>())
                .Select(c => new X509Certificate2(c)).FirstOrDefault();
    }

    // An enveloped signature (RSA-SHA256) of the whole document, put as the last child of the first
    // element named by the tag (empty: the root element).
    public class XmlSignature
    {
        private readonly string tag;

        public XmlSignature(string tag) { this.tag = tag; }

        public X509Certificate2 DigitalSignatureCertificate { get; set; }

        public void ApplyDigitalSignature(string inputPath, string outputPath)
        {
            XmlDocument doc = XmlSignatureSha256.Load(inputPath);
            var signedXml = new SignedXml(doc) { SigningKey = DigitalSignatureCertificate.PrivateKey };
            signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            var reference = new Reference("") { DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256" };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signedXml.AddReference(reference);
            signedXml.KeyInfo = new KeyInfo();
            signedXml.KeyInfo.AddClause(new KeyInfoX509Data(DigitalSignatureCertificate));
            signedXml.ComputeSignature();
            XmlNode parent = string.IsNullOrEmpty(tag) ? doc.DocumentElement : doc.GetElementsByTagName(tag)[0];
            parent.AppendChild(doc.ImportNode(signedXml.GetXml(), true));
            doc.Save(outputPath);
        }
    }
}

namespace NEACSignLib.Office
{
    public class OfficeSignature
    {
        public X509Certificate2 DigitalSignatureCertificate { get; set; }

        public byte[] ApplyDigitalSignature(byte[] document) => throw new NotSupportedException("Office signing is not in this stand-in yet");

        public void ApplyDigitalSignature(string inputPath, string outputPath) => throw new NotSupportedException("Office signing is not in this stand-in yet");

        public int GetNumberOfSignatures(string path) => throw new NotSupportedException("Office signatures are not read by this stand-in yet");

        public X509Certificate2 GetDigitalSignatureCertificate(string path, int index) => throw new NotSupportedException("Office signatures are not read by this stand-in yet");

        public string VerifyDigitalSignature(string path, int index) => throw new NotSupportedException("Office signatures are not read by this stand-in yet");

        public string GetDateSign(string path, int index) => throw new NotSupportedException("Office signatures are not read by this stand-in yet");
    }
}
