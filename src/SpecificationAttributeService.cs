/*
 * Reads, pages, counts, inserts and updates SpecificationAttribute rows through a view taken from
 * the shared IDataContext. Queries and counts use one filter builder, so a filter means the same
 * for both. Writes stage the entity on the view first and only then call ApplyChanges on the
 * context, so each public write is persisted before the tracked entity is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VallaLio.Business.Spec.Service.SpecContext;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Seed.NLayer.Domain.Specification;

namespace  VallaLio.Business.Spec.Domain.SpecContext
{
    public class SpecificationAttributeService
    {
       
        	private readonly IDataContext context;

		public SpecificationAttributeService(IDataContext context)
		{
			this.context = context;
		}
      
        /// <summary>
        /// Requested from the context on every access rather than cached.
        /// </summary>
        private IDataView<SpecificationAttribute, int> ViewSpecAttribute { get { return context.GetView<SpecificationAttribute, int>(); } }
        

        public SpecificationAttribute GetSpecAttribute(int specId)
        {
            return ViewSpecAttribute.Get(specId);
        }

        public List<SpecificationAttribute> GetSpecAttribute(string specAttributeName)
        {
            // Substring match on Name, evaluated by the view's query and materialized into a list.
            return ViewSpecAttribute.Query(c => c.Name.Contains(specAttributeName)).ToList();
        }

        public IEnumerable<SpecificationAttribute> QuerySpecAttribute(int pageIndex, int pageSize, ICollection<SortInfo> sortInfo, FilterInfo filterInfo)
        {
            var orderByExpressions = new List<Seed.NLayer.Data.Ordering.IOrderByExpression<SpecificationAttribute>>();

			// Only a CreatedDate sort field, in any casing, becomes an ordering; other fields are
			// ignored, and sortInfo must not be null.
			foreach (var sort in sortInfo)
			{
				if (sort.Field.Equals("CreatedDate", StringComparison.InvariantCultureIgnoreCase))
				{
					orderByExpressions.Add(new Seed.NLayer.Data.Ordering.OrderByExpression<SpecificationAttribute, DateTimeOffset?>(pt => pt.CreatedDate, sort.Direction));
				}
			}
			return ViewSpecAttribute.Query(pageIndex, pageSize, orderByExpressions.ToArray(), GetSpecAttributeSpecification(filterInfo));
        }

        public SpecificationAttribute AddSpecAttribute(SpecificationAttributeDto specAttributeInfo)
        {
            var spec = NewSpecAttribute(specAttributeInfo);
            context.ApplyChanges();
            return spec;
        }

        public SpecificationAttribute UpdateSpecAttribute(SpecificationAttributeDto specAttributeInfo)
        {
            var spec = ModifySpecAttribute(specAttributeInfo);
            context.ApplyChanges();
            return spec;
        }
  
        public int CountSpecAttribute(FilterInfo filterInfo)
        {
            return ViewSpecAttribute.Count(GetSpecAttributeSpecification(filterInfo));
        }

        #region Privates
        private static Seed.NLayer.Domain.Specification.Specification<SpecificationAttribute> GetSpecAttributeSpecification(FilterInfo filterInfo)
		{
			Seed.NLayer.Domain.Specification.Specification<SpecificationAttribute> specification = new TrueSpecification<SpecificationAttribute>();

			// Starts from TrueSpecification, so a null filter, a null value, a null Spec or an
			// unrecognized Spec name matches every row.
			if (filterInfo != null && filterInfo.Value != null)
			{
				if (filterInfo.Spec == null)
				{
					return specification;
				}
				if (filterInfo.Spec.Equals("Id", StringComparison.InvariantCultureIgnoreCase))
				{
					// Int32.Parse throws FormatException for a non-numeric value such as "abc", so
					// a bad Id filter fails the whole query or count.
					var intValue = Int32.Parse(filterInfo.Value);
					specification &= SpecSpecAttributeById(intValue);
				}
				if (filterInfo.Spec.Equals("Date", StringComparison.OrdinalIgnoreCase))
				{
					TimeZoneInfo offset = TimeZoneInfo.FromSerializedString(filterInfo.Value);
					specification &= SpecSpecAttributeByDate(offset);
				}
			}

			return specification;
		}
		private static Seed.NLayer.Domain.Specification.Specification<SpecificationAttribute> SpecSpecAttributeById(int value)
		{
			return new DirectSpecification<SpecificationAttribute>(c => c.Id.Equals(value));
		}
		private static Seed.NLayer.Domain.Specification.Specification<SpecificationAttribute> SpecSpecAttributeByDate(TimeZoneInfo timeZone)
		{
			// Shifts now by the zone's base offset, then goes back 30 days; at UTC 12:00 on the
			// 31st with a -05:00 zone, fromDate is 07:00 on the 1st.
			var fromDate = DateTime.UtcNow.Add(timeZone.BaseUtcOffset).AddDays(-30);
			return new DirectSpecification<SpecificationAttribute>(c => c.CreatedDate >= fromDate);
		}
		private SpecificationAttribute NewSpecAttribute(SpecificationAttributeDto specAttributeInfo)
        {
            // The DTO's Id is copied onto the new entity as given.
            var spec = specAttributeInfo.MapToNewDomainEntity();

            ViewSpecAttribute.Add(spec);

            return spec;
        }

        private SpecificationAttribute ModifySpecAttribute(SpecificationAttributeDto specInfo)
		{
			// The row is loaded first so the DTO's values overwrite it; if Get yields null,
			// MapToDomainEntity leaves it untouched.
			var spec = ViewSpecAttribute.Get(specInfo.Id);
			specInfo.MapToDomainEntity(spec);

            ViewSpecAttribute.Modify(spec);
            return spec;
        }
        #endregion

    }
}
