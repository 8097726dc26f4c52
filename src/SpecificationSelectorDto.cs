/*
 * Pairs a domain with the root of an instance tree, giving both the Ids and the nested DTOs.
 */
using System;

namespace VallaLio.Business.Spec.Service.SpecContext
{
    public class SpecificationSelectorDto
    {
        public int Id { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public int SpecDomainId { get; set; }
        public SpecificationDomainDto SpecDomain { get; set; }
        public int? SpecInstanceId { get; set; }
        public SpecificationInstanceDto SpecInstance { get; set; }
    }
}
