/*
 * Builds an active child-account DTO that inherits its parent's id, name, classification, nature
 * and DRE group, and gets its own classification from the grade's digit count and a sequence
 * number.
 */
using System;
using Domain.entity;
using DataTransfer.DTO;

namespace Presentation.Infra.Factory
{
	public class ContaIRPFFactory
	{
		public ContaIRPFDTO Cria(ContaIRPFDTO contaMae, GrauDeContaContabil grau, int sequencia)
		{
			string montaClassificacao()
			{
				if (grau.Digitos == 0)
					return string.Empty;

				// The zero mask pads the sequence: Digitos 3 and sequence 7 give "007", so parent
				// "1.02" yields "1.02.007" and a parent without classification yields "007".
				string mascara = new string('0', grau.Digitos);
				string numeroFormatado = sequencia.ToString(mascara);

				if (!String.IsNullOrEmpty(contaMae.Classificacao))
					return $"{contaMae.Classificacao}.{numeroFormatado}";

				return $"{numeroFormatado}";
			}

			return new ContaIRPFDTO
			{
				Ativa = true,
				Classificacao = montaClassificacao(),
				ClassificacaoDaContaMae = contaMae.Classificacao,
				DigitosDoGrau = grau.Digitos,
				Grau = grau.Grau,
				GrupoDoDRE = contaMae.GrupoDoDRE,
				IdContaMae = contaMae.Id,
				Natureza = contaMae.Natureza,
				SequenciaClassificacao = sequencia,
				NomeDaContaMae = contaMae.Nome
			};
		}
	}
}
