/*
 * Stores one attribute code and its string value for a specification instance, linked by
 * SpecInstanceId and a navigation property.
 */
using VallaLio.Seed.NLayer.Domain;

namespace VallaLio.Business.Spec.Domain.SpecContext
{
    public class SpecificationInstanceAttributeValue : EntityAutoInc
    {
        public string AttributeCode { get; set; }
        public string Value { get; set; }
        public int SpecInstanceId { get; set; }

        public virtual SpecificationInstance SpecInstance { get; set; }
    }
}
