// Stand-in for the certificate part of NEACSignLib (the signing library, which can't be had):
// the signing certificates of the user's store (CurrentUser\My) and their check through X509Chain.
// The callers name one outcome in several ways (Well/GOOD/Good/Valid/STATUS_SUCCESS ...); each
// such name stands for the same value.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace NEACSignLib
{
    public enum HashAlgorithm
    {
        SHA1,
        SHA256,
    }
}

namespace NEACSignLib.Certificates
{
    public enum CertificateStatus
    {
        Well, GOOD = Well, Good = Well, Valid = Well, STATUS_SUCCESS = Well,
        Expired, EXPIRED = Expired, STATUS_CERT_EXPIRED = Expired,
        Revoked, REVOKED = Revoked,
        UntrustedChain, InvalidChain = UntrustedChain,
        CanNotCheckedRevoke, UnableToCheck = CanNotCheckedRevoke,
        NotFoundInfomationCheckedRevoke,
        TIMEOUT,
        DOWNLOAD_CRL_ERROR,
        CRL_EXPIRED,
        DigitalSignatureInvalid,
        NotAllowPurpose,
        SerialNumberInvalid,
        Unknown,
        Unknown_01,
        Unknown_08,
        STATUS_EMPTY,
        STATUS_OTHER_ERROR,
        STATUS_UNABLE_TO_CONNECT_NETWORK,
        STATUS_WARNING_CHECK_OFFLINE,
    }

    public enum VerificationType
    {
        VerifyEndUserOnly,
        OFFLINE,
        ONLINE,
        ONLINE_DELTACRL,
        Ocsp,
        Local,
        Offline,
        OnlyLocal,
        CHECK_FOR_ALL,
    }

    public static class DigitalCertificate
    {
        // The certificates of CurrentUser\My; validOnly keeps those within their validity dates.
        public static List<X509Certificate2> LoadCertificate(bool validOnly)
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);
                DateTime now = DateTime.Now;
                return store.Certificates.Cast<X509Certificate2>()
                    .Where(c => !validOnly || (c.NotBefore <= now && now <= c.NotAfter))
                    .ToList();
            }
        }

        // Dates first, then the chain to a trusted root; the online kinds also ask for revocation.
        public static CertificateStatus VerifyDigitalCertificate(X509Certificate2 cert, VerificationType type)
        {
            if (cert == null) return CertificateStatus.STATUS_EMPTY;
            DateTime now = DateTime.Now;
            if (now < cert.NotBefore || now > cert.NotAfter) return CertificateStatus.Expired;
            using (var chain = new X509Chain())
            {
                bool online = type == VerificationType.ONLINE || type == VerificationType.ONLINE_DELTACRL
                    || type == VerificationType.Ocsp || type == VerificationType.CHECK_FOR_ALL;
                chain.ChainPolicy.RevocationMode = online ? X509RevocationMode.Online : X509RevocationMode.NoCheck;
                chain.ChainPolicy.RevocationFlag = type == VerificationType.VerifyEndUserOnly
                    ? X509RevocationFlag.EndCertificateOnly : X509RevocationFlag.ExcludeRoot;
                if (chain.Build(cert)) return CertificateStatus.Well;
                X509ChainStatusFlags flags = chain.ChainStatus.Aggregate(X509ChainStatusFlags.NoError, (f, s) => f | s.Status);
                if ((flags & X509ChainStatusFlags.Revoked) != 0) return CertificateStatus.Revoked;
                if ((flags & X509ChainStatusFlags.NotTimeValid) != 0) return CertificateStatus.Expired;
                if ((flags & (X509ChainStatusFlags.UntrustedRoot | X509ChainStatusFlags.PartialChain | X509ChainStatusFlags.NotSignatureValid)) != 0)
                    return CertificateStatus.UntrustedChain;
                if ((flags & (X509ChainStatusFlags.RevocationStatusUnknown | X509ChainStatusFlags.OfflineRevocation)) != 0)
                    return CertificateStatus.CanNotCheckedRevoke;
                return CertificateStatus.Unknown;
            }
        }
    }
}

namespace NEACSignLib
{
    // The rsa-sha256 signature description that XmlService registers with CryptoConfig
    // (RSA PKCS#1 v1.5 over SHA-256).
    public class RSAPKCS1SHA256SignatureDescription : System.Security.Cryptography.SignatureDescription
    {
        public RSAPKCS1SHA256SignatureDescription()
        {
            KeyAlgorithm = typeof(System.Security.Cryptography.RSA).FullName;
            DigestAlgorithm = typeof(System.Security.Cryptography.SHA256Managed).FullName;
            FormatterAlgorithm = typeof(System.Security.Cryptography.RSAPKCS1SignatureFormatter).FullName;
            DeformatterAlgorithm = typeof(System.Security.Cryptography.RSAPKCS1SignatureDeformatter).FullName;
        }

        public override System.Security.Cryptography.AsymmetricSignatureDeformatter CreateDeformatter(System.Security.Cryptography.AsymmetricAlgorithm key)
        {
            var deformatter = new System.Security.Cryptography.RSAPKCS1SignatureDeformatter(key);
            deformatter.SetHashAlgorithm("SHA256");
            return deformatter;
        }

        public override System.Security.Cryptography.AsymmetricSignatureFormatter CreateFormatter(System.Security.Cryptography.AsymmetricAlgorithm key)
        {
            var formatter = new System.Security.Cryptography.RSAPKCS1SignatureFormatter(key);
            formatter.SetHashAlgorithm("SHA256");
            return formatter;
        }
    }
}
