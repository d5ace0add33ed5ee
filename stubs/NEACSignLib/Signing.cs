// Stand-in for the signing parts of NEACSignLib (PDF, XML and Office signatures), which can't be
// had: the members the program calls, for the certificate part to build on. The signing and the
// reading of signatures are not done here yet; each such call says so.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;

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

        public void LoadPdfDocument(byte[] pdf) { document = pdf; }

        public void LoadPdfDocument(string path) { document = System.IO.File.ReadAllBytes(path); }

        public byte[] ApplyDigitalSignature() => ApplyDigitalSignature(null);

        public byte[] ApplyDigitalSignature(string fieldName)
        {
            throw new NotSupportedException("PDF signing is not in this stand-in yet");
        }
    }
}

namespace NEACSignLib.Xml
{
    public class XmlSignatureSha256
    {
        public int GetNumberOfSignatures(string path) => throw new NotSupportedException("XML signatures are not read by this stand-in yet");

        public List<X509Certificate2> GetDigitalSignatureCertificateList(string path) => throw new NotSupportedException("XML signatures are not read by this stand-in yet");

        public bool VerifyDigitalSignature(string path, X509Certificate2 cert) => throw new NotSupportedException("XML signatures are not read by this stand-in yet");
    }

    public class XmlSignature
    {
        public XmlSignature(string tag) { }

        public X509Certificate2 DigitalSignatureCertificate { get; set; }

        public void ApplyDigitalSignature(string inputPath, string outputPath) => throw new NotSupportedException("XML signing is not in this stand-in yet");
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
