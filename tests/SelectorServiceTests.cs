/*
 * Tests the selector service against data seeded through the domain and template services that
 * share its context. Each test class instance builds a context named by a new GUID, and xUnit
 * creates one instance per test, so every test starts from the same fresh seed. The tests expect
 * adds, updates and validation to refuse a selector whose domain is deactivated, or whose instance
 * tree holds a template that is deactivated or not linked to that domain, at any depth of the
 * tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VallaLio.Business.Spec.Domain.SpecContext;
using VallaLio.Business.Spec.Service.SpecContext;
using VallaLio.Seed.NLayer.Data;
using Xunit;

namespace VallaLio.Business.Spec.Tests
{
    public class SelectorServiceTests
    {
        private readonly SpecificationSelectorService selectors;
        /// <summary>
        /// Keyed by code so the tests can name seeded entities by code; the values are the entities
        /// the add calls returned.
        /// </summary>
        private readonly Dictionary<string, SpecificationDomain> domains = new Dictionary<string, SpecificationDomain>();
        private readonly Dictionary<string, SpecificationTemplate> templates = new Dictionary<string, SpecificationTemplate>();

        /// <summary>
        /// OLD is a deactivated domain and CITY a deactivated template; TOTAL is on ORD alone.
        /// </summary>
        public SelectorServiceTests()
        {
            var context = new SpecificationDataContext(Guid.NewGuid().ToString());
            var domainService = new SpecificationDomainService(context);
            var templateService = new SpecificationTemplateService(context);
            this.selectors = new SpecificationSelectorService(context);
            foreach (var code in new[] { "CUS", "ORD", "OLD" })
            {
                this.domains[code] = domainService.AddSpecDomain(new SpecificationDomainDto { Code = code });
            }
            // OLD is deactivated before AGE links to it, so AGE stays linked to OLD while OLD is
            // inactive.
            domainService.DeactivateSpecDomain(new SpecificationDomainDto { Id = this.domains["OLD"].Id });
            this.templates["AGE"] = templateService.AddSpecTemplate(new SpecificationTemplateDto { Code = "AGE", SpecDomainIds = new List<int> { this.domains["CUS"].Id, this.domains["OLD"].Id } });
            this.templates["CITY"] = templateService.AddSpecTemplate(new SpecificationTemplateDto { Code = "CITY", SpecDomainIds = new List<int> { this.domains["CUS"].Id } });
            this.templates["TOTAL"] = templateService.AddSpecTemplate(new SpecificationTemplateDto { Code = "TOTAL", SpecDomainIds = new List<int> { this.domains["ORD"].Id } });
            // CITY is linked to CUS before it is deactivated, so CITY cases fail on deactivation
            // alone and not on a missing link.
            templateService.DeactivateSpecTemplate(new SpecificationTemplateDto { Id = this.templates["CITY"].Id });
        }

        /// <summary>
        /// Sets both the domain id and the mapped domain, plus the current time as CreatedDate,
        /// which the sort in the first test relies on.
        /// </summary>
        private SpecificationSelectorDto Selector(string domain, SpecificationInstanceDto instance)
        {
            return new SpecificationSelectorDto { SpecDomainId = this.domains[domain].Id, SpecDomain = this.domains[domain].MapToDto(), SpecInstance = instance, CreatedDate = DateTimeOffset.UtcNow };
        }

        [Fact]
        public void AddsUpdatesGetsPagesAndCountsValidatedSelectors()
        {
            // A selector with only a domain id and no instance is expected to be accepted for an
            // active domain.
            var alone = this.selectors.AddSelector(new SpecificationSelectorDto { SpecDomainId = this.domains["CUS"].Id });
            // Assert.Throws requires exactly System.Exception, not a subclass.
            Assert.Throws<Exception>(() => this.selectors.AddSelector(new SpecificationSelectorDto { SpecDomainId = this.domains["OLD"].Id }));
            var selector = this.selectors.AddSelector(Selector("CUS", InstanceTrees.Simple(this.templates["AGE"], "18")));

            Assert.Same(selector, this.selectors.GetSelector(selector.Id));
            Assert.Same(this.templates["AGE"], selector.SpecInstance.SpecTemplate);
            var dto = selector.MapToDto();
            dto.SpecInstance.Connector = "OR";
            Assert.Equal("OR", this.selectors.UpdateSelector(dto).SpecInstance.Connector);
            // Only the SpecDomain object changes and SpecDomainId still names CUS, yet the update
            // is expected to fail because AGE is not linked to ORD.
            dto.SpecDomain = this.domains["ORD"].MapToDto();
            Assert.Throws<Exception>(() => this.selectors.UpdateSelector(dto));

            var newest = new List<SortInfo> { new SortInfo { Field = "CreatedDate", Direction = ListSortDirection.Descending } };
            // Newest first gives selector, created with the current time, before alone; the
            // refused OLD add left no third row.
            Assert.Equal(new[] { selector.Id, alone.Id }, this.selectors.QuerySelector(0, 10, newest, null).Select(x => x.Id));
            // Filtering on Id with alone's id as text is expected to match exactly one selector.
            Assert.Equal(1, this.selectors.CountSelector(new FilterInfo { Spec = "Id", Value = alone.Id.ToString() }));
        }

        /// <summary>
        /// With no right, the tree is a simple instance; with no outer right, a pair; otherwise a
        /// pair nested as the left side of another composed instance.
        /// </summary>
        [Theory]
        [InlineData("CUS", "AGE", null, null, true)]
        [InlineData("CUS", "TOTAL", null, null, false)]
        [InlineData("CUS", "CITY", null, null, false)]
        [InlineData("OLD", "AGE", null, null, false)]
        [InlineData("CUS", "AGE", "AGE", null, true)]
        [InlineData("CUS", "AGE", "TOTAL", null, false)]
        [InlineData("CUS", "AGE", "AGE", "AGE", true)]
        [InlineData("CUS", "AGE", "CITY", "AGE", false)]
        [InlineData("CUS", "AGE", "AGE", "TOTAL", false)]
        public void ValidateSpecsChecksEveryTemplateAgainstTheDomain(string domain, string left, string right, string outerRight, bool accepted)
        {
            var tree = InstanceTrees.Simple(this.templates[left], "1");
            if (right != null)
            {
                // Wraps the current tree as the left side, so a later right side nests the first
                // pair one level down.
                tree = InstanceTrees.Composed(tree, InstanceTrees.Simple(this.templates[right], "2"));
            }
            if (outerRight != null)
            {
                tree = InstanceTrees.Composed(tree, InstanceTrees.Simple(this.templates[outerRight], "3"));
            }

            // Record.Exception returns null when the call does not throw.
            var refused = Record.Exception(() => this.selectors.ValidateSpecs(Selector(domain, tree)));

            Assert.Equal(accepted, refused == null);
            // When accepted, refused is null and the short-circuit skips the message; for example
            // CUS, AGE, CITY, AGE is refused because CITY is deactivated even though it sits
            // inside the nested pair.
            Assert.True(accepted || refused.Message.StartsWith("No existe compatibilidad"));
        }

        [Fact]
        public void AddSelectorChecksAComposedRightSide()
        {
            // The inactive CITY is on the right side's right, so the check must descend into a
            // composed right side.
            var right = InstanceTrees.Composed(InstanceTrees.Simple(this.templates["AGE"], "2"), InstanceTrees.Simple(this.templates["CITY"], "3"));
            var tree = InstanceTrees.Composed(InstanceTrees.Simple(this.templates["AGE"], "1"), right);

            Assert.Throws<Exception>(() => this.selectors.AddSelector(Selector("CUS", tree)));
            // A null filter counts all selectors, and zero shows the refused add saved nothing.
            Assert.Equal(0, this.selectors.CountSelector(null));
        }
    }
}
