/*
 * Extension methods that convert a SpecificationSelector to and from its DTO. They carry its
 * domain and instance both as ids and as nested objects mapped by their own adapters.
 */
using VallaLio.Business.Spec.Service.SpecContext;

namespace VallaLio.Business.Spec.Domain.SpecContext
{
	public static class SpecificationSelectorAdapter
    {
        public static SpecificationSelectorDto MapToDto(this SpecificationSelector  entity)
        {
            if(entity == null)
            {
                return null;
            }

            return new SpecificationSelectorDto
			{
				Id = entity.Id,

				CreatedDate = entity.CreatedDate,
				SpecDomainId = entity.SpecDomainId,
				SpecDomain = entity.SpecDomain.MapToDto(),
				SpecInstanceId = entity.SpecInstanceId,
				SpecInstance = entity.SpecInstance.MapToDto()
			};
        }
        //update
        public static void MapToDomainEntity(this SpecificationSelectorDto specDto, SpecificationSelector spec)
		{
			// Nothing is copied when either argument is null.
			if (specDto == null || spec == null)
			{
				return;
			}

			spec.Id = specDto.Id;
			
			spec.CreatedDate = specDto.CreatedDate;
			spec.SpecDomainId = specDto.SpecDomainId;
			spec.SpecInstanceId = specDto.SpecInstanceId;
			// Nested objects are mapped into the entity's existing SpecDomain and SpecInstance
			// rather than replaced.
			specDto.SpecDomain.MapToDomainEntity(spec.SpecDomain);
			specDto.SpecInstance.MapToDomainEntity(spec.SpecInstance);
		}
		
		internal static SpecificationSelector MapToNewDomainEntity(this SpecificationSelectorDto dto)
		{			
			if (dto == null) 
			{
				return null;
			}

			return new SpecificationSelector
			{	
				Id = dto.Id,
				
				CreatedDate = dto.CreatedDate,
				SpecDomainId = dto.SpecDomainId,
				SpecInstance = dto.SpecInstance.MapToNewDomainEntity(),
				SpecInstanceId = dto.SpecInstanceId
			};
		}
    }
}
