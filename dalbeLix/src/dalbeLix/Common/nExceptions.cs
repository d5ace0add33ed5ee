/*
 * Holds Vietnamese error texts as internal static fields for a missing input file and for missing
 * certificates.
 */
namespace dalbeLix.Common
{
    class nExceptions
    {
        internal static string InputFileNotFound = "Không tìm thấy file đầu vào";
        internal static string DigitalCertificateIsNotSet = "Không tìm thấy chứng thư số";
        internal static string InputCertificateNotFound = "Không tìm thấy chứng thư";
    }
}
