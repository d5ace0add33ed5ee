/*
 * Web API controller that lists the current user's certificates and signs hashes, PDF, Office Open
 * XML and XML documents with one of them. Every signing action looks up the certificate in the
 * CurrentUser My store by serial number and uses the first valid match that has a private key.
 * Document actions take base64 content in dataFile, or a local filePath that is extension-checked,
 * read from disk and written into dataFile. Outcomes are reported in the response's own status
 * field: 200 on success, 404 or 301 when no certificate matches, and 500 with the exception
 * message when a signing action throws.
 */
using log4net;
using Newtonsoft.Json;
using NEACSignLib.Certificates;
using NEACSignLib.Office;
using dalbeLix.Certificates;
using dalbeLix.Common;
using dalbeLix.Service;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;

namespace dalbeLix.Controller
{
    /// <summary>
    /// Any origin may call every action here, with any header and method.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class HubClientController : ApiController
    {
        /// <summary>
        /// A log4net logger named after this controller and shared by all actions; each action logs
        /// a START line, and an END line only on success.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Throws InvalidOperationException unless the extension matches one of the given ones,
        /// ignoring case; the extension includes its dot, so "a.PDF" passes for ".pdf", while a
        /// name with no extension yields "" and fails. Callers' catch blocks turn the throw into a
        /// 500 reply.
        /// </summary>
        private static void CheckFileExtension(string filePath, params string[] extensions)
        {
            string ext = Path.GetExtension(filePath);
            if (!extensions.Any(e => string.Equals(e, ext, StringComparison.OrdinalIgnoreCase)))
                throw new InvalidOperationException("Định dạng tệp không được hỗ trợ");
        }

        /// <summary>
        /// AcceptVerbs lets this answer GET as well as POST. There is no try/catch, so a failure
        /// while loading or exporting reaches Web API instead of a status field; when no
        /// certificate loads, status stays 0 and data and message stay null.
        /// </summary>
        [HttpPost]
        [AcceptVerbs("GET", "POST")]
        public GetCertResponse GetCert()
        {
            _logger.Info($"START GetCert");
             
            // Passed to LoadCertificate and copied into each entry's valid flag, so every listed
            // entry reports true.
            bool ses_cert = true;
            List<X509Certificate2> oListCerts = new List<X509Certificate2>();
            List<DataCertResponse> oListDataCerts = new List<DataCertResponse>();
            GetCertResponse getCertResponse = new GetCertResponse();
            oListCerts = DigitalCertificate.LoadCertificate(ses_cert);
            if (oListCerts.Count > 0)
            {
                foreach (X509Certificate2 cert in oListCerts)
                {
                    // Parses SerialNumber two hex digits at a time into bytes, then
                    // BitConverter.ToString joins them with dashes that are stripped: "0a1b" gives
                    // 0x0A, 0x1B, then "0A-1B", then "0A1B". Integer division drops a trailing odd
                    // digit.
                    string serialNumber = BitConverter.ToString(Enumerable.Range(0, cert.SerialNumber.Length / 2).Select(i => Convert.ToByte(cert.SerialNumber.Substring(i * 2, 2), 16)).ToArray()).Replace("-", "");
                    string subjectDN = cert.Subject;
                    string issuedDN = cert.Issuer;
                    // NotBefore and NotAfter are local times, so the 24-hour text carries no zone
                    // offset.
                    string validFrom = cert.NotBefore.ToString("yyyy-MM-dd HH:mm:ss");
                    string validTo = cert.NotAfter.ToString("yyyy-MM-dd HH:mm:ss");

                    CertificateVerify certificateVerify = new CertificateVerify();
                    string pemCert = certificateVerify.ExportToPem(cert);
                    DataCertResponse dataCertResponse = new DataCertResponse()
                    {
                        valid = ses_cert,
                        subjectDN = subjectDN,
                        issuedDN = issuedDN,
                        serinumber = serialNumber,
                        pemCert = pemCert,
                        validTo = validTo,
                        validFrom = validFrom
                    };
                    oListDataCerts.Add(dataCertResponse);
                }
                getCertResponse.status = 200;
                getCertResponse.message = "SUCCESS";
                getCertResponse.data = oListDataCerts;
            }
            _logger.Info($"END GetCert SUCCESS");
            return getCertResponse;
        }

        /// <summary>
        /// Signs caller-supplied digests: each input's DLieuHash is base64, and each output item
        /// keeps the input's Ma and DLieuHash and adds the base64 signature in CKy.
        /// </summary>
        [HttpPost]
        [AcceptVerbs("GET", "POST")]
        public SignHashResponse SignHash([FromBody] SignHashRequest signHashRequest)
        {
            _logger.Info($"START SignHash");

            SignHashResponse signHashResponse = new SignHashResponse();
            try
            {
                bool isNumber = false;  

                
                X509Certificate2 x509Certificate2 = null; 
                using (X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadOnly);
                    // With validOnly true, Find returns only certificates that also pass chain
                    // validation, so an expired or untrusted certificate with this serial is
                    // skipped.
                    foreach (X509Certificate2 oCert in store.Certificates.Find(X509FindType.FindBySerialNumber, signHashRequest.serinumber, true))
                    {
                        if (oCert.HasPrivateKey)
                        {
                            isNumber = true;
                            x509Certificate2 = oCert;
                            break;
                        }
                    }
                } 
                // No usable certificate gives a 404 reply naming the serial, not an exception.
                if (!isNumber)
                {
                    _logger.Error($"Không tìm thấy CTS có serinumber {signHashRequest.serinumber}");
                    signHashResponse.message = $"Không tìm thấy CTS có serinumber {signHashRequest.serinumber}";
                    signHashResponse.status = 404;
                    signHashResponse.data = null;
                    return signHashResponse;
                }
              
                List < HashInfo > listHash = new List<HashInfo>();
                using (RSA rsa = x509Certificate2.GetRSAPrivateKey())
                {
                    foreach (var hash in signHashRequest.hash)
                    {
                        HashInfo hashInfo = new HashInfo();
                        // A malformed base64 value throws here, aborting the whole batch with a
                        // 500 and no partial results.
                        byte[] hashBytes = Convert.FromBase64String(hash.DLieuHash);
                        // The bytes are treated as an already computed SHA-256 digest and signed
                        // with PKCS#1 v1.5 padding; nothing is hashed here, so callers send the
                        // 32-byte digest, not the data.
                        byte[] signature = rsa.SignHash(hashBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                        hashInfo.DLieuHash = hash.DLieuHash; 
                        hashInfo.Ma = hash.Ma; 
                        // Results are added in input order, so output item n answers input item n.
                        hashInfo.CKy = Convert.ToBase64String(signature);
                        listHash.Add(hashInfo);
                    }
                    signHashResponse.message = "SUCCESS";
                    signHashResponse.status = 200;
                    signHashResponse.data = listHash;
                    _logger.Info($"END SignHash START {signHashRequest.serinumber}");
                    return signHashResponse;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a null hash list or bad base64, becomes status 500 with
                // the exception message and null data.
                _logger.Error($"SignHash", ex);
                signHashResponse.message = ex.Message.ToString();
                signHashResponse.status = 500;
                signHashResponse.data = null;
                return signHashResponse;
            }
        }

        /// <summary>
        /// Only the first sig entry drives appearance and placement; a null or empty sig list
        /// throws and returns 500.
        /// </summary>
        [HttpPost]
        [AcceptVerbs("GET", "POST")]
        public SignPdfResponse signpdf([FromBody] SignPdfRequest signPdfRequest)
        {
            _logger.Info($"START signpdf");
            try
            {
                X509Certificate2 x509Certificate2 = null;
                using (X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadOnly);
                    foreach (X509Certificate2 oCert in store.Certificates.Find(X509FindType.FindBySerialNumber, signPdfRequest.serinumber, true))
                    {
                        if (oCert.HasPrivateKey)
                        {
                            x509Certificate2 = oCert;
                            break;
                        }
                    }
                }
                if (x509Certificate2 == null)
                {
                    _logger.Error($"Không tìm thấy chứng thư số với serinumber:" + signPdfRequest.serinumber);
                    return new SignPdfResponse()
                    {
                        status = 301,
                        message = $"Không tìm thấy chứng thư số với serinumber:" + signPdfRequest.serinumber
                    };
                }
                // Type 5 becomes a type 2 signature in a 200 by 100 box at 0,0 whose text gives
                // the signer and today's date, overriding the box and info the caller sent.
                if(signPdfRequest.sig[0].type == 5)
                {
                    signPdfRequest.sig[0].h = 100;
                    signPdfRequest.sig[0].w = 200;
                    signPdfRequest.sig[0].y = 0;
                    signPdfRequest.sig[0].x = 0;
                    signPdfRequest.sig[0].type = 2;

                    string subjectDN = x509Certificate2.Subject;
                    string signerName = null;
                    // Takes the first comma-separated part that starts with "CN=" after trimming:
                    // "CN=Signer, O=Unit" gives "Signer". With no CN part the name stays null and
                    // prints as empty.
                    foreach (string part in subjectDN.Split(','))
                    {
                        if (part.Trim().StartsWith("CN="))
                        {
                            signerName = part.Trim().Substring(3);
                            break;
                        }
                    }
                    // Local date as dd/MM/yyyy; a newline separates the signer line from the date
                    // line.
                    string signDate = DateTime.Now.ToString("dd/MM/yyyy");
                    signPdfRequest.sig[0].info = "Người ký:" + signerName + "\n Ngày ký:" + signDate;
                }
                // A non-empty filePath overrides dataFile: the file must end in .pdf, and its
                // bytes are base64-encoded into dataFile, which is what SignPdf receives.
                if (signPdfRequest.filePath != null && signPdfRequest.filePath != "")
                {
                    CheckFileExtension(signPdfRequest.filePath, ".pdf");
                    var b64Doc = Convert.ToBase64String(File.ReadAllBytes(signPdfRequest.filePath));
                    signPdfRequest.dataFile = b64Doc;
                }
                // SignPdf gets the base64 document, the certificate and sig[0]'s image, type,
                // info, page, box and sigField; its returned bytes go back base64-encoded in data.
                PdfService pdfService = new PdfService();
                var bytes = pdfService.SignPdf(signPdfRequest.dataFile, signPdfRequest.sig[0].image,
                    signPdfRequest.sig[0].type, signPdfRequest.sig[0].info, x509Certificate2, signPdfRequest.sig[0].page, signPdfRequest.sig[0].x,
                    signPdfRequest.sig[0].y, signPdfRequest.sig[0].w, signPdfRequest.sig[0].h, signPdfRequest.sig[0].sigField);

                SignPdfResponse signPdfResponse = new SignPdfResponse()
                {
                    status = 200,
                    message = "Ký pdf thành công",
                    data = Convert.ToBase64String(bytes)
                };
                _logger.Info($"END signpdf:" + signPdfRequest.serinumber);
                return signPdfResponse;
            }
            catch (Exception ex)
            {
                // Failures return 500 with a fixed prefix before the exception message; data stays
                // null.
                _logger.Error($"signpdf", ex);
                return new SignPdfResponse()
                {
                    status = 500,
                    message = "Lỗi không xác định:" + ex.Message.ToString()
                };
            }
        }

        /// <summary>
        /// Signs .docx, .docm, .xlsx, .xlsm, .pptx or .pptm content through OfficeSignature with
        /// the certificate named by serinumber; the reply reuses SignPdfResponse.
        /// </summary>
        [HttpPost]
        [AcceptVerbs("GET", "POST")]
        public SignPdfResponse signooxml([FromBody] SignOfficeRequest signOfficeRequest)
        {
            _logger.Info($"START signooxml");
            try
            {
                X509Certificate2 x509Certificate2 = null;
                using (X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadOnly);
                    foreach (X509Certificate2 oCert in store.Certificates.Find(X509FindType.FindBySerialNumber, signOfficeRequest.serinumber, true))
                    {
                        if (oCert.HasPrivateKey)
                        {
                            x509Certificate2 = oCert;
                            break;
                        }
                    }
                }
                if (x509Certificate2 == null)
                {
                    _logger.Error($"Không tìm thấy chứng thư số với serinumber:" + signOfficeRequest.serinumber);
                    return new SignPdfResponse()
                    {
                        status = 301,
                        message = $"Không tìm thấy chứng thư số với serinumber:" + signOfficeRequest.serinumber
                    };
                }
                OfficeSignature officeSignature = new OfficeSignature();
                officeSignature.DigitalSignatureCertificate = x509Certificate2;
                if (signOfficeRequest.filePath != null && signOfficeRequest.filePath != "")
                {
                    CheckFileExtension(signOfficeRequest.filePath, ".docx", ".docm", ".xlsx", ".xlsm", ".pptx", ".pptm");
                    var b64Doc = Convert.ToBase64String(File.ReadAllBytes(signOfficeRequest.filePath));
                    signOfficeRequest.dataFile = b64Doc;
                }
                // dataFile must be base64 whether sent or read from filePath; null or malformed
                // input throws and ends as 500.
                var bytes = officeSignature.ApplyDigitalSignature(Convert.FromBase64String(signOfficeRequest.dataFile));
                SignPdfResponse signPdfResponse = new SignPdfResponse()
                {
                    status = 200,
                    message = "Ký office thành công",
                    data = Convert.ToBase64String(bytes)
                };
                _logger.Info($"END signooxml SUCCESS:" + signOfficeRequest.serinumber);
                return signPdfResponse;
            }
            catch (Exception ex)
            {
                _logger.Error($"signooxml", ex);
                return new SignPdfResponse()
                {
                    status = 500,
                    message = "Lỗi không xác định:" + ex.Message.ToString()
                };
            }
        }

        /// <summary>
        /// Signs XML through SignXmlTT78 with the certificate named by serinumber, the first dataBV
        /// entry and two values split from cks.
        /// </summary>
        [HttpPost]
        [AcceptVerbs("GET", "POST")]
        public SignPdfResponse signxml([FromBody] SignXmlRequest signXmlRequest)
        {
            try
            {
                _logger.Info($"START signxml");
                string v_sToken = string.Empty;
                string signature_time_format = string.Empty;
                X509Certificate2 x509Certificate2 = null;
                using (X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadOnly);
                    foreach (X509Certificate2 oCert in store.Certificates.Find(X509FindType.FindBySerialNumber, signXmlRequest.serinumber, true))
                    {
                        if (oCert.HasPrivateKey)
                        {
                            x509Certificate2 = oCert;
                            break;
                        }
                    }
                }
                if (x509Certificate2 == null)
                {
                    _logger.Error($"Không tìm thấy chứng thư số với serinumber:" + signXmlRequest.serinumber);
                    return new SignPdfResponse()
                    {
                        status = 301,
                        message = $"Không tìm thấy chứng thư số với serinumber:" + signXmlRequest.serinumber
                    };
                }
                // The time is read once, so the DateTime argument and its formatted text below
                // describe the same instant.
                DateTime v_dDateSign = DateTime.Now;
                // Only the first dataBV entry is used; a null or empty list throws and returns
                // 500.
                var tenant = signXmlRequest.dataBV[0];
                // The text before the first slash becomes ckssignature_guid and the next part
                // v_sMaThoiGianKyHoaDon; with no slash, cks[1] throws and the call returns 500,
                // and parts after a second slash are ignored.
                var cks = signXmlRequest.cks.Split('/');
                string ckssignature_guid = cks[0];
                string v_sMaThoiGianKyHoaDon = cks[1];
                // SignXmlTT78 reads the signing time as dd-MM-yyyy HH:mm:ss and writes it into
                // SigningTime as yyyy-MM-ddTHH:mm:ss.
                var v_sThoiGianKyNBan = v_dDateSign.ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                XmlService xmlService = new XmlService();
                // The file is read as text and re-encoded as UTF-8 before base64, replacing
                // dataFile.
                if (signXmlRequest.filePath != null && signXmlRequest.filePath != "")
                {
                    CheckFileExtension(signXmlRequest.filePath, ".xml");
                    var doc = File.ReadAllText(signXmlRequest.filePath);
                    var b64Doc = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(doc));
                    signXmlRequest.dataFile = b64Doc;
                }
                // The returned string goes into data unchanged.
                string signedXmlBase64 = xmlService.SignXmlTT78(
                signXmlRequest.dataFile,
                tenant,
                ckssignature_guid,
                v_sMaThoiGianKyHoaDon,
                ref v_sToken,
                v_dDateSign,
                v_sThoiGianKyNBan,
                signature_time_format,
                x509Certificate2);

                SignPdfResponse signPdfResponse = new SignPdfResponse()
                {
                    status = 200,
                    message = "Ký xml thành công",
                    data = signedXmlBase64
                };
                _logger.Info($"END signxml SUCCESS: " + signXmlRequest.serinumber);
                return signPdfResponse;
            }
            catch (Exception ex)
            {
                _logger.Error($"signxml", ex);
                return new SignPdfResponse()
                {
                    status = 500,
                    message = "Lỗi không xác định:" + ex.Message.ToString()
                };
            }
        }
        
    }
    
}
