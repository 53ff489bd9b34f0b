/*
 * Builds an ArquivoDTO from the folder, user and document type ids and the user name, and stamps
 * ArquivadoEm with the local clock at the moment of the call.
 */
using DataTransfer.DTO;
using System;

namespace Presentation.Infra.Factory
{
    public class ArquivoFactory
    {
        public ArquivoDTO Cria(int idPasta, int idUsuario, string nomeDoUsuario, int idTipoDeDocumento)
        {
            var arquivo = new ArquivoDTO()
            {
                IdPasta = idPasta,
                IdUsuario = idUsuario,
                NomeUsuario = nomeDoUsuario,
                ArquivadoEm = DateTime.Now,
                IdTipoDeDocumento = idTipoDeDocumento,
            };

            return arquivo;
        }
    }
}
