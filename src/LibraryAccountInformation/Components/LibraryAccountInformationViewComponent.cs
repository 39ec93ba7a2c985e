/*
 * Renders the library account page, extending the user account view component. It reads error and
 * returnUrl from the query string, where the controller's failure redirect puts them, and runs the
 * base Process step. A request with no user id, or an empty one, gets the base model. Otherwise
 * the user record and linked partners are loaded under the root application id and copied into a
 * detail model. That model is combined with the base model through AutoMapperUtils.AutoMap before
 * rendering.
 */
using Microsoft.AspNetCore.Mvc;
using GALREVAN.Framework.MvcModules;
using GALREVAN.PortalModules.UserAccountInformation.Components;
using GALREVAN.Identity.Business;
using GALREVAN.BaseCategory.Business;
using GALREVAN.BaseContact.Business.ResPartners;
using System;
using System.Threading.Tasks;
using GALREVAN.Framework.Common;
using Weikio.PluginFramework.Abstractions;
using System.Linq;

namespace GALREVAN.OPACModules.LibraryAccountInformation.Components
{
    public class LibraryAccountInformationViewComponent : UserAccountInformationViewComponent
    {
        private readonly IUserService _userService;
        private readonly IBaseCategoryService _baseCategoryService;
        private readonly IResPartnerService _resPartnerService;
        private readonly TenantSettings _tenantSetting;

        public LibraryAccountInformationViewComponent(
            IServiceProvider serviceProvider, 
            IPluginCatalog pluginCatalog, 
            IPortalSettingService portalSettingService, 
            IUserService userService, 
            IBaseCategoryService baseCategoryService,
            IResPartnerService resPartnerService,
            TenantSettings tenantSetting) : base(serviceProvider, pluginCatalog, portalSettingService, tenantSetting, userService)
        {
            _userService = userService;
            _baseCategoryService = baseCategoryService;
            _resPartnerService = resPartnerService;
            _tenantSetting = tenantSetting;
        }

        public override async Task<IViewComponentResult> InvokeAsync(string moduleViewModel)
        {
            var errorMessage = HttpContext.Request.Query["error"];
            var returnUrl = HttpContext.Request.Query["returnUrl"];
            var viewModel = await Process(moduleViewModel);

            var viewPath = GetViewPath(viewModel, "UserAccountInformation", "LibraryAccountInformation.cshtml");
            var userId = GetUserId();

            if (userId is null || userId == Guid.Empty) 
                return View(viewPath, viewModel);

            // Both lookups use the tenant's root application id rather than an id taken from the
            // request.
            var userInfo = await _userService.FindAsync(_tenantSetting.RootAppId, userId.Value);
            var listOrg = await _resPartnerService.FindByUserIdAsync(_tenantSetting.RootAppId, userId.Value);

            // Birthdate is written as dd/MM/yyyy, the format the controller's ParseExact expects
            // when the form is posted back; a missing birthdate becomes an empty string, which the
            // controller turns back into null.
            var accountModel = new LibraryAccountInformation.Models.LibraryAcountDetailViewModel
            {
                UserId = userInfo.Id,
                UserName = userInfo.UserName,
                Name = userInfo.Name,
                Email = userInfo.Email,
                PhoneNumber = userInfo.PhoneNumber,
                Birthdate = userInfo.UserDetail.Birthdate.HasValue ? userInfo.UserDetail.Birthdate.Value.ToString("dd/MM/yyyy") : string.Empty,
                Gender = userInfo.UserDetail.Gender,
                GroupId = userInfo.GroupId,
                GroupName = userInfo.GroupName,
                GroupType = userInfo.GroupType,
                Address = userInfo.UserDetail.Address,
                AvatarUrl = userInfo.AvatarUrl,
                ListResPartner = listOrg != null ? listOrg.ToList() : null,
                ErrorMessage = errorMessage,
                ReturnUrl = returnUrl
            };

            // The mapped result replaces accountModel, so the rendered model is whatever AutoMap
            // returns.
            accountModel = AutoMapperUtils.AutoMap(viewModel, accountModel);

            return View(viewPath, accountModel);
        }
    }
}
