/*
 * Carries the account form both ways: the view component fills it from the stored user, and the
 * controller binds the posted form to it.
 */
using Microsoft.AspNetCore.Http;
using GALREVAN.BaseService.Entities;
using GALREVAN.Framework.MvcModules;
using System;
using System.Collections.Generic;

namespace GALREVAN.OPACModules.LibraryAccountInformation.Models
{
    public class LibraryAcountDetailViewModel : ModuleViewModel
    {
        public Guid UserId { get; set; }

        public string UserName { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public string PhoneNumber { get; set; }

        public string GroupType { get; set; }

        public Guid? GroupId { get; set; }

        public string GroupName { get; set; }

        /// <summary>
        /// Kept as text in dd/MM/yyyy form; the controller parses it, and an empty value means no
        /// birthdate.
        /// </summary>
        public string Birthdate { get; set; }

        public byte? Gender { get; set; }

        public string Address { get; set; }

        public string AvatarUrl { get; set; }
        /// <summary>
        /// Set only when a new avatar is posted; after upload, the controller copies the file's
        /// address into AvatarUrl.
        /// </summary>
        public IFormFile AvatarFile { get; set; }

        public List<BaseCategoryEntity> ListUserGroup { get; set; }

        public List<ResPartnerEntity> ListResPartner { get; set; }
        public string ErrorMessage { get; set; }
        public string ReturnUrl { get; set; }
    }
}
