using System;
using System.Security.Cryptography.X509Certificates;

public sealed class CertificateParser
{
    public CertificateParser()
    {
      
    }

    /// <summary>
    /// Returns the text after the first "CN=" up to the next comma; e.g. "O=Org, CN=Name, C=CZ"
    /// gives "Name". The result is empty when "CN=" starts the string or has no comma after it.
    /// </summary>
    public string ExtractTrailingValue(string subject)
    {
        string name = string.Empty;
        if (subject.IndexOf("CN=") > 0)
        {
            if (subject.Substring(subject.IndexOf("CN=") + 3).IndexOf(",") > 0)
            {
                name = subject.Substring(subject.IndexOf("CN=") + 3).Substring(0, subject.Substring(subject.IndexOf("CN=") + 3).IndexOf(","));
            }
        }
        return name;
    }

    /// <summary>
    /// Same rule for the first "C=", which also matches inside keys such as "DC=".
    /// </summary>
    public string ExtractShortValue(string subject)
    {
        string name = string.Empty;
        if (subject.IndexOf("C=") > 0)
        {
            if (subject.Substring(subject.IndexOf("C=") + 2).IndexOf(",") > 0)
            {
                name = subject.Substring(subject.IndexOf("C=") + 2).Substring(0, subject.Substring(subject.IndexOf("C=") + 2).IndexOf(","));
            }
        }
        return name;
    }

    public string GetExtensionText(X509Certificate2 cert)
    {
        string name = string.Empty;
        foreach (X509Extension extension in cert.Extensions)
        {
            if (extension.Oid.FriendlyName == "Subject Alternative Name")
            {
                string test = extension.Format(true);
                // A missing marker returns the whole formatted text. If
                // several extensions match, the last one wins.
                int markerIndex = test.IndexOf("OID.2.5.4.97=");
                name = markerIndex < 0 ? test.Trim() : test.Substring(markerIndex + "OID.2.5.4.97=".Length).Trim();
            }
        }
        return name;
    }
}
