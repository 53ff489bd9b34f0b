/*
 * Lightweight view of a financing contract: its id and contract number.
 */
namespace DataTransfer.Proxy
{
    public class ContratoDeFinanciamentoProxy
    {
        public int Id { get; set; }
        public string NumeroDoContrato { get; set; }
    }
}
