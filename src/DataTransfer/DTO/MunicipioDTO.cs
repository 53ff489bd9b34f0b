/*
 * Holds a municipality's id, name and state abbreviation.
 */
namespace DataTransfer.DTO
{
    public class MunicipioDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string SiglaDoEstado { get; set; }
    }
}
