/*
 * Checks an end-user certificate through NEACSignLib and turns the CertificateStatus it returns
 * into an nResult with a Vietnamese status message. It also returns a certificate's raw bytes as
 * Base64. Only CertificateStatus.Well gives Status 1; every other outcome leaves Status at 2.
 */
using NEACSignLib.Certificates;
using dalbeLix.Common;
using System;
using System.Security.Cryptography.X509Certificates;

namespace dalbeLix.Certificates
{
    public class CertificateVerify
    {
        public nResult CertificateEndUser(X509Certificate2 x509Certificate2)
        {
            nResult rs = new nResult();
            // Starting at 2 means a status not matched below still returns 2, and in that case
            // Message stays null.
            rs.Status = 2;
            // The library call does the checking; this method only maps its answer to a code and a
            // message.
            CertificateStatus chainStatus = DigitalCertificate.VerifyDigitalCertificate(x509Certificate2, VerificationType.VerifyEndUserOnly);

            if (chainStatus == CertificateStatus.Well)
            {
                rs.Status = 1;
                rs.Message = "Tình trạng: Chứng thư số có hiệu lực";
            }
            else if (chainStatus == CertificateStatus.Expired)
            {
                rs.Message = "Tình trạng: Chứng thư số đã hết hạn";
            }
            else if (chainStatus == CertificateStatus.Revoked)
            {
                rs.Message = "Tình trạng: Chứng thư số đã bị thu hồi";
            }
            else if (chainStatus == CertificateStatus.CanNotCheckedRevoke)
            {
                rs.Message = "Tình trạng: Không kiểm tra được tình trạng thu hồi chứng thư số.\nVui lòng kiểm tra lại đường truyền Internet.";
            }
            else if (chainStatus == CertificateStatus.NotFoundInfomationCheckedRevoke)
            {
                rs.Message = "Tình trạng: Không tìm thấy thông tin kiểm tra trạng thái thu hồi chứng thư số. ";
            }
            else if (chainStatus == CertificateStatus.UntrustedChain)
            {
                rs.Message = "Tình trạng: Chứng chỉ Root CA không được tin cậy. ";
            }
            return rs;
        }
        public string ExportToPem(X509Certificate2 cert)
        {
            // Encodes RawData, the DER bytes, as one Base64 string with no line breaks and no
            // BEGIN/END lines.
            return Convert.ToBase64String(cert.RawData);
        }

    }
    
}
