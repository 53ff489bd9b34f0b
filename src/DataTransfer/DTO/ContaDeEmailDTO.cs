/*
 * Plain data holder pairing an e-mail account id with its description.
 */
namespace DataTransfer.DTO
{
    public class ContaDeEmailDTO
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }
}
