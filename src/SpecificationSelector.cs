/*
 * Entity tying a required specification domain, through the non-nullable SpecDomainId, to an
 * optional specification instance, through the nullable SpecInstanceId, with its creation time.
 */
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Seed.NLayer.Domain.Specification;
using System;
using System.Linq.Expressions;

namespace VallaLio.Business.Spec.Domain.SpecContext
{    
    public class SpecificationSelector : EntityAutoInc
    {
        //FIELDS

        public DateTimeOffset CreatedDate { get; set;}
        public int SpecDomainId { get; set; }

        //NAVIGATION PROPERTIES

        public virtual SpecificationDomain SpecDomain { get; set; }
        public int? SpecInstanceId { get; set; }
        public virtual SpecificationInstance SpecInstance { get; set; }
    }
}
