/*
 * Checks what LancamentoDeContasAPagarFactory builds from purchase invoices through its three Cria
 * shapes: a single installment, a FaixaDePrazoDePagamentoDTO, or a list of PrazoDePagamentoDTO,
 * where the last two also take the Tag1 text. It also covers the factory's foreign-currency checks
 * and what ContaIRPFFactory and ArquivoFactory produce. Nota builds an invoice whose balance
 * equals its net item value, with one item that may carry a currency id and a foreign amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Constants.VO;
using DataTransfer.DTO;
using Domain.entity;
using Presentation.Infra.Factory;
using Xunit;

namespace Presentation.Infra.Tests
{
    public class FactoryTests
    {
        readonly LancamentoDeContasAPagarFactory factory = new LancamentoDeContasAPagarFactory();

        /// <summary>
        /// Balance and net item value are both saldo, so in the currency test 520 local against 100
        /// foreign gives an initial rate of 5.2.
        /// </summary>
        static NotaFiscalDeCompraDTO Nota(int numero, decimal saldo, DateTime entrada, int? moeda = null, decimal? valorEstrangeiro = null)
        {
            return new NotaFiscalDeCompraDTO
            {
                NumeroNotaFiscal = numero,
                SaldoAIntegrarComFinanceiro = saldo,
                ValorLiquidoDosItens = saldo,
                DataDeEntrada = entrada,
                LancamentoContabil = new NotaFiscalDeCompraDTO.LancamentoContabilDTO { IdAnoAgricola = 3 },
                IdEmpresa = 1,
                Empresa = new EmpresaDTO { Id = 1, RazaoSocial = "Fazenda Boa Vista Ltda" },
                Itens = { new NotaFiscalDeCompraDTO.ItemDTO { IdMoedaDaOrdemDeCompra = moeda, ValorLiquidoEmMoedaEstrangeira = valorEstrangeiro } }
            };
        }

        [Fact]
        public void CriaComUmaParcelaSomaAsNotas()
        {
            var notas = new[]
            {
                Nota(205, 300m, new DateTime(2021, 5, 3)),
                Nota(101, 150.50m, new DateTime(2021, 5, 10)),
                Nota(102, 49.50m, new DateTime(2021, 5, 1)),
            };
            notas[0].DataDeVencimento = new DateTime(2021, 6, 30);
            notas[0].NumerosDosPedidos = "1.234";
            notas[1].NumerosDosPedidos = "5.678";
            notas[0].Observacao = " Entrega parcial ";
            notas[2].Observacao = new string('x', 200);

            var lancamento = factory.Cria(notas, null, "Boleto");

            // 300 + 150.50 + 49.50 = 500, summed into a single installment.
            Assert.Equal(500m, lancamento.ValorTotal);
            var parcela = Assert.Single(lancamento.Parcelas);
            Assert.Equal(500m, parcela.Valor);
            // Taken from the only invoice with a due date.
            Assert.Equal(new DateTime(2021, 6, 30), parcela.DataVencimento);
            // The issue date is the latest entry date, May 10.
            Assert.Equal(new DateTime(2021, 5, 10), lancamento.DataEmissao);
            // Invoice numbers are sorted ascending and joined by '/' after the plural prefix.
            Assert.Equal("NFs 101/102/205", lancamento.NumeroDocumento);
            // Dots are dropped from order numbers, and the invoice without any is skipped.
            Assert.Equal("1234/5678", lancamento.NumeroDoPedido);
            // Observations are trimmed and joined in input order with no separator: 15 characters
            // plus 200 x's make 215, cut to 150.
            Assert.Equal(150, lancamento.Observacoes.Length);
            Assert.StartsWith("Entrega parcialxxx", lancamento.Observacoes);
            Assert.Equal(1, lancamento.IdMoeda);
            Assert.Null(lancamento.ValorEmMoedaEstrangeira);
            Assert.Null(lancamento.DocumentoEmMoedaEstrangeira);
        }

        [Fact]
        public void UmaNotaSemVencimentoNemPedidoVenceHoje()
        {
            var lancamento = factory.Cria(new[] { Nota(123, 10m, new DateTime(2021, 5, 3)) }, null, "Boleto");

            // One invoice takes the singular prefix; with no order numbers the field stays null.
            Assert.Equal("NF 123", lancamento.NumeroDocumento);
            Assert.Null(lancamento.NumeroDoPedido);
            Assert.Equal(DateTime.Today, lancamento.Parcelas[0].DataVencimento);
        }

        [Fact]
        public void NumeroDoDocumentoDeMuitasNotasCabeEm50()
        {
            // Twelve six-digit numbers make 4 + 72 + 11 = 87 characters with the prefix and
            // slashes, cut to 50.
            var notas = Enumerable.Range(100000, 12).Select(n => Nota(n, 1m, DateTime.Today));

            Assert.Equal(50, factory.Cria(notas, null, "Boleto").NumeroDocumento.Length);
        }

        [Fact]
        public void CriaPorFaixaDePrazoDistribuiOResiduoNaPrimeiraParcela()
        {
            var faixa = new FaixaDePrazoDePagamentoDTO();
            faixa.Prazos.Add(new FaixaDePrazoDePagamentoDTO.Prazo { DiasDePrazo = 30, Percentagem = 33.3333m });
            faixa.Prazos.Add(new FaixaDePrazoDePagamentoDTO.Prazo { DiasDePrazo = 45, Percentagem = 33.3333m });
            faixa.Prazos.Add(new FaixaDePrazoDePagamentoDTO.Prazo { DiasDePrazo = 60, Percentagem = 33.3333m });

            var lancamento = factory.Cria(new[] { Nota(1, 100m, new DateTime(2021, 1, 31)) }, null, faixa, "Boleto", "Cliente A");

            Assert.Equal(new[] { 1, 2, 3 }, lancamento.Parcelas.Select(p => p.Numero));
            // Each share is 33.3333, rounded to 33.33; the three make 99.99, and the 0.01 left
            // over goes to the first installment.
            Assert.Equal(new[] { 33.34m, 33.33m, 33.33m }, lancamento.Parcelas.Select(p => p.ValorPrincipal));
            // From Jan 31 the dates fit multiples of 30 days added as months (one month gives Feb
            // 28, two give Mar 31) and 45 added as days (Mar 17).
            Assert.Equal(new[] { new DateTime(2021, 2, 28), new DateTime(2021, 3, 17), new DateTime(2021, 3, 31) }, lancamento.Parcelas.Select(p => p.DataVencimento));
            Assert.Equal(3, lancamento.NumeroDeParcelas);
            Assert.Equal("Cliente A", lancamento.Tag1);
        }

        [Fact]
        public void CriaPorListaDePrazosDistribuiOResiduoNaPrimeiraParcela()
        {
            var prazos = new[]
            {
                new PrazoDePagamentoDTO { Dias = 60, Percentagem = 33.3333m },
                new PrazoDePagamentoDTO { Dias = 10, Percentagem = 66.6667m },
            };

            var lancamento = factory.Cria(new[] { Nota(1, 100m, new DateTime(2021, 1, 31)) }, null, prazos, "Boleto", "Cliente B");

            // Terms keep their input order; 33.3333 and 66.6667 round to 33.33 and 66.67, which
            // already sum to 100, so the first installment gets no residue.
            Assert.Equal(new[] { 33.33m, 66.67m }, lancamento.Parcelas.Select(p => p.ValorPrincipal));
            // 60 days gives Mar 31 as two months; 10 days gives Feb 10.
            Assert.Equal(new[] { new DateTime(2021, 3, 31), new DateTime(2021, 2, 10) }, lancamento.Parcelas.Select(p => p.DataVencimento));
            Assert.Equal(100m, lancamento.Parcelas.Sum(p => p.Valor));
            Assert.Equal("Cliente B", lancamento.Tag1);
        }

        [Fact]
        public void MoedaEstrangeiraCriaDocumentoDeCambio()
        {
            var notas = new[] { Nota(1, 520m, new DateTime(2021, 5, 3), 2, 100m) };
            var cotacao = new ValorDeMoedaDTO { Data = new DateTime(2021, 6, 1), ValorVenda = 5.5m };

            var lancamento = factory.Cria(notas, cotacao, "Boleto");

            Assert.Equal(2, lancamento.IdMoeda);
            Assert.Equal(100m, lancamento.ValorEmMoedaEstrangeira);
            Assert.Equal(100m, lancamento.Parcelas[0].ValorPrincipal);
            var documento = lancamento.DocumentoEmMoedaEstrangeira;
            // The initial rate is 520 / 100 = 5.2; the final rate and date come from the quote,
            // and the initial date is the entry date.
            Assert.Equal(5.2m, documento.TaxaDeCambioInicial);
            Assert.Equal(5.5m, documento.TaxaDeCambioFinal);
            Assert.Equal(new DateTime(2021, 6, 1), documento.DataDoCambioFinal);
            Assert.Equal(new DateTime(2021, 5, 3), documento.DataDoCambioInicial);
            Assert.Equal(SituacaoDeCambioVO.EmAberto, documento.SituacaoDoCambio);
            // Matches DocumentoEmMoedaEstrangeiraDTO.Calcula: round(100 × (5.5 − 5.2), 2) = 30.
            Assert.Equal(30m, documento.VariacaoCambial);
        }

        [Fact]
        public void MoedaEstrangeiraRecusaNotasInconsistentes()
        {
            var cotacao = new ValorDeMoedaDTO { Data = DateTime.Today, ValorVenda = 5m };
            var moedasDiferentes = Nota(1, 10m, DateTime.Today, 2, 2m);
            moedasDiferentes.Itens.Add(new NotaFiscalDeCompraDTO.ItemDTO { IdMoedaDaOrdemDeCompra = 3, ValorLiquidoEmMoedaEstrangeira = 1m });

            var prazos = new[] { new PrazoDePagamentoDTO { Dias = 30, Percentagem = 100m } };
            foreach (var cria in new Func<NotaFiscalDeCompraDTO, LancamentoDeContasAPagarDTO>[]
                { nota => factory.Cria(new[] { nota }, cotacao, "Boleto"), nota => factory.Cria(new[] { nota }, cotacao, prazos, "Boleto", "Cliente") })
            {
                // Both Cria shapes throw plain Exceptions for items in currencies 2 and 3 and for
                // a foreign item without its foreign amount.
                Assert.Equal("Há notas ou itens de notas em moedas diferentes!",
                    Assert.Throws<Exception>(() => cria(moedasDiferentes)).Message);
                Assert.Equal("Há nota(s) sem o respectivo valor da compra na moeda de origem!",
                    Assert.Throws<Exception>(() => cria(Nota(1, 10m, DateTime.Today, 2))).Message);
            }
            // A missing quote is checked only through the single-installment shape.
            Assert.Equal("Cotação atual da moeda de origem não encontrada!",
                Assert.Throws<Exception>(() => factory.Cria(new[] { Nota(1, 10m, DateTime.Today, 2, 2m) }, null, "Boleto")).Message);
        }

        [Fact]
        public void ContaIRPFMontaAClassificacaoPeloGrau()
        {
            var mae = new ContaIRPFDTO { Id = 9, Nome = "Receitas", Classificacao = "1.02", Natureza = "C", GrupoDoDRE = "Receita" };
            var factoryIRPF = new ContaIRPFFactory();

            var conta = factoryIRPF.Cria(mae, new GrauDeContaContabil { Grau = 3, Digitos = 3 }, 7);

            // The classification is the parent's, a dot, and the sequence zero-padded to the
            // degree's digits (1.02 + . + 007); the parent's fields are copied and the account is
            // active.
            Assert.Equal("1.02.007", conta.Classificacao);
            Assert.Equal(new object[] { 9, "Receitas", "C", "Receita", "1.02", 3, 3, 7, true },
                new object[] { conta.IdContaMae, conta.NomeDaContaMae, conta.Natureza, conta.GrupoDoDRE, conta.ClassificacaoDaContaMae, conta.Grau, conta.DigitosDoGrau, conta.SequenciaClassificacao, conta.Ativa });
            // With no parent classification there is no leading dot.
            Assert.Equal("007", factoryIRPF.Cria(new ContaIRPFDTO(), new GrauDeContaContabil { Digitos = 3 }, 7).Classificacao);
            // Zero digits gives an empty classification even with a parent.
            Assert.Equal("", factoryIRPF.Cria(mae, new GrauDeContaContabil { Digitos = 0 }, 7).Classificacao);
        }

        [Fact]
        public void ArquivoRegistraQuemArquivouEQuando()
        {
            var antes = DateTime.Now;

            var arquivo = new ArquivoFactory().Cria(4, 8, "Ana", 2);

            Assert.Equal(new object[] { 4, 8, "Ana", 2 }, new object[] { arquivo.IdPasta, arquivo.IdUsuario, arquivo.NomeUsuario, arquivo.IdTipoDeDocumento });
            // ArquivadoEm must fall between the two DateTime.Now readings taken around Cria.
            Assert.InRange(arquivo.ArquivadoEm, antes, DateTime.Now);
        }
    }
}
