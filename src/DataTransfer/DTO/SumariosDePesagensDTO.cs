/*
 * Holds a list of weighings that starts empty; each weighing gives its id, scale prefix, ticket
 * number, issue date and time, first plate, and separate input and output balances still to be
 * linked.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class SumariosDePesagensDTO
    {
        public List<Pesagem> Pesagens { get; set; } = new List<Pesagem>();

        public class Pesagem
        {
            public int IdPesagem { get; set; }
            public string PrefixoDaBalanca { get; set; }
            public int NumeroDoTicket { get; set; }
            public DateTime DataEHoraDaEmissaoDoTicket { get; set; }
            public string PrimeiraPlaca { get; set; }
            public decimal SaldoAVincularEntrada { get; set; }
            public decimal SaldoAVincularSaida { get; set; }
        }
    }
}
