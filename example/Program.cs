/*
 * Builds one purchase invoice and three payment terms whose percentages add to 100. It has
 * LancamentoDeContasAPagarFactory turn them into a payable entry and prints the entry's document
 * number, supplier and total, then each installment's number, due date and value, then the
 * installments' sum to compare with the total. It then passes two stock items to
 * LookupItemsFactory and prints each resulting entry's id and text.
 */
using System;
using System.Linq;
using DataTransfer.DTO;
using Presentation.Infra.Factory;
using Presentation.Infra.Lookup;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            var nota = new NotaFiscalDeCompraDTO
            {
                NumeroNotaFiscal = 4512,
                DataDeEntrada = new DateTime(2021, 1, 31),
                SaldoAIntegrarComFinanceiro = 1000m,
                IdEmpresa = 1,
                Empresa = new EmpresaDTO { Id = 1, RazaoSocial = "Fazenda Boa Vista Ltda" },
                NomeDoFornecedor = "Agro Insumos",
                LancamentoContabil = new NotaFiscalDeCompraDTO.LancamentoContabilDTO { IdAnoAgricola = 3 },
                Itens = { new NotaFiscalDeCompraDTO.ItemDTO() }
            };
            var prazos = new[]
            {
                new PrazoDePagamentoDTO { Dias = 30, Percentagem = 33.3333m },
                new PrazoDePagamentoDTO { Dias = 60, Percentagem = 33.3333m },
                new PrazoDePagamentoDTO { Dias = 90, Percentagem = 33.3334m },
            };

            // The null argument is the currency quote, which FactoryTests shows is accepted when
            // no item is in a foreign currency; the last text becomes the entry's Tag1.
            var lancamento = new LancamentoDeContasAPagarFactory().Cria(new[] { nota }, null, prazos, "Boleto", "Fazenda Boa Vista");

            Console.WriteLine("{0} - {1}: {2:N2}", lancamento.NumeroDocumento, lancamento.NomeDoFornecedor, lancamento.ValorTotal);
            foreach (var parcela in lancamento.Parcelas)
                Console.WriteLine("  parcela {0}: {1:dd/MM/yyyy} {2:N2}", parcela.Numero, parcela.DataVencimento, parcela.Valor);
            Console.WriteLine("  total das parcelas: {0:N2}", lancamento.Parcelas.Sum(p => p.Valor));

            var unidades = new[]
            {
                new ItemDeEstoqueDTO { Id = 1, Nome = "Diesel", Unidade = new UnidadeDeMedidaDTO { Id = 1, Abreviatura = "L" } },
                new ItemDeEstoqueDTO { Id = 2, Nome = "Ureia", Unidade = new UnidadeDeMedidaDTO { Id = 2, Abreviatura = "kg" } },
            };
            Console.WriteLine("Itens de estoque:");
            // Declaring the loop variable as LookupItem casts each element Cria yields, so an
            // element of another type would throw InvalidCastException.
            foreach (LookupItem item in new LookupItemsFactory().Cria(unidades))
                Console.WriteLine("  {0}: {1}", item.Id, item.Text);
        }
    }
}
