/*
 * Produces enveloped XML digital signatures using a certificate's RSA private key, a SHA-1 digest
 * and RSA-SHA1. Every variant builds one Reference, signs it with SignedXml and appends the
 * Signature element under the root or under the first element with the given tag name. The
 * variants differ only in reference URI, transforms, KeyInfo content and canonicalization. The
 * string overloads return the signed OuterXml, while the XmlDocument overload alters the caller's
 * document in place.
 */
using GR.Presentation.Infra;
using System;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;

namespace Presentation.Infra.Security
{
	public class AssinadorDeXml
	{
		/// <summary>
		/// With no tag name, the signature is appended under the document's root element.
		/// </summary>
		public string SignXml(string xmlString, X509Certificate2 certificado, string id)
		{
			return this.SignXml(xmlString, certificado, id, null);
		}

		public string SignXml(string xmlString, X509Certificate2 certificado, string id, string tagNameToSign)
		{
			// PreserveWhitespace has to be set before LoadXml because whitespace is digested;
			// dropping it would change the signed bytes and break verification against the
			// original text.
			XmlDocument xmlDocument = new XmlDocument
			{
				PreserveWhitespace = true
			};
			xmlDocument.LoadXml(xmlString);
			// An id of "abc" gives URI "#abc", signing only the element whose Id is abc; a null id
			// gives an empty URI, which signs the whole document.
			Reference reference = new Reference
			{
				Uri = ((id == null) ? string.Empty : ("#" + id)),
				DigestMethod = SignedXml.XmlDsigSHA1Url
			};
			SignedXml signedXml = new SignedXml(xmlDocument)
			{
				SigningKey = certificado.GetRSAPrivateKey()
			};
			// The enveloped transform leaves the Signature element out of the digest, which is
			// needed because the signature is placed inside the content it signs.
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
			signedXml.AddReference(reference);
			KeyInfo keyInfo = new KeyInfo();
			// Embedding the certificate in KeyInfo lets a receiver verify the signature without
			// holding the certificate beforehand.
			keyInfo.AddClause(new KeyInfoX509Data(certificado));
			signedXml.KeyInfo = keyInfo;
			signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;
			// ComputeSignature throws if SigningKey is null, as it is when the certificate carries
			// no RSA private key.
			signedXml.ComputeSignature();
			XmlElement xml = signedXml.GetXml();
			if (tagNameToSign == null)
			{
				xmlDocument.DocumentElement.AppendChild(xmlDocument.ImportNode(xml, true));
			}
			else
			{
				// Only the first element with that tag gets the signature; if none exists, the
				// indexer yields null and the call throws.
				xmlDocument.GetElementsByTagName(tagNameToSign)[0].AppendChild(xmlDocument.ImportNode(xml, true));
			}
			return xmlDocument.OuterXml;
		}

		/// <summary>
		/// Same flow as SignXml, plus a C14N transform on the reference and exclusive
		/// canonicalization for SignedInfo.
		/// </summary>
		public string SignXmlPadraoBethaSistemas(string xmlString, X509Certificate2 certificado, string id, string tagNameToSign)
		{
			XmlDocument xmlDocument = new XmlDocument
			{
				PreserveWhitespace = true
			};
			xmlDocument.LoadXml(xmlString);
			Reference reference = new Reference
			{
				Uri = ((id == null) ? string.Empty : ("#" + id)),
				DigestMethod = SignedXml.XmlDsigSHA1Url
			};
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
			// Transform order matters: the signature is removed first, then the remaining content
			// is canonicalized.
			reference.AddTransform(new XmlDsigC14NTransform());
			SignedXml signedXml = new SignedXml(xmlDocument)
			{
				SigningKey = certificado.GetRSAPrivateKey()
			};
			signedXml.AddReference(reference);
			KeyInfo keyInfo = new KeyInfo();
			keyInfo.AddClause(new KeyInfoX509Data(certificado));
			signedXml.KeyInfo = keyInfo;
			signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;
			signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
			signedXml.ComputeSignature();
			XmlElement xml = signedXml.GetXml();
			if (tagNameToSign == null)
			{
				xmlDocument.DocumentElement.AppendChild(xmlDocument.ImportNode(xml, true));
			}
			else
			{
				xmlDocument.GetElementsByTagName(tagNameToSign)[0].AppendChild(xmlDocument.ImportNode(xml, true));
			}
			return xmlDocument.OuterXml;
		}

		/// <summary>
		/// Always signs the whole document through an empty URI, and adds the certificate subject
		/// name to KeyInfo next to the certificate.
		/// </summary>
		public string SignXmlNFSeGif(string xmlString, X509Certificate2 certificado, string tagNameToSign)
		{
			XmlDocument xmlDocument = new XmlDocument
			{
				PreserveWhitespace = true
			};
			xmlDocument.LoadXml(xmlString);
			Reference reference = new Reference
			{
				Uri = string.Empty,
				DigestMethod = SignedXml.XmlDsigSHA1Url
			};
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
			reference.AddTransform(new XmlDsigC14NTransform());
			SignedXml signedXml = new SignedXml(xmlDocument)
			{
				SigningKey = certificado.GetRSAPrivateKey()
			};
			signedXml.AddReference(reference);
			KeyInfo keyInfo = new KeyInfo();
			KeyInfoX509Data keyInfoX509Data = new KeyInfoX509Data(certificado);
			keyInfoX509Data.AddSubjectName(certificado.Subject);
			keyInfo.AddClause(keyInfoX509Data);
			signedXml.KeyInfo = keyInfo;
			signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;
			signedXml.ComputeSignature();
			XmlElement xml = signedXml.GetXml();
			if (tagNameToSign == null)
			{
				xmlDocument.DocumentElement.AppendChild(xmlDocument.ImportNode(xml, true));
			}
			else
			{
				xmlDocument.GetElementsByTagName(tagNameToSign)[0].AppendChild(xmlDocument.ImportNode(xml, true));
			}
			return xmlDocument.OuterXml;
		}

		/// <summary>
		/// Works directly on the caller's document, so whitespace handling depends on how the
		/// caller loaded it.
		/// </summary>
		public void SignXmlNFSeGif(XmlDocument xmlDoc, X509Certificate2 certificado, string tagNameToSign)
		{
			Reference reference = new Reference
			{
				Uri = string.Empty,
				DigestMethod = SignedXml.XmlDsigSHA1Url
			};
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
			reference.AddTransform(new XmlDsigC14NTransform());
			SignedXml signedXml = new SignedXml(xmlDoc)
			{
				SigningKey = certificado.GetRSAPrivateKey()
			};
			signedXml.AddReference(reference);
			KeyInfo keyInfo = new KeyInfo();
			KeyInfoX509Data keyInfoX509Data = new KeyInfoX509Data(certificado);
			keyInfoX509Data.AddSubjectName(certificado.Subject);
			keyInfo.AddClause(keyInfoX509Data);
			signedXml.KeyInfo = keyInfo;
			signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;
			signedXml.ComputeSignature();
			XmlElement xml = signedXml.GetXml();
			if (tagNameToSign == null)
			{
				xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xml, true));
				// Returning here keeps the tag-name branch from appending a second copy.
				return;
			}
			xmlDoc.GetElementsByTagName(tagNameToSign)[0].AppendChild(xmlDoc.ImportNode(xml, true));
		}
	}
}
