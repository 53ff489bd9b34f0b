/*
 * Lightweight view of a crop field: its id and description.
 */
namespace DataTransfer.Proxy
{
    public class LavouraProxy
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }
}
