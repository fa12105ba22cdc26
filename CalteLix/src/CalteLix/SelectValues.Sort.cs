/*
 * Orders a select's category entries for display: shortest label first.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalteLix
{
    public partial class SelectValues
    {
        /// <summary>
        /// The entries that carry a value (group headings left out), shortest label first; entries
        /// of equal length keep their list order.
        /// </summary>
        public static List<Entry> SortCategoriesByLength(SelectValues Values)
        {
            return Values.Entries.Where(e => e.Value != "").OrderBy(e => e.Label.Length).ToList();
        }
    }
}
