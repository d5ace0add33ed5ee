using dalbeLix.Common;
using System;
using System.Security.Cryptography.X509Certificates;

namespace dalbeLix.Helpers
{
    public class nInfoCertificate
    {
        /// <summary>
        /// Returns the text between the first "OU=" and the next comma. Example: "CN=A, OU=Sales,
        /// O=X" gives "Sales". Index 0 is skipped because the check is &gt; 0, and a trailing OU
        /// with no comma after it gives an empty result.
        /// </summary>
        public string getOUCertificate(string subjectDN)
        {
            string OU = string.Empty;
            if (subjectDN.IndexOf("OU=") > 0)
            {
                if (subjectDN.Substring(subjectDN.IndexOf("OU=") + 3).IndexOf(",") > 0)
                {
                    OU = subjectDN.Substring(subjectDN.IndexOf("OU=") + 3).Substring(0, subjectDN.Substring(subjectDN.IndexOf("OU=") + 3).IndexOf(","));

                }
            }
            return OU;
        }

        /// <summary>
        /// The text between the first ", O=" and the next comma: the leading ", " keeps the "O="
        /// inside "OU=" from matching, so "CN=A, OU=Sales, O=X, C=VN" gives "X".
        /// </summary>
        public string getOCertificate(string subjectDN)
        {
            string O = string.Empty;
            if (subjectDN.IndexOf(", O=") > 0)
            {
                if (subjectDN.Substring(subjectDN.IndexOf(", O=") + 4).IndexOf(",") > 0)
                {
                    O = subjectDN.Substring(subjectDN.IndexOf(", O=") + 4).Substring(0, subjectDN.Substring(subjectDN.IndexOf(", O=") + 4).IndexOf(","));

                }
            }
            return O;
        }

        /// <summary>
        /// Takes the line after the first "RFC822 Name=" of the Subject Alternative Name extension's
        /// multi-line Format output. If the extension appears more than once, the last one wins.
        /// Empty if there is none.
        /// </summary>
        public string getEmailCertificate(X509Certificate2 x509)
        {
            string Email = string.Empty;

            var enumerator = x509.Extensions.GetEnumerator();
            while (enumerator.MoveNext())
            {
                X509Extension item = enumerator.Current;

                if (item.Oid.FriendlyName == "Subject Alternative Name")
                {
                    String data = item.Format(true);
                    int start = data.IndexOf("RFC822 Name=", StringComparison.Ordinal);
                    if (start >= 0)
                    {
                        string rest = data.Substring(start + "RFC822 Name=".Length);
                        int end = rest.IndexOfAny(new[] { '\r', '\n' });
                        Email = (end >= 0 ? rest.Substring(0, end) : rest).Trim();
                    }

                }
            }

            return Email;
        }
    }
}
