/*
 * Checks an X509 certificate offline through the signing library and packs the outcome into a
 * ValueHolder. The holder gets a number that is 1 only when the status is Good and 2 otherwise,
 * plus a message from StringTable2 chosen by the status.
 */
using NEACSignLib.Certificates;
using System.Security.Cryptography.X509Certificates;

public sealed class CertificateVerifier
{
	public CertificateVerifier()
	{
	}

	public ValueHolder VerifyCertificate(X509Certificate2 certificate)
	{
		ValueHolder ps = new ValueHolder();
		// The default result is 2, and only the Good branch overwrites it. A status that matches
		// none of the branches keeps 2 and gets no text.
		ps.SetNumber(2);
		CertificateStatus certificateStatus = DigitalCertificate.VerifyDigitalCertificate(certificate, VerificationType.Offline);
		if (certificateStatus == CertificateStatus.Good)
		{
			ps.SetNumber(1);
			ps.SetText(StringTable2.GetString(1131734443));
		}
		else if (certificateStatus == CertificateStatus.Expired)
		{
			ps.SetText(StringTable2.GetString(1131734520));
		}
		else if (certificateStatus == CertificateStatus.Revoked)
		{
			ps.SetText(StringTable2.GetString(1131734351));
		}
		else if (certificateStatus == CertificateStatus.Unverifiable)
		{
			ps.SetText(StringTable2.GetString(1131734176));
		}
		else if (certificateStatus == CertificateStatus.RevocationNotAvailable)
		{
			ps.SetText(StringTable2.GetString(1131734112));
		}
		else if (certificateStatus == CertificateStatus.NotYetValid)
		{
			ps.SetText(StringTable2.GetString(1131734799));
		}
		return ps;
	}
}
