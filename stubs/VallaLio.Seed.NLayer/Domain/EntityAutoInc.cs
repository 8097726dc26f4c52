// Stand-in for the VallaLio.Seed.NLayer framework.

namespace VallaLio.Seed.NLayer.Domain
{
    /// <summary>
    /// Base of the entities whose int key the store gives on save when it is 0.
    /// </summary>
    public abstract class EntityAutoInc
    {
        public int Id { get; set; }
    }
}
