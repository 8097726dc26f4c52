/*
 * Converts specification instances between domain entities and DTOs in three ways: building a new
 * DTO, copying a DTO onto an existing entity, and building a new entity. Left and right child
 * instances go back through these same methods, so a nested tree is mapped level by level until a
 * child is null. The template and the attribute values are handed to their own adapters. Null
 * input gives null, or leaves the entity unchanged.
 */
using System.Linq;

using VallaLio.Business.Spec.Service.SpecContext;

namespace VallaLio.Business.Spec.Domain.SpecContext
{
    public static class SpecificationInstanceAdapter
    {
        public static SpecificationInstanceDto MapToDto(this SpecificationInstance entity)
        {
            if(entity == null)
                return null;

            return new SpecificationInstanceDto
                   {
                       Id = entity.Id,
                       Connector = entity.Connector,
                       CreatedDate = entity.CreatedDate,
                       Include = entity.Include,
                       LeftOperator = entity.LeftOperator,
                       RightOperator = entity.RightOperator,
                       SpecTemplateId = entity.SpecTemplateId,
                       SpecInstanceAttributeValues = entity.SpecInstanceAttributeValues?.Select(x => x.MapToDto()).ToList(),
                       SpecComposed = entity.SpecComposed,
                       SpecTemplate = entity.SpecTemplate.MapToDto(),
                       SpecInstanceRight = entity.SpecInstanceRight.MapToDto(),
                       SpecInstanceLeft = entity.SpecInstanceLeft.MapToDto(),
                   };
        }

        public static void MapToDomainEntity(this SpecificationInstanceDto specDto, SpecificationInstance spec)
        {
            if(specDto == null || spec == null)
                return;

            // Id is overwritten as well, so the DTO must carry the identity of the entity being
            // updated.
            spec.Id = specDto.Id;
            spec.Connector = specDto.Connector;
            spec.CreatedDate = specDto.CreatedDate;
            spec.Include = specDto.Include;
            spec.LeftOperator = specDto.LeftOperator;
            spec.RightOperator = specDto.RightOperator;
            spec.SpecTemplateId = specDto.SpecTemplateId;
            spec.SpecComposed = specDto.SpecComposed;
            // These are in-place copies onto the entity's existing template and children. Where
            // either side is null, the callee's guard skips that branch.
            specDto.SpecTemplate.MapToDomainEntity(spec.SpecTemplate);
            specDto.SpecInstanceRight.MapToDomainEntity(spec.SpecInstanceRight);
            specDto.SpecInstanceLeft.MapToDomainEntity(spec.SpecInstanceLeft);

            // A null DTO list leaves the entity's attribute values untouched. Otherwise the
            // collection overload updates entities matched by Id.
            var sValues = specDto.SpecInstanceAttributeValues;
            if (sValues == null)
                return;
            
            sValues.MapToDomainEntity(spec.SpecInstanceAttributeValues);
        }

        public static SpecificationInstance MapToNewDomainEntity(this SpecificationInstanceDto dto)
        {
            if (dto == null)
                return null;

            return new SpecificationInstance
                   {
                       Id = dto.Id,
                       Connector = dto.Connector,
                       CreatedDate = dto.CreatedDate,
                       Include = dto.Include,
                       LeftOperator = dto.LeftOperator,
                       RightOperator = dto.RightOperator,
                       SpecTemplateId = dto.SpecTemplateId,
                       SpecInstanceAttributeValues = dto.SpecInstanceAttributeValues?.Select(x => x.MapToNewDomainEntity()).ToList(),
                       SpecComposed = dto.SpecComposed,
                       SpecInstanceLeft = dto.SpecInstanceLeft.MapToNewDomainEntity(),
                       SpecInstanceRight = dto.SpecInstanceRight.MapToNewDomainEntity(), 
                   };
        }
    }
}
