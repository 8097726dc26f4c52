/*
 * Entity for a specification template: text for Constraint, Definition, Name, Code and
 * Description, a creation time, and an optional deactivation time and note. It carries collections
 * of related domains, instances and attributes.
 */
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Seed.NLayer.Domain.Specification;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace VallaLio.Business.Spec.Domain.SpecContext
{
    public class SpecificationTemplate : EntityAutoInc
    {
        //FIELDS
        public string Constraint { get; set;} 
        public string Description { get; set;} 
        public string Definition { get; set;}
        public string Name { get; set;}
        public string Code { get; set;}
        public DateTimeOffset CreatedDate { get; set;} 
        /// <summary>
        /// Nullable, so a template without a value has no deactivation recorded.
        /// </summary>
        public DateTimeOffset? DesactivatedDate { get; set;}
        public string DesactivatedNote { get; set;}
        
        //NAVIGATION PROPERTIES

        public virtual ICollection<SpecificationDomain> SpecDomains { get; set; }
        public virtual ICollection<SpecificationInstance> SpecInstances { get; set; }
        public virtual ICollection<SpecificationAttribute> SpecAttributes { get; set; }
    }
}
