/*
 * One node of an instance tree. A composed node joins SpecInstanceLeft and SpecInstanceRight with
 * Connector; a simple node points to a template and holds attribute values. LeftOperator and
 * RightOperator carry the children's Ids.
 */
using System;
using System.Collections.Generic;

namespace VallaLio.Business.Spec.Service.SpecContext
{
    public class SpecificationInstanceDto
    {
        public int Id { get; set; }
        public string Connector { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public bool? Include { get; set; }
        public int? LeftOperator { get; set; }
        public int? RightOperator { get; set; }
        public int? SpecTemplateId { get; set; }
        public bool SpecComposed { get; set; }
        public SpecificationTemplateDto SpecTemplate { get; set; }
        public SpecificationInstanceDto SpecInstanceLeft { get; set; }
        public SpecificationInstanceDto SpecInstanceRight { get; set; }
        public ICollection<SpecificationInstanceAttributeValueDto> SpecInstanceAttributeValues { get; set; }
    }
}
