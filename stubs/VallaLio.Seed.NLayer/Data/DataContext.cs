// Stand-in for the VallaLio.Seed.NLayer framework.
using Microsoft.EntityFrameworkCore;

namespace VallaLio.Seed.NLayer.Data
{
    /// <summary>
    /// A data context on Entity Framework Core's in-memory database of the given name.
    /// </summary>
    public class DataContext : DbContext, IDataContext
    {
        private readonly string databaseName;

        public DataContext(string databaseName)
        {
            this.databaseName = databaseName;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseInMemoryDatabase(this.databaseName);
        }

        public IDataView<TEntity, TKey> GetView<TEntity, TKey>() where TEntity : class
        {
            return new DataView<TEntity, TKey>(Set<TEntity>());
        }

        public void ApplyChanges(bool flag = true)
        {
            SaveChanges();
        }
    }
}
