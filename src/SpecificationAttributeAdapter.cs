/*
 * Extension methods that copy the same six scalar fields between SpecificationAttribute and its
 * DTO. One builds a DTO, one overwrites an existing entity for updates, and one builds a new
 * entity for inserts. The SpecTemplate navigation is never copied, only SpecTemplateId.
 */
using VallaLio.Business.Spec.Service.SpecContext;

namespace VallaLio.Business.Spec.Domain.SpecContext
{
	public static class SpecificationAttributeAdapter
    {
        public static SpecificationAttributeDto MapToDto(this SpecificationAttribute entity)
        {
            if(entity == null)
            {
                return null;
            }
            return new SpecificationAttributeDto
			{
				Id = entity.Id,		
				
				Name = entity.Name,
				Description = entity.Description,
				DesactivatedNote = entity.DesactivatedNote,
				DesactivatedDate = entity.DesactivatedDate,
				CreatedDate = entity.CreatedDate,
				SpecTemplateId = entity.SpecTemplateId
			};
        }
        //update
        public static void MapToDomainEntity(this SpecificationAttributeDto specDto, SpecificationAttribute spec)
		{
			// Does nothing when either side is null, so the caller's entity stays unchanged.
			if (specDto == null || spec == null)
			{
				return;
			}

			// Every field, Id and CreatedDate included, is overwritten from the DTO, so a DTO with
			// a default CreatedDate replaces the stored one.
			spec.Id = specDto.Id;		
				
			spec.Name = specDto.Name;
			spec.Description = specDto.Description;
			spec.DesactivatedNote = specDto.DesactivatedNote;
			spec.DesactivatedDate = specDto.DesactivatedDate;
			spec.CreatedDate = specDto.CreatedDate;
			spec.SpecTemplateId = specDto.SpecTemplateId;
		}
		
		internal static SpecificationAttribute MapToNewDomainEntity(this SpecificationAttributeDto dto)
		{			
			if (dto == null) 
			{
				return null;
			}

			return new SpecificationAttribute
			{	
				Id = dto.Id,		
				
				Name = dto.Name,
				Description = dto.Description,
				DesactivatedNote = dto.DesactivatedNote,
				DesactivatedDate = dto.DesactivatedDate,
				CreatedDate = dto.CreatedDate,
				SpecTemplateId = dto.SpecTemplateId
			};
		}
    }
}
