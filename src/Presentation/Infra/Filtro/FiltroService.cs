/*
 * Keeps two row lists for binding, the full OriginalData and the narrowed FilteredData, plus a
 * chain of column filters. Each filter offers as options the distinct formatted values of one
 * public property. ApplyFilters rebuilds FilteredData from OriginalData by running the filters in
 * list order. After each filter it recomputes the options of the filters behind it from the rows
 * still left, so later filters only offer values that can still appear. GetOptions creates a
 * filter the first time a column is asked for and appends it to the end of the chain.
 */
using Domain.selectable;
using Infra;
using Infra.Type;
using Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Presentation.Infra.Filtro
{
    public class FiltroService<T> where T : new()
    {
        /// <summary>
        /// One link of the chain: Name is the property read by reflection on each row, and Options
        /// holds one caption per distinct formatted value; a row passes when its caption is
        /// selected.
        /// </summary>
        public class Filtro
        {
            public string Name { get; }
            public SelectableList Options { get; set; }
            public Filtro(string name)
            {
                Name = name;
                Options = new SelectableList();
            }
        }

        /// <summary>
        /// Order matters: filters run in this order, and the options of each filter depend on the
        /// filters before it.
        /// </summary>
        List<Filtro> filtros = new List<Filtro>();

        public ExtendedBindingList<T> OriginalData { get; set; }
        public ExtendedBindingList<T> FilteredData { get; set; }
        public List<Filtro> Filtros
        {
            get
            {
                return filtros;
            }
            // Assigning a new list reruns ApplyFilters at once, using whatever selections the
            // given filters already hold.
            set
            {
                filtros = value;
                ApplyFilters();
            }
        }

        public FiltroService()
        {
            OriginalData = new ExtendedBindingList<T>();
            FilteredData = new ExtendedBindingList<T>();
        }
        /// <summary>
        /// OriginalData is the caller's list itself, while FilteredData is a separate list holding
        /// the same rows, so Add and Remove here also change the caller's list.
        /// </summary>
        public FiltroService(ExtendedBindingList<T> originalData)
        {
            filtros = new List<Filtro>();
            OriginalData = originalData;
            FilteredData = new ExtendedBindingList<T>(originalData.ToList());
        }
        /// <summary>
        /// Both lists are separate copies of the sequence, which is enumerated twice.
        /// </summary>
        public FiltroService(IEnumerable<T> originalData)
        {
            OriginalData = new ExtendedBindingList<T>(originalData.ToList());
            FilteredData = new ExtendedBindingList<T>(originalData.ToList());
        }

        /// <summary>
        /// For a new column, ApplyFilters runs first so the options come only from rows that pass
        /// the existing filters; the new filter goes last in the chain.
        /// </summary>
        public SelectableList GetOptions(string columnName)
        {
            var filtro = filtros.FirstOrDefault(f => f.Name == columnName);

            if (filtro == null)
            {
                ApplyFilters();
                filtro = new Filtro(columnName);
                buildOptions(FilteredData, filtro);
                filtros.Add(filtro);
            }
            return filtro.Options;
        }
        public void ApplyFilters()
        {
            // Always starts again from a copy of all rows, so deselecting an option in an earlier
            // filter brings rows back.
            var filteredData = new ExtendedBindingList<T>(OriginalData.ToList());
            // index points at the filter after the one just applied; with three filters, filters 1
            // and 2 are rebuilt after filter 0, filter 2 after filter 1, and none after filter 2.
            int index = 1;
            foreach (Filtro filtro in filtros)
            {
                filteredData = select(filteredData, filtro);
                // After each filter, the options of the later filters are rebuilt from the rows
                // still left. Captions that already existed keep their selection, and new captions
                // start selected only in a filter that has every option selected.
                rebuildOptions(filteredData, index);
                index++;
            }
            // The existing FilteredData instance is refilled rather than swapped for a new list,
            // and ResetBindings then tells bound controls to redraw.
            FilteredData.Replace(filteredData);
            FilteredData.ResetBindings();
        }
        /// <summary>
        /// A column counts as filtered when fewer captions are selected than exist; a column with
        /// no filter, or with every option selected, does not.
        /// </summary>
        public bool IsFiltered(string columnName)
        {
            var filtro = filtros.FirstOrDefault(f => f.Name == columnName);
            if (filtro == null)
            {
                return false;
            }
            var selected = filtro.Options.SelectedCaptions();
            return selected.Count != filtro.Options.Count;
        }
        /// <summary>
        /// Returns true as soon as any filter has at least one unselected option.
        /// </summary>
        public bool IsFiltered()
        {
            bool anyIsFiltered = false;

            foreach (Filtro filtro in filtros)
            {
                if (filtro == null)
                {
                    continue;
                }
                var selected = filtro.Options.SelectedCaptions();
                if (selected.Count != filtro.Options.Count)
                {
                    anyIsFiltered = true;
                    break;
                }                
            }
            return anyIsFiltered;
        }
        /// <summary>
        /// The item goes into both lists without running the filters, so it stays visible even when
        /// its values are deselected, until ApplyFilters runs again.
        /// </summary>
        public void Add(T item)
        {
            FilteredData.Add(item);
            OriginalData.Add(item);
            FilteredData.ResetBindings();
        }
        /// <summary>
        /// index is a position in FilteredData; in OriginalData the item is appended at the end. No
        /// binding reset is raised here.
        /// </summary>
        public void Insert(int index, T item)
        {
            FilteredData.Insert(index, item);
            OriginalData.Add(item);
        }
        public void Remove(T item)
        {
            FilteredData.Remove(item);
            OriginalData.Remove(item);
            FilteredData.ResetBindings();
        }
        /// <summary>
        /// index is a position in FilteredData; the matching slot in OriginalData is found with
        /// IndexOf on the old item, so that item must be present there. Only that one index is
        /// reset afterwards.
        /// </summary>
        public void SetItem(int index, T item)
        {
            var velho = FilteredData[index];
            int oldIndex = OriginalData.IndexOf(velho);
            FilteredData[index] = item;
            OriginalData[oldIndex] = item;
            FilteredData.ResetItem(index);
        }
        /// <summary>
        /// Overwrites only FilteredData and bypasses the filters; OriginalData and the options stay
        /// as they are, and no binding reset is raised.
        /// </summary>
        public void SetFilteredData(IEnumerable<T> itens)
        {
            FilteredData.Clear();
            foreach(T item in itens)
            {
                FilteredData.Add(item);
            }
        }
        /// <summary>
        /// itens is read once per list and again for copies, so it should yield the same rows each
        /// time it is enumerated.
        /// </summary>
        public void ReplaceOriginalData(IEnumerable<T> itens)
        {
            if (OriginalData == null)
            {
                OriginalData = new ExtendedBindingList<T>(itens.ToList());
            }
            else
            {
                OriginalData.Replace(itens);
            }
            if(FilteredData == null)
            {
                FilteredData = new ExtendedBindingList<T>(itens.ToList());
            }
            else
            {
                FilteredData.Replace(itens);
            }
            // ApplyFilters rebuilds only the filters after the first, so the first filter's
            // options are rebuilt here from all rows before the data is refiltered.
            if(filtros != null && filtros.Any())
            {
                rebuildOptions(OriginalData, filtros.First());
                ApplyFilters();
            }
            FilteredData.ResetBindings();
        }

        /// <summary>
        /// Rows are sorted on a copy by filter.Name before captions are collected, so the source
        /// order is left unchanged; Distinct then drops repeated captions. The new SelectableList
        /// replaces the old one, so earlier selections are lost unless the caller restores them.
        /// </summary>
        private void buildOptions(ExtendedBindingList<T> source, Filtro filter)
        {            
            var ordered = new ExtendedBindingList<T>(source.ToList());
            ordered.Sort(filter.Name);

            var values = new List<string>();
            foreach (T item in ordered)
            {
                string valor = getPropertyValue(item, filter.Name);
                values.Add(valor ?? string.Empty);
            }

            filter.Options = new SelectableList(values.Distinct().ToList());
        }
        /// <summary>
        /// allSelected is read before the rebuild. Example: the old options are A selected and B
        /// not, and the new rows give A and C. C starts unselected and A keeps its selection, while
        /// B disappears. Had A and B both been selected, C would start selected.
        /// </summary>
        private void rebuildOptions(ExtendedBindingList<T> source, Filtro filter)
        {
            // Keying by caption works because buildOptions never leaves two options with the same
            // caption.
            var selectedOptions = filter.Options.ToDictionary(p => p.Caption);
            bool allSelected = !IsFiltered(filter.Name);

            buildOptions(source, filter);
            filter.Options.ApplySelection(allSelected);

            foreach (var item in filter.Options)
            {
                if (selectedOptions.ContainsKey(item.Caption))
                {
                    item.Selected = selectedOptions[item.Caption].Selected;
                }
            }
        }
        private void rebuildOptions(ExtendedBindingList<T> source, int startIndex)
        {
            for (int index = startIndex; index < filtros.Count; index++)
            {
                rebuildOptions(source, filtros[index]);
            }            
        }
        /// <summary>
        /// propertyName must name a public property of the row's runtime type; otherwise
        /// GetProperty yields null and reading the value throws.
        /// </summary>
        private string getPropertyValue(T entity, string propertyName)
        {
            var property = entity.GetType().GetProperty(propertyName);
            object value = property.GetValue(entity);

            if (value == null)
            {
                return string.Empty;
            }

            // A boxed nullable reports its underlying type, so properties declared as int?,
            // decimal? or DateTime? reach the same branches as their plain forms.
            Type type = value.GetType();
            string valorFormatado;
            if (type == typeof(string))
            {
                valorFormatado = value as string;
            }
            else if (type == typeof(int) || type == typeof(int?))
            {
                valorFormatado = (value as int?).Formatted();
            }
            else if (type == typeof(decimal) || type == typeof(decimal?))
            {
                valorFormatado = (value as decimal?).Formatted();
            }
            else if (type == typeof(DateTime) || type == typeof(DateTime?))
            {
                // The time of day is dropped, so rows on the same date share one caption.
                valorFormatado = (value as DateTime?).Value.ToString("dd/MM/yyyy");
            }
            else
            {
                // Any other type, such as bool or long, gets the empty caption, so all its rows
                // fall into a single option.
                valorFormatado = null;
            }

            // Whitespace-only text also becomes empty, so blank and null values share one option.
            return valorFormatado == null || valorFormatado.Trim().Length == 0 ? string.Empty : valorFormatado;
        }
        /// <summary>
        /// With every option selected, the source list itself is returned without copying;
        /// otherwise only rows whose caption is among the selected ones are kept.
        /// </summary>
        private ExtendedBindingList<T> select(ExtendedBindingList<T> source, Filtro filter)
        {
            ExtendedBindingList<T> result = new ExtendedBindingList<T>();
            var selected = filter.Options.SelectedCaptions();
            if (selected.Count == filter.Options.Count)
            {
                return source;
            }

            foreach (T item in source)
            {
                var valor = getPropertyValue(item, filter.Name);

                if (selected.Contains(valor))
                {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Both lists are copied item by item into new lists, but the Filtro objects are shared, so
        /// changing a selection in one service changes it in the other.
        /// </summary>
        public static void Copia(FiltroService<T> origem, FiltroService<T> destino)
        {
            destino.FilteredData = new ExtendedBindingList<T>();
            foreach (T item in origem.FilteredData)
            {
                destino.FilteredData.Add(item);
            }
            destino.OriginalData = new ExtendedBindingList<T>();
            foreach (T item in origem.OriginalData)
            {
                destino.OriginalData.Add(item);
            }

            destino.filtros = new List<Filtro>();
            foreach (var filtro in origem.filtros)
            {
                destino.filtros.Add(filtro);
            }
        }
        /// <summary>
        /// Builds the clone with the parameterless constructor and then Copia, so it shares its
        /// Filtro objects with this service.
        /// </summary>
        public FiltroService<T> Clona()
        {
            var destino = new FiltroService<T>();
            Copia(this, destino);
            return destino;
        }

        /// <summary>
        /// Only empties the chain; FilteredData keeps its current rows until ApplyFilters or
        /// ReplaceOriginalData runs.
        /// </summary>
        public void ClearFilters()
        {
            filtros.Clear();
        }
    }
}
