/*
 * Carries a template with its attributes and linked domains. On add, callers give SpecDomainIds
 * and may nest new SpecAttributes; when the template is read back, MappingTests expects
 * SpecDomains and SpecAttributes to be filled.
 */
using System;
using System.Collections.Generic;

namespace VallaLio.Business.Spec.Service.SpecContext
{
    public class SpecificationTemplateDto
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Constraint { get; set; }
        public string Definition { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public DateTimeOffset? DesactivatedDate { get; set; }
        public string DesactivatedNote { get; set; }
        public ICollection<SpecificationAttributeDto> SpecAttributes { get; set; }
        public ICollection<SpecificationDomainDto> SpecDomains { get; set; }
        /// <summary>
        /// Ids of the existing domains that a new template is linked to.
        /// </summary>
        public ICollection<int> SpecDomainIds { get; set; }
    }
}
