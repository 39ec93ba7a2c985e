// Stand-in for the portal's contact and category services: organizations held in memory; not the maker's code.
using GALREVAN.BaseService.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.BaseContact.Business.ResPartners
{
    public interface IResPartnerService
    {
        Task<IEnumerable<ResPartnerEntity>> FindByUserIdAsync(Guid appId, Guid userId);
    }

    public class ResPartnerService : IResPartnerService
    {
        private readonly List<ResPartnerEntity> _partners;

        public ResPartnerService(List<ResPartnerEntity> partners)
        {
            _partners = partners;
        }

        public Task<IEnumerable<ResPartnerEntity>> FindByUserIdAsync(Guid appId, Guid userId)
            => Task.FromResult(_partners.Where(p => p.UserId == userId));
    }
}

namespace GALREVAN.BaseService.Entities
{
    public class ResPartnerEntity
    {
        public string Name { get; set; }
        public Guid UserId { get; set; }
    }

    public class BaseCategoryEntity
    {
    }
}

namespace GALREVAN.BaseCategory.Business
{
    public interface IBaseCategoryService
    {
    }
}
