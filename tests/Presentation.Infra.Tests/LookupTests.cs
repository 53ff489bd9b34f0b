/*
 * Checks that LookupItemsFactory.Cria turns each DTO or proxy into one LookupItem, in input order,
 * with an Id, a display Text built per record type and the record in Data. It also checks the
 * change notifications of LookupItem and of classes derived from InformationNotify. The weight
 * text is built with the current culture's group separator, so the assertions hold under any
 * culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Presentation.Infra.Lookup;
using Xunit;

namespace Presentation.Infra.Tests
{
    public class LookupTests
    {
        readonly LookupItemsFactory factory = new LookupItemsFactory();

        [Fact]
        public void CriaUmItemPorRegistroNaOrdem()
        {
            // Text joins Nome and the unit abbreviation with " - "; a missing Unidade leaves the
            // part after the separator empty rather than failing.
            var itens = factory.Cria(new[]
            {
                new ItemDeEstoqueDTO { Id = 5, Nome = "Diesel", Unidade = new UnidadeDeMedidaDTO { Abreviatura = "L" } },
                new ItemDeEstoqueDTO { Id = 2, Nome = "Diesel" },
            });

            Assert.Equal(new[] { 5, 2 }, itens.Select(i => i.Id));
            Assert.Equal(new[] { "Diesel - L", "Diesel - " }, itens.Select(i => i.Text));
        }

        [Fact]
        public void RotulosSeguemOFormatoDeCadaRegistro()
        {
            var pesagem = new SumariosDePesagensDTO.Pesagem
            {
                IdPesagem = 9, PrefixoDaBalanca = "B1", NumeroDoTicket = 7, DataEHoraDaEmissaoDoTicket = new DateTime(2021, 5, 3, 14, 30, 0),
                PrimeiraPlaca = "ABC1234", SaldoAVincularEntrada = 12500m, SaldoAVincularSaida = 800m
            };
            var sumario = new SumariosDePesagensDTO { Pesagens = { pesagem } };
            var ano = new AnoAgricolaDTO { Id = 4, AnoFormatado = "2020/2021" };
            var tipo = new TipoDeManutencaoDTO { Id = 3, Descricao = "Preventiva" };
            var proxy = new PesagemProxy { Id = 9, PrefixoDaBalanca = "B1", NumeroDoTicket = 7, DataEHoraDaEmissaoDoTicket = pesagem.DataEHoraDaEmissaoDoTicket, PrimeiraPlaca = "ABC1234", PesoLiquido = 12500m };
            string milhar = 12500.ToString("#,##0");

            // Account text is classification, name, then the reduced code in parentheses.
            Assert.Equal("1.1.01 - Caixa (105)", factory.Cria(new[] { new ContaContabilDTO { Classificacao = "1.1.01", Nome = "Caixa", CodigoReduzido = 105 } })[0].Text);
            // An empty fleet code drops the parenthesized prefix.
            Assert.Equal(new[] { "(F1) Trator", "Trator" }, factory.Cria(new[]
            {
                new ItemDeImobilizadoDTO { CodigoDeFrota = "F1", Descricao = "Trator" },
                new ItemDeImobilizadoDTO { CodigoDeFrota = "", Descricao = "Trator" },
            }).Select(i => i.Text));
            // Proxies prefix the Id padded to four digits and append PLACA with the plate; a code
            // or plate of only spaces counts as missing.
            Assert.Equal(new[] { "0007 - (F1) Trator PLACA ABC1234", "0008 - Trator" }, factory.Cria(new[]
            {
                new ItemDeImobilizadoProxy { Id = 7, CodigoDeFrota = "F1", Descricao = "Trator", Placa = "ABC1234" },
                new ItemDeImobilizadoProxy { Id = 8, CodigoDeFrota = " ", Descricao = "Trator", Placa = " " },
            }).Select(i => i.Text));
            // Each weighing in the summary becomes one item whose Data is the weighing itself,
            // with the ticket padded to three digits. With false the weight is the entry balance,
            // 12500; with true it is the exit balance, 800.
            var entrada = factory.Cria(sumario, false).Single();
            Assert.Equal("B1/007 - 03/05/2021 14:30 - ABC1234 - " + milhar + " Kg", entrada.Text);
            Assert.Same(pesagem, entrada.Data);
            Assert.EndsWith(" - 800 Kg", factory.Cria(sumario, true)[0].Text);
            // A proxy with the same fields and a PesoLiquido equal to the entry balance yields the
            // same text.
            Assert.Equal(entrada.Text, factory.Cria(new[] { proxy })[0].Text);
            // A proxy left without its weight or without its issue time throws
            // InvalidOperationException instead of giving a label.
            Assert.Throws<InvalidOperationException>(() => factory.Cria(new[] { new PesagemProxy { PesoLiquido = 1m } }));
            Assert.Throws<InvalidOperationException>(() => factory.Cria(new[] { new PesagemProxy { DataEHoraDaEmissaoDoTicket = DateTime.Today } }));
            var manutencao = factory.Cria(new[] { tipo })[0];
            // Maintenance type ids are padded to two digits.
            Assert.Equal("03 - Preventiva", manutencao.Text);
            Assert.Same(tipo, manutencao.Data);
            Assert.Same(ano, factory.Cria(new[] { ano })[0].Data);
            // Drivers get Id 0 whatever their names, so items can share an Id.
            Assert.Equal(new[] { 0, 0 }, factory.Cria(new[] { new MotoristaDTO { Nome = "Ana" }, new MotoristaDTO { Nome = "Rui" } }).Select(i => i.Id));
            var contrato = new ContratoDeVendaDeGraosProxy { IdContrato = 12, Descricao = "Soja 2021" };
            var itemDoContrato = factory.Cria(new[] { contrato })[0];
            // Contract items take their Id from IdContrato.
            Assert.Equal(12, itemDoContrato.Id);
            Assert.Same(contrato, itemDoContrato.Data);
            // With only Nome set, CriaComNomeFantasia shows Nome.
            Assert.Equal("Razao", factory.CriaComNomeFantasia(new[] { new EmpresaDTO { Id = 1, Nome = "Razao" } })[0].Text);
        }

        [Fact]
        public void LookupItemNotificaSoQuandoOValorMuda()
        {
            var item = new LookupItem(1, "Soja", "a");
            var nomes = new List<string>();
            item.PropertyChanged += (s, e) => nomes.Add(e.PropertyName);

            // Assigning the current values raises nothing; each real change raises exactly one
            // event named after its property, in assignment order.
            item.Text = "Soja";
            item.Id = 1;
            item.Data = "a";
            item.Text = "Milho";
            item.Id = 2;
            item.Data = "b";

            Assert.Equal(new[] { "Text", "Id", "Data" }, nomes);
        }

        public class Tela : InformationNotify
        {
            public string Titulo { get; set; }
        }

        [Fact]
        public void InformationNotifyDerivedClassNotifies()
        {
            var tela = new Tela();
            var nomes = new List<string>();
            tela.PropertyChanged += (s, e) => nomes.Add(e.PropertyName);
            // Tela declares a plain auto-property, yet setting it is expected to raise
            // PropertyChanged with its name through the InformationNotify base.
            tela.Titulo = "Fazenda";
            Assert.Equal(new[] { "Titulo" }, nomes);
        }
    }
}
