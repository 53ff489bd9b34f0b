/*
 * Lightweight view of a grain sale contract, keyed by IdContrato, with a description.
 */
namespace DataTransfer.Proxy
{
    public class ContratoDeVendaDeGraosProxy
    {
        public int IdContrato { get; set; }
        public string Descricao { get; set; }
    }
}
