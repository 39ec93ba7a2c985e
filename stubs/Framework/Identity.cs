// Stand-in for the portal's identity service: users held in memory; not the maker's code.
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.Identity.DB.Entities;
using GALREVAN.Identity.Entities.Enums;
using GALREVAN.Identity.Models.UserModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.Identity.Business
{
    public interface IUserService
    {
        Task<UserModel> FindAsync(Guid appId, Guid id);

        Task<UserModel> UpdateAsync(Guid appId, Guid id, UserUpdateRequestModel model, RequestUser actor);
    }

    public class UserService : IUserService
    {
        private readonly List<UserModel> _users;

        public UserService(List<UserModel> users)
        {
            _users = users;
        }

        public Task<UserModel> FindAsync(Guid appId, Guid id)
            => Task.FromResult(_users.FirstOrDefault(u => u.Id == id));

        public Task<UserModel> UpdateAsync(Guid appId, Guid id, UserUpdateRequestModel model, RequestUser actor)
        {
            var user = _users.FirstOrDefault(u => u.Id == id) ?? throw new ArgumentException("UserNotFound");
            if (!string.IsNullOrEmpty(model.Email) && _users.Any(u => u.Id != id && u.Email == model.Email))
                throw new ArgumentException("EmailUsed");
            if (!string.IsNullOrEmpty(model.PhoneNumber) && _users.Any(u => u.Id != id && u.PhoneNumber == model.PhoneNumber))
                throw new ArgumentException("PhoneNumberUsed");
            return Task.FromResult(AutoMapperUtils.AutoMap(model, user));
        }
    }
}

namespace GALREVAN.Identity.DB.Entities
{
    public class UserDetail
    {
        public string Address { get; set; }
        public byte? Gender { get; set; }
        public DateTime? Birthdate { get; set; }
    }
}

namespace GALREVAN.Identity.Entities.Enums
{
    public enum UserTypeEnum
    {
        DEFAULT
    }
}

namespace GALREVAN.Identity.Models.UserModels
{
    public class UserUpdateRequestModel
    {
        public Guid Id { get; set; }
        public string AvatarUrl { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public UserDetail UserDetail { get; set; } = new UserDetail();
        public UserTypeEnum TypeObj { get; set; }
        public bool IsActive { get; set; }
    }

    public class UserModel : UserUpdateRequestModel
    {
        public string UserName { get; set; }
        public Guid? GroupId { get; set; }
        public string GroupName { get; set; }
        public string GroupType { get; set; }
    }
}
