/*
 * Holds an IRPF account with its parent account's id, name and classification, its degree and
 * digit count, sequence, nature, DRE group and active flag; ContaIRPFFactory fills these for child
 * accounts.
 */
namespace DataTransfer.DTO
{
    public class ContaIRPFDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public bool Ativa { get; set; }
        public string Classificacao { get; set; }
        public string ClassificacaoDaContaMae { get; set; }
        public int DigitosDoGrau { get; set; }
        public int Grau { get; set; }
        public string GrupoDoDRE { get; set; }
        public int IdContaMae { get; set; }
        public string Natureza { get; set; }
        public int SequenciaClassificacao { get; set; }
        public string NomeDaContaMae { get; set; }
    }
}
