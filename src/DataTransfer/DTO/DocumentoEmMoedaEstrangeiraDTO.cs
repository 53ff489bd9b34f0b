using System;

namespace DataTransfer.DTO
{
    public class DocumentoEmMoedaEstrangeiraDTO
    {
        public DateTime DataDoCambioInicial { get; set; }
        public DateTime DataDoCambioFinal { get; set; }
        public int IdMoeda { get; set; }
        public string SituacaoDoCambio { get; set; }
        public decimal TaxaDeCambioInicial { get; set; }
        public decimal TaxaDeCambioFinal { get; set; }
        public string TipoDeDocumento { get; set; }
        public decimal ValorPrincipal { get; set; }
        public decimal VariacaoCambial { get; set; }

        /// <summary>
        /// The exchange variation of the principal between the initial and the final rate,
        /// rounded to cents.
        /// </summary>
        public void Calcula()
        {
            VariacaoCambial = Math.Round(ValorPrincipal * (TaxaDeCambioFinal - TaxaDeCambioInicial), 2);
        }
    }
}
