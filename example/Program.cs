/*
 * Runs the five specification services against one shared context, in the order their data depends
 * on: domains first, then a template linked to a domain, attributes on that template, instance
 * trees built from the template, and selectors that join a domain to a tree. Each step prints a
 * line built from what the service returned. Jobs that may be refused go through Try, which prints
 * the exception message and lets Main carry on. Composed and Simple build the same two-level
 * instance tree each time one is needed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VallaLio.Business.Spec.Domain.SpecContext;
using VallaLio.Business.Spec.Service.SpecContext;
using VallaLio.Seed.NLayer.Data;

namespace VallaLio.Business.Spec.Example
{
    /// <summary>
    /// Runs each job of the library once on an in-memory database and prints what came back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Every service gets this one context, so rows one service adds can be used by the
            // others: the template refers to customers.Id, and the selector refers to both the
            // domain and the template.
            var context = new SpecificationDataContext("Example");
            var domains = new SpecificationDomainService(context);
            var templates = new SpecificationTemplateService(context);
            var attributes = new SpecificationAttributeService(context);
            var instances = new SpecificationInstanceService(context);
            var selectors = new SpecificationSelectorService(context);
            // One timestamp dates everything. Orders is set 60 days back so the Date filter can
            // tell it apart, and max is set one second later than min so a newest-first sort has a
            // clear order.
            var now = DateTimeOffset.UtcNow;

            // Domains
            var customers = domains.AddSpecDomain(new SpecificationDomainDto { Code = " CUS ", Name = "Customers", Description = " ", Query = "select * from Customer", CreatedDate = now });
            var orders = domains.AddSpecDomain(new SpecificationDomainDto { Code = "ORD", Name = "Orders", Query = "select * from Order", CreatedDate = now.AddDays(-60) });
            // DomainServiceTests expects a padded Code to be trimmed and a blank Description to
            // become null, so this line should print 'CUS' and null.
            Console.WriteLine($"Domain added: {customers.Id} '{customers.Code}', description {customers.Description ?? "null"}");
            // GetSpecDomains takes a fragment of the code: DomainServiceTests finds "CUS" by "US",
            // so "CU" finds Customers here.
            Console.WriteLine($"Domain by id {orders.Id}: {domains.GetSpecDomain(orders.Id).Name}; by code 'CU': {string.Join(", ", domains.GetSpecDomains("CU").Select(x => x.Name))}");
            // The entity returned by Add is mapped to a DTO, edited and sent back.
            // UpdateSpecDomain returns an entity, and its Name is printed.
            var ordersDto = orders.MapToDto();
            ordersDto.Name = "Sales orders";
            Console.WriteLine($"Domain updated: {domains.UpdateSpecDomain(ordersDto).Name}");

            // Templates and attributes
            var age = templates.AddSpecTemplate(new SpecificationTemplateDto
            {
                Code = "AGE", Name = "Age", Definition = "Age >= @min", CreatedDate = now,
                SpecDomainIds = new List<int> { customers.Id },
                SpecAttributes = new List<SpecificationAttributeDto> { new SpecificationAttributeDto { Name = "min", CreatedDate = now } }
            });
            // SpecDomains is filled from the SpecDomainIds given on add, and the nested "min"
            // attribute is stored along with the template.
            Console.WriteLine($"Template added: {age.Id} '{age.Code}' on {string.Join(", ", age.SpecDomains.Select(x => x.Code))}, attributes {string.Join(", ", age.SpecAttributes.Select(x => x.Name))}");
            var ageDto = templates.GetSpecTemplate(age.Id).MapToDto();
            ageDto.Description = "Customer age";
            // GetSpecTemplate with text returns a collection, so Single expects exactly one match
            // for "AG", which is AGE.
            Console.WriteLine($"Template by code 'AG': {templates.GetSpecTemplate("AG").Single().Name}; updated: {templates.UpdateSpecTemplate(ageDto).Description}");
            var max = attributes.AddSpecAttribute(new SpecificationAttributeDto { Name = "max", SpecTemplateId = age.Id, CreatedDate = now.AddSeconds(1) });
            var maxDto = attributes.GetSpecAttribute(max.Id).MapToDto();
            maxDto.Description = "Upper bound";
            // Of the two attribute names, "min" and "max", only "max" holds "ma", so the count
            // printed is 1.
            Console.WriteLine($"Attribute added: {max.Id} '{max.Name}'; by name 'ma': {attributes.GetSpecAttribute("ma").Count}; updated: {attributes.UpdateSpecAttribute(maxDto).Description}");
            var newest = new List<SortInfo> { new SortInfo { Field = "CreatedDate", Direction = ListSortDirection.Descending } };
            // Descending CreatedDate gives "max" (now plus 1 second) before "min" (now). A null
            // filter counts both attributes, so the count is 2.
            Console.WriteLine($"Attributes newest first: {string.Join(", ", attributes.QuerySpecAttribute(0, 10, newest, null).Select(x => x.Name))}; count {attributes.CountSpecAttribute(null)}");

            // Lists
            var byName = new List<SortInfo> { new SortInfo { Field = "Name", Direction = ListSortDirection.Ascending } };
            // AttributeServiceTests expects this filter value to keep rows made today and drop one
            // made 60 days ago.
            var recent = new FilterInfo { Spec = "Date", Value = TimeZoneInfo.Utc.ToSerializedString() };
            // By the filter above, Orders (60 days old) drops out and only Customers is counted.
            // The page lists "Customers" and then "Sales orders", the name given by the update.
            Console.WriteLine($"Domains by name: {string.Join(", ", domains.QuerySpecDomain(0, 10, byName, null).Select(x => x.Name))}; created in 30 days: {domains.CountSpecDomain(recent)}");
            // AGE is the only template, so both the filtered page and the unfiltered count hold at
            // most one.
            Console.WriteLine($"Templates with code 'A': {templates.QuerySpecTemplate(0, 10, byName, new FilterInfo { Spec = "Code", Value = "A" }).Count()}; count {templates.CountSpecTemplate(null)}");

            // Instances and selectors
            var instance = instances.AddSpecInstance(Composed(age.MapToDto(), now));
            // The stored tree is read back and mapped, and then the value of the right child (65)
            // is changed to 70 through the DTO.
            var instanceDto = instances.GetSpecInstance(instance.Id).MapToDto();
            instanceDto.SpecInstanceRight.SpecInstanceAttributeValues.Single().Value = "70";
            // Filtering by the root's Id counts only that root, not its two children.
            Console.WriteLine($"Instance added: {instance.Id} of {instance.SpecInstanceLeft.Id} {instance.Connector} {instance.SpecInstanceRight.Id}; right value updated: {instances.UpdateSpecInstance(instanceDto).SpecInstanceRight.SpecInstanceAttributeValues.Single().Value}; count {instances.CountSpecInstance(new FilterInfo { Spec = "Id", Value = instance.Id.ToString() })}");
            // Composed is called again, so the selector is given a second, new tree rather than
            // the stored instance.
            var selector = selectors.AddSelector(new SpecificationSelectorDto { SpecDomainId = customers.Id, SpecDomain = customers.MapToDto(), SpecInstance = Composed(age.MapToDto(), now), CreatedDate = now });
            var read = selectors.GetSelector(selector.Id).MapToDto();
            // Reading the selector back maps the nested domain and tree, so this prints the left
            // value, the connector and the right value: 18 AND 65.
            Console.WriteLine($"Selector added: {read.Id} on {read.SpecDomain.Code}: {read.SpecInstance.SpecInstanceLeft.SpecInstanceAttributeValues.Single().Value} {read.SpecInstance.Connector} {read.SpecInstance.SpecInstanceRight.SpecInstanceAttributeValues.Single().Value}");
            // The connector is changed on the DTO only; it reaches the store through
            // UpdateSelector on the next line.
            read.SpecInstance.Connector = "OR";
            Console.WriteLine($"Selector updated: {selectors.UpdateSelector(read).SpecInstance.Connector}; page {selectors.QuerySelector(0, 10, newest, null).Count()}; count {selectors.CountSelector(null)}");

            // Age is linked only to Customers, so this selector puts the template on a domain it
            // is not linked to. Try prints whichever answer the service gives.
            Try("Selector on another domain", () => selectors.AddSelector(new SpecificationSelectorDto { SpecDomainId = orders.Id, SpecDomain = orders.MapToDto(), SpecInstance = Simple(age.MapToDto(), "min", "1", now), CreatedDate = now }));

            // Deactivation and validation
            Console.WriteLine($"Template deactivated: {templates.DeactivateSpecTemplate(new SpecificationTemplateDto { Id = age.Id, DesactivatedNote = "replaced" })}");
            // The deactivation DTO carries only the Id and a padded note. Orders is the entity
            // object the service returned on add, and the note is read from it without reading it
            // again; DomainServiceTests expects the note trimmed to "closed".
            Console.WriteLine($"Domain deactivated: {domains.DeactivateSpecDomain(new SpecificationDomainDto { Id = orders.Id, DesactivatedNote = " closed " })}, note '{orders.DesactivatedNote}'");
            Try("Validate template", () => templates.ValidateSpecTemplate(age.Id));
            // DomainServiceTests expects validation of a deactivated domain to throw a message
            // containing "desactivado", so this should print as refused.
            Try("Validate domain", () => domains.ValidateSpecDomain(orders.Id));
        }

        /// <summary>
        /// The root has no template of its own. It joins a "min" 18 child and a "max" 65 child with
        /// AND, giving three instance rows per call.
        /// </summary>
        private static SpecificationInstanceDto Composed(SpecificationTemplateDto template, DateTimeOffset now)
        {
            return new SpecificationInstanceDto
            {
                SpecComposed = true, Connector = "AND", CreatedDate = now,
                SpecInstanceLeft = Simple(template, "min", "18", now),
                SpecInstanceRight = Simple(template, "max", "65", now)
            };
        }

        /// <summary>
        /// A leaf on the template: it is included and holds one value for the given attribute code.
        /// </summary>
        private static SpecificationInstanceDto Simple(SpecificationTemplateDto template, string attributeCode, string value, DateTimeOffset now)
        {
            return new SpecificationInstanceDto
            {
                SpecTemplateId = template.Id, SpecTemplate = template, Include = true, CreatedDate = now,
                SpecInstanceAttributeValues = new List<SpecificationInstanceAttributeValueDto> { new SpecificationInstanceAttributeValueDto { AttributeCode = attributeCode, Value = value } }
            };
        }

        /// <summary>
        /// Any exception is caught, including ones nobody expected, so each failure prints as
        /// refused with its message and the remaining jobs still run.
        /// </summary>
        private static void Try(string job, Action action)
        {
            try
            {
                action();
                Console.WriteLine($"{job}: accepted");
            }
            catch (Exception exception)
            {
                Console.WriteLine($"{job}: refused ({exception.Message})");
            }
        }
    }
}
