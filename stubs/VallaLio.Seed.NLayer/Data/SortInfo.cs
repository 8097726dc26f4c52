// Stand-in for the VallaLio.Seed.NLayer framework.
using System.ComponentModel;

namespace VallaLio.Seed.NLayer.Data
{
    /// <summary>
    /// One sort requested by a caller: the field's name and its direction.
    /// </summary>
    public class SortInfo
    {
        public string Field { get; set; }
        public ListSortDirection Direction { get; set; }
    }
}
