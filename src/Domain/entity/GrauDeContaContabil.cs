/*
 * Pairs an account degree with its digit count; ContaIRPFFactory pads sequences to Digitos.
 */
namespace Domain.entity
{
    public class GrauDeContaContabil
    {
        public int Grau { get; set; }
        public int Digitos { get; set; }
    }
}
