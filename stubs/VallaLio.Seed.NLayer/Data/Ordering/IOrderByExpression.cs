// Stand-in for the VallaLio.Seed.NLayer framework.
using System.Linq;

namespace VallaLio.Seed.NLayer.Data.Ordering
{
    /// <summary>
    /// One ordering of a query: the first one given sorts, the next ones break ties.
    /// </summary>
    public interface IOrderByExpression<TEntity>
    {
        IOrderedQueryable<TEntity> OrderBy(IQueryable<TEntity> query);
        IOrderedQueryable<TEntity> ThenBy(IOrderedQueryable<TEntity> query);
    }
}
