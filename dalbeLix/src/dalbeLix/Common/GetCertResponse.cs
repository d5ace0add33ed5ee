/*
 * Response shapes for the certificate-listing action: a status, a message and a list of
 * DataCertResponse entries, each giving one certificate's serial, names, PEM text and validity
 * dates.
 */
using System.Collections.Generic;

namespace dalbeLix.Common
{
    public class GetCertResponse
    {
        public int status { get; set; }
        public List<DataCertResponse> data { get; set; }
        public string message { get; set; }
    }
    public class DataCertResponse
    {
        public string serinumber { get; set; }
        public string subjectDN { get; set; }
        public string issuedDN { get; set; }
        public string pemCert { get; set; }
        public bool valid { get; set; }
        public string validFrom { get; set; }
        public string validTo { get; set; }
        public string error { get; set; }
    }
}
