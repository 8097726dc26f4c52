/*
 * Reads, pages, filters, creates, updates and deactivates SpecificationDomain rows through an
 * IDataView obtained from IDataContext. Reads go straight to the view. Each public write method
 * stages an Add or Modify on the view and then calls context.ApplyChanges(false), so staging and
 * committing happen in one call. Paging and counting build their filter through the same
 * FilterInfo-to-specification helper.
 */
using VallaLio.Business.Spec.Service.SpecContext;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Seed.NLayer.Data.Ordering;
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Seed.NLayer.Domain.Specification;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace VallaLio.Business.Spec.Domain.SpecContext
{
    public class SpecificationDomainService
    {
        /// <summary>
        /// Context from which every view is taken and on which ApplyChanges is called after a write
        /// is staged.
        /// </summary>
        private readonly IDataContext context;
        public SpecificationDomainService(IDataContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Expression-bodied, so GetView is called again on each access instead of being stored in
        /// a field.
        /// </summary>
        private IDataView<SpecificationDomain, int> ViewSpecDomain => context.GetView<SpecificationDomain, int>();

        public SpecificationDomain GetSpecDomain(int specId)
        {
            return ViewSpecDomain.Get(specId);
        }

        public List<SpecificationDomain> GetSpecDomains(string specDomainCode)
        {
            // Substring match, not equality: code "AB" matches "AB" and "XAB1".
            return ViewSpecDomain.Query(x => x.Code.Contains(specDomainCode)).ToList();
        }
        public IEnumerable<SpecificationDomain> QuerySpecDomain(int pageIndex, int pageSize, ICollection<SortInfo> sortInfo, FilterInfo filterInfo)
        {
            // Sort entries are translated in their given order; an unrecognised field is skipped
            // without error. sortInfo must be non-null because it is enumerated directly.
            var orderByExp = new List<IOrderByExpression<SpecificationDomain>>();
            foreach (var sort in sortInfo)
            {
                if (sort.Field.Equals("Name", StringComparison.InvariantCultureIgnoreCase))
                {
                    orderByExp.Add(new OrderByExpression<SpecificationDomain, string>(pt => pt.Name, sort.Direction));
                }
                if (sort.Field.Equals("Code", StringComparison.InvariantCultureIgnoreCase))
                {
                    orderByExp.Add(new OrderByExpression<SpecificationDomain, string>(pt => pt.Code, sort.Direction));
                }
                if (sort.Field.Equals("CreatedDate", StringComparison.InvariantCultureIgnoreCase))
                {
                    // CreatedDate is non-nullable but is sorted as DateTimeOffset?, relying on the
                    // implicit conversion to the nullable type inside the lambda.
                    orderByExp.Add(new OrderByExpression<SpecificationDomain, DateTimeOffset?>(pt => pt.CreatedDate, sort.Direction));
                }
                if (sort.Field.Equals("DesactivatedDate", StringComparison.InvariantCultureIgnoreCase))
                {
                    orderByExp.Add(new OrderByExpression<SpecificationDomain, DateTimeOffset?>(pt => pt.DesactivatedDate, sort.Direction));
                }
            }

            return ViewSpecDomain.Query(pageIndex, pageSize, orderByExp.ToArray(), GetSpecDomainSpecification(filterInfo));         
        }


        public SpecificationDomain AddSpecDomain(SpecificationDomainDto specDomainInfo)
        {
            // Trims the caller's DTO in place. NewSpecDomain trims it again, which changes nothing
            // because trimming is idempotent.
            TrimSpecDomain(specDomainInfo);
            var newSpecDomain = NewSpecDomain(specDomainInfo);
            // Commits before returning, so the caller receives the entity after ApplyChanges has
            // run.
            context.ApplyChanges(false);
            return newSpecDomain;
        }


        public SpecificationDomain UpdateSpecDomain(SpecificationDomainDto specDomainInfo)
        {
            // Unlike the add and deactivate paths, nothing here trims the DTO, so padded or
            // whitespace-only strings are stored as given.
            var modSpecDomain = ModifySpecDomain(specDomainInfo);
            context.ApplyChanges(false);
            return modSpecDomain;
        }

        public bool DeactivateSpecDomain(SpecificationDomainDto specDomainInfo)
        {
            var desSpecDomain = DisableSpecDomain(specDomainInfo);
            context.ApplyChanges(false);
            // DisableSpecDomain always sets DesactivatedDate, so this returns true whenever no
            // exception is thrown first.
            return desSpecDomain.DesactivatedDate.HasValue;
        }

        public int CountSpecDomain(FilterInfo filterInfo)
        {
            return ViewSpecDomain.Count(GetSpecDomainSpecification(filterInfo));
        }


        private static Specification<SpecificationDomain> GetSpecDomainSpecification(FilterInfo filterInfo)
        {
            // Starts from a match-everything specification so a recognised filter can be AND-ed
            // onto it. A null FilterInfo, Value or Spec means no filtering.
            Specification<SpecificationDomain> specification = new TrueSpecification<SpecificationDomain>();

            if (filterInfo == null)
                return specification;
            if (filterInfo.Value == null)
                return specification;

           
            if (filterInfo.Spec == null)
                return specification;
            // The Spec names are distinct, so at most one branch matches. An unknown name leaves
            // only TrueSpecification.
            if (filterInfo.Spec.Equals("Id", StringComparison.InvariantCultureIgnoreCase))
            {
                // Int32.Parse throws FormatException for text like "12a" and OverflowException for
                // "99999999999".
                specification &= SpecSpecDomainById(Int32.Parse(filterInfo.Value));
            }
            if (filterInfo.Spec.Equals("Name", StringComparison.InvariantCultureIgnoreCase))
            {
                specification &= SpecSpecDomainByName(filterInfo.Value);
            }
            if (filterInfo.Spec.Equals("Code", StringComparison.InvariantCultureIgnoreCase))
            {
                specification &= SpecSpecDomainByCode(filterInfo.Value);
            }
            if (filterInfo.Spec.Equals("Desactive", StringComparison.InvariantCultureIgnoreCase))
            {
                // Value must pass the non-null check above, but this filter does not otherwise use
                // it.
                specification &= SpecSpecDomainByDesactive();
            }
            if (filterInfo.Spec.Equals("Date", StringComparison.OrdinalIgnoreCase))
            {
                // Value must be a serialized TimeZoneInfo string; any other text makes
                // FromSerializedString throw.
                TimeZoneInfo tzone = TimeZoneInfo.FromSerializedString(filterInfo.Value);
                specification &= SpecSpecDomainByDate(tzone);
            }
            return specification;
        }

        private static Specification<SpecificationDomain> SpecSpecDomainByDesactive()
        {
            return new DirectSpecification<SpecificationDomain>(
                p => p.DesactivatedDate.HasValue);
        }

        private static Specification<SpecificationDomain> SpecSpecDomainByCode(string value)
        {
            // Prefix match: "AB" matches "AB" and "ABC" but not "XAB", unlike the Contains used
            // for Name and in GetSpecDomains.
            return new DirectSpecification<SpecificationDomain>(
                c => c.Code.StartsWith(value));
        }

        private static Specification<SpecificationDomain> SpecSpecDomainById(int value)
        {
            return new DirectSpecification<SpecificationDomain>(
                c => c.Id.Equals(value));
        }

        private static Specification<SpecificationDomain> SpecSpecDomainByName(string value)
        {
            return new DirectSpecification<SpecificationDomain>(
             c => c.Name.Contains(value));
        }

        private static Specification<SpecificationDomain> SpecSpecDomainByDate(TimeZoneInfo timeZone)
        {
            // The cutoff ignores daylight saving and is compared as a UTC instant. At 12:00 UTC
            // with a +02:00 base offset, it is 14:00 UTC thirty days earlier.
            DateTime fromDate = DateTime.UtcNow.Add(timeZone.BaseUtcOffset).AddDays(-30);
            return new DirectSpecification<SpecificationDomain>(c => c.CreatedDate >= fromDate);
        }

        private static void TrimSpecDomain(SpecificationDomainDto specDomainInfo)
        {
            // Blank or whitespace-only strings become null, and all others are trimmed: "  ab "
            // becomes "ab" and "   " becomes null. The DTO is changed in place.
            specDomainInfo.Name = string.IsNullOrWhiteSpace(specDomainInfo.Name)
                ? null
                : specDomainInfo.Name.Trim();
            specDomainInfo.Code = string.IsNullOrWhiteSpace(specDomainInfo.Code)
               ? null
               : specDomainInfo.Code.Trim();
            specDomainInfo.Description = string.IsNullOrWhiteSpace(specDomainInfo.Description)
                ? null
                : specDomainInfo.Description.Trim();
            specDomainInfo.DesactivatedNote = string.IsNullOrWhiteSpace(specDomainInfo.DesactivatedNote)
                 ? null
                 : specDomainInfo.DesactivatedNote.Trim();            
        }


        private SpecificationDomain NewSpecDomain(SpecificationDomainDto specDomainInfo)
        {
            TrimSpecDomain(specDomainInfo);
            // Nothing here stamps CreatedDate, so the value in the DTO is what gets stored.
            var specDomain = specDomainInfo.MapToNewDomainEntity();
            ViewSpecDomain.Add(specDomain);

            return specDomain;
        }


        public void ValidateSpecDomain(int specDomainId)
        {
            var specDomain = GetSpecDomain(specDomainId);
            // Any non-null DesactivatedDate throws, past or future. When it is null, the lifted <=
            // comparison is false, so the domain passes.
            if (specDomain.DesactivatedDate != null || specDomain.DesactivatedDate <= DateTimeOffset.UtcNow)
            {
                // A plain Exception, so callers cannot catch a narrower type.
                throw new Exception("No es posible aplicar un filtro con un dominio desactivado");
            }
        }

        private SpecificationDomain DisableSpecDomain(SpecificationDomainDto specDomainInfo)
        {
            // Only the note and date come from the request; its other fields are trimmed but not
            // applied.
            var specDomain = GetSpecDomain(specDomainInfo.Id);
            TrimSpecDomain(specDomainInfo);            
            specDomain.DesactivatedNote = specDomainInfo.DesactivatedNote;
            // Overwrites any earlier date, so deactivating twice moves the date to the later call.
            specDomain.DesactivatedDate = DateTimeOffset.UtcNow;
            
            ViewSpecDomain.Modify(specDomain);
            return specDomain;
        }
        
        private SpecificationDomain ModifySpecDomain(SpecificationDomainDto specInfo)
        {
            var spec = ViewSpecDomain.Get(specInfo.Id);
            // Copies the whole DTO, so omitting CreatedDate or the deactivation fields resets them
            // to default or null on the stored row.
            specInfo.MapToDomainEntity(spec);
            ViewSpecDomain.Modify(spec);
            return spec;
        }
    }
}
