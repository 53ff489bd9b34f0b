/*
 * Holds only a driver's name, with no identifier.
 */
namespace DataTransfer.DTO
{
    public class MotoristaDTO
    {
        public string Nome { get; set; }
    }
}
