/*
 * Weighing view with id, scale prefix, ticket and first plate, and an issue time and net weight
 * that may be null.
 */
namespace DataTransfer.Proxy
{
    public class PesagemProxy
    {
        public int Id { get; set; }
        public string PrefixoDaBalanca { get; set; }
        public int NumeroDoTicket { get; set; }
        public System.DateTime? DataEHoraDaEmissaoDoTicket { get; set; }
        public string PrimeiraPlaca { get; set; }
        public decimal? PesoLiquido { get; set; }
    }
}
