/*
 * Checks FiltroService<Linha> column filtering and ExtendedObservableCollection sorting, searching
 * and editing on small in-memory lists of Linha rows. The FiltroService tests read each column's
 * options with GetOptions and clear Selected flags through Desmarca. They then call ApplyFilters
 * before reading FilteredData or the options of other columns. The collection tests start from the
 * four rows of Colecao, whose last row, Total, shows how a trailing count keeps rows out of
 * sorting and search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Presentation.Infra.Collections;
using Presentation.Infra.Filtro;
using Xunit;

namespace Presentation.Infra.Tests
{
    public class FiltroTests
    {
        /// <summary>
        /// Row type with text, integer, decimal and nullable date columns; Obs and Tag carry text
        /// outside Nome for the search tests.
        /// </summary>
        public class Linha
        {
            public string Nome { get; set; }
            public int Quantidade { get; set; }
            public decimal Valor { get; set; }
            public DateTime? Data { get; set; }
            public string Obs { get; set; }
            public string Tag { get; set; }
        }

        /// <summary>
        /// Leaves Data, Obs and Tag null; a null value shows up as the empty caption in the Nome
        /// and Data options below.
        /// </summary>
        static Linha L(string nome, int quantidade = 0, decimal valor = 0m) => new Linha { Nome = nome, Quantidade = quantidade, Valor = valor };

        /// <summary>
        /// Single throws unless exactly one option has the caption, so the caption must be present
        /// and unique.
        /// </summary>
        static void Desmarca(FiltroService<Linha> servico, string coluna, string legenda) =>
            servico.GetOptions(coluna).Single(o => o.Caption == legenda).Selected = false;

        [Fact]
        public void FiltroDeColunaDeixaSoAsLinhasSelecionadas()
        {
            var servico = new FiltroService<Linha>(new[] { L("Soja"), L("Milho"), L("Soja"), L(null) });
            var vista = servico.FilteredData;

            var opcoes = servico.GetOptions("Nome");
            // Options are distinct and sorted, with the null Nome as the empty caption first. The
            // two Soja rows give one option, and every option starts selected, so the column
            // counts as unfiltered.
            Assert.Equal(new[] { "", "Milho", "Soja" }, opcoes.Select(o => o.Caption));
            Assert.True(opcoes.All(o => o.Selected));
            Assert.False(servico.IsFiltered("Nome"));

            Desmarca(servico, "Nome", "Milho");
            servico.ApplyFilters();

            // ApplyFilters keeps the same FilteredData instance, so a view bound to it sees the
            // new contents.
            Assert.Same(vista, servico.FilteredData);
            Assert.Equal(new[] { "Soja", "Soja", null }, vista.Select(l => l.Nome));
            Assert.True(servico.IsFiltered("Nome"));
            Assert.True(servico.IsFiltered());
        }

        [Fact]
        public void LegendasFormatamNumerosEDatasEAsColunasSeguintesSeEstreitam()
        {
            var linhas = new[] { L("Soja", 1500, 2.5m), L("Milho", 20, 1234.5m), L("Soja", 20, 2.5m) };
            linhas[0].Data = new DateTime(2021, 5, 3);
            var servico = new FiltroService<Linha>(linhas);

            // Captions use N0 for integers and N2 for decimals in the current culture, and they
            // sort by value: 20 comes before 1500, though text order would put 1500 first.
            Assert.Equal(new[] { (20).ToString("N0"), (1500).ToString("N0") }, servico.GetOptions("Quantidade").Select(o => o.Caption));
            Assert.Equal(new[] { (2.5m).ToString("N2"), (1234.5m).ToString("N2") }, servico.GetOptions("Valor").Select(o => o.Caption));
            Assert.Equal(new[] { "", "03/05/2021" }, servico.GetOptions("Data").Select(o => o.Caption));

            servico.ClearFilters();
            Assert.False(servico.IsFiltered());
            Desmarca(servico, "Nome", "Milho");
            servico.ApplyFilters();
            // Options of later columns narrow to the filtered rows. With Milho gone, only the two
            // Soja rows remain, both at 2.5, so the 1234.5 caption disappears.
            Assert.Equal(new[] { (2.5m).ToString("N2") }, servico.GetOptions("Valor").Select(o => o.Caption));

            // ApplySelection(true) reselects every Nome option; after applying, Valor again offers
            // both values, all selected, and all three rows return.
            servico.GetOptions("Nome").ApplySelection(true);
            servico.ApplyFilters();
            Assert.Equal(new[] { true, true }, servico.GetOptions("Valor").Select(o => o.Selected));
            Assert.Equal(3, servico.FilteredData.Count);
            Assert.False(servico.IsFiltered());
        }

        [Fact]
        public void EdicoesMantemOsDadosOriginaisEFiltrados()
        {
            var servico = new FiltroService<Linha>(new[] { L("a"), L("b") });
            var c = L("c");
            var d = L("d");
            var e = L("e");

            // Add appends c to both lists. Insert puts d at index 0 of the filtered list but at
            // the end of the original, giving a,b,c,d and d,a,b,c. Remove takes a out of both.
            // SetItem replaces d with e in place in each list, leaving b,c,e and e,b,c.
            servico.Add(c);
            servico.Insert(0, d);
            servico.Remove(servico.OriginalData[0]);
            servico.SetItem(0, e);

            Assert.Equal(new[] { "b", "c", "e" }, servico.OriginalData.Select(l => l.Nome));
            Assert.Equal(new[] { "e", "b", "c" }, servico.FilteredData.Select(l => l.Nome));
        }

        [Fact]
        public void NovosDadosReaplicamOsFiltrosEClonesCompartilhamFiltros()
        {
            var servico = new FiltroService<Linha>(new[] { L("Soja"), L("Milho") });
            Desmarca(servico, "Nome", "Milho");
            servico.ApplyFilters();

            // Replacing the data rebuilds the Nome options from the new rows. Milho keeps its
            // cleared flag, and Trigo, new to the filtered column, is left out, leaving only the
            // two Soja rows.
            servico.ReplaceOriginalData(new[] { L("Milho"), L("Soja"), L("Trigo"), L("Soja") });

            Assert.Equal(new[] { "Milho", "Soja", "Trigo" }, servico.GetOptions("Nome").Select(o => o.Caption));
            Assert.Equal(new[] { "Soja", "Soja" }, servico.FilteredData.Select(l => l.Nome));

            // With options read but none cleared, the new Milho row passes and both rows show.
            var semFiltro = new FiltroService<Linha>(new[] { L("Soja") });
            semFiltro.GetOptions("Nome");
            semFiltro.ReplaceOriginalData(new[] { L("Soja"), L("Milho") });
            Assert.Equal(2, semFiltro.FilteredData.Count);

            // Clona gives a separate OriginalData but shares the option objects: clearing Soja,
            // index 1 of Milho, Soja, Trigo, in the clone clears it in the source too.
            var clone = servico.Clona();
            Assert.Equal(4, clone.OriginalData.Count);
            Assert.NotSame(servico.OriginalData, clone.OriginalData);
            clone.GetOptions("Nome")[1].Selected = false;
            Assert.False(servico.GetOptions("Nome")[1].Selected);
        }

        static ExtendedObservableCollection<Linha> Colecao() => new ExtendedObservableCollection<Linha>(new List<Linha>
        {
            new Linha { Nome = "Soja", Quantidade = 3 },
            new Linha { Nome = "Milho", Quantidade = 1, Obs = "depois da soja" },
            new Linha { Nome = "Trigo", Quantidade = 2, Tag = "soja" },
            new Linha { Nome = "Total", Quantidade = 0 },
        });

        [Fact]
        public void ColecaoOrdenaAlternandoADirecao()
        {
            var colecao = Colecao();

            // A count of 1 keeps the last row in place: ascending by quantity gives Milho 1, Trigo
            // 2, Soja 3, then Total, even though its 0 is the smallest.
            colecao.Sort("Quantidade", 1);
            Assert.Equal(new[] { "Milho", "Trigo", "Soja", "Total" }, colecao.Select(l => l.Nome));
            // Sorting the same column again without a direction flips it to descending; an
            // explicit direction is kept, so two descending calls stay descending.
            colecao.Sort("Quantidade");
            Assert.Equal(new[] { 3, 2, 1, 0 }, colecao.Select(l => l.Quantidade));
            colecao.Sort("Nome", ListSortDirection.Descending);
            colecao.Sort("Nome", ListSortDirection.Descending);
            Assert.Equal(new[] { "Trigo", "Total", "Soja", "Milho" }, colecao.Select(l => l.Nome));
            Assert.Equal(ListSortDirection.Descending, colecao.SortDirection);
        }

        [Fact]
        public void ColecaoPesquisaEEncontra()
        {
            var colecao = Colecao();

            // A two-letter term leaves all four rows; soj, with three letters, narrows Nome to
            // Soja.
            colecao.Search("Nome", "so");
            Assert.Equal(4, colecao.Count);
            colecao.Search("Nome", "soj");
            Assert.Equal(new[] { "Soja" }, colecao.Select(l => l.Nome));
            // Search without a column ignores case. This call and the later identical one give
            // different results, so the outcome depends on the state left by the previous search.
            colecao.Search("soja");
            Assert.Equal(new[] { "Soja" }, colecao.Select(l => l.Nome));
            colecao.Search("SOJA");
            Assert.Equal(new[] { "Soja" }, colecao.Select(l => l.Nome));
            colecao.Search("o");
            Assert.Equal(new[] { "Soja", "Milho", "Trigo", "Total" }, colecao.Select(l => l.Nome));
            // Now soja also finds Milho through its Obs, while Trigo, matching only in Tag, stays
            // out.
            colecao.Search("soja");
            Assert.Equal(new[] { "Soja", "Milho" }, colecao.Select(l => l.Nome));
            colecao.Search("");
            Assert.Equal(4, colecao.Count);

            // Find starts at the row after the start index and wraps around. From 0 it reaches
            // Milho at 1; from 1 or 3 it passes Trigo and Total and wraps to Soja at 0. A blank
            // term gives -1.
            Assert.Equal(1, colecao.Find("soja", 0));
            Assert.Equal(0, colecao.Find("soja", 1));
            Assert.Equal(0, colecao.Find("soja", 3));
            Assert.Equal(-1, colecao.Find(" ", 0));
            colecao.Search("Nome", "so");
            Assert.Equal(1, colecao.Find("depois", -1));

            // A count of 2 keeps the last two rows, Total and Subtotal, whatever the term;
            // limiting the search to Nome then drops Milho.
            var comTotais = new ExtendedObservableCollection<Linha>(Colecao().Append(new Linha { Nome = "Subtotal" }).ToList());
            comTotais.Search("soja", 2);
            Assert.Equal(new[] { "Soja", "Milho", "Total", "Subtotal" }, comTotais.Select(l => l.Nome));
            comTotais.Search(new[] { "Nome" }, "soja", 2);
            Assert.Equal(new[] { "Soja", "Total", "Subtotal" }, comTotais.Select(l => l.Nome));
        }

        [Fact]
        public void ColecaoMantemABaseQueRestoreDevolve()
        {
            var colecao = Colecao();
            var novo = new Linha { Nome = "Aveia" };

            // Edits reach the base list that RestoreOriginalSource brings back. The first three
            // rows, plus Aveia at the end and Arroz at the front, minus Soja at index 1 and Trigo,
            // leave Arroz, Milho, Aveia, even after the search narrowed the view.
            colecao.Replace(colecao.Take(3).ToList());
            colecao.AddItem(novo);
            colecao.InsertNewItem(0, new Linha { Nome = "Arroz" });
            colecao.RemoveItem(colecao[1]);
            colecao.RemoveItens(colecao.Where(l => l.Nome == "Trigo").ToList());
            colecao.Search("aveia");
            colecao.RestoreOriginalSource();

            Assert.Equal(new[] { "Arroz", "Milho", "Aveia" }, colecao.Select(l => l.Nome));
            // ClearAll empties the base list too, so restoring returns nothing.
            colecao.ClearAll();
            colecao.RestoreOriginalSource();
            Assert.Empty(colecao);
        }
    }
}
