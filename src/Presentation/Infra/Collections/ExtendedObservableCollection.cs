/*
 * Keeps an observable list that a view binds to, next to a second list, originalSource, that holds
 * the full unfiltered set in its own order. The add, insert and remove methods change both lists.
 * Sort, Search and Find only read originalSource and rebuild the visible items through reload, so
 * RestoreOriginalSource or an empty search can bring everything back. Search narrows step by step:
 * currentTextToSearch holds the last uppercased text and decides whether the next search filters
 * the visible items or starts again from originalSource. Matching goes through compare, which
 * reads searchPropertiesNames and currentTextToSearch, so both fields must be set before it runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace Presentation.Infra.Collections
{
    [System.Serializable]
    public class ExtendedObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Name of the property the visible items were last sorted on; the toggling Sort compares
        /// against it to decide whether to flip the direction.
        /// </summary>
        string sortPropertyName;
        /// <summary>
        /// Limits compare to these property names; null or empty means every readable property of
        /// T. Only the list-taking Search sets it, and only while its filter runs.
        /// </summary>
        IEnumerable<string> searchPropertiesNames;
        ListSortDirection sortDirection;
        /// <summary>
        /// Last search text, trimmed and uppercased, or the raw empty text that reset the search. A
        /// new text that starts with it filters the visible items instead of originalSource; Find
        /// swaps it out for the length of its scan.
        /// </summary>
        string currentTextToSearch;

        public string SortPropertyName
        {
            get { return this.sortPropertyName; }
            set
            {
                // Ordinal comparison, so PropertyChanged is raised only on a real change; setting
                // the same name again raises nothing.
                if (string.Equals(this.sortPropertyName, value, System.StringComparison.Ordinal))
                    return;

                this.sortPropertyName = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("SortPropertyName"));
            }
        }

        public ListSortDirection SortDirection
        {
            get { return this.sortDirection; }
            set
            {
                if (this.sortDirection == value)
                    return;
                this.sortDirection = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("SortDirection"));
            }
        }

        public int LastIndex
        {
            // Gives -1 when the collection is empty.
            get { return this.Count - 1; }
        }

        /// <summary>
        /// Full item list kept apart from the visible items so that filtering and sorting never
        /// lose anything; only the constructor, Replace, the add, insert and remove methods and
        /// ClearAll change it.
        /// </summary>
        readonly List<T> originalSource = new List<T>();

        public ExtendedObservableCollection() : base() { }

        public ExtendedObservableCollection(List<T> source) : base(source)
        {
            // Both lists start with the same items, so a first search or RestoreOriginalSource
            // sees the whole source.
            this.originalSource.AddRange(source);
        }

        #region 'Métodos de Ordenação'
        public void Sort(string propertyName, ListSortDirection direction)
        {
            this.Sort(propertyName, direction, 0);
        }

        public void Sort(string propertyName)
        {
            // Goes through the toggling overload, so sorting the same column twice reverses the
            // order.
            this.Sort(propertyName, 0);
        }

        /// <summary>
        /// Sorts the visible items on propertyName and keeps the last ignorable items at the end in
        /// their current order. Repeating the current sort property flips the direction and a new
        /// property starts ascending, e.g. Sort("Name") twice gives ascending, then descending.
        /// </summary>
        public void Sort(string propertyName, int ignorable)
        {
            //Validamos se esta sendo repedida a ordenação da mesma coluna.
            if (propertyName == this.sortPropertyName)
            {
                this.SortDirection = this.sortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            }
            else
            {
                this.SortDirection = ListSortDirection.Ascending;
            }

            //Passamos a propriedade atual, para verificar novamente a ordenação da mesma.
            this.SortPropertyName = propertyName;

            // With 6 items and ignorable 2, items 0 to 3 are ordered and items 4 and 5 stay last.
            List<T> toBeSorted = this.Take(this.Count - ignorable).ToList();
            // Lazy: this yields the last items in reverse and is read only by AddRange below,
            // which runs before reload clears the collection; reading it after reload would find
            // nothing.
            IEnumerable<T> toBeIgnored = ignorable > 0 ? this.Reverse().Take(ignorable) : null;

            // propertyName must name a public property of T; otherwise property is null and
            // ordering any item throws.
            var property = typeof(T).GetProperty(propertyName);

            // OrderBy is stable, so items with equal keys keep their relative order; keys are
            // compared with the default comparer for object, so the values must be comparable with
            // one another.
            List<T> sorted = this.sortDirection == ListSortDirection.Ascending
                ? toBeSorted.OrderBy(c => property.GetValue(c, null)).ToList()
                : toBeSorted.OrderByDescending(c => property.GetValue(c, null)).ToList();

            if (toBeIgnored != null)
            {
                // Reversing again restores the kept tail's order: tail [X, Y] was read as [Y, X]
                // and comes back as [X, Y].
                sorted.AddRange(toBeIgnored.Reverse());
            }

            // Only the visible items are rebuilt; originalSource keeps its order, which
            // RestoreOriginalSource brings back.
            this.reload(sorted);
        }

        /// <summary>
        /// Works like the toggling overload but takes the direction as given, so repeating a column
        /// does not flip it.
        /// </summary>
        public void Sort(string propertyName, ListSortDirection direction, int ignorable)
        {
            this.SortDirection = direction;

            this.SortPropertyName = propertyName;

            var toBeSorted = this.Take(this.Count - ignorable).ToList();
            IEnumerable<T> toBeIgnored = ignorable > 0 ? this.Reverse().Take(ignorable) : null;

            var property = typeof(T).GetProperty(propertyName);

            List<T> sorted = this.sortDirection == ListSortDirection.Ascending
                ? toBeSorted.OrderBy(c => property.GetValue(c, null)).ToList()
                : toBeSorted.OrderByDescending(c => property.GetValue(c, null)).ToList();

            if (toBeIgnored != null)
            {
                sorted.AddRange(toBeIgnored.Reverse());
            }
            this.reload(sorted);
        }
        #endregion 
        /// <summary>
        /// Restora a ordem original da lista que foi definida com o Replace.
        /// </summary>
        public void RestoreOriginalSource()
        {
            // reload goes through Clear and Add, so bound views get one reset followed by one add
            // notification per item; the stored search text is left as it is.
            this.reload(this.originalSource);
        }

        #region 'Métodos de Pesquisa'

        public void Search(string textToSearch)
        {
            // Searches every property and skips the three-character minimum that the list-taking
            // overload applies.
            this.Search(textToSearch, 0);
        }

        public void Search(string propertyName, string textToSearch)
        {
            // Wraps the single name in a list so that only that property is matched.
            this.Search(new List<string>() { propertyName }, textToSearch, 0);
        }
        public void Search(IEnumerable<string> propertiesNames, string textToSearch)
        {
            this.Search(propertiesNames, textToSearch, 0);
        }

        /// <summary>
        /// Filters on the text across all properties of T; the last ignorable items of the chosen
        /// source are kept at the end whether they match or not. After "AB", a search for "ABC"
        /// filters the items already shown, while "AX" starts again from originalSource.
        /// </summary>
        public void Search(string textToSearch, int ignorable)
        {
            //Fazemos a busca em todas as propriedades da coluna
            searchPropertiesNames = null;

            // Null or empty text ends the search: all of originalSource is shown again and the
            // stored text is reset, so the next search starts from originalSource.
            if (string.IsNullOrEmpty(textToSearch))
            {
                currentTextToSearch = textToSearch;
                this.restoreOriginalSource();
                return;
            }

            // Stored and compared in uppercase, and compare uppercases each value too, so matching
            // ignores case: "ar" finds "Maria".
            textToSearch = textToSearch.Trim().ToUpper();

            List<T> toBeSearch;
            List<T> toBeIgnored;
            if (string.IsNullOrEmpty(this.currentTextToSearch) || !textToSearch.StartsWith(this.currentTextToSearch))
            {
                toBeSearch = this.originalSource.Take(this.originalSource.Count - ignorable).ToList();
                toBeIgnored = ignorable > 0 ? this.originalSource.GetRange(this.originalSource.Count - ignorable, ignorable) : new List<T>();
            }
            else
            {
                // Narrowing: any item that matches the longer text also matched the shorter one,
                // so only the items now shown need checking.
                toBeSearch = this.Take(this.Count - ignorable).ToList();
                // ToList copies the collection so GetRange can take the kept tail by index.
                toBeIgnored = ignorable > 0 ? this.ToList().GetRange(this.Count - ignorable, ignorable) : new List<T>();
            }

            //Passamos o texto para o texto atual, verificar se numa próxima pesquisa se melhora o resultado.
            this.currentTextToSearch = textToSearch;

            // compare reads currentTextToSearch, which is set just above; ToList runs the filter
            // before reload clears the collection.
            List<T> source = toBeSearch.Where(this.compare).ToList();
            if (toBeIgnored.Any())
            {
                source.AddRange(toBeIgnored);
            }

            this.reload(source);
        }

        /// <summary>
        /// Filters like the text-only overload but only on the named properties, and ignores text
        /// shorter than three characters.
        /// </summary>
        public void Search(IEnumerable<string> propertiesNames, string textToSearch, int ignorable)
        {
            if (textToSearch == null || textToSearch.Trim().Length == 0)
            {
                this.currentTextToSearch = textToSearch;
                this.restoreOriginalSource();
                return;
            }

            // Length is measured before trimming, so " ab" passes and becomes "AB", while "ab"
            // returns with the list and the stored text unchanged.
            if (textToSearch.Length < 3)
            {
                return;
            }

            textToSearch = textToSearch.Trim().ToUpper();

            //Armazenamos as propriedades a serem utilizadas na busca.
            searchPropertiesNames = propertiesNames;

            List<T> toBeSearch;
            List<T> toBeIgnored;
            if (string.IsNullOrEmpty(this.currentTextToSearch) || !textToSearch.StartsWith(this.currentTextToSearch))
            {
                toBeSearch = this.originalSource.Take(this.originalSource.Count - ignorable).ToList();
                toBeIgnored = ignorable > 0 ? this.originalSource.GetRange(this.originalSource.Count - ignorable, ignorable) : new List<T>();
            }
            else
            {
                toBeSearch = this.Take(this.Count - ignorable).ToList();
                toBeIgnored = ignorable > 0 ? this.ToList().GetRange(this.Count - ignorable, ignorable) : new List<T>();
            }
            //Passamos o texto para o texto atual, verificar se numa próxima pesquisa se melhora o resultado.
            this.currentTextToSearch = textToSearch;

            // compare runs here with searchPropertiesNames set. The field is cleared only after
            // reload, and the early returns above never set it.
            List<T> source = toBeSearch.Where(this.compare).ToList();
            if (toBeIgnored.Any())
            {
                source.AddRange(toBeIgnored);
            }

            this.reload(source);

            //Limpamos a lista de propriedades a ser utilizadas na busca.
            searchPropertiesNames = null;
        }
        #endregion

        #region 'Métodos de inclusão e exclusão'
        /// <summary>
        /// Replaces both lists with items; each visible item is added on its own and raises its own
        /// notification. The stored search text is not reset.
        /// </summary>
        public void Replace(List<T> items)
        {
            this.Clear();
            foreach (var item in items)
            {
                this.Add(item);
            }

            this.originalSource.Clear();
            this.originalSource.AddRange(items);
        }
        /// <summary>
        /// Appends to both lists; while a search or sort is showing, the new items go to the end of
        /// the visible list without being filtered.
        /// </summary>
        public void Add(List<T> items)
        {
            foreach (var item in items)
            {
                this.Add(item);
            }
            this.originalSource.AddRange(items);
        }

        public void AddItem(T item)
        {
            this.Add(item);
            this.originalSource.Add(item);
        }

        public void InsertNewItem(int index, T item)
        {
            // index is a position in the visible list, not in originalSource.
            this.Insert(index, item);
            // In originalSource the item goes before the item that follows it in the visible list,
            // or at the end when it is shown last, so a search or sort showing keeps both in step.
            int next = index + 1 < this.Count ? this.originalSource.IndexOf(this[index + 1]) : -1;
            this.originalSource.Insert(next < 0 ? this.originalSource.Count : next, item);
        }

        public void RemoveItem(T item)
        {
            // Remove drops the first equal item from each list; an item missing from either list
            // is passed over without error.
            this.Remove(item);
            this.originalSource.Remove(item);
        }

        public void RemoveItens(IEnumerable<T> itens)
        {
            foreach (var item in itens)
            {
                this.Remove(item);
                this.originalSource.Remove(item);
            }
        }

        public void ClearAll()
        {
            this.Clear();
            this.originalSource.Clear();
        }

        /// <summary>
        /// Returns the visible index of the first item after initialPosition whose properties
        /// contain the text, wrapping to the start. It gives -1 when nothing matches or the text is
        /// blank, and it does not filter the list.
        /// </summary>
        public int Find(string textToSearch, int initialPosition)
        {
            //Validamos se texto da busca esta vazio.
            if (textToSearch == null || textToSearch.Trim().Length == 0)
            {
                return -1;
            }
            textToSearch = textToSearch.Trim().ToUpper();


            // The scan starts just after initialPosition and wraps around to the items before it.
            // Example: Count 5, initialPosition 4 scans items 0 to 4.
            int initialIndex = initialPosition + 1;
            // An initialPosition of Count or more scans from 0, as does -1. Count 5 with
            // initialPosition 1 scans items 2, 3, 4, 0, 1.
            if (initialIndex > this.Count)
            {
                initialIndex = 0;
            }

            IEnumerable<T> toBeSearch = this.Skip(initialIndex).Concat(this.Take(initialIndex));
            // compare reads currentTextToSearch; the text of the last Search is put back after the
            // scan, so the next Search still narrows or restarts as it would have.
            string searchedText = this.currentTextToSearch;
            this.currentTextToSearch = textToSearch;

            // Find sets no property list, so compare uses searchPropertiesNames as it stands; each
            // Search that completes leaves it null, and then every property is searched.
            var found = toBeSearch.Where(c => this.compare(c)).ToList();
            this.currentTextToSearch = searchedText;
            if (!found.Any())
                return -1;
            return this.IndexOf(found.First());
        }

        #endregion 
        #region  'Métodos Internos'

        /// <summary>
        /// Works like reload on originalSource, but any exception while refilling is caught, which
        /// leaves whatever items were added so far.
        /// </summary>
        private void restoreOriginalSource()
        {
            try
            {
                this.Clear();
                foreach (var item in this.originalSource)
                {
                    this.Add(item);
                }
            }
            catch { }
        }

        /// <summary>
        /// Clears and then adds each item, so source must not be a lazy view over this collection;
        /// every caller passes a list.
        /// </summary>
        void reload(List<T> source)
        {
            this.Clear();
            foreach (var item in source)
            {
                this.Add(item);
            }
        }

        /// <summary>
        /// Returns true when the text of any searched property, uppercased, contains
        /// currentTextToSearch. Any exception, such as a getter that throws, ends the check with
        /// false.
        /// </summary>
        bool compare(T c)
        {
            try
            {
                Type t = typeof(T);
                IEnumerable<PropertyInfo> propertiesToSearch;

                //Validamos se deseja pesquisar em todas as propriedades da coluna ou apenas em algumas, definidas no parâmetro.
                if (searchPropertiesNames != null && searchPropertiesNames.Any())
                {
                    // Names that match no property are ignored; if none match, no property is
                    // searched and the item fails.
                    propertiesToSearch = t.GetProperties().Where(p => searchPropertiesNames.Contains(p.Name));
                }
                else
                {
                    propertiesToSearch = t.GetProperties();
                }

                foreach (PropertyInfo property in propertiesToSearch)
                {
                    // Properties named Tag are never searched.
                    if (property.Name == "Tag")
                        continue;

                    // Indexers need arguments and can't be read with GetValue(c, null), so they
                    // are skipped.
                    if (property.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }

                    string strValue = toString(property.GetValue(c, null));
                    //Procuramos pelo texto digitado na propriedade.
                    if (strValue.ToUpper().Contains(this.currentTextToSearch))
                    {
                        return true;
                    }
                }

            }
            catch { }
            return false;
        }

        string toString(object value)
        {
            // Null values become empty text, so they never match a non-empty search.
            if (value == null)
                return "";
            try
            {
                // Formats with the current culture, so under a culture that uses a comma separator
                // the decimal 1.5 is matched as "1,5".
                return System.Convert.ToString(value);

            }
            catch (System.Exception)
            {
                return "";
            }
        }
        #endregion 'Métodos Internos'
    }
}
