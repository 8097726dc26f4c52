/*
 * Maps specification templates between entity and DTO. MapToDto copies scalar fields and hands the
 * attribute and domain lists to their own adapters. MapToDomainEntity copies scalars onto an
 * existing entity, then copies the domain DTOs onto the entity's domain collection.
 * MapToNewDomainEntity takes an IDataContext because it does not build domains from the DTO.
 * Instead it resolves each id in SpecDomainIds through a SpecificationDomainService on that
 * context, so the new template refers to domain entities loaded from the same context.
 */
using System.Collections.Generic;
using System.Linq;

using VallaLio.Business.Spec.Service.SpecContext;
using VallaLio.Seed.NLayer.Data;

namespace VallaLio.Business.Spec.Domain.SpecContext
{
    public static class SpecificationTemplateAdapter
    {
        public static SpecificationTemplateDto MapToDto(this SpecificationTemplate entity)
        {
            if(entity == null)
                return null;

            return new SpecificationTemplateDto
                   {
                       Id = entity.Id,
                       Code = entity.Code,
                       Name = entity.Name,
                       Description = entity.Description,
                       DesactivatedNote = entity.DesactivatedNote,
                       DesactivatedDate = entity.DesactivatedDate,
                       CreatedDate = entity.CreatedDate,
                       Constraint = entity.Constraint,
                       Definition = entity.Definition,
                       SpecAttributes = entity.SpecAttributes?.Select(x => x.MapToDto()).ToList(),
                       SpecDomains = entity.SpecDomains?.Select(x => x.MapToDto()).ToList(),

                   };
        }

        public static void MapToDomainEntity(this SpecificationTemplateDto specDto, SpecificationTemplate spec)
        {
            if(specDto == null || spec == null)
                return;

            // Attributes are not copied by this method; only scalars and domains are.
            spec.Id = specDto.Id;
            spec.Code = specDto.Code;
            spec.Name = specDto.Name;
            spec.Description = specDto.Description;
            spec.DesactivatedNote = specDto.DesactivatedNote;
            spec.DesactivatedDate = specDto.DesactivatedDate;
            spec.CreatedDate = specDto.CreatedDate;
            spec.Constraint = specDto.Constraint;
            spec.Definition = specDto.Definition;

            var sDto = specDto.SpecDomains;
            if (sDto == null)
                return;
            // The domain collection overload receives whatever list the entity currently holds. In
            // the template service's update path, that is the freshly reloaded list.
            sDto.MapToDomainEntity(spec.SpecDomains);
        }


        internal static SpecificationTemplate MapToNewDomainEntity(this SpecificationTemplateDto dto, IDataContext context)
        {
            if (dto == null)
                return null;

            // The service shares the caller's context, so the loaded domains and the new template
            // belong to one unit of work.
            SpecificationDomainService service = new SpecificationDomainService(context);
            var specDomains = new List<SpecificationDomain>();
            // SpecDomainIds must be non-null, or the loop throws NullReferenceException. Only the
            // ids are used; the DTO's SpecDomains objects are ignored here. For example, ids [4,
            // 9] give two GetSpecDomain calls and a two-element list in that order.
            foreach (var specDomainId in dto.SpecDomainIds)
            {
                specDomains.Add(service.GetSpecDomain(specDomainId));
            }

            SpecificationTemplate spec = new SpecificationTemplate
                                         {
                                             Id = dto.Id,
                                             Code = dto.Code,
                                             Name = dto.Name,
                                             Description = dto.Description,
                                             DesactivatedNote = dto.DesactivatedNote,
                                             DesactivatedDate = dto.DesactivatedDate,
                                             CreatedDate = dto.CreatedDate,
                                             Constraint = dto.Constraint,
                                             Definition = dto.Definition,
                                             SpecAttributes = dto.SpecAttributes?.Select(x => x.MapToNewDomainEntity()).ToList(),
                                             SpecDomains = specDomains,
                                         };


            return spec;
        }
    }
}
