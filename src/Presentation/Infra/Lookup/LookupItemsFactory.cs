/*
 * Turns lists of DTOs, proxies and a few domain entities into LookupItem lists. Each item pairs an
 * id with a display text, and some overloads also pass the source object as a third constructor
 * argument. Each overload walks its input once, in order, and returns a new list with one item per
 * element, so an empty input gives an empty list. The element type of the argument picks the
 * overload and with it the text format.
 */
using DataTransfer.DTO;
using DataTransfer.Proxy;
using System.Collections.Generic;
using System.Linq;

namespace Presentation.Infra.Lookup
{
    public class LookupItemsFactory
    {
        /// <summary>
        /// Text is the name, a dash and the unit abbreviation, for example "Seed - kg"; with no
        /// unit the text ends in "Seed - ".
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<ItemDeEstoqueDTO> itens)
        {
            var lookupItems = new List<LookupItem>();
            foreach (ItemDeEstoqueDTO item in itens)
            {
                string descricao = item.Nome + " - " + (item.Unidade == null ? string.Empty : item.Unidade.Abreviatura);
                LookupItem lookupItem = new LookupItem(item.Id, descricao);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Units show only their abbreviation, with their own id.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<UnidadeDeMedidaDTO> unidades)
        {
            var lookupItems = new List<LookupItem>();
            foreach (UnidadeDeMedidaDTO unidade in unidades)
            {
                LookupItem lookupItem = new LookupItem(unidade.Id, unidade.Abreviatura);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Text is classification, name and short code in parentheses, for example "1.1.01 - Cash
        /// (15)".
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<ContaContabilDTO> contas)
        {
            var lookupItems = new List<LookupItem>();
            foreach (ContaContabilDTO conta in contas)
            {
                string descricao = string.Format("{0} - {1} ({2})", conta.Classificacao, conta.Nome, conta.CodigoReduzido);
                LookupItem lookupItem = new LookupItem(conta.Id, descricao);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Business units are shown by Nome.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<UnidadeDeNegocioDTO> unidades)
        {
            var lookupItems = new List<LookupItem>();
            foreach (UnidadeDeNegocioDTO unidade in unidades)
            {
                LookupItem lookupItem = new LookupItem(unidade.Id, unidade.Nome);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Cost centres are shown by Nome.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<CentroDeCustoDTO> centrosDeCustos)
        {
            var lookupItems = new List<LookupItem>();
            foreach (CentroDeCustoDTO centroDeCusto in centrosDeCustos)
            {
                LookupItem lookupItem = new LookupItem(centroDeCusto.Id, centroDeCusto.Nome);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Storage locations are shown by Nome.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<LocalDeArmazenagemDTO> locais)
        {
            var lookupItems = new List<LookupItem>();
            foreach (LocalDeArmazenagemDTO local in locais)
            {
                LookupItem lookupItem = new LookupItem(local.Id, local.Nome);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Shows AnoFormatado and passes the AnoAgricolaDTO itself as the third argument, so the
        /// item carries the source object.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<AnoAgricolaDTO> anos)
        {
            var lookupItems = new List<LookupItem>();
            foreach (AnoAgricolaDTO ano in anos)
            {
                LookupItem lookupItem = new LookupItem(ano.Id, ano.AnoFormatado, ano);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Takes domain Fazenda entities rather than DTOs and shows Nome.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<Domain.entity.Fazenda> fazendas)
        {
            var lookupItems = new List<LookupItem>();
            foreach (Domain.entity.Fazenda fazenda in fazendas)
            {
                LookupItem lookupItem = new LookupItem(fazenda.Id, fazenda.Nome);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Crops are shown by Nome.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<CulturaDTO> culturas)
        {
            var lookupItems = new List<LookupItem>();
            foreach (CulturaDTO cultura in culturas)
            {
                LookupItem lookupItem = new LookupItem(cultura.Id, cultura.Nome);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Companies are shown by Nome.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<EmpresaDTO> empresas)
        {
            var lookupItems = new List<LookupItem>();
            foreach (EmpresaDTO empresa in empresas)
            {
                LookupItem lookupItem = new LookupItem(empresa.Id, empresa.Nome);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Builds the same id and Nome pairs as the EmpresaDTO overload of Cria.
        /// </summary>
        public List<LookupItem> CriaComNomeFantasia(IEnumerable<EmpresaDTO> empresas)
        {
            var lookupItems = new List<LookupItem>();
            foreach (EmpresaDTO empresa in empresas)
            {
                LookupItem lookupItem = new LookupItem(empresa.Id, empresa.Nome);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }


        /// <summary>
        /// State registrations are shown by Descricao.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<InscricaoEstadualDTO> inscricoes)
        {
            var lookupItems = new List<LookupItem>();
            foreach (InscricaoEstadualDTO inscricao in inscricoes)
            {
                LookupItem lookupItem = new LookupItem(inscricao.Id, inscricao.Descricao);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Takes domain FaturaPadrao entities and shows Nome.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<Domain.entity.FaturaPadrao> faturasPadrao)
        {
            var lookupItems = new List<LookupItem>();
            foreach (Domain.entity.FaturaPadrao fatura in faturasPadrao)
            {
                LookupItem lookupItem = new LookupItem(fatura.Id, fatura.Nome);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// The key is IdContrato rather than an Id property, and the proxy itself is passed along
        /// with the item.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<ContratoDeVendaDeGraosProxy> contratos)
        {
            var lookupItems = new List<LookupItem>();
            foreach (ContratoDeVendaDeGraosProxy contrato in contratos)
            {
                LookupItem lookupItem = new LookupItem(contrato.IdContrato, contrato.Descricao, contrato);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Fields are shown by Descricao.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<LavouraProxy> lavouras)
        {
            var lookupItems = new List<LookupItem>();
            foreach (LavouraProxy lavoura in lavouras)
            {
                LookupItem lookupItem = new LookupItem(lavoura.Id, lavoura.Descricao);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Operations are shown by Nome.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<OperacaoAgricolaDTO> operacoes)
        {
            var lookupItems = new List<LookupItem>();
            foreach (OperacaoAgricolaDTO operacao in operacoes)
            {
                LookupItem lookupItem = new LookupItem(operacao.Id, operacao.Nome);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Operators are shown by Nome.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<OperadorDTO> operadores)
        {
            var lookupItems = new List<LookupItem>();
            foreach (OperadorDTO operador in operadores)
            {
                LookupItem lookupItem = new LookupItem(operador.Id, operador.Nome);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Text is supplier name, a dash and order number, for example "Supplier - 123".
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<OrdensDeComprasDTO.OrdemDTO> ordens)
        {
            var lookupItems = new List<LookupItem>();
            foreach (OrdensDeComprasDTO.OrdemDTO ordem in ordens)
            {
                LookupItem lookupItem = new LookupItem(ordem.Id, ordem.NomeDoFornecedor + " - " + ordem.NumeroDoPedido);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// A non-empty fleet code goes in parentheses before the description, for example "(T12)
        /// Tractor"; IsNullOrEmpty lets a whitespace code through, giving "( ) Tractor".
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<ItemDeImobilizadoDTO> itens)
        {
            var lookupItems = new List<LookupItem>();
            foreach (ItemDeImobilizadoDTO item in itens)
            {
                string descricao = string.IsNullOrEmpty(item.CodigoDeFrota) ? item.Descricao : "(" + item.CodigoDeFrota + ") " + item.Descricao;
                LookupItem lookupItem = new LookupItem(item.Id, descricao);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        public List<LookupItem> Cria(IEnumerable<ItemDeImobilizadoProxy> itens)
        {
            // Joins four parts: the id padded to at least four digits (7 gives "0007 - ", 12345
            // stays "12345 - "), an optional fleet code in parentheses, the description, and an
            // optional plate. Example: "0007 - (T12) Tractor PLACA XYZ0000". Blank or whitespace
            // code and plate are left out.
            string montaDescricao(ItemDeImobilizadoProxy item)
            {
                string prefixo = string.Format("{0:#0000} - ", item.Id);
                string codigoDeFrota = string.IsNullOrWhiteSpace(item.CodigoDeFrota) ? string.Empty : "(" + item.CodigoDeFrota + ") ";
                string descricao = item.Descricao;
                string placa = string.IsNullOrWhiteSpace(item.Placa) ? string.Empty : " PLACA " + item.Placa;

                return prefixo + codigoDeFrota + descricao + placa;
            }

            var lookupItems = new List<LookupItem>();
            foreach (ItemDeImobilizadoProxy item in itens)
            {
                var lookup = new LookupItem(item.Id, montaDescricao(item));

                lookupItems.Add(lookup);
            }

            return lookupItems;
        }

        /// <summary>
        /// Reads the Pesagens collection of the summary; isSaida picks the outbound rather than
        /// inbound balance still to link, and that balance is shown as the weight.
        /// </summary>
        public List<LookupItem> Cria(SumariosDePesagensDTO pesagens, bool isSaida)
        {
            var lookupItems = new List<LookupItem>();
            foreach (SumariosDePesagensDTO.Pesagem pesagem in pesagens.Pesagens)
            {
                var saldo = isSaida ? pesagem.SaldoAVincularSaida : pesagem.SaldoAVincularEntrada;
                // Scale prefix and ticket padded to three digits (7 gives "B1/007", 1234 stays
                // "B1/1234"), then issue date and time, first plate, and weight rounded to whole
                // kilos with the current culture's group separator.
                var descricao = string.Format(
                    "{0}/{1:000} - {2:dd/MM/yyyy HH:mm} - {3} - {4:#,##0} Kg",
                    pesagem.PrefixoDaBalanca,
                    pesagem.NumeroDoTicket,
                    pesagem.DataEHoraDaEmissaoDoTicket,
                    pesagem.PrimeiraPlaca,
                    saldo
                               );

                LookupItem lookupItem = new LookupItem(pesagem.IdPesagem, descricao, pesagem);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Same text as the weighing summary overload, but the weight is PesoLiquido; both the
        /// issue date and PesoLiquido must have values, since .Value is read on them.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<DataTransfer.Proxy.PesagemProxy> pesagens)
        {
            var lookupItems = new List<LookupItem>();
            foreach (DataTransfer.Proxy.PesagemProxy pesagem in pesagens)
            {
                var descricao = string.Format(
                    "{0}/{1:000} - {2:dd/MM/yyyy HH:mm} - {3} - {4:#,##0} Kg",
                    pesagem.PrefixoDaBalanca,
                    pesagem.NumeroDoTicket,
                    pesagem.DataEHoraDaEmissaoDoTicket.Value,
                    pesagem.PrimeiraPlaca,
                    pesagem.PesoLiquido.Value
                               );

                LookupItem lookupItem = new LookupItem(pesagem.Id, descricao, pesagem);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Grading tables are shown by Descricao.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<TabelaDeClassificacaoDeGraosDTO> tabelas)
        {
            var lookupItems = new List<LookupItem>();
            foreach (TabelaDeClassificacaoDeGraosDTO tabela in tabelas)
            {
                LookupItem lookupItem = new LookupItem(tabela.Id, tabela.Descricao);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Text is name, a dash and the formatted CPF or CNPJ.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<ClienteFornecedorDTO> clientesFornecedores)
        {
            var lookupItems = new List<LookupItem>();
            foreach (ClienteFornecedorDTO cliente in clientesFornecedores)
            {
                LookupItem lookupItem = new LookupItem(cliente.Id, cliente.Nome + " - " + cliente.CpfCnpjFormatado);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Email accounts are shown by Descricao.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<ContaDeEmailDTO> contasDeEmail)
        {
            var lookupItems = new List<LookupItem>();
            foreach (ContaDeEmailDTO contaDeEmail in contasDeEmail)
            {
                LookupItem lookupItem = new LookupItem(contaDeEmail.Id, contaDeEmail.Descricao);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Receiving cost tables are shown by Nome.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<DataTransfer.Proxy.TabelaDeCustosDeRecepcaoProxy> tabelas)
        {
            var lookupItems = new List<LookupItem>();
            foreach (DataTransfer.Proxy.TabelaDeCustosDeRecepcaoProxy tabela in tabelas)
            {
                LookupItem lookupItem = new LookupItem(tabela.Id, tabela.Nome);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Bank accounts are shown by Descricao.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<ContaCorrenteDTO> contasCorrentes)
        {
            var lookupItems = new List<LookupItem>();
            foreach (ContaCorrenteDTO contaCorrente in contasCorrentes)
            {
                LookupItem lookupItem = new LookupItem(contaCorrente.Id, contaCorrente.Descricao);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Every item gets id 0, so only the name tells drivers apart in the resulting list.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<MotoristaDTO> motoristas)
        {
            var lookupItems = new List<LookupItem>();
            foreach (MotoristaDTO motorista in motoristas)
            {
                LookupItem lookupItem = new LookupItem(0, motorista.Nome);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Financing contracts are shown by NumeroDoContrato.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<ContratoDeFinanciamentoProxy> contratos)
        {
            var lookupItems = new List<LookupItem>();
            foreach (ContratoDeFinanciamentoProxy contrato in contratos)
            {
                LookupItem lookupItem = new LookupItem(contrato.Id, contrato.NumeroDoContrato);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Service contracts are shown by Descricao.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<ContratoDeServicosProxy> contratos)
        {
            var lookupItems = new List<LookupItem>();
            foreach (ContratoDeServicosProxy contrato in contratos)
            {
                LookupItem lookupItem = new LookupItem(contrato.Id, contrato.Descricao);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Text is code, a dash and description.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<ServicoISSDTO> servicosISS)
        {
            var lookupItems = new List<LookupItem>();
            foreach (ServicoISSDTO servicoISS in servicosISS)
            {
                LookupItem lookupItem = new LookupItem(servicoISS.Id, servicoISS.Codigo + " - " + servicoISS.Descricao);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Text is city name, a dash and state abbreviation.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<MunicipioDTO> municipios)
        {
            var lookupItems = new List<LookupItem>();
            foreach (MunicipioDTO municipio in municipios)
            {
                LookupItem lookupItem = new LookupItem(municipio.Id, municipio.Nome + " - " + municipio.SiglaDoEstado);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        /// <summary>
        /// Crop phases are shown by Nome.
        /// </summary>
        public List<LookupItem> Cria(IEnumerable<FaseDeCulturaDTO> fases)
        {
            var lookupItems = new List<LookupItem>();
            foreach (FaseDeCulturaDTO fase in fases)
            {
                LookupItem lookupItem = new LookupItem(fase.Id, fase.Nome);
                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }

        public List<LookupItem> Cria(IEnumerable<TipoDeManutencaoDTO> tipos)
        {
            var lookupItems = new List<LookupItem>();
            foreach (TipoDeManutencaoDTO tipo in tipos)
            {
                // The id is padded to at least two digits, so 5 gives "05 - ..." and 123 gives
                // "123 - ..."; the DTO is passed along with the item.
                string descricao = string.Format(
                    "{0:#00} - {1}",
                    tipo.Id,
                    tipo.Descricao
                               );
                LookupItem lookupItem = new LookupItem(tipo.Id, descricao, tipo);

                lookupItems.Add(lookupItem);
            }
            return lookupItems;
        }
    }
}
