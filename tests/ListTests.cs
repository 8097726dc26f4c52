/*
 * Adds the same three rows to both the domain and the template service and deactivates the third.
 * Each theory row then requires both lists, sorted by name, to show the expected names and to give
 * counts equal to the page size. Further cases cover a two-field sort across pages and an Id
 * filter given letters.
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
    /// <summary>
    /// Domain and template lists share their rules, so each case runs on both.
    /// </summary>
    public class ListTests
    {
        private readonly SpecificationDomainService domains;
        private readonly SpecificationTemplateService templates;

        /// <summary>
        /// xUnit makes a new instance for each case and theory row, so each one gets a new
        /// database. The cases rely on the rows getting Ids 1, 2 and 3 in the order they are added.
        /// </summary>
        public ListTests()
        {
            var context = new SpecificationDataContext(Guid.NewGuid().ToString());
            this.domains = new SpecificationDomainService(context);
            this.templates = new SpecificationTemplateService(context);
        }

        /// <summary>
        /// The same name, code and date go to both services so their lists can be compared; the
        /// template is linked to no domain.
        /// </summary>
        private void Add(string name, string code, int daysAgo)
        {
            var created = DateTimeOffset.UtcNow.AddDays(-daysAgo);
            this.domains.AddSpecDomain(new SpecificationDomainDto { Name = name, Code = code, CreatedDate = created });
            this.templates.AddSpecTemplate(new SpecificationTemplateDto { Name = name, Code = code, CreatedDate = created, SpecDomainIds = new List<int>() });
        }

        private static List<SortInfo> Sort(params (string Field, ListSortDirection Direction)[] sorts)
        {
            return sorts.Select(x => new SortInfo { Field = x.Field, Direction = x.Direction }).ToList();
        }

        /// <summary>
        /// Traces with CUS/Customers (today), ORD/Orders (60 days) and PROD/Products (today,
        /// deactivated): no filter and an unknown name ("Kind") keep all three; Id 2 is Orders;
        /// "rod" matches inside "Products"; code "O" keeps only ORD although PROD also holds an O;
        /// "Desactive" keeps only the deactivated Products; the Date value drops only the
        /// 60-day-old Orders.
        /// </summary>
        [Theory]
        [InlineData(null, null, "Customers,Orders,Products")]
        [InlineData("Kind", "x", "Customers,Orders,Products")]
        [InlineData("Id", "2", "Orders")]
        [InlineData("Name", "rod", "Products")]
        [InlineData("Code", "O", "Orders")]
        [InlineData("Desactive", "yes", "Products")]
        [InlineData("Date", "Zero;0;Zero;Zero;Zero;;", "Customers,Products")]
        public void FiltersPagesAndCountsAgree(string spec, string value, string expected)
        {
            Add("Customers", "CUS", 0);
            Add("Orders", "ORD", 60);
            Add("Products", "PROD", 0);
            // Id 3 is Products, the third row added, in both tables.
            this.domains.DeactivateSpecDomain(new SpecificationDomainDto { Id = 3 });
            this.templates.DeactivateSpecTemplate(new SpecificationTemplateDto { Id = 3 });
            // The first row passes no filter at all, so a null filter must return every row.
            var filter = spec == null && value == null ? null : new FilterInfo { Spec = spec, Value = value };
            // Sorting by name keeps each expected string in alphabetical order.
            var byName = Sort(("Name", ListSortDirection.Ascending));

            var domainPage = this.domains.QuerySpecDomain(0, 10, byName, filter).Select(x => x.Name).ToList();
            var templatePage = this.templates.QuerySpecTemplate(0, 10, byName, filter).Select(x => x.Name).ToList();

            Assert.Equal(expected, string.Join(",", domainPage));
            Assert.Equal(expected, string.Join(",", templatePage));
            // A page size of 10 holds every match of three rows, so the count must equal the page
            // length.
            Assert.Equal(domainPage.Count, this.domains.CountSpecDomain(filter));
            Assert.Equal(templatePage.Count, this.templates.CountSpecTemplate(filter));
        }

        [Fact]
        public void SortsByTwoFieldsInBothDirectionsAndPages()
        {
            Add("B", "X1", 0);
            Add("A", "X2", 0);
            Add("A", "X3", 0);
            // The lowercase "name" must still find the Name field. Sorted by name ascending and
            // then code descending, the rows order as A/X3, A/X2, B/X1.
            var sort = Sort(("name", ListSortDirection.Ascending), ("Code", ListSortDirection.Descending));

            Assert.Equal(new[] { "X3", "X2" }, this.domains.QuerySpecDomain(0, 2, sort, null).Select(x => x.Code));
            // Page index 1 with size 2 skips two rows and leaves only X1.
            Assert.Equal(new[] { "X1" }, this.domains.QuerySpecDomain(1, 2, sort, null).Select(x => x.Code));
            Assert.Equal(new[] { "X3", "X2" }, this.templates.QuerySpecTemplate(0, 2, sort, null).Select(x => x.Code));
            Assert.Equal(new[] { "X1" }, this.templates.QuerySpecTemplate(1, 2, sort, null).Select(x => x.Code));
        }

        [Fact]
        public void IdFilterWithLettersThrows()
        {
            // Letters in an Id filter are expected to fail with FormatException when counting, on
            // both services.
            var filter = new FilterInfo { Spec = "Id", Value = "abc" };

            Assert.Throws<FormatException>(() => this.domains.CountSpecDomain(filter));
            Assert.Throws<FormatException>(() => this.templates.CountSpecTemplate(filter));
        }
    }
}
