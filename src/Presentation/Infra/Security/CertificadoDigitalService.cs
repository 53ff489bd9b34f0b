/*
 * Finds an installed certificate by serial number. It searches the current user's personal store
 * first, then the local machine's. It throws with a user-facing message when no serial is given or
 * no certificate matches. After a successful lookup it also sets the process-wide
 * ServicePointManager protocols to TLS 1.0, 1.1 and 1.2.
 */
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace Presentation.Infra.Security
{
	public class CertificadoDigitalService
	{
		public X509Certificate2 RecuperaCertificado(string numeroCertificadoNFSe)
		{
			if (numeroCertificadoNFSe == null)
			{
				throw new Exception("Para esta operação é necessário um Certificado Digital.\nApós sua instalação neste computador, informe seu número de série na tela de cadastro da empresa!");
			}
			// Stripping spaces turns input like "1A 2B 3C" into "1A2B3C", the separator-free hex
			// form that SerialNumber uses.
			numeroCertificadoNFSe = numeroCertificadoNFSe.Replace(" ", "");
			// A serial made only of spaces ends up empty here and is treated as missing.
			if (numeroCertificadoNFSe.Length == 0)
			{
				throw new Exception("Para esta operação é necessário um Certificado Digital.\nApós sua instalação neste computador, informe seu número de série na tela de cadastro da empresa!");
			}
			X509Certificate2 x509Certificate = this.buscaCertificadoPeloNumeroDeSerie(numeroCertificadoNFSe);
			if (x509Certificate == null)
			{
				throw new Exception("Certificado " + numeroCertificadoNFSe + " não localizado!");
			}
			// This assignment replaces the protocol set for the whole process and runs only when a
			// certificate was found.
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
			return x509Certificate;
		}

		private X509Certificate2 buscaCertificadoPeloNumeroDeSerie(string numeroDeSerie)
		{
			X509Store x509Store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
			x509Store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
			X509Certificate2Enumerator enumerator = x509Store.Certificates.GetEnumerator();
			while (enumerator.MoveNext())
			{
				X509Certificate2 x509Certificate = enumerator.Current;
				// Ignoring case lets lower-case hex input match SerialNumber.
				if (string.Compare(x509Certificate.SerialNumber, numeroDeSerie, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					return x509Certificate;
				}
			}
			// Reached only when no current-user certificate matched; OpenExistingOnly makes Open
			// throw rather than create a missing store.
			X509Store x509StoreLocalMachine = new X509Store(StoreName.My, StoreLocation.LocalMachine);
			x509StoreLocalMachine.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
			enumerator = x509StoreLocalMachine.Certificates.GetEnumerator();
			while (enumerator.MoveNext())
			{
				X509Certificate2 x509Certificate = enumerator.Current;
				if (string.Compare(x509Certificate.SerialNumber, numeroDeSerie, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					return x509Certificate;
				}
			}
			// Null leads RecuperaCertificado to throw its not-found message with the cleaned
			// serial.
			return null;
		}
	}
}
