/*
 * Carries a domain between callers and the domain service. DesactivatedDate and DesactivatedNote
 * are filled once the domain is deactivated.
 */
using System;

namespace VallaLio.Business.Spec.Service.SpecContext
{
    public class SpecificationDomainDto
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Query { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public DateTimeOffset? DesactivatedDate { get; set; }
        public string DesactivatedNote { get; set; }
    }
}
