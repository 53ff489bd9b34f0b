/*
 * Lightweight view of a reception cost table: its id and name.
 */
namespace DataTransfer.Proxy
{
    public class TabelaDeCustosDeRecepcaoProxy
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
