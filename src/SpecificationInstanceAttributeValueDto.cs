/*
 * One value of an instance, keyed by attribute code; SpecInstanceId points back to its instance.
 */
namespace VallaLio.Business.Spec.Service.SpecContext
{
    public class SpecificationInstanceAttributeValueDto
    {
        public int Id { get; set; }
        public string AttributeCode { get; set; }
        public string Value { get; set; }
        public int SpecInstanceId { get; set; }
    }
}
