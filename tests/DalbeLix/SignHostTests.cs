using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.DalbeLix
{
    // dalbeLix as Main starts it (DalbeLixApp) and the routes of SignHost that web pages call.
    public class SignHostTests : IClassFixture<DalbeLixApp>
    {
        readonly DalbeLixApp app;

        public SignHostTests(DalbeLixApp app)
        {
            this.app = app;
        }

        async Task<JObject> Post(string route, object body)
        {
            // A null body is sent as an empty string rather than JSON null, as a page calling
            // without arguments would.
            var content = new StringContent(body == null ? "" : JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await app.Http.PostAsync(route, content);
            // The routes report their outcome in the body's "status" field, so HTTP stays 200 even
            // for 404 and 500 answers.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public void Start_checks_for_updates_at_the_stand_in_seeds_the_user_folders_and_creates_the_database()
        {
            string log = File.ReadAllText(app.UserFile("Log.txt"));
            Assert.Contains("versionLastest:1.0.0.0", log);
            Assert.True(File.Exists(app.UserFile(Path.Combine("config", "Template", "profile.xml"))));
            Assert.True(File.Exists(app.UserFile(Path.Combine("config", "TSA", "tsa.xml"))));
            byte[] db = File.ReadAllBytes(app.UserFile("tctclient.db"));
            // A SQLite file starts with "SQLite format 3" followed by a NUL byte, so only the
            // first 15 bytes are compared.
            Assert.StartsWith("SQLite format 3", Encoding.ASCII.GetString(db, 0, 15));
            // SQLite keeps each table's CREATE statement as text inside the file, so a plain byte
            // search finds the schema.
            Assert.Contains("CREATE TABLE LogCheckAutoVerify", Encoding.ASCII.GetString(db));
        }

        [Fact]
        public async Task GetCert_lists_the_certificates_of_the_user_store_and_answers_status_0_when_there_is_none()
        {
            // The fixture is shared by every test in this class, so the store is emptied first.
            app.RemoveCertificates();
            JObject none = await Post("api/HubClient/GetCert", null);
            Assert.Equal(0, (int)none["status"]);
            // An empty store answers status 0 with null data, not an empty list.
            Assert.Equal(JTokenType.Null, none["data"].Type);

            X509Certificate2 cert = app.ImportCertificate();
            try
            {
                // The same route is also called with GET here.
                JObject listed = JObject.Parse(await app.Http.GetStringAsync("api/HubClient/GetCert"));
                Assert.Equal(200, (int)listed["status"]);
                JToken entry = Assert.Single(listed["data"]);
                Assert.Equal(cert.SerialNumber, (string)entry["serinumber"]);
                Assert.Contains("CN=Test Signer", (string)entry["subjectDN"]);
                // pemCert is the bare base64 of the DER bytes, with no PEM header lines.
                Assert.Equal(cert.RawData, Convert.FromBase64String((string)entry["pemCert"]));
                Assert.Equal(cert.NotAfter.ToString("yyyy-MM-dd HH:mm:ss"), (string)entry["validTo"]);
            }
            finally
            {
                app.RemoveCertificates();
            }
        }

        [Fact]
        public async Task SignHash_signs_each_hash_with_the_certificate_key_and_answers_404_for_an_unknown_serial_number()
        {
            X509Certificate2 cert = app.ImportCertificate();
            try
            {
                // The route signs the 32-byte digests as given without hashing them again, so
                // VerifyHash is used below.
                byte[][] hashes = { SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("to-khai-1")), SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("to-khai-2")) };
                JObject signed = await Post("api/HubClient/SignHash", new
                {
                    serinumber = cert.SerialNumber,
                    hash = hashes.Select((h, i) => new { Ma = "M" + i, DLieuHash = Convert.ToBase64String(h) }).ToArray()
                });
                Assert.Equal(200, (int)signed["status"]);
                JToken[] data = signed["data"].ToArray();
                Assert.Equal(2, data.Length);
                using (RSA key = cert.GetRSAPublicKey())
                    for (int i = 0; i < 2; i++)
                    {
                        // Answers keep the request order, and each echoes its Ma.
                        Assert.Equal("M" + i, (string)data[i]["Ma"]);
                        Assert.True(key.VerifyHash(hashes[i], Convert.FromBase64String((string)data[i]["CKy"]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
                    }

                JObject unknown = await Post("api/HubClient/SignHash", new { serinumber = "0102030405", hash = new[] { new { Ma = "M0", DLieuHash = Convert.ToBase64String(hashes[0]) } } });
                Assert.Equal(404, (int)unknown["status"]);
                Assert.Equal("Không tìm thấy CTS có serinumber 0102030405", (string)unknown["message"]);
                Assert.Equal(JTokenType.Null, unknown["data"].Type);

                // Bad base64 still returns HTTP 200, with status 500 in the body.
                JObject bad = await Post("api/HubClient/SignHash", new { serinumber = cert.SerialNumber, hash = new[] { new { Ma = "M0", DLieuHash = "not base64!" } } });
                Assert.Equal(500, (int)bad["status"]);
                Assert.Equal(JTokenType.Null, bad["data"].Type);
            }
            finally
            {
                app.RemoveCertificates();
            }
        }

        [Fact]
        public async Task A_page_of_another_origin_gets_its_preflight_and_its_answers_allowed()
        {
            var preflight = new HttpRequestMessage(HttpMethod.Options, "api/HubClient/SignHash");
            preflight.Headers.Add("Origin", "http://page.example");
            preflight.Headers.Add("Access-Control-Request-Method", "POST");
            preflight.Headers.Add("Access-Control-Request-Headers", "content-type");
            HttpResponseMessage answer = await app.Http.SendAsync(preflight);
            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
            // The origin comes back as the wildcard, while method and headers match what the
            // preflight asked for.
            Assert.Equal("*", answer.Headers.GetValues("Access-Control-Allow-Origin").Single());
            Assert.Equal("POST", answer.Headers.GetValues("Access-Control-Allow-Methods").Single());
            Assert.Equal("content-type", answer.Headers.GetValues("Access-Control-Allow-Headers").Single());

            var call = new HttpRequestMessage(HttpMethod.Post, "api/HubClient/GetCert");
            call.Headers.Add("Origin", "http://page.example");
            // Browsers also check the header on the actual response, not only on the preflight.
            Assert.Equal("*", (await app.Http.SendAsync(call)).Headers.GetValues("Access-Control-Allow-Origin").Single());
        }
    }
}
