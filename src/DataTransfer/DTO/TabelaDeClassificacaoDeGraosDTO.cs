/*
 * Plain data holder pairing a grain classification table id with its description.
 */
namespace DataTransfer.DTO
{
    public class TabelaDeClassificacaoDeGraosDTO
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }
}
