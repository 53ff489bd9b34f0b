/*
 * Carries one payable entry built from purchase invoices: issue date, company, supplier and
 * business unit, a currency id with an optional foreign amount, document and order numbers, notes,
 * billing form and tag, the installments and an optional exchange document. ParcelaDTO's Valor is
 * read-only, so an installment's value can be changed only through ValorPrincipal.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class LancamentoDeContasAPagarDTO
    {
        public DateTime DataEmissao { get; set; }
        public string Origem { get; set; }
        public int IdAnoAgricola { get; set; }
        public int IdEmpresa { get; set; }
        public int IdFornecedor { get; set; }
        public string NomeDaEmpresa { get; set; }
        public string NomeDoFornecedor { get; set; }
        public int IdMoeda { get; set; }
        /// <summary>
        /// Nullable; FactoryTests expects null when every item is in the local currency.
        /// </summary>
        public decimal? ValorEmMoedaEstrangeira { get; set; }
        public decimal ValorTotal { get; set; }
        public int NumeroDeParcelas { get; set; }
        public string NumeroDocumento { get; set; }
        public string NumeroDoPedido { get; set; }
        public int IdUnidadeDeNegocio { get; set; }
        public string NomeDaUnidadeDeNegocio { get; set; }
        public string Observacoes { get; set; }
        public string FormaDeCobranca { get; set; }
        public string Tag1 { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until a list is assigned.
        /// </summary>
        public List<ParcelaDTO> Parcelas { get; set; }
        public DocumentoEmMoedaEstrangeiraDTO DocumentoEmMoedaEstrangeira { get; set; }

        public class ParcelaDTO
        {
            public int Numero { get; set; }
            public DateTime DataVencimento { get; set; }
            public decimal ValorPrincipal { get; set; }

            /// <summary>
            /// The installment's value is its principal; there is no second stored value.
            /// </summary>
            public decimal Valor
            {
                get { return ValorPrincipal; }
            }
        }
    }
}
