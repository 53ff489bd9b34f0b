/*
 * Serves only as a container for the nested purchase order type, which holds an id, a supplier and
 * an order number.
 */
namespace DataTransfer.DTO
{
    public class OrdensDeComprasDTO
    {
        public class OrdemDTO
        {
            public int Id { get; set; }
            public string NomeDoFornecedor { get; set; }
            public string NumeroDoPedido { get; set; }
        }
    }
}
