/*
 * Carries one attribute between callers and the attribute service; SpecTemplateId names the owning
 * template when the attribute is added on its own.
 */
using System;

namespace VallaLio.Business.Spec.Service.SpecContext
{
    public class SpecificationAttributeDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public DateTimeOffset? DesactivatedDate { get; set; }
        public string DesactivatedNote { get; set; }
        public int SpecTemplateId { get; set; }
    }
}
