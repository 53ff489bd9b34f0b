/*
 * Plain data holder pairing a storage location id with its name.
 */
namespace DataTransfer.DTO
{
    public class LocalDeArmazenagemDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
