/*
 * Checks one domain through its whole life: input is trimmed on add, the domain is found by Id and
 * by code fragment, it passes validation while active, it is renamed through a DTO, and after
 * deactivation it fails validation with a message the test names.
 */
using System;
using System.Linq;
using VallaLio.Business.Spec.Domain.SpecContext;
using VallaLio.Business.Spec.Service.SpecContext;
using Xunit;

namespace VallaLio.Business.Spec.Tests
{
    public class DomainServiceTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so this initializer gives each test its
        /// own Guid-named database.
        /// </summary>
        private readonly SpecificationDomainService service = new SpecificationDomainService(new SpecificationDataContext(Guid.NewGuid().ToString()));

        [Fact]
        public void AddsFindsUpdatesDeactivatesAndValidatesDomains()
        {
            // Code and Name are padded and Description is blank, to check the cleanup asserted on
            // the next three lines.
            var domain = this.service.AddSpecDomain(new SpecificationDomainDto { Code = " CUS ", Name = "Customers ", Description = "  ", Query = "select 1" });

            Assert.Equal("CUS", this.service.GetSpecDomain(domain.Id).Code);
            Assert.Equal("Customers", domain.Name);
            Assert.Null(domain.Description);
            // "US" sits in the middle of "CUS", so the lookup must match inside the code, not only
            // at its start.
            Assert.Same(domain, this.service.GetSpecDomains("US").Single());
            this.service.ValidateSpecDomain(domain.Id);

            var dto = domain.MapToDto();
            dto.Name = "Clients";
            Assert.Equal("Clients", this.service.UpdateSpecDomain(dto).Name);

            // The DTO carries only Id and note. The asserts that follow read the note and date
            // from the entity returned on add, so the service must change that same object.
            Assert.True(this.service.DeactivateSpecDomain(new SpecificationDomainDto { Id = domain.Id, DesactivatedNote = " closed " }));
            Assert.Equal("closed", domain.DesactivatedNote);
            Assert.NotNull(domain.DesactivatedDate);
            // Assert.Throws<Exception> passes only when the type is exactly Exception; a derived
            // exception type would fail this test.
            var refused = Assert.Throws<Exception>(() => this.service.ValidateSpecDomain(domain.Id));
            Assert.Contains("desactivado", refused.Message);
        }
    }
}
