/*
 * Copy SpecificationDomain's scalar fields to and from SpecificationDomainDto. One direction
 * builds a DTO for reading. The other either overwrites an existing entity in place or builds a
 * new entity for insertion. Navigation collections are not copied in either direction.
 */
using VallaLio.Business.Spec.Service.SpecContext;
using VallaLio.Seed.NLayer.Domain;
using System.Collections.Generic;
using System.Linq;

namespace VallaLio.Business.Spec.Domain.SpecContext
{
    public static class SpecificationDomainAdapter
    {
        public static SpecificationDomainDto MapToDto(this SpecificationDomain entity)
        {
            // A null entity maps to a null DTO instead of throwing.
            if (entity == null)
                return null;
            var specDto = new SpecificationDomainDto
            {
                Id = entity.Id,
                Code = entity.Code,
                Name = entity.Name,
                Description = entity.Description,    
                DesactivatedNote = entity.DesactivatedNote,
                DesactivatedDate = entity.DesactivatedDate,
                CreatedDate = entity.CreatedDate,
                Query = entity.Query
            };
            return specDto;
        }

        public static void MapToDomainEntity(this SpecificationDomainDto specDto, SpecificationDomain spec)
        {
            // If either side is null, this silently does nothing, and the caller gets no signal
            // that nothing was copied.
            if (specDto == null || spec == null)
                return;
            // Every scalar field, Id and CreatedDate included, is overwritten, so null or default
            // values in the DTO replace stored ones.
            spec.Id = specDto.Id;
            spec.Code = specDto.Code;
            spec.Name = specDto.Name;
            spec.Description = specDto.Description;
            spec.DesactivatedNote = specDto.DesactivatedNote;
            spec.DesactivatedDate = specDto.DesactivatedDate;
            spec.CreatedDate = specDto.CreatedDate;
            spec.Query = specDto.Query;
        }

        public static void MapToDomainEntity(this ICollection<SpecificationDomainDto> specDto, ICollection<SpecificationDomain> spec)
        {
            if (specDto == null || spec == null)
                return;

            foreach (var dto in specDto)
            {
                // Pairs each DTO with the entity of the same Id. First throws
                // InvalidOperationException when no entity matches, and entities with no matching
                // DTO are left untouched.
                dto.MapToDomainEntity(spec.Where(x => x.Id == dto.Id).First());
            }
        }


        /// <summary>
        /// Internal, so visible only inside this assembly. Id and CreatedDate are copied exactly as
        /// the DTO carries them.
        /// </summary>
        internal static SpecificationDomain MapToNewDomainEntity(this SpecificationDomainDto dto)
        {
            if (dto == null)
                return null;
            return new SpecificationDomain
            {
                Id = dto.Id,
                Code = dto.Code,
                Name = dto.Name,
                Description = dto.Description,
                DesactivatedNote = dto.DesactivatedNote,
                DesactivatedDate = dto.DesactivatedDate,
                CreatedDate = dto.CreatedDate,
                Query = dto.Query
            };
        }
    }
}
