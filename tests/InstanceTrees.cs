using System.Collections.Generic;
using VallaLio.Business.Spec.Domain.SpecContext;
using VallaLio.Business.Spec.Service.SpecContext;

namespace VallaLio.Business.Spec.Tests
{
    /// <summary>
    /// Builds instance DTOs as a caller does: a simple instance on a stored template, or a composed
    /// one of two others.
    /// </summary>
    internal static class InstanceTrees
    {
        internal static SpecificationInstanceDto Simple(SpecificationTemplate template, string value)
        {
            return new SpecificationInstanceDto
            {
                SpecTemplateId = template.Id,
                SpecTemplate = template.MapToDto(),
                SpecInstanceAttributeValues = new List<SpecificationInstanceAttributeValueDto> { new SpecificationInstanceAttributeValueDto { AttributeCode = "value", Value = value } }
            };
        }

        internal static SpecificationInstanceDto Composed(SpecificationInstanceDto left, SpecificationInstanceDto right)
        {
            return new SpecificationInstanceDto { SpecComposed = true, Connector = "AND", SpecInstanceLeft = left, SpecInstanceRight = right };
        }
    }
}
