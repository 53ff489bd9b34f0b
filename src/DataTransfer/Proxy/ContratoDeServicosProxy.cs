/*
 * Lightweight view of a service contract: its id and description.
 */
namespace DataTransfer.Proxy
{
    public class ContratoDeServicosProxy
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }
}
