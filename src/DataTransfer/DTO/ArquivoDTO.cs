/*
 * Records archive data: folder, user id and name, archive time and document type id.
 */
namespace DataTransfer.DTO
{
    public class ArquivoDTO
    {
        public int IdPasta { get; set; }
        public int IdUsuario { get; set; }
        public string NomeUsuario { get; set; }
        public System.DateTime ArquivadoEm { get; set; }
        public int IdTipoDeDocumento { get; set; }
    }
}
