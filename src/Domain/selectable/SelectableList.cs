/*
 * A list of captioned items, each with a selected flag: built from captions with every item
 * selected, it reads back the selected captions and can set every flag at once.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.selectable
{
    public class SelectableList : List<SelectableItem>
    {
        public SelectableList() { }

        /// <summary>
        /// One item per caption, all selected, so a new filter hides nothing.
        /// </summary>
        public SelectableList(List<string> captions)
        {
            AddRange(captions.Select(caption => new SelectableItem { Caption = caption, Selected = true }));
        }

        public List<string> SelectedCaptions()
        {
            // Captions come back in list order; if nothing is selected, the result is an empty
            // list rather than null.
            return this.Where(item => item.Selected).Select(item => item.Caption).ToList();
        }

        public void ApplySelection(bool selected)
        {
            ForEach(item => item.Selected = selected);
        }
    }
}
