// Stand-in for the VallaLio.Seed.NLayer framework.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using VallaLio.Seed.NLayer.Data.Ordering;
using VallaLio.Seed.NLayer.Domain.Specification;

namespace VallaLio.Seed.NLayer.Data
{
    /// <summary>
    /// Reads and stages changes of one entity type. Nothing is saved until the context applies
    /// the changes.
    /// </summary>
    public interface IDataView<TEntity, TKey> where TEntity : class
    {
        TEntity Get(TKey key);
        IEnumerable<TEntity> Query(Expression<Func<TEntity, bool>> predicate);

        /// <summary>
        /// One page of the entities that satisfy the specification; pageIndex counts from 0.
        /// </summary>
        IEnumerable<TEntity> Query(int pageIndex, int pageSize, IOrderByExpression<TEntity>[] orderings, Specification<TEntity> specification);
        int Count(Specification<TEntity> specification);
        void Add(TEntity entity);
        void Modify(TEntity entity);
    }
}
