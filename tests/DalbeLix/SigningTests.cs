using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using dalbeLix.UC;
using iTextSharp.text.pdf;
using Newtonsoft.Json.Linq;
using Stubs;
using Xunit;

namespace Tests.DalbeLix
{
    // The signing routes of SignHost (signpdf, signxml, signooxml) as Main starts dalbeLix, with the PDF
    // timestamp from the stand-in TSA that tsa.xml names, and uc_sign's check of what they signed.
    public class SigningTests : IClassFixture<DalbeLixApp>
    {
        readonly DalbeLixApp app;

        public SigningTests(DalbeLixApp app)
        {
            this.app = app;
        }

        async Task<JObject> Post(string route, object body)
        {
            HttpResponseMessage response = await app.Http.PostAsync(route, new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        void UseTsa(string use, string url) =>
            File.WriteAllText(app.UserFile(Path.Combine("config", "TSA", "tsa.xml")), $"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<SignTSA>\n  <use>{use}</use>\n  <url>{url}</url>\n</SignTSA>");

        // A one-page A4 PDF with a line of text.
        static byte[] Pdf()
        {
            string text = "BT /F1 24 Tf 72 760 Td (To khai thue) Tj ET";
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                $"<< /Length {text.Length} >>\nstream\n{text}\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = objects.Select((o, i) => { int at = pdf.Length; pdf.Append($"{i + 1} 0 obj\n{o}\nendobj\n"); return at; }).ToList();
            int xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (int at in offsets) pdf.Append($"{at:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        // A Word document of one paragraph: content types, package relationships and the body part.
        internal static byte[] Docx(string text)
        {
            var docx = new MemoryStream();
            using (var zip = new ZipArchive(docx, ZipArchiveMode.Create))
            {
                void Part(string name, string xml) { using (var w = new StreamWriter(zip.CreateEntry(name).Open())) w.Write(xml); }
                Part("[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                Part("_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                Part("word/document.xml", $"<?xml version=\"1.0\" encoding=\"UTF-8\"?><w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:p><w:r><w:t>{text}</w:t></w:r></w:p></w:body></w:document>");
            }
            return docx.ToArray();
        }

        async Task<byte[]> SignOffice(X509Certificate2 cert, byte[] document)
        {
            JObject signed = await Post("api/HubClient/signooxml", new { serinumber = cert.SerialNumber, dataFile = Convert.ToBase64String(document) });
            Assert.Equal(200, (int)signed["status"]);
            return Convert.FromBase64String((string)signed["data"]);
        }

        internal const string Declaration = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<HSoThueDTu xmlns=\"http://kekhaithue.gdt.gov.vn/TKhaiThue\"><HSoKhaiThue><TTinChung><MST>0100000001</MST></TTinChung></HSoKhaiThue></HSoThueDTu>";

        async Task<byte[]> SignPdf(X509Certificate2 cert, string tsaUse, string tsaUrl, string filePath = null)
        {
            UseTsa(tsaUse, tsaUrl);
            JObject signed = await Post("api/HubClient/signpdf", new
            {
                serinumber = cert.SerialNumber,
                dataFile = filePath == null ? Convert.ToBase64String(Pdf()) : null,
                filePath,
                sig = new[] { new { type = 0, info = "Người ký: Test Signer", page = 1, x = 300, y = 100, w = 200, h = 80 } }
            });
            Assert.Equal(200, (int)signed["status"]);
            return Convert.FromBase64String((string)signed["data"]);
        }

        async Task<string> SignXml(X509Certificate2 cert)
        {
            JObject signed = await Post("api/HubClient/signxml", new
            {
                serinumber = cert.SerialNumber,
                dataFile = Convert.ToBase64String(Encoding.UTF8.GetBytes(Declaration)),
                dataBV = new[] { "HSoKhaiThue" },
                cks = "HSoThueDTu/CKyDTu"
            });
            Assert.Equal(200, (int)signed["status"]);
            return Encoding.UTF8.GetString(Convert.FromBase64String((string)signed["data"]));
        }

        [Fact]
        public async Task signpdf_signs_the_pdf_in_the_box_of_sig_and_timestamps_it_when_tsa_xml_says_so()
        {
            X509Certificate2 cert = app.ImportCertificate();
            try
            {
                using (var tsa = new TsaServer())
                {
                    var reader = new PdfReader(await SignPdf(cert, "0", tsa.Url));
                    string name = Assert.Single(reader.AcroFields.GetSignatureNames());
                    PdfPkcs7 signature = reader.AcroFields.VerifySignature(name);
                    Assert.True(signature.Verify());
                    Assert.Equal(cert.RawData, signature.SigningCertificate.GetEncoded());
                    Assert.Null(signature.TimeStampToken);
                    Assert.Equal(new[] { 1f, 300, 100, 500, 180 }, reader.AcroFields.GetFieldPositions(name));

                    string file = Path.Combine(Suite.NewFolder(), "to khai.pdf");
                    File.WriteAllBytes(file, Pdf());
                    reader = new PdfReader(await SignPdf(cert, "1", tsa.Url, file));
                    signature = reader.AcroFields.VerifySignature(reader.AcroFields.GetSignatureNames().Single());
                    Assert.True(signature.Verify());
                    Assert.True(signature.VerifyTimestampImprint());
                    Assert.Equal(tsa.Certificate, signature.TimeStampToken.GetCertificates().EnumerateMatches(signature.TimeStampToken.SignerID).Single());
                }
            }
            finally
            {
                app.RemoveCertificates();
            }
        }

        [Fact]
        public async Task signpdf_answers_301_for_an_unknown_certificate_and_500_for_a_file_that_is_no_pdf_or_a_tsa_that_does_not_answer()
        {
            X509Certificate2 cert = app.ImportCertificate();
            try
            {
                UseTsa("0", "");
                var sig = new[] { new { type = 0, info = "x", page = 1, x = 10, y = 10, w = 100, h = 50 } };
                JObject unknown = await Post("api/HubClient/signpdf", new { serinumber = "0102030405", dataFile = Convert.ToBase64String(Pdf()), sig });
                Assert.Equal(301, (int)unknown["status"]);
                Assert.Equal("Không tìm thấy chứng thư số với serinumber:0102030405", (string)unknown["message"]);

                JObject notPdf = await Post("api/HubClient/signpdf", new { serinumber = cert.SerialNumber, dataFile = Convert.ToBase64String(Encoding.UTF8.GetBytes("not a pdf")), sig });
                Assert.Equal(500, (int)notPdf["status"]);

                var closed = new TcpListener(IPAddress.Loopback, 0);
                closed.Start();
                int port = ((IPEndPoint)closed.LocalEndpoint).Port;
                closed.Stop();
                UseTsa("1", $"http://127.0.0.1:{port}/");
                JObject noTsa = await Post("api/HubClient/signpdf", new { serinumber = cert.SerialNumber, dataFile = Convert.ToBase64String(Pdf()), sig });
                Assert.Equal(500, (int)noTsa["status"]);
                Assert.Contains("TSAE01", File.ReadAllText(app.UserFile("Log.txt")));
            }
            finally
            {
                UseTsa("0", "");
                app.RemoveCertificates();
            }
        }

        [Fact]
        public async Task signxml_signs_the_tag_into_its_container_with_the_signing_time()
        {
            X509Certificate2 cert = app.ImportCertificate();
            try
            {
                DateTime before = DateTime.Now.AddSeconds(-1);
                var doc = new XmlDocument { PreserveWhitespace = true };
                doc.LoadXml(await SignXml(cert));
                var signature = (XmlElement)doc.SelectSingleNode("/HSoThueDTu/CKyDTu/*[local-name()='Signature']");
                var signedXml = new SignedXml(doc);
                signedXml.LoadXml(signature);
                Assert.True(signedXml.CheckSignature(cert, true));
                Assert.Equal(new[] { "#ID-NODETOSIGN", "#ObjectCKyDTuID-NODETOSIGN" }, signedXml.SignedInfo.References.Cast<Reference>().Select(r => r.Uri));
                DateTime signingTime = DateTime.ParseExact(signature.SelectSingleNode(".//SigningTime").InnerText, "yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
                Assert.InRange(signingTime, before, DateTime.Now);
            }
            finally
            {
                app.RemoveCertificates();
            }
        }

        // uc_sign's check (the "Kiểm tra chữ ký" button) of the file it shows, as its tree lists it.
        static string[] Verify(string file)
        {
            using (var form = new Form())
            {
                // no file for the view's own loading when it shows (an Office file would open its preview)
                uc_sign.filePath = string.Empty;
                var view = new uc_sign();
                form.Controls.Add(view);
                form.Show();
                uc_sign.filePath = file;
                view.verifySignature();
                uc_sign.filePath = string.Empty;
                var tree = (TreeView)typeof(uc_sign).GetField("treeView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
                return Lines(tree.Nodes).ToArray();
            }
        }

        internal static System.Collections.Generic.IEnumerable<string> Lines(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(n => new[] { n.Text }.Concat(Lines(n.Nodes)));

        [Fact]
        public async Task uc_sign_lists_the_signatures_of_signed_pdf_xml_and_office_files_and_none_of_an_unsigned_file()
        {
            X509Certificate2 cert = app.ImportCertificate();
            try
            {
                string folder = Suite.NewFolder();
                string pdf = Path.Combine(folder, "signed.pdf"), xml = Path.Combine(folder, "signed.xml"), plain = Path.Combine(folder, "plain.pdf");
                using (var tsa = new TsaServer())
                    File.WriteAllBytes(pdf, await SignPdf(cert, "1", tsa.Url));
                File.WriteAllText(xml, await SignXml(cert));
                File.WriteAllBytes(plain, Pdf());

                string docx = Path.Combine(folder, "signed.docx"), altered = Path.Combine(folder, "altered.docx");
                File.WriteAllBytes(docx, await SignOffice(cert, Docx("Báo cáo")));
                File.Copy(docx, altered);
                using (var zip = new ZipArchive(File.Open(altered, FileMode.Open), ZipArchiveMode.Update))
                {
                    zip.GetEntry("word/document.xml").Delete();
                    using (var w = new StreamWriter(zip.CreateEntry("word/document.xml").Open())) w.Write("<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"/>");
                }

                string[] pdfTree = Verify(pdf);
                Assert.Equal("Kiểm tra chữ ký (1)", pdfTree[0]);
                Assert.Equal("Chữ ký 1: Ký bởi Test Signer", pdfTree[1]);
                Assert.Contains("Chữ ký số hợp lệ.", pdfTree);
                Assert.Contains("Chữ ký số có gắn dấu thời gian hợp lệ", pdfTree);
                // the test signer's certificate is its own issuer, trusted as a root by dalbeLix's user
                // but not by this one
                Assert.Contains("Chứng thư số của người ký không hợp lệ.", pdfTree);
                Assert.Contains("Chứng thư số của máy chủ gắn dấu thời gian", pdfTree);

                string[] xmlTree = Verify(xml);
                Assert.Equal(new[] { "Kiểm tra chữ ký (1)", "Chữ ký 1: Ký bởi Test Signer", "Chữ ký số hợp lệ." }, xmlTree.Take(3));
                File.WriteAllText(xml, File.ReadAllText(xml).Replace("0100000001", "0100000002"));
                Assert.Contains("Chữ ký số không hợp lệ.", Verify(xml));

                string[] docxTree = Verify(docx);
                Assert.Equal(new[] { "Kiểm tra chữ ký (1)", "Chữ ký 1: Ký bởi Test Signer", "Chữ ký số hợp lệ." }, docxTree.Take(3));
                Assert.Contains("Chữ ký số không hợp lệ.", Verify(altered));

                Assert.Equal(new[] { "Kiểm tra chữ ký (0)" }, Verify(plain));
            }
            finally
            {
                app.RemoveCertificates();
            }
        }

        // The organisation that a signature template shows, from a subject whose unit (OU=) stands
        // before it.
        [Fact]
        public void The_organisation_of_a_signer_is_its_O_and_not_the_unit_before_it() =>
            Assert.Equal("Suite", new global::dalbeLix.Helpers.nInfoCertificate().getOCertificate("CN=Test Signer, OU=Thuế, O=Suite, C=VN"));
    }
}
