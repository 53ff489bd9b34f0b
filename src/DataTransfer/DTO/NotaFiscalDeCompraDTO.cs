/*
 * Describes a purchase invoice: entry date and optional due date, company, supplier, business
 * unit, the balance to integrate with finance, net item value, order numbers, observation and
 * items. Each item may name the currency of its purchase order and its net value in that currency.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class NotaFiscalDeCompraDTO
    {
        /// <summary>
        /// Initialized, so object initializers such as Itens = { ... } add to this list instead of
        /// replacing it.
        /// </summary>
        public List<ItemDTO> Itens { get; set; } = new List<ItemDTO>();
        public DateTime DataDeEntrada { get; set; }
        /// <summary>
        /// When no invoice has a due date, FactoryTests expects the single installment to fall due
        /// today.
        /// </summary>
        public DateTime? DataDeVencimento { get; set; }
        public LancamentoContabilDTO LancamentoContabil { get; set; }
        public int? IdEmpresa { get; set; }
        public EmpresaDTO Empresa { get; set; }
        public int IdFornecedor { get; set; }
        public string NomeDoFornecedor { get; set; }
        public decimal SaldoAIntegrarComFinanceiro { get; set; }
        public decimal ValorLiquidoDosItens { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public string NumerosDosPedidos { get; set; }
        public int IdUnidadeDeNegocio { get; set; }
        public string NomeDaUnidadeDeNegocio { get; set; }
        public string Observacao { get; set; }

        public class ItemDTO
        {
            public int? IdMoedaDaOrdemDeCompra { get; set; }
            public decimal? ValorLiquidoEmMoedaEstrangeira { get; set; }
        }

        public class LancamentoContabilDTO
        {
            public int IdAnoAgricola { get; set; }
        }
    }
}
