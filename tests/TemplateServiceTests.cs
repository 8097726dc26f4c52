/*
 * Walks one template through its lifecycle on a fresh context named by a new GUID: it is added
 * with a padded code, linked to one domain and given one attribute, found by id and by partial
 * code, then updated twice, then deactivated, after which validation is expected to fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VallaLio.Business.Spec.Domain.SpecContext;
using VallaLio.Business.Spec.Service.SpecContext;
using Xunit;

namespace VallaLio.Business.Spec.Tests
{
    public class TemplateServiceTests
    {
        [Fact]
        public void AddsFindsUpdatesDeactivatesAndValidatesTemplates()
        {
            var context = new SpecificationDataContext(Guid.NewGuid().ToString());
            var domains = new SpecificationDomainService(context);
            var service = new SpecificationTemplateService(context);
            var customers = domains.AddSpecDomain(new SpecificationDomainDto { Code = "CUS" });
            var orders = domains.AddSpecDomain(new SpecificationDomainDto { Code = "ORD" });

            var template = service.AddSpecTemplate(new SpecificationTemplateDto
            {
                Code = " AGE ", Name = "Age", SpecDomainIds = new List<int> { customers.Id },
                SpecAttributes = new List<SpecificationAttributeDto> { new SpecificationAttributeDto { Name = "min" } }
            });

            Assert.Same(template, service.GetSpecTemplate(template.Id));
            // The string overload returns a collection, and the partial code AG is expected to
            // find the template added as " AGE ".
            Assert.Same(template, service.GetSpecTemplate("AG").Single());
            Assert.Equal("CUS", template.SpecDomains.Single().Code);
            // Adding is expected to set the template id on each nested attribute.
            Assert.Equal(template.Id, template.SpecAttributes.Single().SpecTemplateId);
            // The link is expected to be visible from the domain side as well.
            Assert.Same(template, customers.SpecTemplates.Single());
            service.ValidateSpecTemplate(template.Id);

            var dto = template.MapToDto();
            dto.Name = "Years";
            dto.SpecDomains = new List<SpecificationDomainDto> { orders.MapToDto() };
            service.UpdateSpecTemplate(dto);
            Assert.Equal("Years", template.Name);
            Assert.Equal("ORD", template.SpecDomains.Single().Code);
            // Replacing the domain list with ORD is expected to drop the link from CUS on both
            // sides.
            Assert.Empty(customers.SpecTemplates);
            dto.SpecDomains = null;
            dto.Name = "Age";
            // A null SpecDomains leaves the existing links unchanged while the name is still
            // updated.
            service.UpdateSpecTemplate(dto);
            Assert.Equal("Age", template.Name);
            Assert.Equal("ORD", template.SpecDomains.Single().Code);

            // Deactivation is expected to return true and keep the note.
            Assert.True(service.DeactivateSpecTemplate(new SpecificationTemplateDto { Id = template.Id, DesactivatedNote = "old" }));
            Assert.Equal("old", template.DesactivatedNote);
            Assert.Throws<Exception>(() => service.ValidateSpecTemplate(template.Id));
        }
    }
}
