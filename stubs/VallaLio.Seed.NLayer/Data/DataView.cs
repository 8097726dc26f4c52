// Stand-in for the VallaLio.Seed.NLayer framework.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using VallaLio.Seed.NLayer.Data.Ordering;
using VallaLio.Seed.NLayer.Domain.Specification;

namespace VallaLio.Seed.NLayer.Data
{
    /// <summary>
    /// A view over the entity's DbSet.
    /// </summary>
    public class DataView<TEntity, TKey> : IDataView<TEntity, TKey> where TEntity : class
    {
        private readonly DbSet<TEntity> set;

        public DataView(DbSet<TEntity> set)
        {
            this.set = set;
        }

        public TEntity Get(TKey key)
        {
            return this.set.Find(key);
        }

        public IEnumerable<TEntity> Query(Expression<Func<TEntity, bool>> predicate)
        {
            return this.set.Where(predicate);
        }

        public IEnumerable<TEntity> Query(int pageIndex, int pageSize, IOrderByExpression<TEntity>[] orderings, Specification<TEntity> specification)
        {
            IQueryable<TEntity> query = this.set.Where(specification.SatisfiedBy());
            IOrderedQueryable<TEntity> ordered = null;
            foreach (var ordering in orderings)
            {
                ordered = ordered == null ? ordering.OrderBy(query) : ordering.ThenBy(ordered);
            }
            return (ordered ?? query).Skip(pageIndex * pageSize).Take(pageSize).ToList();
        }

        public int Count(Specification<TEntity> specification)
        {
            return this.set.Count(specification.SatisfiedBy());
        }

        public void Add(TEntity entity)
        {
            this.set.Add(entity);
        }

        public void Modify(TEntity entity)
        {
            this.set.Update(entity);
        }
    }
}
