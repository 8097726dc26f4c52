/*
 * Persisted specification attribute: a creation timestamp, a name and description, an optional
 * deactivation date with a note, and a link to its template by id and by navigation.
 */
using VallaLio.Seed.NLayer.Domain;
using System;

namespace VallaLio.Business.Spec.Domain.SpecContext
{
    public class SpecificationAttribute : EntityAutoInc
    {
        public DateTimeOffset CreatedDate { get; set; }

        public int SpecTemplateId { get; set; }
        public virtual SpecificationTemplate SpecTemplate { get; set; }
        public DateTimeOffset? DesactivatedDate { get; set; }
        public String DesactivatedNote { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }



    }
}
