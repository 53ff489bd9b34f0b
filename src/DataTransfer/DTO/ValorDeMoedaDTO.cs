/*
 * A dated currency selling value; FactoryTests uses it as the final rate.
 */
namespace DataTransfer.DTO
{
    public class ValorDeMoedaDTO
    {
        public System.DateTime Data { get; set; }
        public decimal ValorVenda { get; set; }
    }
}
