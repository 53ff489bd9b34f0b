/*
 * Plain data holder pairing a state registration id with its description.
 */
namespace DataTransfer.DTO
{
    public class InscricaoEstadualDTO
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }
}
