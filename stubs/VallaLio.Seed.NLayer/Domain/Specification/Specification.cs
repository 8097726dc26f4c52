// Stand-in for the VallaLio.Seed.NLayer framework.
using System;
using System.Linq.Expressions;

namespace VallaLio.Seed.NLayer.Domain.Specification
{
    /// <summary>
    /// A condition on entities of type T, held as an expression that a query can translate.
    /// </summary>
    public abstract class Specification<T>
    {
        public abstract Expression<Func<T, bool>> SatisfiedBy();

        /// <summary>
        /// Both specifications must hold for the same entity.
        /// </summary>
        public static Specification<T> operator &(Specification<T> left, Specification<T> right)
        {
            var candidate = Expression.Parameter(typeof(T), "candidate");
            var body = Expression.AndAlso(
                Expression.Invoke(left.SatisfiedBy(), candidate),
                Expression.Invoke(right.SatisfiedBy(), candidate));
            return new DirectSpecification<T>(Expression.Lambda<Func<T, bool>>(body, candidate));
        }
    }
}
