/*
 * Signs a base64-encoded PDF with a given certificate and returns the signed bytes. SignPdf builds
 * a visible signature box from the page and rectangle arguments and reads a timestamp server
 * setting from an XML file under the user's application data folder. It uses typeSignature to
 * decide whether and how an image appears, then signs either a named field or a new one with
 * SHA-256 under PAdES-BES. Any exception is logged and turned into a null result, so callers must
 * check for null.
 */
using log4net;
using NEACSignLib.Certificates;
using NEACSignLib.Pdf;
using dalbeLix.Common;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace dalbeLix.Service
{
    public class PdfService
    {
        readonly static ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public byte[] SignPdf(string base64Pdf, string base64Images,int typeSignature, string _ckyGhiChuPdf, X509Certificate2 _x509Sign, int pages, int x, int y, int w, int h, string signatureField)
        {
            #region
            try
            {
                // x and y give the box's position and w and h its size, all passed as they are to
                // the library as the signature's advanced position on the chosen page.
                Rectangle rectSigPdf = new Rectangle(x, y, w, h);
                string _cky_ghichu = string.Empty;
                int _cky_ghichu_bold = 0;
                int _cky_ghichu_italic = 0;
                int _cky_ghichu_under = 0;
                int _cky_ghichu_size = 0;

                // The note text is drawn with a font file from a font folder beside the running
                // executable; the branches below can swap it for other files in that folder.
                string _cky_ghichu_font = Path.GetDirectoryName(Application.ExecutablePath) + @"\font\times.ttf";

                PdfSignature pdfsign = new PdfSignature();

                _cky_ghichu = _ckyGhiChuPdf;
                _cky_ghichu_bold = 1;
                if (_cky_ghichu_italic == 1) { _cky_ghichu_font = Path.GetDirectoryName(Application.ExecutablePath) + @"\font\arialbd.ttf"; }
                if (_cky_ghichu_under == 1) { _cky_ghichu_font = Path.GetDirectoryName(Application.ExecutablePath) + @"\font\arialItalics.ttf"; }
                if (_cky_ghichu_italic == 1 && _cky_ghichu_under == 1) { _cky_ghichu_font = Path.GetDirectoryName(Application.ExecutablePath) + @"\font\timesbolditalic.ttf"; }

                var fileXml = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Common.nFolder.fTSA);
                // Single() needs exactly one SignTSA element, so a missing file or zero or several
                // such elements throw here and end in the catch, giving a null result.
                XElement configTSA = XDocument.Load(fileXml).Descendants("SignTSA").Single();
                string urlTSA = "";
                // Timestamping is turned on only when the use element is exactly "1"; any other
                // value leaves urlTSA empty, so no server is set below.
                if (configTSA.Element("use").Value == "1")
                {
                    urlTSA = configTSA.Element("url").Value;
                }
                // Text that is not valid base64 throws here and is handled by the catch like every
                // other failure.
                byte[] pdfData = Convert.FromBase64String(base64Pdf);
                pdfsign.LoadPdfDocument(pdfData);

                pdfsign.DigitalSignatureCertificate = _x509Sign;

                // A null certificate is rejected before any signing work, and the thrown exception
                // becomes a null return.
                if (pdfsign.DigitalSignatureCertificate == null)
                {
                    throw new Exception(Common.nExceptions.InputCertificateNotFound);
                }
                pdfsign.FontFile = _cky_ghichu_font;
                pdfsign.SignatureText = _cky_ghichu;
                pdfsign.SignaturePage = pages;

                if (_cky_ghichu_bold == 1 && _cky_ghichu_size > 0)
                {
                    pdfsign.FontSize = _cky_ghichu_size;
                    rectSigPdf.Height += _cky_ghichu_size - 3;
                    rectSigPdf.Width += _cky_ghichu_size - 5;
                }

                
                pdfsign.SignatureAppearsOnAllPages = false;
                pdfsign.SignatureAdvancedPosition = rectSigPdf;

                // A typeSignature of 2 means no image even when one is supplied. Otherwise 0 draws
                // the image with the description, 1 only the image and 3 the OnlyFakeImage type.
                // Any other value attaches the image without setting its type.
                if (!string.IsNullOrEmpty(base64Images) && typeSignature != 2)
                {
                    byte[] imgBytes = Convert.FromBase64String(base64Images);
                    pdfsign.SignatureImage = imgBytes;
                    if (typeSignature == 0)
                    {
                        pdfsign.SignatureImageType = NEACSignLib.Pdf.SignatureImageType.ImageAndDescription;
                    }
                    if (typeSignature == 1)
                    {
                        pdfsign.SignatureImageType = NEACSignLib.Pdf.SignatureImageType.OnlyImage;
                    }
                    if(typeSignature == 3)
                    {
                        pdfsign.SignatureImageType = NEACSignLib.Pdf.SignatureImageType.OnlyFakeImage;
                    }
                }

                pdfsign.HashAlgorithm = NEACSignLib.HashAlgorithm.SHA256;
                pdfsign.PadesLtvLevel = NEACSignLib.Pdf.PadesLtvLevel.None;
                pdfsign.SignatureStandard = NEACSignLib.Pdf.PdfSignatureStandard.PAdES_BES;
                byte[] results = null;

                if (!string.IsNullOrEmpty(urlTSA))
                {
                    // Uri throws on a malformed address, so a bad url value in the config file
                    // also ends in a null result.
                    pdfsign.TimeStamping.ServerUrl = new Uri(urlTSA);
                }
                
                // A non-blank signatureField signs into that named field. A null, empty or
                // whitespace value lets the library add a new signature at the page and box set
                // above.
                if (signatureField != null && signatureField.Trim() != "") results = pdfsign.ApplyDigitalSignature(signatureField);
                else results = pdfsign.ApplyDigitalSignature();


                return results;

            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                return null;
            }
            #endregion
        }
    }
}
