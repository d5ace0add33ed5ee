/*
 * Plain data classes for the signing HTTP API: requests for hash, PDF, Office and XML signing that
 * carry requestId and serinumber, two response shapes, a per-file signature summary, and nResult
 * for a status code plus message. None of them contains logic or validation.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace dalbeLix.Common
{
    public class ListSignatureForExcel
    {
        public string FileName { set; get; }

        public string FileSignature { get; set; }

        // Số lượng chữ ký
        public int NumberSignature { get; set; }
        /// <summary>
        /// Nothing ties NumberSignature to InfoSignature.Count; each is set on its own.
        /// </summary>
        public List<string> InfoSignature { get; set; }
    }
    public class nResult
    {
        /// <summary>
        /// CertificateEndUser uses 1 for a valid certificate and 2 for every other outcome.
        /// </summary>
        public int Status { get; set; }
        public string Message { get; set; }
    }


    public class SignHashRequest
    {
        public string requestId { get; set; }
        public string serinumber { get; set; }
        public string signature { get; set; }
        /// <summary>
        /// SignHashResponse.data uses the same HashInfo element type as this list.
        /// </summary>
        public List<HashInfo> hash { get; set; }
    }

    public class SignPdfRequest
    {
        public string requestId { get; set; }
        public string serinumber { get; set; }
        public string dataFile { get; set; }
        public string filePath { get; set; }

        /// <summary>
        /// One PdfSignatureInfoApi per entry; nothing here requires the list to hold any entries.
        /// </summary>
        public List<PdfSignatureInfoApi> sig { get; set; }
    }
    
    public class SignOfficeRequest
    {
        public string requestId { get; set; }
        public string serinumber { get; set; }
        public string dataFile { get; set; }
        public string filePath { get; set; }
    }

    public class SignXmlRequest
    {
        public string requestId { get; set; }
        public string serinumber { get; set; }
        public string base64Cert { get; set; }
        public string dataFile { get; set; }
        public string filePath { get; set; }
        public List<string> dataBV { get; set; }
        public string cks { get; set; }

    }

    /// <summary>
    /// Page, position and size are plain ints with no range checks; this class defines neither
    /// units nor coordinate origin.
    /// </summary>
    public class PdfSignatureInfoApi
    {
        public int type { get; set; }
        public string image { get; set; }
        public string info { get; set; }
        public string sigField { get; set; }
        public int page { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public int w { get; set; }
        public int h { get; set; }
    }

    public class SignHashResponse
    {
        public int status { get; set; }
        public List<HashInfo> data { get; set; }
        public string message { get; set; }
    }
    public class SignPdfResponse
    {
        public int status { get; set; }
        public string data { get; set; }
        public string message { get; set; }
    }
}
