// Stand-in for the signing parts of NEACSignLib (PDF, XML and Office signatures), which can't be
// had: the members the program calls. PDF signatures are made and read with iText
// (iTextSharp.LGPLv2.Core) and BouncyCastle, timestamps asked of an RFC 3161 server; XML ones with
// System.Security.Cryptography.Xml; Office package signatures with System.IO.Compression and
// System.Security.Cryptography.Xml (the package signing of Mono's System.IO.Packaging is not
// implemented).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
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
        // showing SignatureText in FontFile and SignatureImage beside it (left, or right for the
        // right-side types; alone for the image-only types); a timestamp from
        // TimeStamping.ServerUrl when it is set ("TSAE01" when it answers no token).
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
                    appearance.ImageScale = -1;
                    appearance.Layer2Text = "";
                }
                else if (SignatureImageType == SignatureImageType.RightLogo || SignatureImageType == SignatureImageType.RightSide)
                {
                    // the text on the left half and the image on the right (iText puts its graphic on the left only)
                    iTextSharp.text.Rectangle box = appearance.Rect;
                    float half = box.Width / 2;
                    PdfTemplate layer = appearance.GetLayer(2);
                    image.ScaleToFit(half, box.Height);
                    image.SetAbsolutePosition(half + (half - image.ScaledWidth) / 2, (box.Height - image.ScaledHeight) / 2);
                    layer.AddImage(image);
                    Font font = appearance.Layer2Font ?? new Font();
                    if (FontSize <= 0) font.Size = PdfSignatureAppearance.FitText(font, appearance.Layer2Text, new iTextSharp.text.Rectangle(half - 4, box.Height - 4), 12, PdfWriter.RUN_DIRECTION_DEFAULT);
                    var column = new ColumnText(layer);
                    column.SetSimpleColumn(new Phrase(appearance.Layer2Text, font), 2, 2, half - 2, box.Height - 2, font.Size, Element.ALIGN_LEFT);
                    column.Go();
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
    // Package signatures of .docx/.xlsx/.pptx files, laid out as Open Packaging Conventions lay
    // them out (ECMA-376 part 2): an xmldsig part _xmlsignatures/sigN.xml, named by the origin part's
    // relationships, whose signed Object holds a Manifest with the SHA-256 digest of each part and
    // the signing time. Signed are all parts but [Content_Types].xml, the package relationships and
    // the signature parts, which a later signature changes; each digest is of the part's bytes
    // (relationship parts without OPC's relationship transform).
    public class OfficeSignature
    {
        private const string Ds = SignedXml.XmlDsigNamespaceUrl;
        private const string Mdssi = "http://schemas.openxmlformats.org/package/2006/digital-signature";
        private const string Rels = "http://schemas.openxmlformats.org/package/2006/relationships";
        private const string Types = "http://schemas.openxmlformats.org/package/2006/content-types";
        private const string Sha256 = "http://www.w3.org/2001/04/xmlenc#sha256";

        public X509Certificate2 DigitalSignatureCertificate { get; set; }

        public void ApplyDigitalSignature(string inputPath, string outputPath) =>
            File.WriteAllBytes(outputPath, ApplyDigitalSignature(File.ReadAllBytes(inputPath)));

        public byte[] ApplyDigitalSignature(byte[] document)
        {
            var output = new MemoryStream();
            output.Write(document, 0, document.Length);
            using (var zip = new ZipArchive(output, ZipArchiveMode.Update, true))
            {
                XmlDocument types = Read(zip, "[Content_Types].xml");
                var doc = new XmlDocument { PreserveWhitespace = true };
                var signedXml = new SignedXml(doc) { SigningKey = DigitalSignatureCertificate.PrivateKey };
                signedXml.Signature.Id = "idPackageSignature";
                signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
                XmlElement manifest = doc.CreateElement("Manifest", Ds);
                foreach (ZipArchiveEntry part in zip.Entries.Where(e => IsSigned(e.FullName)).ToList())
                {
                    XmlElement reference = Add(manifest, "Reference", Ds, null);
                    reference.SetAttribute("URI", "/" + part.FullName + "?ContentType=" + ContentType(types, part.FullName));
                    Add(reference, "DigestMethod", Ds, null).SetAttribute("Algorithm", Sha256);
                    Add(reference, "DigestValue", Ds, Digest(part));
                }
                XmlElement properties = doc.CreateElement("SignatureProperties", Ds);
                XmlElement property = Add(properties, "SignatureProperty", Ds, null);
                property.SetAttribute("Id", "idSignatureTime");
                property.SetAttribute("Target", "#idPackageSignature");
                XmlElement time = Add(property, "mdssi:SignatureTime", Mdssi, null);
                Add(time, "mdssi:Format", Mdssi, "YYYY-MM-DDThh:mm:ssTZD");
                Add(time, "mdssi:Value", Mdssi, DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"));
                var content = doc.CreateDocumentFragment();
                content.AppendChild(manifest);
                content.AppendChild(properties);
                signedXml.AddObject(new DataObject { Id = "idPackageObject", Data = content.ChildNodes });
                signedXml.AddReference(new Reference("#idPackageObject") { Type = "http://www.w3.org/2000/09/xmldsig#Object", DigestMethod = Sha256 });
                signedXml.KeyInfo = new KeyInfo();
                signedXml.KeyInfo.AddClause(new KeyInfoX509Data(DigitalSignatureCertificate));
                signedXml.ComputeSignature();
                doc.AppendChild(doc.ImportNode(signedXml.GetXml(), true));

                string name = "sig" + (SignatureParts(zip).Count + 1) + ".xml";
                Write(zip, "_xmlsignatures/" + name, doc);
                if (zip.GetEntry("_xmlsignatures/origin.sigs") == null)
                {
                    zip.CreateEntry("_xmlsignatures/origin.sigs");
                    AddRelationship(zip, "_rels/.rels", "origin", "_xmlsignatures/origin.sigs");
                    XmlElement origin = Add(types.DocumentElement, "Default", Types, null);
                    origin.SetAttribute("Extension", "sigs");
                    origin.SetAttribute("ContentType", "application/vnd.openxmlformats-package.digital-signature-origin");
                }
                AddRelationship(zip, "_xmlsignatures/_rels/origin.sigs.rels", "signature", name);
                XmlElement type = Add(types.DocumentElement, "Override", Types, null);
                type.SetAttribute("PartName", "/_xmlsignatures/" + name);
                type.SetAttribute("ContentType", "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml");
                Write(zip, "[Content_Types].xml", types);
            }
            return output.ToArray();
        }

        public int GetNumberOfSignatures(string path)
        {
            using (ZipArchive zip = ZipFile.OpenRead(path)) return SignatureParts(zip).Count;
        }

        public X509Certificate2 GetDigitalSignatureCertificate(string path, int index)
        {
            using (ZipArchive zip = ZipFile.OpenRead(path)) return Certificate(Load(Part(zip, index)));
        }

        // "Success" when the signature value checks out with its certificate and every part of its
        // manifest still has the digest it had.
        public string VerifyDigitalSignature(string path, int index)
        {
            using (ZipArchive zip = ZipFile.OpenRead(path))
            {
                XmlDocument doc = Part(zip, index);
                SignedXml signedXml = Load(doc);
                if (!signedXml.CheckSignature(Certificate(signedXml), true)) return "InvalidSignature";
                foreach (XmlElement reference in doc.GetElementsByTagName("Reference", Ds).Cast<XmlElement>().Where(r => r.ParentNode.LocalName == "Manifest"))
                {
                    ZipArchiveEntry part = zip.GetEntry(reference.GetAttribute("URI").Split('?')[0].TrimStart('/'));
                    if (part == null || Digest(part) != reference["DigestValue", Ds].InnerText) return "InvalidDigest";
                }
                return "Success";
            }
        }

        public string GetDateSign(string path, int index)
        {
            using (ZipArchive zip = ZipFile.OpenRead(path))
            {
                string value = Part(zip, index).GetElementsByTagName("Value", Mdssi)[0].InnerText;
                return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal).ToLocalTime().ToString();
            }
        }

        private static bool IsSigned(string name) =>
            name != "[Content_Types].xml" && name != "_rels/.rels" && !name.StartsWith("_xmlsignatures/") && !name.EndsWith("/");

        // The signature parts in the order of the origin part's relationships (1-based index).
        private static List<string> SignatureParts(ZipArchive zip)
        {
            if (zip.GetEntry("_xmlsignatures/_rels/origin.sigs.rels") == null) return new List<string>();
            return Read(zip, "_xmlsignatures/_rels/origin.sigs.rels").GetElementsByTagName("Relationship", Rels).Cast<XmlElement>()
                .Where(r => r.GetAttribute("Type").EndsWith("/digital-signature/signature"))
                .Select(r => "_xmlsignatures/" + r.GetAttribute("Target").TrimStart('/').Replace("_xmlsignatures/", "")).ToList();
        }

        private static XmlDocument Part(ZipArchive zip, int index) => Read(zip, SignatureParts(zip)[index - 1]);

        private static SignedXml Load(XmlDocument doc)
        {
            var signedXml = new SignedXml(doc);
            signedXml.LoadXml(doc.DocumentElement);
            return signedXml;
        }

        private static X509Certificate2 Certificate(SignedXml signedXml) =>
            signedXml.KeyInfo.OfType<KeyInfoX509Data>().SelectMany(d => d.Certificates.Cast<System.Security.Cryptography.X509Certificates.X509Certificate>())
                .Select(c => new X509Certificate2(c)).First();

        private static string ContentType(XmlDocument types, string part)
        {
            var entries = types.DocumentElement.ChildNodes.OfType<XmlElement>().ToList();
            XmlElement over = entries.FirstOrDefault(e => e.LocalName == "Override" && string.Equals(e.GetAttribute("PartName"), "/" + part, StringComparison.OrdinalIgnoreCase));
            XmlElement dflt = entries.FirstOrDefault(e => e.LocalName == "Default" && string.Equals(e.GetAttribute("Extension"), Path.GetExtension(part).TrimStart('.'), StringComparison.OrdinalIgnoreCase));
            return (over ?? dflt)?.GetAttribute("ContentType");
        }

        private static string Digest(ZipArchiveEntry part)
        {
            using (Stream stream = part.Open())
            using (var sha = System.Security.Cryptography.SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(stream));
        }

        private static void AddRelationship(ZipArchive zip, string relsPart, string type, string target)
        {
            XmlDocument rels;
            if (zip.GetEntry(relsPart) != null) rels = Read(zip, relsPart);
            else
            {
                rels = new XmlDocument { PreserveWhitespace = true };
                rels.AppendChild(rels.CreateElement("Relationships", Rels));
            }
            var ids = rels.DocumentElement.ChildNodes.OfType<XmlElement>().Select(e => e.GetAttribute("Id")).ToList();
            int n = 1;
            while (ids.Contains("rId" + n)) n++;
            XmlElement relationship = Add(rels.DocumentElement, "Relationship", Rels, null);
            relationship.SetAttribute("Id", "rId" + n);
            relationship.SetAttribute("Type", "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/" + type);
            relationship.SetAttribute("Target", target);
            Write(zip, relsPart, rels);
        }

        private static XmlElement Add(XmlNode parent, string name, string ns, string text)
        {
            XmlElement element = (parent.OwnerDocument ?? (XmlDocument)parent).CreateElement(name, ns);
            if (text != null) element.InnerText = text;
            parent.AppendChild(element);
            return element;
        }

        private static XmlDocument Read(ZipArchive zip, string name)
        {
            var doc = new XmlDocument { PreserveWhitespace = true };
            using (Stream stream = zip.GetEntry(name).Open()) doc.Load(stream);
            return doc;
        }

        private static void Write(ZipArchive zip, string name, XmlDocument doc)
        {
            zip.GetEntry(name)?.Delete();
            using (Stream stream = zip.CreateEntry(name).Open()) doc.Save(stream);
        }
    }
}
