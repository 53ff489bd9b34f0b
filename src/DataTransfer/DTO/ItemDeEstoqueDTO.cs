/*
 * A stock item's id and name, plus a nested unit of measure.
 */
namespace DataTransfer.DTO
{
    public class ItemDeEstoqueDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public UnidadeDeMedidaDTO Unidade { get; set; }
    }
}
