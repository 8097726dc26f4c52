/*
 * Persisted record of a specification domain: its query text, identifying code and name, creation
 * time and an optional deactivation time and note, plus collections of related templates and
 * selectors.
 */
using VallaLio.Seed.NLayer.Domain;
using System;
using System.Collections.Generic;

namespace VallaLio.Business.Spec.Domain.SpecContext {
    public class SpecificationDomain : EntityAutoInc {
        //FIELDS
                
        public string Query { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// Null means active; SpecificationDomainService sets this to the current UTC time when it
        /// deactivates a domain.
        /// </summary>
        public DateTimeOffset? DesactivatedDate { get; set; }
        public string DesactivatedNote { get; set; }

        //NAVIGATION PROPERTIES
        public virtual ICollection<SpecificationTemplate> SpecTemplates { get; set; }
        public virtual ICollection<SpecificationSelector> Selectors { get; set; }
    }
}
