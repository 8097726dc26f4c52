/*
 * Gets, counts, inserts and updates SpecificationInstance rows through a view obtained from the
 * shared IDataContext. Each write first maps the DTO with its adapter and stages the result with
 * Add or Modify on the view. It then calls ApplyChanges, so the change is persisted before the
 * entity is returned. Counting accepts only an Id filter.
 */
using System;
using System.Linq;
using VallaLio.Business.Spec.Service.SpecContext;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Seed.NLayer.Domain.Specification;

namespace VallaLio.Business.Spec.Domain.SpecContext
{
    public class SpecificationInstanceService
    {

        private readonly IDataContext context;

        public SpecificationInstanceService(IDataContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// A new view is requested from the context on every access.
        /// </summary>
        private IDataView<SpecificationInstance, int> ViewSpecInstance { get { return context.GetView<SpecificationInstance, int>(); } }


        public SpecificationInstance GetSpecInstance(int specId)
        {
            return ViewSpecInstance.Get(specId);
        }

        public SpecificationInstance AddSpecInstance(SpecificationInstanceDto specInstanceInfo)
        {
            var spec = NewSpecInstance(specInstanceInfo);
            context.ApplyChanges();
            return spec;
        }

        public SpecificationInstance UpdateSpecInstance(SpecificationInstanceDto specInstanceInfo)
        {
            var spec = ModifySpecInstance(specInstanceInfo);
            context.ApplyChanges();
            return spec;
        }

        public int CountSpecInstance(FilterInfo filterInfo)
        {
            return ViewSpecInstance.Count(GetSpecInstanceSpecification(filterInfo));
        }

        #region Privates
        private static Seed.NLayer.Domain.Specification.Specification<SpecificationInstance> GetSpecInstanceSpecification(FilterInfo filterInfo)
        {
            Seed.NLayer.Domain.Specification.Specification<SpecificationInstance> specification = new TrueSpecification<SpecificationInstance>();

            // A null filter, null value, null Spec or any Spec other than Id leaves the
            // always-true specification, so the count covers every row.
            if (filterInfo != null && filterInfo.Value != null)
            {
                if (filterInfo.Spec == null)
                {
                    return specification;
                }
                if (filterInfo.Spec.Equals("Id", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Throws FormatException when the value is not an integer, for example "1a".
                    var intValue = Int32.Parse(filterInfo.Value);
                    specification &= SpecSpecInstanceById(intValue);
                }
            }

            return specification;
        }
        private static Seed.NLayer.Domain.Specification.Specification<SpecificationInstance> SpecSpecInstanceById(int value)
        {
            return new DirectSpecification<SpecificationInstance>(c => c.Id.Equals(value));
        }
        private SpecificationInstance NewSpecInstance(SpecificationInstanceDto specInstanceInfo)
        {
            // The new entity is added to the view but not saved until AddSpecInstance calls
            // ApplyChanges.
            var spec = specInstanceInfo.MapToNewDomainEntity();

            ViewSpecInstance.Add(spec);

            return spec;
        }

        private SpecificationInstance ModifySpecInstance(SpecificationInstanceDto specInfo)
        {
            // The row is loaded first so the DTO's values are copied onto an existing entity
            // before Modify marks it.
            var spec = ViewSpecInstance.Get(specInfo.Id);
            specInfo.MapToDomainEntity(spec);

            ViewSpecInstance.Modify(spec);
            return spec;
        }
        #endregion

    }
}
