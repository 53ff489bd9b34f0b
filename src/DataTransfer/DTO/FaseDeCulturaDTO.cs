/*
 * Plain data holder pairing a crop phase id with its name.
 */
namespace DataTransfer.DTO
{
    public class FaseDeCulturaDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
