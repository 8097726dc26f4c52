/*
 * Provides operations on specification templates over an IDataContext: lookup, paged and sorted
 * queries, counting, add, update, deactivate, and a check before use. Reads go through views taken
 * from the context. Writes are staged on a view with Add or Modify, then committed by
 * context.ApplyChanges in the public Add, Update and Deactivate methods; the private helpers only
 * stage. String filters become a Specification that starts always-true and is narrowed with &=.
 * QuerySpecTemplate and CountSpecTemplate build it the same way, so a page and its total count
 * agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VallaLio.Business.Spec.Service.SpecContext;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Seed.NLayer.Data.Ordering;
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Seed.NLayer.Domain.Specification;
namespace VallaLio.Business.Spec.Domain.SpecContext
{
    public class SpecificationTemplateService
    {
        /// <summary>
        /// Shared with the template adapter when new templates are mapped, so domain lookups and
        /// saves use the same unit of work.
        /// </summary>
        private readonly IDataContext context;
        #region Contructos

        public SpecificationTemplateService(IDataContext context)
        {
            this.context = context;
        }

        #endregion

        #region View
        /// <summary>
        /// Fetched from the context on every access rather than cached.
        /// </summary>
        private IDataView<SpecificationTemplate, int> ViewSpecTemplate
        {
            get { return context.GetView<SpecificationTemplate, int>(); }
        }

        private IDataView<SpecificationDomain, int> ViewSpecDomain
        {
            get { return context.GetView<SpecificationDomain, int>(); }
        }
        
        #endregion

        #region Get

        public SpecificationTemplate GetSpecTemplate(int specId)
        {
            return ViewSpecTemplate.Get(specId);
        }

        /// <summary>
        /// Substring match, so "AB" matches codes "AB1" and "XAB". The result may be empty.
        /// </summary>
        public List<SpecificationTemplate> GetSpecTemplate(string specTemplateCode)
        {
            return ViewSpecTemplate.Query(x => x.Code.Contains(specTemplateCode)).ToList();
        }

        /// <summary>
        /// sortInfo must be non-null. Entries are applied in list order, so [Code, Name] sorts by
        /// Code first and then by Name. Field names match case-insensitively, and names other than
        /// the four below add no ordering. pageIndex and pageSize are passed to the view unchanged.
        /// </summary>
        public IEnumerable<SpecificationTemplate> QuerySpecTemplate(
            int pageIndex, 
            int pageSize, 
            ICollection<SortInfo> sortInfo, 
            FilterInfo filterInfo)
        {
            List<IOrderByExpression<SpecificationTemplate>> orderings = new List<IOrderByExpression<SpecificationTemplate>>();

            foreach (var sort in sortInfo)
            {
                if (sort.Field.Equals("Name", StringComparison.InvariantCultureIgnoreCase))
                {
                    orderings.Add(new OrderByExpression<SpecificationTemplate, string>(pt => pt.Name, sort.Direction));
                }

                if (sort.Field.Equals("Code", StringComparison.InvariantCultureIgnoreCase))
                {
                    orderings.Add(new OrderByExpression<SpecificationTemplate, string>(pt => pt.Code, sort.Direction));
                }

                if (sort.Field.Equals("CreatedDate", StringComparison.InvariantCultureIgnoreCase))
                { 
                    orderings.Add(new OrderByExpression<SpecificationTemplate, DateTimeOffset?>(pt => pt.CreatedDate, sort.Direction));
                }

                if (sort.Field.Equals("DesactivatedDate", StringComparison.InvariantCultureIgnoreCase))
                {
                    orderings.Add(new OrderByExpression<SpecificationTemplate, DateTimeOffset?>(pt => pt.DesactivatedDate, sort.Direction));
                }
            }

            // An empty sortInfo passes an empty ordering array.
            return ViewSpecTemplate.Query(pageIndex, pageSize, orderings.ToArray(), GetSpecTemplateSpecification(filterInfo));
        }

        #endregion

        #region Set

        /// <summary>
        /// The returned entity is the one staged and committed, so any values the data layer sets
        /// on save are visible on it.
        /// </summary>
        public SpecificationTemplate AddSpecTemplate(SpecificationTemplateDto specTemplateInfo)
        {
            SpecificationTemplate specTemplate = NewSpecTemplate(specTemplateInfo);
            context.ApplyChanges();
            return specTemplate;
        }

        public SpecificationTemplate UpdateSpecTemplate(SpecificationTemplateDto specTemplateInfo)
        {
            // The stored template is loaded by the DTO's Id; see ModifySpecTemplate.
            SpecificationTemplate specTemplate = ModifySpecTemplate(specTemplateInfo);
            context.ApplyChanges();
            return specTemplate;
        }

        public bool DeactivateSpecTemplate(SpecificationTemplateDto specTemplateInfo)
        {
            SpecificationTemplate specTemplate = DisableSpecTemplate(specTemplateInfo);
            context.ApplyChanges();
            // DisableSpecTemplate sets the date to UtcNow, so this is true whenever the call
            // completes without an exception.
            return specTemplate.DesactivatedDate != null;
        }

        #endregion

        #region Filters

        public int CountSpecTemplate(FilterInfo filterInfo)
        {
            return ViewSpecTemplate.Count(GetSpecTemplateSpecification(filterInfo));
        }

        /// <summary>
        /// A null filter or a null Value returns the always-true spec, as do a null Spec and
        /// unrecognised Spec names; all of these select every template. "Id" parses Value with
        /// int.Parse, which throws FormatException on non-numeric text. "Desactive" ignores Value,
        /// but Value must still be non-null to get here. "Date" expects Value to be a serialized
        /// TimeZoneInfo string.
        /// </summary>
        private static Specification<SpecificationTemplate> GetSpecTemplateSpecification(FilterInfo filterInfo)
        {
            Specification<SpecificationTemplate> specification = new TrueSpecification<SpecificationTemplate>();

            if (filterInfo != null && filterInfo.Value != null)
            {
                if (filterInfo.Spec == null)
                    return specification;

                if (filterInfo.Spec.Equals("Id", StringComparison.InvariantCultureIgnoreCase))
                {
                    specification &= SpecSpecTemplateById(int.Parse(filterInfo.Value));
                }

                if (filterInfo.Spec.Equals("Name", StringComparison.InvariantCultureIgnoreCase))
                {
                    specification &= SpecSpecTemplateByName(filterInfo.Value);
                }

                if (filterInfo.Spec.Equals("Code", StringComparison.InvariantCultureIgnoreCase))
                {
                    specification &= SpecSpecTemplateByCode(filterInfo.Value);
                }

                if (filterInfo.Spec.Equals("Desactive", StringComparison.InvariantCultureIgnoreCase))
                {
                    specification &= SpecSpecTemplateByDesactive();
                }

                if (filterInfo.Spec.Equals("Date", StringComparison.OrdinalIgnoreCase))
                {
                    var timeZone = TimeZoneInfo.FromSerializedString(filterInfo.Value);
                    specification &= SpecSpecTemplateByDate(timeZone);
                }
            }
            return specification;
        }

        static Specification<SpecificationTemplate> SpecSpecTemplateByDesactive()
        {
            // A template counts as deactivated once it has any deactivation date.
            return new DirectSpecification<SpecificationTemplate>(p => p.DesactivatedDate.HasValue);
        }

        static Specification<SpecificationTemplate> SpecSpecTemplateByCode(string value)
        {
            // Prefix match on Code, unlike the substring match in GetSpecTemplate(string).
            return new DirectSpecification<SpecificationTemplate>(c => c.Code.StartsWith(value));
        }

        static Specification<SpecificationTemplate> SpecSpecTemplateById(int value)
        {
            return new DirectSpecification<SpecificationTemplate>(c => c.Id.Equals(value));
        }

        static Specification<SpecificationTemplate> SpecSpecTemplateByName(string value)
        {
            return new DirectSpecification<SpecificationTemplate>(c => c.Name.Contains(value));
        }
        
        static Specification<SpecificationTemplate> SpecSpecTemplateByDate(TimeZoneInfo timeZone)
        {  
            // Uses the zone's base offset, with no daylight-saving rule, and then goes back 30
            // days. For example, UtcNow 12:00 with offset -05:00 gives 07:00 thirty days earlier.
            // Templates with a null CreatedDate fail the >= comparison and are excluded.
            var fromDate = DateTime.UtcNow.Add(timeZone.BaseUtcOffset).AddDays(-30);
            return new DirectSpecification<SpecificationTemplate>(c => c.CreatedDate >= fromDate);
        }

        #endregion

        #region Métodos auxiliares

        /// <summary>
        /// Mutates the DTO in place: "  AB " becomes "AB", and null or all-whitespace text becomes
        /// null. Only these four text fields are normalised.
        /// </summary>
        private static void TrimSpecTemplate(SpecificationTemplateDto specTemplateInfo)
        {
            specTemplateInfo.Name = string.IsNullOrWhiteSpace(specTemplateInfo.Name) ? null : specTemplateInfo.Name.Trim();
            specTemplateInfo.Code = string.IsNullOrWhiteSpace(specTemplateInfo.Code) ? null : specTemplateInfo.Code.Trim();
            specTemplateInfo.Description = string.IsNullOrWhiteSpace(specTemplateInfo.Description) ? null : specTemplateInfo.Description.Trim();
            specTemplateInfo.DesactivatedNote = string.IsNullOrWhiteSpace(specTemplateInfo.DesactivatedNote) ? null : specTemplateInfo.DesactivatedNote.Trim();
        }

        private SpecificationTemplate NewSpecTemplate(SpecificationTemplateDto specTemplateInfo)
        {
            // Trimming comes before mapping so that the new entity receives the normalised values.
            TrimSpecTemplate(specTemplateInfo);

            SpecificationTemplate specTemplate = specTemplateInfo.MapToNewDomainEntity(context);

            ViewSpecTemplate.Add(specTemplate);
            return specTemplate;
        }

        private SpecificationTemplate DisableSpecTemplate(SpecificationTemplateDto specTemplateInfo)
        {
            // Only DesactivatedNote is taken from the DTO; every other DTO field is ignored.
            // Trimming is done here just to normalise the note.
            var specTemplate = GetSpecTemplate(specTemplateInfo.Id);

            TrimSpecTemplate(specTemplateInfo);

            specTemplate.DesactivatedNote = specTemplateInfo.DesactivatedNote;
            // Overwrites any earlier deactivation date with the current time.
            specTemplate.DesactivatedDate = DateTimeOffset.UtcNow;
            ViewSpecTemplate.Modify(specTemplate);
            return specTemplate;
        }

        public void ValidateSpecTemplate(int specTemplateId)
        {
            var specTemplate = GetSpecTemplate(specTemplateId);
            // When no date is set, the lifted <= on null is false. So this throws exactly when a
            // deactivation date is present, whether past or future.
            if (specTemplate.DesactivatedDate.HasValue || specTemplate.DesactivatedDate <= DateTimeOffset.UtcNow)
                throw new Exception("No es posible aplicar un filtro desactivado");
        }

        /// <summary>
        /// When the DTO carries SpecDomains, the domain list is replaced with entities reloaded by id
        /// from them; a null list leaves the domains unchanged. The mapping that follows then copies
        /// DTO values onto the loaded domains.
        /// </summary>
        private SpecificationTemplate ModifySpecTemplate(SpecificationTemplateDto specInfo)
        {
            var specTemplate = ViewSpecTemplate.Get(specInfo.Id);

            if (specInfo.SpecDomains != null)
            {
                List<SpecificationDomain> specDomains = new List<SpecificationDomain>();
                foreach (var item in specInfo.SpecDomains)
                {
                    // Each domain is reloaded by the DTO item's Id in DTO order. Other values in
                    // the item are applied afterwards by the mapping below.
                    specDomains.Add(ViewSpecDomain.Get(item.Id));
                }
                specTemplate.SpecDomains = specDomains;
            }

            // Runs after the domain replacement, so the DTO's domain values are copied onto the
            // reloaded entities. The scalar fields, including Id, are copied as they arrive.
            specInfo.MapToDomainEntity(specTemplate);

            ViewSpecTemplate.Modify(specTemplate);
            return specTemplate;
        }



        #endregion

    }
}
