using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Infra.Type
{
    public class ExtendedBindingList<T> : BindingList<T>
    {
        public ExtendedBindingList() { }

        public ExtendedBindingList(List<T> items) : base(items) { }

        /// <summary>
        /// The list's items become exactly the given ones, in order. They are copied first, since
        /// they may come from this list itself.
        /// </summary>
        public void Replace(IEnumerable<T> items)
        {
            var novos = items.ToList();
            Clear();
            foreach (T item in novos)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Reorders the items ascending by the value of the named public property.
        /// </summary>
        public void Sort(string propertyName)
        {
            var property = typeof(T).GetProperty(propertyName);
            Replace(this.OrderBy(item => property.GetValue(item)));
        }
    }
}
