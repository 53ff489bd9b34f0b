/*
 * Plain data holder pairing a maintenance type id with its description.
 */
namespace DataTransfer.DTO
{
    public class TipoDeManutencaoDTO
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }
}
