/*
 * Holds a fixed-asset item's id, fleet code and description.
 */
namespace DataTransfer.DTO
{
    public class ItemDeImobilizadoDTO
    {
        public int Id { get; set; }
        public string CodigoDeFrota { get; set; }
        public string Descricao { get; set; }
    }
}
