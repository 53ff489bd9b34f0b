/*
 * Turns one or more purchase invoices into one accounts-payable entry; the three Cria overloads
 * differ in their installments: a single one, one per Prazo of a FaixaDePrazoDePagamentoDTO, or
 * one per PrazoDePagamentoDTO. Each takes header fields from the first invoice, the emission date
 * from the latest entry date and the total from the invoices' balances, and shares helpers for
 * document numbers, order numbers and notes. Currency id 1 is handled as the entry's own currency;
 * any other id, read from the first item of the first invoice, has every item checked against it
 * and adds a foreign-currency document built from the current quote.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DataTransfer.DTO;
using Infra.TypeExtension;
using Constants.VO;

namespace Presentation.Infra.Factory
{
	public class LancamentoDeContasAPagarFactory
	{
        /// <summary>
        /// Single-installment form. notas must hold at least one invoice with at least one item,
        /// since First() throws on an empty sequence; the foreign value is computed once and reused
        /// for both the header and the installment.
        /// </summary>
        public LancamentoDeContasAPagarDTO Cria(System.Collections.Generic.IEnumerable<NotaFiscalDeCompraDTO> notas, ValorDeMoedaDTO cotacaoAtual, string formaDeCobranca)
        {
            NotaFiscalDeCompraDTO notaFiscal = notas.First();
            // A null currency on the first item means id 1; otherwise that item's id becomes the
            // currency of the whole entry.
            int idMoedaDoLancamento = !notaFiscal.Itens.First().IdMoedaDaOrdemDeCompra.HasValue ? 1 : notaFiscal.Itens.First().IdMoedaDaOrdemDeCompra.Value;
            // For any id other than 1 this throws unless every item of every invoice carries this
            // currency and a foreign value.
            decimal? valorTotalDoLancamentoEmMoedaEstrangeira = idMoedaDoLancamento != 1 ? calculaValorDoLancamentoEmMoedaEstrangeira(idMoedaDoLancamento, notas) : (decimal?)null;

            LancamentoDeContasAPagarDTO lancamento = new LancamentoDeContasAPagarDTO()
            {
                DataEmissao = notas.Max(n => n.DataDeEntrada),
                Origem = "NotaFiscal",
                IdAnoAgricola = notaFiscal.LancamentoContabil.IdAnoAgricola,
                IdEmpresa = notaFiscal.IdEmpresa.Value,
                IdFornecedor = notaFiscal.IdFornecedor,
                NomeDaEmpresa = notaFiscal.Empresa.RazaoSocial,
                NomeDoFornecedor = notaFiscal.NomeDoFornecedor,
                IdMoeda = idMoedaDoLancamento,
                ValorEmMoedaEstrangeira = valorTotalDoLancamentoEmMoedaEstrangeira,
                ValorTotal = notas.Sum(n => n.SaldoAIntegrarComFinanceiro), 
                NumeroDeParcelas = 1,
                NumeroDocumento = extraiNumerosDasNotas(notas),
                NumeroDoPedido = extraiNumerosDosPedidos(notas),
                IdUnidadeDeNegocio = notaFiscal.IdUnidadeDeNegocio,
                NomeDaUnidadeDeNegocio = notaFiscal.NomeDaUnidadeDeNegocio,
                Observacoes = extraiObservacoes(notas),
                FormaDeCobranca = formaDeCobranca,
                Parcelas = new List<LancamentoDeContasAPagarDTO.ParcelaDTO>()
					{
						new LancamentoDeContasAPagarDTO.ParcelaDTO
						{
							// The due date falls back to today when the first invoice has none;
							// for a foreign currency the principal is the foreign total rather
							// than ValorTotal.
							Numero = 1,
							DataVencimento = notaFiscal.DataDeVencimento ?? DateTime.Today,
							ValorPrincipal = (idMoedaDoLancamento == 1 ? notas.Sum(nota => nota.SaldoAIntegrarComFinanceiro) : valorTotalDoLancamentoEmMoedaEstrangeira.GetValueOrDefault())	// o real sempre tem 'seu' lado da moeda estrangeira acompanhando
						}
					}
            };

            if (lancamento.IdMoeda != 1)
            {
                // The foreign document's initial rate is built from the items' net value, not from
                // ValorTotal, divided by the foreign total.
                decimal valorLiquidoDasNotasEmMoedaCorrente = notas.Select(n => n.ValorLiquidoDosItens).Sum();
                lancamento.DocumentoEmMoedaEstrangeira = criaDocumentoEmMoedaEstrangeira(lancamento, cotacaoAtual, valorLiquidoDasNotasEmMoedaCorrente);
            }

            return lancamento;
        }

        /// <summary>
        /// Installments follow faixaDePrazo.Prazos, each getting a due date offset from DataEmissao
        /// and a rounded share of ValorTotal; nomeDoCliente is stored in Tag1.
        /// </summary>
        public LancamentoDeContasAPagarDTO Cria(System.Collections.Generic.IEnumerable<NotaFiscalDeCompraDTO> notas, ValorDeMoedaDTO cotacaoAtual, FaixaDePrazoDePagamentoDTO faixaDePrazo, string formaDeCobranca, string nomeDoCliente)
        {
            LancamentoDeContasAPagarDTO lancamento = new LancamentoDeContasAPagarDTO();
            NotaFiscalDeCompraDTO notaFiscal = notas.First();
            
            lancamento.DataEmissao = notas.Max(n => n.DataDeEntrada);
            lancamento.Origem = "NotaFiscal";
            lancamento.IdAnoAgricola = notaFiscal.LancamentoContabil.IdAnoAgricola;
            lancamento.IdEmpresa = notaFiscal.IdEmpresa.Value;
            lancamento.IdFornecedor = notaFiscal.IdFornecedor;
            lancamento.NomeDaEmpresa = notaFiscal.Empresa.RazaoSocial;
            lancamento.NomeDoFornecedor = notaFiscal.NomeDoFornecedor;
            lancamento.IdMoeda = !notaFiscal.Itens.First().IdMoedaDaOrdemDeCompra.HasValue ? 1 : notaFiscal.Itens.First().IdMoedaDaOrdemDeCompra.Value;
            lancamento.ValorEmMoedaEstrangeira = lancamento.IdMoeda != 1 ? calculaValorDoLancamentoEmMoedaEstrangeira(lancamento.IdMoeda, notas) : (decimal?)null;
            lancamento.ValorTotal = notas.Select(nota => nota.SaldoAIntegrarComFinanceiro).Sum();
            // With no terms the installment list stays empty and, for a nonzero total, the residue
            // step's First() throws.
            lancamento.NumeroDeParcelas = faixaDePrazo.Prazos.Count;
            lancamento.NumeroDocumento = extraiNumerosDasNotas(notas);
            lancamento.NumeroDoPedido = extraiNumerosDosPedidos(notas);
            lancamento.IdUnidadeDeNegocio = notaFiscal.IdUnidadeDeNegocio;
            lancamento.NomeDaUnidadeDeNegocio = notaFiscal.NomeDaUnidadeDeNegocio;
            lancamento.Observacoes = extraiObservacoes(notas);
            lancamento.FormaDeCobranca = formaDeCobranca;
            lancamento.Tag1 = nomeDoCliente;
            
            // parcelas
            lancamento.Parcelas = new System.Collections.Generic.List<LancamentoDeContasAPagarDTO.ParcelaDTO>();
            int numeroSequencialDaParcela = 1;
            foreach (FaixaDePrazoDePagamentoDTO.Prazo prazo in faixaDePrazo.Prazos)
            {
                LancamentoDeContasAPagarDTO.ParcelaDTO parcela = new LancamentoDeContasAPagarDTO.ParcelaDTO();
                // The installment is added before its fields are set; the list holds the same
                // object, so it sees the values assigned below.
                lancamento.Parcelas.Add(parcela);

                // Terms that are whole multiples of 30 days become calendar months: 60 days is
                // AddMonths(2), keeping the day of the month, while 45 days is AddDays(45); 0 days
                // keeps the emission date.
                bool prazoDefinidoEmMeses = prazo.DiasDePrazo % 30 == 0;
                parcela.DataVencimento = prazoDefinidoEmMeses ? lancamento.DataEmissao.AddMonths(prazo.DiasDePrazo / 30) : lancamento.DataEmissao.AddDays(prazo.DiasDePrazo);
                parcela.Numero = numeroSequencialDaParcela++;
                // Percentagem is a percent, so 25 gives a quarter of ValorTotal, rounded to cents
                // with banker's rounding; for a foreign currency the split is still of ValorTotal.
                parcela.ValorPrincipal = decimal.Round(lancamento.ValorTotal * (prazo.Percentagem / 100), 2);
            }

            // acerta eventual 'resíduo' da divisão do valor da nota nas parcelas
            decimal totalDasParcelas = lancamento.Parcelas.Sum(p => p.Valor);
            // The gap between ValorTotal and the installments' summed Valor goes to the first
            // installment's principal; e.g. 100.00 over three 33.33% terms gives 33.33 each and,
            // if Valor carries that principal, 0.01 moves the first to 33.34. Percentages not
            // summing to 100 likewise land their difference there.
            decimal valorResiduoDevidoAArredondamento = lancamento.ValorTotal - totalDasParcelas;
            if (valorResiduoDevidoAArredondamento != 0)
                lancamento.Parcelas.First().ValorPrincipal += valorResiduoDevidoAArredondamento;

            if (lancamento.IdMoeda != 1)
            {
                decimal valorLiquidoDasNotasEmMoedaCorrente = notas.Select(n => n.ValorLiquidoDosItens).Sum();
                // Throws when cotacaoAtual is null; the helper also stores the document on
                // lancamento, so this assignment sets the same object.
                lancamento.DocumentoEmMoedaEstrangeira = criaDocumentoEmMoedaEstrangeira(lancamento, cotacaoAtual, valorLiquidoDasNotasEmMoedaCorrente);
            }

            return lancamento;
        }

        /// <summary>
        /// Same as the FaixaDePrazo form but takes the terms directly and reads days from Dias;
        /// prazos is enumerated twice, by Count() and by the loop, so it must yield the same terms
        /// both times.
        /// </summary>
        public LancamentoDeContasAPagarDTO Cria(System.Collections.Generic.IEnumerable<NotaFiscalDeCompraDTO> notas, ValorDeMoedaDTO cotacaoAtual, System.Collections.Generic.IEnumerable<PrazoDePagamentoDTO> prazos, string formaDeCobranca, string nomeDoCliente)
        {
            NotaFiscalDeCompraDTO notaFiscal = notas.First();
            int idMoedaDoLancamento = !notaFiscal.Itens.First().IdMoedaDaOrdemDeCompra.HasValue ? 1 : notaFiscal.Itens.First().IdMoedaDaOrdemDeCompra.Value;

            LancamentoDeContasAPagarDTO lancamento = new LancamentoDeContasAPagarDTO()
            {
                DataEmissao = notas.Max(n => n.DataDeEntrada),
                Origem = "NotaFiscal",
                IdAnoAgricola = notaFiscal.LancamentoContabil.IdAnoAgricola,
                IdEmpresa = notaFiscal.IdEmpresa.Value,
                IdFornecedor = notaFiscal.IdFornecedor,
                NomeDaEmpresa = notaFiscal.Empresa.RazaoSocial,
                NomeDoFornecedor = notaFiscal.NomeDoFornecedor,
                IdMoeda = idMoedaDoLancamento,
                ValorEmMoedaEstrangeira = idMoedaDoLancamento != 1 ? calculaValorDoLancamentoEmMoedaEstrangeira(idMoedaDoLancamento, notas) : (decimal?)null,
                ValorTotal = notas.Sum(n => n.SaldoAIntegrarComFinanceiro),
                NumeroDeParcelas = prazos.Count(),
                NumeroDocumento = extraiNumerosDasNotas(notas),
                NumeroDoPedido = extraiNumerosDosPedidos(notas),
                IdUnidadeDeNegocio = notaFiscal.IdUnidadeDeNegocio,
                NomeDaUnidadeDeNegocio = notaFiscal.NomeDaUnidadeDeNegocio,
                Observacoes = extraiObservacoes(notas),
                FormaDeCobranca = formaDeCobranca,
                Tag1 = nomeDoCliente,
                Parcelas = new List<LancamentoDeContasAPagarDTO.ParcelaDTO>()
            };


            // parcelas
            int numeroSequencialDaParcela = 1;
            foreach (PrazoDePagamentoDTO prazo in prazos)
            {
                // Same 30-day rule: 90 days becomes three months, 10 days stays ten days.
                bool prazoDefinidoEmMeses = prazo.Dias % 30 == 0;

                LancamentoDeContasAPagarDTO.ParcelaDTO parcela = new LancamentoDeContasAPagarDTO.ParcelaDTO()
                {
                    DataVencimento = prazoDefinidoEmMeses ? lancamento.DataEmissao.AddMonths(prazo.Dias / 30) : lancamento.DataEmissao.AddDays(prazo.Dias),
                    Numero = numeroSequencialDaParcela++,
                    ValorPrincipal = decimal.Round(lancamento.ValorTotal * (prazo.Percentagem / 100), 2)
                };
                lancamento.Parcelas.Add(parcela);
            }

            // acerta eventual 'resíduo' da divisão do valor da nota nas parcelas
            decimal totalDasParcelas = lancamento.Parcelas.Sum(p => p.Valor);
            // The residue goes to the first installment as in the other overload; an empty prazos
            // with a nonzero total makes First() throw.
            decimal valorResiduoDevidoAArredondamento = lancamento.ValorTotal - totalDasParcelas;
            if (valorResiduoDevidoAArredondamento != 0)
                lancamento.Parcelas.First().ValorPrincipal += valorResiduoDevidoAArredondamento;


            if (lancamento.IdMoeda != 1)
            {
                decimal valorLiquidoDasNotasEmMoedaCorrente = notas.Select(n => n.ValorLiquidoDosItens).Sum();
                lancamento.DocumentoEmMoedaEstrangeira = criaDocumentoEmMoedaEstrangeira(lancamento, cotacaoAtual, valorLiquidoDasNotasEmMoedaCorrente);
            }

            return lancamento;
        }

        /// <summary>
        /// Sums the foreign net value of every item of every invoice without checking currencies,
        /// counting a missing value as zero, then rounds to cents.
        /// </summary>
        private decimal calculaValorDoLancamentoEmMoedaEstrangeira(System.Collections.Generic.IEnumerable<NotaFiscalDeCompraDTO> notas)
        {
			decimal valorTotalDoLancamento = 0;
			foreach (var nota in notas)
                foreach (var item in nota.Itens)
					valorTotalDoLancamento += item.ValorLiquidoEmMoedaEstrangeira.GetValueOrDefault();

            return Decimal.Round(valorTotalDoLancamento, 2);
        }

        /// <summary>
        /// One invoice gives "NF 123"; several give their numbers as text, sorted as strings so 10
        /// comes before 9, passed to FromList with "/", prefixed with "NFs " and cut by
        /// Truncate(50).
        /// </summary>
        private string extraiNumerosDasNotas(System.Collections.Generic.IEnumerable<NotaFiscalDeCompraDTO> notas)
        {
            string numeroDoDocumento;
            if (notas.Count() == 1)
            {
                NotaFiscalDeCompraDTO nota = notas.First();
                numeroDoDocumento = String.Format("NF {0}", nota.NumeroNotaFiscal); // numero nota fiscal: campo é do tipo integer na nota original
            }
            else
            {
                string numeroDoDocumentoSemPrefixo =
                    notas
                    .Select(n => n.NumeroNotaFiscal.ToString()) // numero nota fiscal: campo é do tipo integer na nota original
                    .OrderBy(n => n)
                    .ToList()
                    .FromList("/");
                
                numeroDoDocumento = $"NFs {numeroDoDocumentoSemPrefixo}".Truncate(50);
            }

            return numeroDoDocumento;
        }
        /// <summary>
        /// Returns null when no invoice has order numbers; one such invoice gives its text with
        /// dots removed, while several give the distinct texts sorted, passed to FromList with "/"
        /// and then stripped of dots; both results are cut by Truncate(50).
        /// </summary>
        private string extraiNumerosDosPedidos(System.Collections.Generic.IEnumerable<NotaFiscalDeCompraDTO> notas)
        {
            System.Collections.Generic.List<NotaFiscalDeCompraDTO> notasComNumerosDePedidoInformados = notas.Where(n => !String.IsNullOrEmpty(n.NumerosDosPedidos)).ToList();

            if (!notasComNumerosDePedidoInformados.Any())
                return null;

            string numerosDosPedidos;
            if (notasComNumerosDePedidoInformados.Count == 1)
                numerosDosPedidos = notasComNumerosDePedidoInformados.First().NumerosDosPedidos.Replace(".", "").Truncate(50);
            else
            {
                string numerosDosPedidosSemPrefixo =
                    notasComNumerosDePedidoInformados
                    .Where(n => !String.IsNullOrEmpty(n.NumerosDosPedidos))
                    .Select(n => n.NumerosDosPedidos) 
                    .OrderBy(n => n)
                    .Distinct()
                    .ToList()
                    .FromList("/")
                    .Replace(".", "");
                
                numerosDosPedidos = numerosDosPedidosSemPrefixo.Truncate(50);
            }

            return numerosDosPedidos;
        }

        /// <summary>
        /// Concatenates the trimmed observations with no separator, skipping null or empty ones;
        /// once the text reaches 150 characters it is cut with LimitLength(150) and later invoices
        /// are ignored, so two 100-character notes stop the loop at the second. No observations
        /// yields an empty string.
        /// </summary>
        private string extraiObservacoes(System.Collections.Generic.IEnumerable<NotaFiscalDeCompraDTO> notas)
        {
            string observacoes = String.Empty;
            foreach (NotaFiscalDeCompraDTO nota in notas)
            {
                if (String.IsNullOrEmpty(nota.Observacao))
                    continue;

                observacoes += nota.Observacao.Trim();

                if (observacoes.Length >= 150)
                {
                    observacoes = observacoes.LimitLength(150);
                    break;
                }
            }

            return observacoes;
        }

        /// <summary>
        /// Validates and sums the foreign net values: each item of each invoice must carry exactly
        /// idMoeda and a foreign value, or an Exception with a Portuguese message is thrown. The
        /// sum is rounded to cents with banker's rounding, e.g. 10.005 becomes 10.00 and 10.015
        /// becomes 10.02.
        /// </summary>
        private decimal calculaValorDoLancamentoEmMoedaEstrangeira(int idMoeda, System.Collections.Generic.IEnumerable<NotaFiscalDeCompraDTO> notas)
        {
            decimal valorTotalDoLancamento = 0;
            foreach (var nota in notas)
                foreach (var item in nota.Itens)
                {
                    if (!item.IdMoedaDaOrdemDeCompra.HasValue || item.IdMoedaDaOrdemDeCompra.Value != idMoeda)
                        throw new Exception("Há notas ou itens de notas em moedas diferentes!");
                    if (!item.ValorLiquidoEmMoedaEstrangeira.HasValue)
                        throw new Exception("Há nota(s) sem o respectivo valor da compra na moeda de origem!");
                    valorTotalDoLancamento += item.ValorLiquidoEmMoedaEstrangeira.Value;
                }
            return Decimal.Round(valorTotalDoLancamento, 2);
        }

		/// <summary>
		/// Builds the open foreign-currency document from the entry and the current quote; the
		/// initial rate is the local net value over the foreign total, so 5000.00 against 1000.00
		/// gives 5. Callers reach this only when IdMoeda is not 1, so ValorEmMoedaEstrangeira has a
		/// value, and a zero foreign total makes the division throw. The document is also stored on
		/// lancamento before it is returned.
		/// </summary>
		private DocumentoEmMoedaEstrangeiraDTO criaDocumentoEmMoedaEstrangeira(LancamentoDeContasAPagarDTO lancamento, ValorDeMoedaDTO valorDeMoeda, decimal valorTotalEmMoedaCorrente)
		{
			if (valorDeMoeda == null)
				throw new Exception("Cotação atual da moeda de origem não encontrada!");

			DocumentoEmMoedaEstrangeiraDTO doc = new DocumentoEmMoedaEstrangeiraDTO
			{
				DataDoCambioFinal = valorDeMoeda.Data,
				DataDoCambioInicial = lancamento.DataEmissao,
				IdMoeda = lancamento.IdMoeda,
				SituacaoDoCambio = SituacaoDeCambioVO.EmAberto,
				TaxaDeCambioFinal = valorDeMoeda.ValorVenda,
				TaxaDeCambioInicial = valorTotalEmMoedaCorrente / lancamento.ValorEmMoedaEstrangeira.Value,
				TipoDeDocumento = "Conta a Pagar",
				ValorPrincipal = lancamento.ValorEmMoedaEstrangeira.Value,
			};
			doc.Calcula();

			lancamento.DocumentoEmMoedaEstrangeira = doc;

			return doc;
		}
	}
}
