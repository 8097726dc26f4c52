/*
 * Stores a composed instance with two simple children on one template, then checks the foreign
 * keys and shared template object, an update made through a nested DTO, and counts by Id and in
 * total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VallaLio.Business.Spec.Domain.SpecContext;
using VallaLio.Business.Spec.Service.SpecContext;
using VallaLio.Seed.NLayer.Data;
using Xunit;

namespace VallaLio.Business.Spec.Tests
{
    public class InstanceServiceTests
    {
        [Fact]
        public void AddsGetsUpdatesAndCountsComposedInstances()
        {
            // The template and instance services share this context, so the instances can refer to
            // the stored template.
            var context = new SpecificationDataContext(Guid.NewGuid().ToString());
            var template = new SpecificationTemplateService(context).AddSpecTemplate(new SpecificationTemplateDto { Code = "AGE", SpecDomainIds = new List<int>() });
            var service = new SpecificationInstanceService(context);

            // Saves three rows in one call: the composed root and its two simple children.
            var instance = service.AddSpecInstance(InstanceTrees.Composed(InstanceTrees.Simple(template, "18"), InstanceTrees.Simple(template, "65")));

            Assert.Same(instance, service.GetSpecInstance(instance.Id));
            // LeftOperator and RightOperator are expected to hold the children's generated Ids
            // once saved.
            Assert.Equal(instance.SpecInstanceLeft.Id, instance.LeftOperator);
            Assert.Equal(instance.SpecInstanceRight.Id, instance.RightOperator);
            // The right child must refer to the stored template object itself, not a copy built
            // from the nested DTO.
            Assert.Same(template, instance.SpecInstanceRight.SpecTemplate);
            var dto = instance.MapToDto();
            dto.SpecInstanceRight.SpecInstanceAttributeValues.Single().Value = "70";
            service.UpdateSpecInstance(dto);
            // The DTO change reaches the stored child, read here from the object held since the
            // add.
            Assert.Equal("70", instance.SpecInstanceRight.SpecInstanceAttributeValues.Single().Value);
            Assert.Equal(1, service.CountSpecInstance(new FilterInfo { Spec = "Id", Value = instance.Id.ToString() }));
            // Root plus two children makes 3; the Id filter on the root alone makes 1.
            Assert.Equal(3, service.CountSpecInstance(null));
        }
    }
}
