/*
 * Manages SpecificationSelector rows that pair a specification domain with an optional
 * specification instance tree. Reads, paging and counting go through the view and a shared filter
 * builder. Before an insert or update, the selector is validated. With an instance, the tree is
 * walked recursively, and each leaf's template must be active and list the selector's domain;
 * without one, SpecificationDomainService checks the domain alone. Validation throws before the
 * entity is mapped or staged, and ApplyChanges runs only after staging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VallaLio.Business.Spec.Service.SpecContext;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Seed.NLayer.Domain.Specification;

namespace VallaLio.Business.Spec.Domain.SpecContext
{
    public class SpecificationSelectorService
    {

		private readonly IDataContext context;

		public SpecificationSelectorService(IDataContext context)
		{
			this.context = context;
		}

		private IDataView<SpecificationSelector, int> ViewSelector { get { return context.GetView<SpecificationSelector, int>(); } }


		public SpecificationSelector GetSelector(int specId)
		{
			return ViewSelector.Get(specId);
		}
     
		public IEnumerable<SpecificationSelector> QuerySelector(int pageIndex, int pageSize, ICollection<SortInfo> sortInfo, FilterInfo filterInfo)
		{
			var orderByExpressions = new List<Seed.NLayer.Data.Ordering.IOrderByExpression<SpecificationSelector>>();

			// Only CreatedDate, in any casing, becomes an ordering; other sort fields are dropped.
			foreach (var sort in sortInfo)
			{
				if (sort.Field.Equals("CreatedDate", StringComparison.InvariantCultureIgnoreCase))
				{
					orderByExpressions.Add(new Seed.NLayer.Data.Ordering.OrderByExpression<SpecificationSelector, DateTimeOffset?>(pt => pt.CreatedDate, sort.Direction));
				}
			}
			return ViewSelector.Query(pageIndex, pageSize, orderByExpressions.ToArray(), GetSelectorSpecification(filterInfo));
		}

		public SpecificationSelector AddSelector(SpecificationSelectorDto selectorInfo)
		{
			var selector = NewSelector(selectorInfo);
			context.ApplyChanges();
			return selector;			
		}

        public SpecificationSelector UpdateSelector(SpecificationSelectorDto selectorInfo)
        {
            var selector = ModifySelector(selectorInfo);
			context.ApplyChanges();
            return selector;
        }
     
		public int CountSelector(FilterInfo filterInfo)
		{
			return ViewSelector.Count(GetSelectorSpecification(filterInfo));
		}

		#region Privates
		private static Seed.NLayer.Domain.Specification.Specification<SpecificationSelector> GetSelectorSpecification(FilterInfo filterInfo)
		{
			Seed.NLayer.Domain.Specification.Specification<SpecificationSelector> specification = new TrueSpecification<SpecificationSelector>();

			// Null or unmatched filter parts leave the always-true specification, so all selectors
			// match.
			if (filterInfo != null && filterInfo.Value != null)
			{
				if (filterInfo.Spec == null)
				{
					return specification;
				}
				if (filterInfo.Spec.Equals("Id", StringComparison.InvariantCultureIgnoreCase))
				{
					// A non-numeric Id value makes Int32.Parse throw FormatException.
					var intValue = Int32.Parse(filterInfo.Value);
					specification &= SpecSelectorById(intValue);
				}
				if (filterInfo.Spec.Equals("Date", StringComparison.OrdinalIgnoreCase))
				{
					TimeZoneInfo timeZoneInfo = TimeZoneInfo.FromSerializedString(filterInfo.Value);
					specification &= SpecSelectorByDate(timeZoneInfo);
				}
			}

			return specification;
		}
		private static Seed.NLayer.Domain.Specification.Specification<SpecificationSelector> SpecSelectorById(int value)
		{
			return new DirectSpecification<SpecificationSelector>(c => c.Id.Equals(value));
		}
		private static Seed.NLayer.Domain.Specification.Specification<SpecificationSelector> SpecSelectorByDate(TimeZoneInfo timeZone)
		{
			// The lower bound is 30 days before now shifted by the zone's base offset; a +02:00
			// zone at UTC 10:00 gives 12:00, thirty days earlier.
			var fromDate = DateTime.UtcNow.Add(timeZone.BaseUtcOffset).AddDays(-30);
			return new DirectSpecification<SpecificationSelector>(c => c.CreatedDate >= fromDate);
		}

		private SpecificationSelector NewSelector(SpecificationSelectorDto selectorInfo)
        {
			if (selectorInfo.SpecInstance != null)
			{
				ValidateSpecs(selectorInfo);
			}
			else
			{
				// With no instance, only the domain id is validated, through a domain service
				// sharing this context.
				var specDomainService = new SpecificationDomainService(context);
				specDomainService.ValidateSpecDomain(selectorInfo.SpecDomainId);
			}
			
            var selector = selectorInfo.MapToNewDomainEntity();

            ViewSelector.Add(selector);

            return selector;
        }
        private SpecificationSelector ModifySelector(SpecificationSelectorDto specInfo)
		{
			if (specInfo.SpecInstance != null)
			{
				ValidateSpecs(specInfo);
			}
			else
			{
				var specDomainService = new SpecificationDomainService(context);
				specDomainService.ValidateSpecDomain(specInfo.SpecDomainId);
			}

			// Validation has already passed, so the stored selector is loaded and overwritten only
			// for valid input.
			var spec = ViewSelector.Get(specInfo.Id);
			specInfo.MapToDomainEntity(spec);

            ViewSelector.Modify(spec);
            return spec;
        }

		public void ValidateSpecs(SpecificationSelectorDto selector)
		{
				// There are three shapes. A composed root whose left child is also composed has
				// each child validated separately. A root with both children validates them as a
				// pair. Anything else is checked directly as a leaf.
				if (selector.SpecInstance.SpecComposed && selector.SpecInstance.SpecInstanceLeft.SpecComposed)
				{
					ValidateSpecsOfSpecInstaces(selector.SpecInstance.SpecInstanceLeft, selector.SpecDomain);
					ValidateSpecsOfSpecInstaces(selector.SpecInstance.SpecInstanceRight, selector.SpecDomain);
				}
				else if (selector.SpecInstance.SpecInstanceLeft != null && selector.SpecInstance.SpecInstanceRight != null)
				{ 
					ValidateSpecsOfSpecInstaces(selector.SpecInstance.SpecInstanceLeft, selector.SpecDomain, selector.SpecInstance.SpecInstanceRight);
				}
				else
				{
					// A deactivation date counts only once reached: a date one day ahead still
					// passes, while yesterday's fails. The template must also list the domain's
					// Id.
					if ((selector.SpecDomain.DesactivatedDate != null && selector.SpecDomain.DesactivatedDate <= DateTimeOffset.UtcNow) || 
						(selector.SpecInstance.SpecTemplate.DesactivatedDate != null && selector.SpecInstance.SpecTemplate.DesactivatedDate <= DateTimeOffset.UtcNow) ||
						(!selector.SpecInstance.SpecTemplate.SpecDomains.Any(x => x.Id == selector.SpecDomain.Id)))
					{
						// Plain Exception whose message says the specifications are incompatible
						// or one of them is deactivated.
						throw new Exception("No existe compatibilidad entre especificaciones, o alguna de ellas se encuentra desactivada");
					}
				}
		}

		public void ValidateSpecsOfSpecInstaces(SpecificationInstanceDto specInstanceLeft, SpecificationDomainDto specDomain, SpecificationInstanceDto specInstanceRight = null)
		{
			// Recursion descends until it reaches a pair or a single non-composed instance; the
			// right argument is used only in the pair branch.
			if (specInstanceLeft.SpecComposed && specInstanceLeft.SpecInstanceLeft.SpecComposed)
			{
				ValidateSpecsOfSpecInstaces(specInstanceLeft.SpecInstanceLeft, specDomain);
				ValidateSpecsOfSpecInstaces(specInstanceLeft.SpecInstanceRight, specDomain);
			}
			else if (specInstanceRight != null && specDomain != null)
			{
				// Composed sides pass IsSpecInstanceInvalid, so only leaf sides are checked here;
				// a composed right side is then walked by recursion.
				if (IsSpecDomainDeactivated(specDomain) || IsSpecInstanceInvalid(specInstanceLeft, specDomain) || IsSpecInstanceInvalid(specInstanceRight, specDomain))
				{
					throw new Exception("No existe compatibilidad entre especificaciones, o alguna de ellas se encuentra desactivada");
				}
				if (specInstanceRight.SpecComposed)
				{
					ValidateSpecsOfSpecInstaces(specInstanceRight, specDomain);
				}
			}
			else if (!specInstanceLeft.SpecComposed)
			{
				if (IsSpecDomainDeactivated(specDomain) || IsSpecInstanceInvalid(specInstanceLeft, specDomain))
				{
					throw new Exception("No existe compatibilidad entre especificaciones, o alguna de ellas se encuentra desactivada");
				}
			}
			else
			{
				// Left is composed but its own left child is not, so its two children are
				// validated as a pair.
				ValidateSpecsOfSpecInstaces(specInstanceLeft.SpecInstanceLeft, specDomain, specInstanceLeft.SpecInstanceRight);
			}
		}
		#endregion

		private static bool IsSpecInstanceInvalid(SpecificationInstanceDto specInstance, SpecificationDomainDto specDomain)
		{
			// Composed instances are never invalid themselves; a leaf is invalid when its
			// template's deactivation date has been reached or the template lacks the domain's Id.
			return !specInstance.SpecComposed && 
				((specInstance.SpecTemplate.DesactivatedDate != null && specInstance.SpecTemplate.DesactivatedDate <= DateTimeOffset.UtcNow) ||
				!specInstance.SpecTemplate.SpecDomains.Any(x => x.Id == specDomain.Id));
		}

		private static bool IsSpecDomainDeactivated(SpecificationDomainDto specDomain)
		{
			// A null date means active; a date at or before the current UTC time means
			// deactivated.
			return specDomain.DesactivatedDate != null && specDomain.DesactivatedDate <= DateTimeOffset.UtcNow;
		}
	}
}
