/*
 * Entity for a specification instance: it may point to a template with attribute values and to
 * selectors. It may also reference a left and a right instance, recorded with a Connector string,
 * and carries collections of further instances.
 */
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Seed.NLayer.Domain.Specification;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace VallaLio.Business.Spec.Domain.SpecContext
{
    public class SpecificationInstance : EntityAutoInc
    {
        //FIELDS

        public DateTimeOffset CreatedDate { get; set;}
        /// <summary>
        /// Nullable, so an unset Include is distinct from false.
        /// </summary>
        public bool? Include { get; set;}
        public string Connector { get; set;}
        /// <summary>
        /// Nullable ints kept alongside the SpecInstanceLeft and SpecInstanceRight navigations.
        /// </summary>
        public int? LeftOperator { get; set;}
        public int? RightOperator { get; set;}
        public int? SpecTemplateId { get; set; }

        //NAVIGATION PROPERTIES

        public virtual SpecificationTemplate SpecTemplate { get; set; }
        public virtual ICollection<SpecificationSelector> Selectors { get; set; }
        /// <summary>
        /// Non-nullable flag, so it is false unless set.
        /// </summary>
        public bool SpecComposed { get; set; }
        public virtual ICollection<SpecificationInstanceAttributeValue> SpecInstanceAttributeValues { get; set; }
        public virtual SpecificationInstance SpecInstanceLeft { get; set; }
        public virtual SpecificationInstance SpecInstanceRight { get; set; }
        public virtual ICollection<SpecificationInstance> SpecInstancesLeft { get; set; }
        public virtual ICollection<SpecificationInstance> SpecInstancesRight { get; set; }
    }
}
