// Stand-in for the VallaLio.Seed.NLayer framework.
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace VallaLio.Seed.NLayer.Data.Ordering
{
    public class OrderByExpression<TEntity, TKey> : IOrderByExpression<TEntity>
    {
        private readonly Expression<Func<TEntity, TKey>> keySelector;
        private readonly ListSortDirection direction;

        public OrderByExpression(Expression<Func<TEntity, TKey>> keySelector, ListSortDirection direction)
        {
            this.keySelector = keySelector;
            this.direction = direction;
        }

        public IOrderedQueryable<TEntity> OrderBy(IQueryable<TEntity> query)
        {
            return this.direction == ListSortDirection.Ascending
                ? query.OrderBy(this.keySelector)
                : query.OrderByDescending(this.keySelector);
        }

        public IOrderedQueryable<TEntity> ThenBy(IOrderedQueryable<TEntity> query)
        {
            return this.direction == ListSortDirection.Ascending
                ? query.ThenBy(this.keySelector)
                : query.ThenByDescending(this.keySelector);
        }
    }
}
