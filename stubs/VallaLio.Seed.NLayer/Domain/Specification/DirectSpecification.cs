// Stand-in for the VallaLio.Seed.NLayer framework.
using System;
using System.Linq.Expressions;

namespace VallaLio.Seed.NLayer.Domain.Specification
{
    /// <summary>
    /// A specification given directly by its expression.
    /// </summary>
    public class DirectSpecification<T> : Specification<T>
    {
        private readonly Expression<Func<T, bool>> matchingCriteria;

        public DirectSpecification(Expression<Func<T, bool>> matchingCriteria)
        {
            this.matchingCriteria = matchingCriteria;
        }

        public override Expression<Func<T, bool>> SatisfiedBy()
        {
            return this.matchingCriteria;
        }
    }
}
