/*
 * Plain data holder pairing a bank account id with its description.
 */
namespace DataTransfer.DTO
{
    public class ContaCorrenteDTO
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }
}
