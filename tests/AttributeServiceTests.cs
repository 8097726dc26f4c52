/*
 * Checks the attribute service from end to end on its own database: add, fetch by Id and by name
 * fragment, update through a DTO, then page newest first and count with and without filters. Two
 * attributes dated 60 days apart let one test cover both the sort order and the Date filter.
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
    public class AttributeServiceTests
    {
        [Fact]
        public void AddsFindsUpdatesPagesAndCountsAttributes()
        {
            // A new Guid names the in-memory database, so no other test's rows are counted here.
            var service = new SpecificationAttributeService(new SpecificationDataContext(Guid.NewGuid().ToString()));
            var old = service.AddSpecAttribute(new SpecificationAttributeDto { Name = "min", CreatedDate = DateTimeOffset.UtcNow.AddDays(-60) });
            var max = service.AddSpecAttribute(new SpecificationAttributeDto { Name = "max", CreatedDate = DateTimeOffset.UtcNow });

            // Assert.Same requires the service to return the very object Add returned, not a copy.
            Assert.Same(max, service.GetSpecAttribute(max.Id));
            Assert.Same(max, service.GetSpecAttribute("ax").Single());
            var dto = max.MapToDto();
            dto.Description = "upper";
            Assert.Equal("upper", service.UpdateSpecAttribute(dto).Description);

            var newest = new List<SortInfo> { new SortInfo { Field = "CreatedDate", Direction = ListSortDirection.Descending } };
            Assert.Equal(new[] { "max", "min" }, service.QuerySpecAttribute(0, 10, newest, null).Select(x => x.Name));
            var recent = new FilterInfo { Spec = "Date", Value = TimeZoneInfo.Utc.ToSerializedString() };
            // The same sort with the Date filter keeps "max" (created now) and drops "min" (60
            // days old).
            Assert.Equal(new[] { "max" }, service.QuerySpecAttribute(0, 10, newest, recent).Select(x => x.Name));
            // The Id is given as text; only one row has it, so the count is 1.
            Assert.Equal(1, service.CountSpecAttribute(new FilterInfo { Spec = "Id", Value = old.Id.ToString() }));
            // A null filter counts every row, 2 here.
            Assert.Equal(2, service.CountSpecAttribute(null));
        }
    }
}
