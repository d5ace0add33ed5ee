/*
 * One hash-signing item: a code, a base64 digest and a base64 signature.
 */
namespace dalbeLix.Common
{
    public class HashInfo
    {
        public string Ma { get; set; }
        public string DLieuHash { get; set; }
        public string CKy { get; set; }
    }
}
