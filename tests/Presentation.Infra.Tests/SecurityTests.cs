/*
 * Signs a small XML document with a test PFX certificate through AssinadorDeXml and checks each
 * result with SignedXml. Assinatura finds the first XML-DSig Signature element, asserts which
 * element holds it and verifies it. Carrega and Transformacoes supply the parsed document and the
 * transform URIs of the first reference. The last test installs the certificate in the current
 * user's personal store before looking it up by serial number.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using Presentation.Infra.Security;
using Xunit;

namespace Presentation.Infra.Tests
{
    public class SecurityTests
    {
        const string Xml = "<lote><rps Id=\"r1\"><numero>7</numero></rps><assinaturas/></lote>";
        readonly X509Certificate2 certificado = new X509Certificate2("Data/certificado.pfx", "teste", X509KeyStorageFlags.Exportable);
        readonly AssinadorDeXml assinador = new AssinadorDeXml();

        /// <summary>
        /// CheckSignature with no argument uses the key in the signature's own KeyInfo, so passing
        /// also shows the certificate was embedded.
        /// </summary>
        static SignedXml Assinatura(XmlDocument documento, string pai)
        {
            var elemento = (XmlElement)documento.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0];
            Assert.Equal(pai, elemento.ParentNode.Name);
            var assinatura = new SignedXml(documento);
            assinatura.LoadXml(elemento);
            Assert.True(assinatura.CheckSignature());
            return assinatura;
        }

        static XmlDocument Carrega(string xml)
        {
            // PreserveWhitespace keeps the text exactly as signed; changing whitespace would alter
            // the digest and fail the check.
            var documento = new XmlDocument { PreserveWhitespace = true };
            documento.LoadXml(xml);
            return documento;
        }

        static string[] Transformacoes(SignedXml assinatura)
        {
            var cadeia = ((Reference)assinatura.SignedInfo.References[0]).TransformChain;
            return Enumerable.Range(0, cadeia.Count).Select(i => cadeia[i].Algorithm).ToArray();
        }

        [Fact]
        public void SignXmlAssinaOElementoPeloId()
        {
            // The id r1 gives the reference #r1 with the enveloped transform alone, and KeyInfo
            // carries the signing certificate itself.
            var assinatura = Assinatura(Carrega(assinador.SignXml(Xml, certificado, "r1")), "lote");

            var referencia = (Reference)assinatura.SignedInfo.References[0];
            Assert.Equal("#r1", referencia.Uri);
            Assert.Equal(new[] { SignedXml.XmlDsigEnvelopedSignatureTransformUrl }, Transformacoes(assinatura));
            Assert.Equal(certificado.Thumbprint, assinatura.KeyInfo.OfType<KeyInfoX509Data>().Single().Certificates.Cast<X509Certificate2>().Single().Thumbprint);
            // The fourth argument names the element that receives the Signature; without it, even
            // with a null id, the signature lands under the root lote.
            Assinatura(Carrega(assinador.SignXml(Xml, certificado, "r1", "assinaturas")), "assinaturas");
            Assinatura(Carrega(assinador.SignXml(Xml, certificado, null)), "lote");
        }

        [Fact]
        public void PadroesDeNFSeUsamTransformacoesEnvelopadas()
        {
            var envelopada = new[] { SignedXml.XmlDsigEnvelopedSignatureTransformUrl, SignedXml.XmlDsigC14NTransformUrl };

            // The Betha variant places the signature in rps, adds C14N after the enveloped
            // transform and canonicalizes with exclusive C14N. A null id and tag give the empty
            // URI, meaning the whole document, with the signature under the root.
            var betha = Assinatura(Carrega(assinador.SignXmlPadraoBethaSistemas(Xml, certificado, "r1", "rps")), "rps");
            Assert.Equal(envelopada, Transformacoes(betha));
            Assert.Equal(SignedXml.XmlDsigExcC14NTransformUrl, betha.SignedInfo.CanonicalizationMethod);
            Assert.Equal("", ((Reference)Assinatura(Carrega(assinador.SignXmlPadraoBethaSistemas(Xml, certificado, null, null)), "lote").SignedInfo.References[0]).Uri);

            var gif = Assinatura(Carrega(assinador.SignXmlNFSeGif(Xml, certificado, null)), "lote");
            Assert.Equal(envelopada, Transformacoes(gif));
            // The GIF variant also puts the certificate's subject name in KeyInfo.
            Assert.Equal(certificado.Subject, gif.KeyInfo.OfType<KeyInfoX509Data>().Single().SubjectNames[0]);

            var documento = Carrega(Xml);
            // The XmlDocument overload signs the given document in place; with the tag rps the
            // signature goes there and still references the whole document.
            assinador.SignXmlNFSeGif(documento, certificado, "rps");
            Assert.Equal("", ((Reference)Assinatura(documento, "rps").SignedInfo.References[0]).Uri);

            Assert.Throws<NullReferenceException>(() => assinador.SignXmlNFSeGif(Xml, certificado, "inexistente"));
        }

        [Fact]
        public void RecuperaCertificadoPeloNumeroDeSerie()
        {
            new X509Store(StoreName.My, StoreLocation.LocalMachine).Open(OpenFlags.ReadWrite);
            var loja = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            loja.Open(OpenFlags.ReadWrite);
            loja.Add(new X509Certificate2(certificado.RawData));
            // Types the serial as lowercase byte pairs separated by spaces, so the lookup has to
            // ignore both spaces and case.
            var digitado = string.Join(" ", Enumerable.Range(0, certificado.SerialNumber.Length / 2).Select(i => certificado.SerialNumber.Substring(i * 2, 2))).ToLower();
            var servico = new CertificadoDigitalService();

            Assert.Equal(certificado.Thumbprint, servico.RecuperaCertificado(digitado).Thumbprint);
            // Null, empty and blank input all fail with the same certificate-required message.
            foreach (var vazio in new[] { null, "", "   " })
                Assert.StartsWith("Para esta operação é necessário um Certificado Digital.", Assert.Throws<Exception>(() => servico.RecuperaCertificado(vazio)).Message);
            // The not-found message shows the serial with its spaces removed.
            Assert.Equal("Certificado 0A0B não localizado!", Assert.Throws<Exception>(() => servico.RecuperaCertificado("0A 0B")).Message);
        }
    }
}
