// Stand-in for the VallaLio.Seed.NLayer framework.

namespace VallaLio.Seed.NLayer.Data
{
    /// <summary>
    /// Hands out a view for each entity and saves what the views staged.
    /// </summary>
    public interface IDataContext
    {
        IDataView<TEntity, TKey> GetView<TEntity, TKey>() where TEntity : class;

        /// <summary>
        /// Saves the staged changes. Its callers do not tell what the flag means, so they are
        /// saved whatever it is.
        /// </summary>
        void ApplyChanges(bool flag = true);
    }
}
