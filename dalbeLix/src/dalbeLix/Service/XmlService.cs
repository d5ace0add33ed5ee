/*
 * Signs an XML document, given as base64 UTF-8 text, with an XML-DSig signature that carries a
 * signing time, and returns the signed document as base64. SignXmlTT78 first rejects a sign date
 * earlier than the certificate's start and checks revocation, stepping from offline to online to
 * delta-CRL checks. It then finds or creates the element that will hold the signature and gives
 * the node to sign an Id. It also calls AddXAdESPropertiesTT78 to add a signed Object with the
 * signing time. Failures return null and put a Vietnamese text in the ref message parameter.
 */
using log4net;
using NEACSignLib.Certificates;
using NEACSignLib;
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Linq;

namespace dalbeLix.Service
{
    public class XmlService
    {
        readonly static ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public string SignXmlTT78(string fileData, string tagSign, string nodeSignature, string tagSigner, ref string message, DateTime signDate, string signDate2, string alg, X509Certificate2 certSign)
        {
            _logger.Info("GET CERT");
            // Only the start of validity is compared with signDate here; expiry is left to the
            // status check below.
            if (signDate < certSign.NotBefore)
            {
                message = "Ngày ký không hợp lệ với ngày hiệu lực chứng thư số";
                return null;
            }
            _logger.Info("Verify CERT");
            var certStatus = DigitalCertificate.VerifyDigitalCertificate(certSign, VerificationType.OFFLINE);
            // Each later check runs only while the status is still TIMEOUT, DOWNLOAD_CRL_ERROR or
            // CRL_EXPIRED, so a definite answer from an earlier mode is kept.
            if (certStatus == CertificateStatus.TIMEOUT || certStatus == CertificateStatus.DOWNLOAD_CRL_ERROR || certStatus == CertificateStatus.CRL_EXPIRED)
            {
                certStatus = DigitalCertificate.VerifyDigitalCertificate(certSign, VerificationType.ONLINE);
            }
            if (certStatus == CertificateStatus.TIMEOUT || certStatus == CertificateStatus.DOWNLOAD_CRL_ERROR || certStatus == CertificateStatus.CRL_EXPIRED)
            {
                certStatus = DigitalCertificate.VerifyDigitalCertificate(certSign, VerificationType.ONLINE_DELTACRL);
            }
            _logger.Info("Verify DONE");
            // Statuses other than the four named below, CRL_EXPIRED included, return null without
            // changing message.
            if (certStatus != CertificateStatus.GOOD)
            {
                if (certStatus == CertificateStatus.EXPIRED)
                {
                    message = "Chứng thư số đã hết hạn";
                }
                else if (certStatus == CertificateStatus.REVOKED)
                {
                    message = "Chứng thư số đã bị thu hồi";
                }
                else if (certStatus == CertificateStatus.TIMEOUT)
                {
                    message = "Không kiểm tra được tình trạng thu hồi chứng thư số";
                }
                else if (certStatus == CertificateStatus.DOWNLOAD_CRL_ERROR)
                {
                    message = "Không tìm thấy thông tin kiểm tra trạng thái thu hồi chứng thư số";
                }
                return null;
            }

            try
            {
                // The nested if runs only when alg is empty. Registering the signature description
                // under the rsa-sha256 URI lets SignedXml resolve the signature method set further
                // down.
                if (string.IsNullOrEmpty(alg))
                    if (certSign.SignatureAlgorithm.FriendlyName.ToUpper() == "SHA256RSA")
                    {
                        alg = "SHA256";
                        CryptoConfig.AddAlgorithm(typeof(RSAPKCS1SHA256SignatureDescription), "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256");
                    }


                // Signing needs the certificate's private key; without one, ComputeSignature fails
                // and the catch below reports it.
                AsymmetricAlgorithm key = certSign.PrivateKey;

                XmlDocument doc = new XmlDocument();
                // Whitespace is kept so the serialized output matches the form that was
                // canonicalized and signed.
                doc.PreserveWhitespace = true;

                var strXml = Encoding.UTF8.GetString(Convert.FromBase64String(fileData));
                // Removing the default namespace declaration puts elements in no namespace, so the
                // plain names used in the XPath queries and tag lookups below can match them.
                strXml = strXml.Replace("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", "")
                                .Replace("xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", "")
                                .Replace("xmlns=\"http://kekhaithue.gdt.gov.vn/TKhaiThue\"", "")
                                .Replace("xsi:schemaLocation=\"http://www.example.com/schema.xsd\"", "")
                                ;
                doc.LoadXml(strXml);
                XmlNodeList nodeSignatures = doc.GetElementsByTagName(nodeSignature);
                // When no signature container exists, one is created beside the node to sign, and
                // the list is set to that parent node itself, so the loop below searches the
                // parent for tagSigner.
                if (nodeSignatures.Count == 0 && nodeSignature != "")
                {
                    XmlElement _node = doc.CreateElement(nodeSignature);
                    XmlNode creatorNode = doc.SelectSingleNode("//" + tagSign).ParentNode;
                    creatorNode.AppendChild(_node);
                    nodeSignatures = creatorNode.SelectNodes(".");
                }

                XmlNode nodeSigner = null;
                // Each pass overwrites nodeSigner, so the last container's tagSigner child wins,
                // or null if that container has none.
                foreach (XmlNode nodeS in nodeSignatures)
                {
                    nodeSigner = nodeS.SelectSingleNode(tagSigner);
                }
                // An empty nodeSignature means the first tagSigner element anywhere in the
                // document is used.
                if (nodeSignature == "")
                {
                    nodeSigner = doc.GetElementsByTagName(tagSigner)[0];
                }
                // If no signer element was found, one is created under the first nodeSignature
                // element, and the signature is appended into it after signing.
                if ((nodeSigner?.Name ?? "") == "")
                {
                    XmlElement _node = doc.CreateElement(tagSigner);
                    XmlNode creatorNode2 = doc.SelectSingleNode("//" + nodeSignature);
                    creatorNode2.AppendChild(_node);
                    nodeSigner = creatorNode2.SelectSingleNode(tagSigner);
                }

                XmlNode nodeToSign = doc.SelectSingleNode("//" + tagSign);

                String tagId = "ID-NODETOSIGN";
                // An existing Id is reused; otherwise the fixed Id is added so the first reference
                // below can point at the node.
                if (nodeToSign.Attributes["Id"] == null)
                {
                    XmlAttribute id = doc.CreateAttribute("Id");
                    id.Value = tagId;
                    nodeToSign.Attributes.Append(id);
                }
                else
                {
                    tagId = nodeToSign.Attributes["Id"].Value;
                }

                SignedXml signedXml = new SignedXml((XmlElement)nodeToSign) { SigningKey = key };

                // For example, tagSigner "NNT" with the default Id gives signature Id
                // "NNTID-NODETOSIGN" and Object Id "ObjectNNTID-NODETOSIGN".
                signedXml.Signature.Id = tagSigner + tagId;
                string signatureId = signedXml.Signature.Id;
                // Gắn C14N transformation
                Transform transform = new XmlDsigC14NTransform();

                transform = new XmlDsigC14NTransform();
                // Inclusive C14N without comments is the canonicalization used for SignedInfo.
                signedXml.SignedInfo.CanonicalizationMethod = transform.Algorithm;

                // When alg is not SHA256, the signature method is left for SignedXml to choose
                // from the key.
                if (!string.IsNullOrEmpty(alg) && alg == "SHA256")
                {
                    signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
                }

                // Thêm thông tin KeyInfo cho chữ ký
                KeyInfo keyInfo = new KeyInfo();
                // KeyInfo carries the signing certificate and its subject name, so a verifier can
                // check the signature without the certificate being sent separately.
                KeyInfoX509Data x509Data = new KeyInfoX509Data(certSign);
                x509Data.AddSubjectName(certSign.Subject);
                KeyInfoName keyInfoName = new KeyInfoName();
                keyInfoName.Value = "Public key of certificate";
                keyInfo.AddClause(x509Data);
                signedXml.KeyInfo = keyInfo;

                // This must run before the references are computed, because the second reference
                // points at the Object it adds.
                AddXAdESPropertiesTT78(doc, signedXml, certSign, signDate2, signatureId);

                // Two references are signed: the node with tagId, and the Object holding the
                // signing time, whose Id is "Object" plus the signature Id.
                string[] referenceURIs = new[] { tagId, "Object" + signatureId };
                foreach (var uri in referenceURIs)
                {
                    Reference reference = new Reference();
                    reference.Uri = "#" + uri;
                    if (!string.IsNullOrEmpty(alg)&& alg == "SHA256")
                    {
                        reference.DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256";
                    }
                    signedXml.AddReference(reference);
                }

                // The digests and signature are computed here, before the signature element is
                // inserted into the document.
                signedXml.ComputeSignature();
                XmlElement xmlDigitalSignature = signedXml.GetXml();
                nodeSigner.AppendChild(xmlDigitalSignature);
                // The whole document, with whitespace kept and namespaces stripped as above, is
                // returned as base64 of its UTF-8 bytes.
                var rsXML = Convert.ToBase64String(Encoding.UTF8.GetBytes(doc.OuterXml));

                _logger.Info("SIGNED");
                return rsXML;
            }

            catch (Exception ex)
            {
                // Any failure, such as a missing node in the XPath lookups, a missing key or a bad
                // input, is reported through message and gives a null result.
                message = "Lỗi trong quá trình ký. Vui lòng thử lại: " + ex.Message;
                _logger.Error("Sign  XML error: " + ex);
                return null;
            }
        }

        /// <summary>
        /// The tagId argument receives the signature Id. The Object built here gets Id "Object"
        /// plus that value, so it matches the second reference in SignXmlTT78.
        /// </summary>
        private static void AddXAdESPropertiesTT78(XmlDocument document, SignedXml xadesSignedXml, X509Certificate2 signingCertificate, string signDate, string tagId)
        {
            XmlElement qualifyingProperties = document.CreateElement("Object", SignedXml.XmlDsigNamespaceUrl);
            XmlElement signatureProperties = document.CreateElement("", "SignatureProperties", "");
            qualifyingProperties.AppendChild(signatureProperties);

            XmlElement signatureProperty = document.CreateElement("", "SignatureProperty", "");
            signatureProperty.SetAttribute("Target", "#" + tagId);
            signatureProperty.SetAttribute("Id", "SignatureProperty-" + tagId);
            signatureProperties.AppendChild(signatureProperty);

            XmlElement signingTime = document.CreateElement("", "SigningTime", "");
            // A blank signDate stamps the current UTC time in the yyyy-MM-ddTHH:mm:ss form.
            if (string.IsNullOrWhiteSpace(signDate))
            {
                signingTime.InnerText = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss") ?? "";
            }
            else
            {
                // The text must match dd-MM-yyyy HH:mm:ss exactly. If parsing fails, dateTime
                // keeps its default value and the time written is 0001-01-01T00:00:00.
                DateTime.TryParseExact(signDate, "dd-MM-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var dateTime);
                string isoDate = dateTime.ToString("yyyy-MM-ddTHH:mm:ss");

                signingTime.InnerText = isoDate;
            }
            signatureProperty.AppendChild(signingTime);

            DataObject dataObject = new DataObject();
            // SelectNodes(".") returns a list holding just the SignatureProperties element, which
            // becomes the Object's content.
            dataObject.Data = signatureProperties.SelectNodes(".");
            dataObject.Id = "Object" + tagId;

            // The Object is added to the signature's object list, where ComputeSignature resolves
            // the reference to it and GetXml writes it out.
            xadesSignedXml.AddObject(dataObject);
        }
    }
}
