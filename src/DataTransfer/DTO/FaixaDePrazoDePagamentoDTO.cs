/*
 * A list of payment terms, each a day count and a percentage; it starts empty.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class FaixaDePrazoDePagamentoDTO
    {
        public List<Prazo> Prazos { get; set; } = new List<Prazo>();

        public class Prazo
        {
            public int DiasDePrazo { get; set; }
            public decimal Percentagem { get; set; }
        }
    }
}
