// Stand-in for the VallaLio.Seed.NLayer framework.
using System;
using System.Linq.Expressions;

namespace VallaLio.Seed.NLayer.Domain.Specification
{
    /// <summary>
    /// Matches every entity.
    /// </summary>
    public class TrueSpecification<T> : Specification<T>
    {
        public override Expression<Func<T, bool>> SatisfiedBy()
        {
            return candidate => true;
        }
    }
}
