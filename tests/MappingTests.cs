/*
 * Stores a domain, a template on it with one attribute, and a selector holding a two-child tree,
 * then checks that mapping the selector back fills every nested level: domain, tree, keys, values,
 * and the template with its domains and attributes. It then sends the DTO back twice: once so a
 * nested template edit must reach the stored template, and once with an unknown value so the
 * update must fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VallaLio.Business.Spec.Domain.SpecContext;
using VallaLio.Business.Spec.Service.SpecContext;
using Xunit;

namespace VallaLio.Business.Spec.Tests
{
    public class MappingTests
    {
        [Fact]
        public void SelectorMapsWithItsNestedDomainTemplateInstancesAndValues()
        {
            // The three services share one context, so the selector can refer to the stored domain
            // and template.
            var context = new SpecificationDataContext(Guid.NewGuid().ToString());
            var domain = new SpecificationDomainService(context).AddSpecDomain(new SpecificationDomainDto { Code = "CUS", Name = "Customers" });
            var template = new SpecificationTemplateService(context).AddSpecTemplate(new SpecificationTemplateDto
            {
                Code = "AGE", SpecDomainIds = new List<int> { domain.Id },
                SpecAttributes = new List<SpecificationAttributeDto> { new SpecificationAttributeDto { Name = "min" } }
            });
            var selectors = new SpecificationSelectorService(context);
            var tree = InstanceTrees.Composed(InstanceTrees.Simple(template, "18"), InstanceTrees.Simple(template, "65"));
            // The selector service stores the whole tree given in SpecInstance.
            var selector = selectors.AddSelector(new SpecificationSelectorDto { SpecDomainId = domain.Id, SpecDomain = domain.MapToDto(), SpecInstance = tree });

            var dto = selectors.GetSelector(selector.Id).MapToDto();
            Assert.Equal("Customers", dto.SpecDomain.Name);
            Assert.Equal(selector.SpecInstance.Id, dto.SpecInstanceId);
            var left = dto.SpecInstance.SpecInstanceLeft;
            Assert.Equal(left.Id, dto.SpecInstance.LeftOperator);
            Assert.Equal("18", left.SpecInstanceAttributeValues.Single().Value);
            // Each value must point back to the node that holds it, here the left child.
            Assert.Equal(left.Id, left.SpecInstanceAttributeValues.Single().SpecInstanceId);
            Assert.Equal("AGE", left.SpecTemplate.Code);
            // One linked domain and one attribute were given on add, so each nested collection
            // must hold exactly one item.
            Assert.Equal("CUS", left.SpecTemplate.SpecDomains.Single().Code);
            Assert.Equal("min", left.SpecTemplate.SpecAttributes.Single().Name);

            left.SpecTemplate.Name = "Years";
            selectors.UpdateSelector(dto);
            // An edit deep in the DTO, on the template of a tree node, must reach the stored
            // template object through UpdateSelector.
            Assert.Equal("Years", template.Name);

            // Id 999 belongs to no stored value in this new database, and the test expects an
            // update that carries it to be refused with InvalidOperationException.
            left.SpecInstanceAttributeValues.Add(new SpecificationInstanceAttributeValueDto { Id = 999, Value = "x" });
            Assert.Throws<InvalidOperationException>(() => selectors.UpdateSelector(dto));
        }
    }
}
