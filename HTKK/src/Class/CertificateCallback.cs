namespace HTKK.Class
{
    /// <summary>
    /// Installs a process-wide server certificate check for ServicePointManager connections. It is
    /// assigned once, in the static constructor.
    /// </summary>
    public static class CertificateCallback
    {
        static CertificateCallback()
        {
            System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateValidationCallBack;
        }

        /// <summary>
        /// Empty on purpose: calling it forces the static constructor to run, which installs the
        /// callback.
        /// </summary>
        public static void Initialize() { }

        private static bool CertificateValidationCallBack(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // A name mismatch always rejects. Chain errors without a name mismatch are judged per
            // chain status below, and every other error combination rejects.
            if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                return true;

            // If there are errors in the certificate chain, look at each error to determine the cause.
            if ((sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors) != 0
                && (sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch) == 0)
            {
                // If there is no chain or no status list to inspect, a chain error alone ends up
                // accepted.
                if (chain != null && chain.ChainStatus != null)
                {
                    foreach (System.Security.Cryptography.X509Certificates.X509ChainStatus status in chain.ChainStatus)
                    {
                        if ((certificate.Subject == certificate.Issuer) && (status.Status == System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.UntrustedRoot))
                        {
                            // Self-signed certificates with an untrusted root are not trusted.
                            return false;
                        }
                        else
                        {
                            if (status.Status != System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.NoError)
                            {
                                // If there are any other errors in the certificate chain, the certificate is invalid,
                                // so the method returns false.
                                return false;
                            }
                        }
                    }                    
                }
                // When processing reaches this line, no errors were found in the certificate chain,
                // so return true.
                return true;
            }
            else
            {
                // In all other cases, return false.
                return false;
            }
        }
    }
}
