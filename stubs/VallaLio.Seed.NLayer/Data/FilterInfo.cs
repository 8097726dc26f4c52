// Stand-in for the VallaLio.Seed.NLayer framework.

namespace VallaLio.Seed.NLayer.Data
{
    /// <summary>
    /// One filter requested by a caller: the name of the filter and its value as text.
    /// </summary>
    public class FilterInfo
    {
        public string Spec { get; set; }
        public string Value { get; set; }
    }
}
