/*
 * Maps specification instance attribute values between entity and DTO, copying all four fields
 * including Id. The single-item methods build a new DTO, build a new entity, or copy onto an
 * existing entity. The collection overload updates an existing entity collection in place by
 * matching Ids. Null input yields null or no change.
 */
using System.Collections.Generic;
using System.Linq;

using VallaLio.Business.Spec.Service.SpecContext;

namespace VallaLio.Business.Spec.Domain.SpecContext
{
    public static class SpecificationInstanceAttributeValueAdapter
    {
        public static SpecificationInstanceAttributeValueDto MapToDto(this SpecificationInstanceAttributeValue entity)
        {
            if (entity == null)
                return null;

            return new SpecificationInstanceAttributeValueDto
                   {
                       Id = entity.Id,
                       Value = entity.Value,
                       SpecInstanceId = entity.SpecInstanceId,
                       AttributeCode = entity.AttributeCode,
                   };
        }

        public static void MapToDomainEntity(this SpecificationInstanceAttributeValueDto specDto, SpecificationInstanceAttributeValue spec)
        {
            if (specDto == null || spec == null)
                return;

            spec.Id = specDto.Id;
            spec.Value = specDto.Value;
            spec.SpecInstanceId = specDto.SpecInstanceId;
            spec.AttributeCode = specDto.AttributeCode;
        }

        public static void MapToDomainEntity(this ICollection<SpecificationInstanceAttributeValueDto> specDto, ICollection<SpecificationInstanceAttributeValue> spec)
        {
            if (specDto == null || spec == null)
                return;

            foreach (var item in specDto)
            {
                // Precondition: every DTO item needs an entity with the same Id, or First throws
                // InvalidOperationException. For example, with DTO Ids {3,5} and entity Ids
                // {3,5,7}, entities 3 and 5 are updated, 7 is left as is, and nothing is added or
                // removed. A DTO Id of 8 would throw. With duplicate entity Ids, only the first
                // match is updated.
                var s = spec.Where(x => x.Id == item.Id).First();
                item.MapToDomainEntity(s);
            }
        }

        /// <summary>
        /// Internal because it is called from the instance adapter's new-entity mapping, not by
        /// outside callers.
        /// </summary>
        internal static SpecificationInstanceAttributeValue MapToNewDomainEntity(this SpecificationInstanceAttributeValueDto dto)
        {
            if (dto == null)
                return null;

            return new SpecificationInstanceAttributeValue
                   {
                       Id = dto.Id,
                       Value = dto.Value,
                       SpecInstanceId = dto.SpecInstanceId,
                       AttributeCode = dto.AttributeCode,
                   };
        }


    }
}
