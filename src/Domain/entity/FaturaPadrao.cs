/*
 * Entity holding a default invoice's id and name.
 */
namespace Domain.entity
{
    public class FaturaPadrao
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
